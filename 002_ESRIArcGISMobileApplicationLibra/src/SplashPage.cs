using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Data;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	internal class SplashPage : Form
	{

		private static int m_shownTickCount = -1;
		/// <summary>
		/// In milliseconds, since it is compared with differences of Environment.TickCount.
		/// </summary>
		private static int m_minimumShowTime = 2000;
		private System.ComponentModel.IContainer components;
		private MainMenu mainMenu1;
		private DynamicPanel DynamicPanel;
		private static SplashPage m_staticInstance;
		private PictureBox m_splashPictureBox;
		private EsriLabel m_statusLabel;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashPage));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.DynamicPanel = new DynamicPanel();
			this.SuspendLayout();
			// 
			// DynamicPanel
			resources.ApplyResources(this.DynamicPanel, "DynamicPanel");
			this.DynamicPanel.Name = "DynamicPanel";
			// 
			// SplashPage
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.ControlLight;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.DynamicPanel);
			this.Menu = this.mainMenu1;
			this.Name = "SplashPage";
			this.ResumeLayout(false);

		}

		public SplashPage()
		{
			InitializeComponent();

			DynamicPanel.TabStop = true;
			DynamicPanel.AddLabel("");

			m_splashPictureBox = new PictureBox();
			m_splashPictureBox.Image = ApplicationManager.GetResourceBitmap("Splash");
			// Setting the box height to the image height with CenterImage keeps the image from
			// being clipped vertically.
			m_splashPictureBox.Height = m_splashPictureBox.Image.Height;
			m_splashPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;

			DynamicPanel.AddControl(m_splashPictureBox);
			DynamicPanel.AddCenteredLabel(AboutPage.ProductTextFullVersionNumber, 8, FontStyle.Regular, SystemColors.MenuText, 4);
			DynamicPanel.AddCenteredLabel(AboutPage.CopyrightText, 8f, FontStyle.Regular, SystemColors.MenuText);
			DynamicPanel.AddCenteredLabel(AboutPage.AllRightsReservedText, 8f, FontStyle.Regular, SystemColors.MenuText);

			m_statusLabel = new EsriLabel();
			m_statusLabel.HStringAlignment = StringAlignment.Center;
			m_statusLabel.ForeColor = SystemColors.MenuText;
			m_statusLabel.Text = string.Empty;
			DynamicPanel.AddControl(m_statusLabel, 0, 3);
		}

		#region Splash Page
		internal static void ShowSplash()
		{
			if (m_staticInstance == null)
			{
				m_staticInstance = new SplashPage();
				m_staticInstance.ControlBox = false;
				m_staticInstance.Activated += new EventHandler(m_staticInstance_Activated);
			}
			m_staticInstance.Show();
			UpdateStatus(ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties.Resources.InitializingArcGISMobileEllipsis);
			m_staticInstance.DynamicPanel.Focus();
			Application.DoEvents();
		}

		static void m_staticInstance_Activated(object sender, EventArgs e)
		{
			// Each activation resets the timestamp that CloseSplash measures from.
			m_shownTickCount = Environment.TickCount;
		}

		internal static bool SplashShown
		{
			get
			{
				return m_staticInstance != null;
			}
		}

		internal static void UpdateStatus(string status)
		{
			// Does nothing when no splash is showing.
			if (m_staticInstance == null) return;
			m_staticInstance.m_statusLabel.Text = status;
			Application.DoEvents();
		}

		internal static void CloseSplash(Form transitionForm)
		{
			if (m_staticInstance != null)
			{
				// A splash shown at tick 1000 and closed at 1500 gives a delta of 500. That leaves
				// 1500 ms, which is waited as 30 sleeps of 50 ms.
				int delta = Environment.TickCount - m_shownTickCount;

				// Make sure the minimum showtime has elapsed
				if (delta < m_minimumShowTime)
				{
					int timeLeft = m_minimumShowTime - delta;
					int numTimes = 30;
					int sleeptime = timeLeft / numTimes;
					for (int i = 0; i < numTimes; i++)
					{
						// Pumping messages between sleeps keeps the splash responsive and
						// repainting while it waits.
						Application.DoEvents();
						Thread.Sleep(sleeptime);
					}
				}
				if (transitionForm != null)
				{
					// The next form is shown before the splash closes, so no moment passes with
					// neither on screen.
					transitionForm.Visible = true;
					transitionForm.Enabled = true;
				}
				m_staticInstance.Close();
				m_staticInstance.Dispose();
				// Clearing the instance makes SplashShown false and lets UpdateStatus do nothing
				// afterwards.
				m_staticInstance = null;
			}
		}

		#endregion

	}
}
