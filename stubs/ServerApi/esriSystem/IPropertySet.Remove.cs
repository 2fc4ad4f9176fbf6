// Stand-in for the GIS server's COM IPropertySet (see IPropertySet.cs): removing a named value.
namespace ESRI.ArcGIS.esriSystem
{
    public partial interface IPropertySet
    {
        void RemoveProperty(string name);
    }

    public partial class PropertySet
    {
        public void RemoveProperty(string name)
        {
            values.Remove(name);
        }

        /// <summary>The set's values as the store's name/value pairs (as text).</summary>
        public System.Collections.Generic.List<GisServer.NameValue> ToList()
        {
            System.Collections.Generic.List<GisServer.NameValue> list = new System.Collections.Generic.List<GisServer.NameValue>();
            foreach (System.Collections.Generic.KeyValuePair<string, object> pair in values)
                if (pair.Value != null)
                    list.Add(new GisServer.NameValue { Name = pair.Key, Value = System.Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture) });
            return list;
        }
    }
}
