// Stand-in for the maker's ADF resource helper: reads a string of an embedded resource of the caller's assembly.
using System;
using System.Resources;

namespace ESRI.ArcGIS.ADF.Resources
{
    public static class ResourceUtility
    {
        public static string GetString(string baseName, string name, Type type)
        {
            return new ResourceManager(baseName, type.Assembly).GetString(name);
        }
    }
}
