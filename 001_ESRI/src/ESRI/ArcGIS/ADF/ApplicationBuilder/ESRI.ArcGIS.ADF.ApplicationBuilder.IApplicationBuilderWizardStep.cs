/*
 * Lets an application builder wizard step fill itself from an ADFWebApplication model that the
 * caller passes in.
 */
namespace ESRI.ArcGIS.ADF.ApplicationBuilder
{
    public interface IApplicationBuilderWizardStep
    {
        void LoadFromModel(global::ADFWebApplication model);
    }
}
