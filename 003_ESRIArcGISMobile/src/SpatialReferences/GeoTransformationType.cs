namespace ESRI.ArcGIS.Mobile.SpatialReferences
{
    /// <summary>
    /// Method of a geographic transformation. The member name is passed to the projection engine as
    /// the method name; the number is the code the native cache stores.
    /// </summary>
    public enum GeoTransformationType
    {
        Direct = 0,
        GeocentricTranslation = 1,
        Molodensky = 2,
        MolodenskyAbridged = 3,
        PositionVector = 4,
        CoordinateFrame = 5,
        BursaWolf = 6,
        MolodenskyBadekas = 7,
        LongitudeRotation = 8
    }
}
