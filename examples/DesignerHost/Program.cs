// Example: a designer host places the mobile SDK's components on a form and prints what each designer did.
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Text;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Gps;
using ESRI.ArcGIS.Mobile.MapActions;
using ESRI.ArcGIS.Mobile.MobileServices;

namespace DesignerHost
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            // The same HostServices object that builds the surface is read again after each verb
            // through LastNewItemTypes, so the editor output printed below comes from this
            // instance.
            HostServices services = new HostServices();
            DesignSurface surface = services.CreateSurface();
            // Loading with typeof(Form) makes a Form the root component, and every component
            // dropped below is sited in its container; the IDesignerHost service is only fetched
            // once loading has begun.
            surface.BeginLoad(typeof(Form));
            IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));

            Map map = (Map)HostServices.Drop(host, typeof(Map));
            Console.WriteLine("Map: {0}; DataSources = {1}", DesignerOf(host, map), Names(map.DataSources));
            // Each verb of the map's designer runs in turn, and after each run the item types its
            // collection editor offered are printed.
            foreach (DesignerVerb verb in host.GetDesigner(map).Verbs)
            {
                verb.Invoke();
                Console.WriteLine("  verb \"{0}\": the collection editor offers {1}", verb.Text, Names(services.LastNewItemTypes));
            }

            // Index 0 assumes the map already holds a data source and that the first one is a
            // MobileService; an empty collection throws here.
            MobileService service = (MobileService)map.DataSources[0];
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(service);
            // The value goes through the property descriptor rather than the property itself, so
            // the change is made as a property grid would make it on a sited component.
            properties["Url"].SetValue(service, "http://gisserver.example.com/arcgis/services/Roads/Streets/MapServer/MobileServer");
            Console.WriteLine("MobileService: {0}; Url split into {1}", DesignerOf(host, service), Values(service, "ServerScheme", "Server", "ServerInstance", "Service"));
            // Setting one part and reading Url back shows the split working in the other
            // direction.
            properties["Server"].SetValue(service, "localhost");
            Console.WriteLine("  Server set to localhost: Url = {0}", properties["Url"].GetValue(service));

            ScaleBar scaleBar = (ScaleBar)HostServices.Drop(host, typeof(ScaleBar));
            // Values prints a component-valued property by its site name, so this shows which
            // sited components the ScaleBar refers to.
            Console.WriteLine("ScaleBar: {0}; {1}", DesignerOf(host, scaleBar), Values(scaleBar, "Map", "MobileService"));
            // The GPS connection is dropped before the display so it is already in the container
            // when the GpsDisplay is added; the returned component is not needed.
            HostServices.Drop(host, typeof(FileGpsConnection));
            GpsDisplay gpsDisplay = (GpsDisplay)HostServices.Drop(host, typeof(GpsDisplay));
            Console.WriteLine("GpsDisplay: {0}; {1}", DesignerOf(host, gpsDisplay), Values(gpsDisplay, "Map", "GpsConnection"));

            MapAction mapAction = (MapAction)HostServices.Drop(host, typeof(PanMapAction));
            // The attribute indexer is cast directly, so both attributes must be present on the
            // type; a ToolboxItemAttribute unequal to None means the type is offered in the
            // toolbox.
            AttributeCollection attributes = TypeDescriptor.GetAttributes(mapAction);
            Console.WriteLine("PanMapAction: {0}; property tab {1}, in toolbox {2}", DesignerOf(host, mapAction),
                ((PropertyTabAttribute)attributes[typeof(PropertyTabAttribute)]).TabClasses[0].Name,
                !((ToolboxItemAttribute)attributes[typeof(ToolboxItemAttribute)]).Equals(ToolboxItemAttribute.None));

            PropertyContext unitLabels = new PropertyContext(scaleBar, "UnitLabels");
            // The inputs have three, four and two parts; the converter picks the result type, and
            // any input it refuses with an ArgumentException is reported rather than ending the
            // loop.
            foreach (string text in new string[] { "km,m,cm", "mi,yd,ft,in", "km,m" })
            {
                try
                {
                    object labels = unitLabels.PropertyDescriptor.Converter.ConvertFrom(unitLabels, null, text);
                    // Values skips names the result lacks, so one list of seven names serves both
                    // kinds of unit labels.
                    Console.WriteLine("UnitLabels \"{0}\": {1} ({2}), back: \"{3}\"", text, labels.GetType().Name,
                        Values(labels, "Kilometer", "Meter", "Centimeter", "Miles", "Yards", "Feet", "Inches"),
                        unitLabels.PropertyDescriptor.Converter.ConvertToString(unitLabels, labels));
                }
                catch (ArgumentException e)
                {
                    Console.WriteLine("UnitLabels \"{0}\": refused ({1})", text, e.GetType().Name);
                }
            }
            HostServices.Close(surface);
        }

        /// <summary>
        /// A component without a designer prints "(none)" instead of failing on the null.
        /// </summary>
        private static string DesignerOf(IDesignerHost host, IComponent component)
        {
            IDesigner designer = host.GetDesigner(component);
            return "designer " + (designer == null ? "(none)" : designer.GetType().Name);
        }

        /// <summary>
        /// A null list prints "[]"; each item that is not a Type must be an IComponent with a site,
        /// since its site name is printed.
        /// </summary>
        private static string Names(IEnumerable items)
        {
            StringBuilder text = new StringBuilder();
            foreach (object item in items ?? new object[0])
                text.Append(text.Length == 0 ? "" : ", ").Append(item is Type ? ((Type)item).Name : ((IComponent)item).Site.Name);
            return "[" + text + "]";
        }

        /// <summary>
        /// Unknown property names are skipped silently, component values with a site print their
        /// site name, and a null value prints "(none)".
        /// </summary>
        private static string Values(object component, params string[] names)
        {
            StringBuilder text = new StringBuilder();
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(component);
            foreach (string name in names)
            {
                if (properties[name] == null)
                    continue;
                object value = properties[name].GetValue(component);
                IComponent valueComponent = value as IComponent;
                text.Append(text.Length == 0 ? "" : ", ").Append(name).Append(" = ")
                    .Append(valueComponent != null && valueComponent.Site != null ? valueComponent.Site.Name : value ?? "(none)");
            }
            return text.ToString();
        }
    }
}
