/*
 * Range domain with a public name and internally set minimum and maximum values.
 */
namespace ESRI.ArcGIS.Mobile.MobileServices
{
    public class RangeValueDomain
    {
        public string Name { get; }

        internal object MinimumValue { set { } }

        internal object MaximumValue { set { } }

        public RangeValueDomain() { }
    }
}
