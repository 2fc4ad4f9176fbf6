// Stand-in for the Compact Framework designer attribute of the same name (Visual Studio's device designer support,
// not served on NuGet): false marks a type as not supported on the target device.
using System;

namespace Microsoft.CompactFramework.Design
{
    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public sealed class SupportedAttribute : Attribute
    {
        private readonly bool m_supported;

        public SupportedAttribute(bool supported)
        {
            m_supported = supported;
        }

        public bool Supported
        {
            get { return m_supported; }
        }
    }
}
