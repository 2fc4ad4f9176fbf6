/*
 * Gives a wizard step two calls: ReadFromState to load its values from state and WriteToState to
 * save them back.
 */
namespace ESRI.ArcGIS.ADF.Manager
{
    public interface IWizardStep
    {

        void ReadFromState();

        void WriteToState();
    }
}
