using System.Collections.Generic;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    /// <summary>
    /// Settings of the synchronize task's Get Data: the names of the layers whose features are
    /// downloaded. Saved in the project file as a GetDataSettings element.
    /// </summary>
    public class GetDataSettings
    {
        private List<string> m_layerNames = new List<string>();

        public List<string> LayerNames
        {
            get { return m_layerNames; }
            set { m_layerNames = value ?? new List<string>(); }
        }
    }
}
