/*
 * Builds a read-only about screen. The constructor sets the title and soft keys, then fills a
 * docked panel with three centered labels. The static properties supply the labels' text from
 * resources and from this library's assembly metadata.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
    /// Shows the application's name, version and copyright; the left soft key goes back.
    /// </summary>
    [DesignerCategory("code")]
    internal class AboutPage : PageBase
    {
        private readonly DynamicPanel m_dynamicPanel;

        public AboutPage()
        {
            TitlePanel.Text = Resources.About;
            LeftSoftKey.Text = Resources.Back;
            RightSoftKey.Text = string.Empty;
            // The right soft key is blank and disabled, so back is the only action.
            RightSoftKey.Enabled = false;

            m_dynamicPanel = new DynamicPanel();
            m_dynamicPanel.Name = "DynamicPanel";
            m_dynamicPanel.Dock = DockStyle.Fill;
            Controls.Add(m_dynamicPanel);
            // Index 0 puts the panel first among the controls, so it docks last and fills the
            // space its docked siblings leave.
            Controls.SetChildIndex(m_dynamicPanel, 0);

            m_dynamicPanel.AddCenteredLabel(ProductTextFullVersionNumber, 9f, FontStyle.Bold, SystemColors.MenuText, 8);
            m_dynamicPanel.AddCenteredLabel(CopyrightText, 8f, FontStyle.Regular, SystemColors.MenuText, 4);
            m_dynamicPanel.AddCenteredLabel(AllRightsReservedText, 8f, FontStyle.Regular, SystemColors.MenuText);
        }

        /// <summary>The application's name and the full version number of this library.</summary>
        internal static string ProductTextFullVersionNumber
        {
            // The version is that of the assembly holding AboutPage, not that of the running
            // executable.
            get { return string.Format(Resources.ProductVersionFormatString, typeof(AboutPage).Assembly.GetName().Version); }
        }

        /// <summary>The copyright line of this library.</summary>
        internal static string CopyrightText
        {
            get
            {
                object[] copyright = typeof(AboutPage).Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                return copyright.Length > 0 ? ((AssemblyCopyrightAttribute)copyright[0]).Copyright : string.Empty;
            }
        }

        internal static string AllRightsReservedText
        {
            get { return Resources.AllRightsReserved; }
        }
    }
}
