using System;
using System.Drawing;

using System.Windows.Forms;
using System.ComponentModel;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	/// <summary>
	/// Summary description for DialogBase.
	/// </summary>
	class DialogBase : PageBase
	{
		#region FIELDS

		string m_cachedOwnerText;
		private System.ComponentModel.IContainer components;

		#endregion

		#region ACCESSORS
		#endregion

		#region CONSTRUCTORS
		public DialogBase()
		{
			InitializeComponent();			
		}

        public DialogBase(Form owner)
        {
            InitializeComponent();

            Owner = owner;
        }
		#endregion

		#region METHODS

		#region VIRTUAL METHODS
		protected override void OnLoad(EventArgs e)
		{
			this.ExitAppOnClose = false;
			// Without a control box the dialog can be ended only through the soft keys, which set
			// DialogResult.
			this.ControlBox = false;
			base.OnLoad (e);
		}
		#endregion VIRTUAL METHODS			

		#region PUBLIC METHODS
		/// <summary>
		/// DialogBase should not support this method. Instead, ActivateModuleDialog should be called
		/// to show the dialog. Throws an InvalidOperationException if called.
		/// </summary>
		public override void ActivateModule()
		{
			throw (new System.InvalidOperationException(Resources.InvalidOperationException_CallActivateModuleDialog));
		}

		/// <summary>
		/// Pops up the Dialog.
		/// </summary>
		public virtual DialogResult ActivateModuleDialog()
		{
			// Owner must be set, by the constructor or the property, before showing, since its
			// title is read here and written back on close.
			if (Owner == null)
				throw(new System.InvalidOperationException(Resources.InvalidOperationException_SetOwnerBeforeActivateModuleDialog));
			// Cache the owner's title before blanking it, so that OnClosed can restore this value.
			m_cachedOwnerText = Owner.Text;
			Owner.Text = string.Empty;

			// ShowDialog blocks until DialogResult is set, so the owner's title stays blank for as
			// long as the dialog is open.
			return ShowDialog();
		}
		#endregion PUBLIC METHODS

		#region PROTECTED METHODS

		#region VIRTUAL METHODS
		protected override void OnClosed(EventArgs e)
		{
			Owner.Text = m_cachedOwnerText;
			base.OnClosed (e);
		}
		/// <summary>
		/// Pressed ok
		/// </summary>
		protected override void LeftSoftKeyClick(object sender, EventArgs e)
		{
			// Setting DialogResult closes the modal dialog, and ActivateModuleDialog then returns
			// OK.
			this.DialogResult = DialogResult.OK;	
		}

		/// <summary>
		/// Pressed cancel
		/// </summary>		
		protected virtual void RightSoftKeyClick(object sender, EventArgs e)
		{
			// Wired to RightSoftKey in InitializeComponent. Closes the dialog, and
			// ActivateModuleDialog returns Cancel.
			DialogResult = DialogResult.Cancel;
		}	
		#endregion VIRTUAL METHODS
		#endregion PROTECTED METHODS

		#endregion METHODS

		#region EVENT HANDLERS
		#endregion EVENT HANDLERS

		#region Windows Form Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogBase));
            this.SuspendLayout();
            // 
            // RightSoftKey
            // 
            resources.ApplyResources(this.RightSoftKey, "RightSoftKey");
            this.RightSoftKey.Click += new System.EventHandler(this.RightSoftKeyClick);
            // 
            // LeftSoftKey
            // 
            resources.ApplyResources(this.LeftSoftKey, "LeftSoftKey");
            // 
            // TitlePanel
            // 
            resources.ApplyResources(this.TitlePanel, "TopPanel");
            // 
            // DialogBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Name = "DialogBase";
            this.ResumeLayout(false);

        }
		#endregion Code
		#endregion Windows Form Designer generated code		
	}
}
