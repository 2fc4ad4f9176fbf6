/*
 * Shows an error text, given to the constructor and copied into a read-only text box on load, and
 * borrows its icon from the project's synchronize page.
 */
using System;
using System.Windows.Forms;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    internal partial class ViewErrorsPage : PageBase
    {
        private string m_errorString;

        public ViewErrorsPage(string errors)
        {
            InitializeComponent();
            m_errorString = errors;
        }

        protected override void OnLoad(EventArgs e)
        {
            ErrorsTextBox.Text = m_errorString;
            base.OnLoad(e);
        }

        protected override void LeftSoftKeyClick(object sender, EventArgs e)
        {
            base.LeftSoftKeyClick(sender, e);
        }

        public override System.Drawing.Bitmap SmallIcon
        {
            get { return ProjectManager.Project.SynchronizePage.SmallIcon; }
        }
    }
}
