// Stand-in for the GIS server's COM esriUnits: units of measure.
namespace ESRI.ArcGIS.esriSystem
{
    public enum esriUnits
    {
        esriUnknownUnits,
        esriInches,
        esriPoints,
        esriFeet,
        esriYards,
        esriMiles,
        esriNauticalMiles,
        esriMillimeters,
        esriCentimeters,
        esriMeters,
        esriKilometers,
        esriDecimalDegrees,
        esriDecimeters
    }
}
