/*
 * Tests the SDK's design-time behaviour by dropping its components onto a Form that a
 * DesignSurface from HostServices loads, then reading the host's container, the designers' verbs,
 * property descriptors and type converters. The constructor creates and loads a fresh surface for
 * each test, and Dispose closes it. Properties are read and written through TypeDescriptor, so
 * properties that a designer adds or shadows (the URL parts, the GpsDisplay links) are exercised
 * as the Properties window would use them. The verb test relies on HostServices recording the item
 * types of the last collection editor opened.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Windows.Forms;
using DesignerHost;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Gps;
using ESRI.ArcGIS.Mobile.MapActions;
using ESRI.ArcGIS.Mobile.MobileServices;
using ESRI.ArcGIS.Mobile.Sketch;
using Microsoft.CompactFramework.Design;
using Xunit;

namespace ESRI.ArcGIS.Mobile.Designer.Tests
{
    /// <summary>
    /// Concrete but marked Supported(false), so the MapActions collection editor must leave it out.
    /// </summary>
    [Supported(false)]
    public class UnsupportedMapAction : MapAction
    {
    }

    /// <summary>Each test places the SDK's components on a form of the example's designer host.</summary>
    public sealed class DesignerTests : IDisposable
    {
        /// <summary>
        /// Each test class instance has its own HostServices, whose LastNewItemTypes the verb test
        /// reads after invoking each verb.
        /// </summary>
        private readonly HostServices m_services = new HostServices();
        private readonly DesignSurface m_surface;
        private readonly IDesignerHost m_host;

        public DesignerTests()
        {
            m_surface = m_services.CreateSurface();
            // Loading with typeof(Form) makes a Form the root component that dropped controls sit
            // on; the IDesignerHost is fetched only after loading has begun.
            m_surface.BeginLoad(typeof(Form));
            m_host = (IDesignerHost)m_surface.GetService(typeof(IDesignerHost));
        }

        public void Dispose()
        {
            // Closing the surface after each test keeps components and designers from one test out
            // of the next.
            HostServices.Close(m_surface);
        }

        private T Drop<T>() where T : IComponent
        {
            // HostServices.Drop sites the new component in the host's container, where its
            // designer acts on it, as the link tests show; the cast throws if Drop returns another
            // type.
            return (T)HostServices.Drop(m_host, typeof(T));
        }

        private static object Get(IComponent component, string property)
        {
            // Looks the property up in the component's PropertyDescriptorCollection, so
            // designer-added properties resolve; an unknown name gives a null descriptor and a
            // NullReferenceException.
            return TypeDescriptor.GetProperties(component)[property].GetValue(component);
        }

        private static void Set(IComponent component, string property, object value)
        {
            TypeDescriptor.GetProperties(component)[property].SetValue(component, value);
        }

        [Fact]
        public void DroppingAMapCreatesAMobileServiceInItsDataSources()
        {
            Map map = Drop<Map>();

            // Exactly one data source, a new MobileService, sited in the same container as the
            // form's components.
            MobileService created = Assert.IsType<MobileService>(Assert.Single(map.DataSources));
            Assert.Same(m_host.Container, created.Site.Container);
        }

        [Fact]
        public void DroppingAMapLinksTheFormsMobileServiceAndCreatesNone()
        {
            MobileService existing = Drop<MobileService>();
            Map map = Drop<Map>();

            // An existing MobileService on the form is reused, and no second one is created.
            Assert.Same(existing, Assert.Single(map.DataSources));
            Assert.Single(m_host.Container.Components.OfType<MobileService>());
        }

        [Fact]
        public void TheMapsVerbsOpenCollectionEditorsThatListTheConcreteSupportedSdkTypes()
        {
            DesignerVerbCollection verbs = m_host.GetDesigner(Drop<Map>()).Verbs;
            // The Map designer offers exactly these three verbs, in this order, each opening a
            // collection editor.
            Assert.Equal(new[] { "DataSources...", "MapActions...", "MapGraphicsLayers..." }, verbs.Cast<DesignerVerb>().Select(verb => verb.Text));

            verbs[0].Invoke();
            Assert.Equal(new[] { typeof(MobileService) }, m_services.LastNewItemTypes);
            verbs[1].Invoke();
            // MapActions lists types from several namespaces (sketch tools too), leaves out the
            // MapAction base and any type marked Supported(false), and is sorted by name with the
            // current culture.
            Type[] mapActions = m_services.LastNewItemTypes;
            Assert.Contains(typeof(PanMapAction), mapActions);
            Assert.Contains(typeof(AddVertexSketchTool), mapActions);
            Assert.DoesNotContain(typeof(MapAction), mapActions);
            Assert.DoesNotContain(typeof(UnsupportedMapAction), mapActions);
            Assert.Equal(mapActions.OrderBy(type => type.Name, StringComparer.CurrentCulture), mapActions);
            verbs[2].Invoke();
            // The graphic layer editor offers exactly two types, in this order.
            Assert.Equal(new[] { typeof(SelectionGraphicLayer), typeof(SketchGraphicLayer) }, m_services.LastNewItemTypes);
        }

        [Fact]
        public void TheMobileServiceDesignerSplitsItsUrlAndRebuildsIt()
        {
            MobileService service = Drop<MobileService>();

            // Url is split into scheme, host with port, the instance segment before services, and
            // the service path up to MapServer, which may contain a slash (Roads/Streets).
            Set(service, "Url", "https://gis.example.com:8443/arcgis/services/Roads/Streets/MapServer/MobileServer");
            Assert.Equal("https", Get(service, "ServerScheme"));
            Assert.Equal("gis.example.com:8443", Get(service, "Server"));
            Assert.Equal("arcgis", Get(service, "ServerInstance"));
            Assert.Equal("Roads/Streets", Get(service, "Service"));

            // Setting one part rebuilds Url from all four; the slashes around the new instance are
            // dropped, as the expected Url shows.
            Set(service, "ServerInstance", "/gis/");
            Assert.Equal("https://gis.example.com:8443/gis/services/Roads/Streets/MapServer/MobileServer", Get(service, "Url"));
        }

        [Fact]
        public void AUrlThatIsNoMobileServerResetsThePartsAndAnEmptyPartClearsTheUrl()
        {
            MobileService service = Drop<MobileService>();

            // A URL not ending in MapServer/MobileServer is kept as typed, but the parts fall
            // back: the scheme is still taken, Server and Service are emptied and ServerInstance
            // becomes ArcGIS.
            Set(service, "Url", "http://gis.example.com/arcgis/services/Streets/MapServer");
            Assert.Equal("http://gis.example.com/arcgis/services/Streets/MapServer", Get(service, "Url"));
            Assert.Equal(new object[] { "http", "", "ArcGIS", "" }, new[] { "ServerScheme", "Server", "ServerInstance", "Service" }.Select(part => Get(service, part)));

            Set(service, "Url", "http://gis.example.com/arcgis/services/Streets/MapServer/MobileServer");
            // After a valid URL, emptying a single part empties the whole Url rather than building
            // one with a gap.
            Set(service, "Service", "");
            Assert.Equal("", Get(service, "Url"));
        }

        [Fact]
        public void TheMapActionAndGraphicLayerDesignersShowTheEventsTabAndKeepThemOffTheToolbox()
        {
            // A map action and a graphic layer: both must put the Events tab first and carry
            // ToolboxItemAttribute.None so they stay off the toolbox.
            foreach (IComponent component in new IComponent[] { Drop<PanMapAction>(), Drop<SelectionGraphicLayer>() })
            {
                AttributeCollection attributes = TypeDescriptor.GetAttributes(component);
                Assert.Equal(typeof(System.Windows.Forms.Design.EventsTab), ((PropertyTabAttribute)attributes[typeof(PropertyTabAttribute)]).TabClasses[0]);
                Assert.Equal(ToolboxItemAttribute.None, attributes[typeof(ToolboxItemAttribute)]);
            }
        }

        [Fact]
        public void TheScaleBarAndGpsDisplayDesignersLinkTheirMapAndConnections()
        {
            // The map and the GPS connection are on the form first, so the scale bar and the GPS
            // display dropped afterwards find them.
            Map map = Drop<Map>();
            FileGpsConnection gps = Drop<FileGpsConnection>();

            ScaleBar scaleBar = Drop<ScaleBar>();
            Assert.Same(map, scaleBar.Map);
            // The scale bar links the MobileService that the map's drop created.
            Assert.Same(map.DataSources[0], scaleBar.MobileService);
            GpsDisplay gpsDisplay = Drop<GpsDisplay>();
            Assert.Same(map, Get(gpsDisplay, "Map"));
            Assert.Same(gps, Get(gpsDisplay, "GpsConnection"));
        }

        [Fact]
        public void TheScaleBarAndGpsDisplayDesignersCreateNothingToLink()
        {
            ScaleBar scaleBar = Drop<ScaleBar>();
            GpsDisplay gpsDisplay = Drop<GpsDisplay>();

            Assert.Null(scaleBar.Map);
            Assert.Null(scaleBar.MobileService);
            Assert.Null(Get(gpsDisplay, "GpsConnection"));
            // Nothing was created to link: the form root, the scale bar and the GPS display make
            // three components.
            Assert.Equal(3, m_host.Container.Components.Count);
        }

        [Fact]
        public void TheUnitLabelsConverterTurnsStringsIntoLabelsAndBack()
        {
            // PropertyContext gives the converter an ITypeDescriptorContext for the UnitLabels
            // property, and the converter tested is the one that property's descriptor reports.
            PropertyContext context = new PropertyContext(Drop<ScaleBar>(), "UnitLabels");
            TypeConverter converter = context.PropertyDescriptor.Converter;

            // The part count picks the class: three comma-separated parts give metric labels, and
            // four give US customary labels, in the order shown.
            MetricUnitLabels metric = Assert.IsType<MetricUnitLabels>(converter.ConvertFrom(context, null, "km,m,cm"));
            Assert.Equal(new[] { "km", "m", "cm" }, new[] { metric.Kilometer, metric.Meter, metric.Centimeter });
            USCustomaryUnitLabels us = Assert.IsType<USCustomaryUnitLabels>(converter.ConvertFrom(context, null, "mi,yd,ft,in"));
            Assert.Equal(new[] { "mi", "yd", "ft", "in" }, new[] { us.Miles, us.Yards, us.Feet, us.Inches });
            // Converting back joins the labels with a comma and a space.
            Assert.Equal("mi, yd, ft, in", converter.ConvertToString(context, us));
            // An InstanceDescriptor lets designer code serialization recreate the labels; invoking
            // it yields a new USCustomaryUnitLabels.
            InstanceDescriptor descriptor = Assert.IsType<InstanceDescriptor>(converter.ConvertTo(context, null, us, typeof(InstanceDescriptor)));
            Assert.IsType<USCustomaryUnitLabels>(descriptor.Invoke());
        }

        [Fact]
        public void TheUnitLabelsConverterRefusesAStringOfAnotherPartCount()
        {
            PropertyContext context = new PropertyContext(Drop<ScaleBar>(), "UnitLabels");

            // Two or five parts fit neither label class, so ConvertFrom throws ArgumentException.
            Assert.Throws<ArgumentException>(() => context.PropertyDescriptor.Converter.ConvertFrom(context, null, "km,m"));
            Assert.Throws<ArgumentException>(() => context.PropertyDescriptor.Converter.ConvertFrom(context, null, "mi,yd,ft,in,mm"));
        }
    }
}
