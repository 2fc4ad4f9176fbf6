// Stand-in for the Compact Framework designer attribute of the same name (Visual Studio's device
// designer support, not served on NuGet): marks a component as usable in the desktop designer.
using System;

namespace Microsoft.CompactFramework.Design
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class DesktopCompatibleAttribute : Attribute
    {
        private readonly bool m_desktopCompatible;

        public DesktopCompatibleAttribute(bool desktopCompatible)
        {
            m_desktopCompatible = desktopCompatible;
        }

        public bool DesktopCompatible
        {
            get { return m_desktopCompatible; }
        }
    }
}
