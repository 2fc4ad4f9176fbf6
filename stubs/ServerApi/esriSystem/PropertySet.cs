// Stand-in for the GIS server's COM PropertySet: named values, names compared without case.
using System;
using System.Collections.Generic;
using GisServer;

namespace ESRI.ArcGIS.esriSystem
{
    public partial class PropertySet : IPropertySet
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object GetProperty(string name)
        {
            object value;
            return values.TryGetValue(name, out value) ? value : null;
        }

        public void SetProperty(string name, object value)
        {
            values[name] = value;
        }

        /// <summary>A property set holding the store's name/value pairs.</summary>
        public static PropertySet From(List<NameValue> list)
        {
            PropertySet set = new PropertySet();
            foreach (NameValue item in list)
                set.SetProperty(item.Name, item.Value);
            return set;
        }
    }
}
