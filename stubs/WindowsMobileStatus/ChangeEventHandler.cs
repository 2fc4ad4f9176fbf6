// Stand-in for the Windows Mobile state broker's change notification (Microsoft.WindowsMobile.Status): the handler
// type and its arguments, which carry the new value.
using System;

namespace Microsoft.WindowsMobile.Status
{
    public delegate void ChangeEventHandler(object sender, ChangeEventArgs args);

    public sealed class ChangeEventArgs : EventArgs
    {
        private readonly object m_newValue;

        public ChangeEventArgs(object newValue)
        {
            m_newValue = newValue;
        }

        public object NewValue
        {
            get { return m_newValue; }
        }
    }
}
