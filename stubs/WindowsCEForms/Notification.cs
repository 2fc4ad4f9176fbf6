// Stand-in for the Windows CE notification bubble (Microsoft.WindowsCE.Forms.Notification). A desktop has no
// notification tray: the bubble keeps its text and state, and showing it writes its text to the trace output. No
// user answers it here, so ResponseSubmitted is never raised.
using System;
using System.Diagnostics;

namespace Microsoft.WindowsCE.Forms
{
    public class Notification : IDisposable
    {
        private bool m_visible;

        public string Text { get; set; }

        public bool Critical { get; set; }

        public bool Visible
        {
            get { return m_visible; }
            set
            {
                if (value && !m_visible)
                    Trace.WriteLine("Notification: " + Text);
                m_visible = value;
            }
        }

        public event ResponseSubmittedEventHandler ResponseSubmitted;

        public void Dispose()
        {
            m_visible = false;
            ResponseSubmitted = null;
        }
    }

    public delegate void ResponseSubmittedEventHandler(object sender, ResponseSubmittedEventArgs e);

    public class ResponseSubmittedEventArgs : EventArgs
    {
        private readonly string m_response;

        public ResponseSubmittedEventArgs(string response)
        {
            m_response = response;
        }

        /// <summary>The href of the link the user tapped in the bubble's HTML.</summary>
        public string Response
        {
            get { return m_response; }
        }
    }
}
