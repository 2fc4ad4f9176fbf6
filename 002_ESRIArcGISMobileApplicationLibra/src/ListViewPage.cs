using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
    /// Represents functionality common to all View pages
    /// </summary>
    internal class ListViewPage : PageBase
    {
        private EventHandler itemActivated;

        IContainer components;
        protected EsriListView m_listView;
        
        /// <summary>
        /// Creates a new instance of ViewPage
        /// </summary>
        public ListViewPage()
        {
            InitializeComponent();
            m_listView.BackgroundImage = ApplicationManager.BackgroundImage;
            // The left soft key is enabled only while an item is selected.
            m_listView.SelectedIndexChanged += new EventHandler(ListViewSelectedIndexChanged);
        }
        #region "events"

        /// <summary>
        /// Occurs when an item is activated
        /// </summary>
        public event EventHandler ItemActivated
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                itemActivated += value;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                itemActivated -= value;
            }
        }
        #endregion

        #region "Overridden Methods"
        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Load"></see> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"></see> that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            // Select our content, i.e. focus our child control.
            // We don't want focus on the title.
            m_listView.Focus();

            // Select the first item as well if no other items are selected
            m_listView.SelectFirstItem();

            // The first item is selected before base.OnLoad runs, so handlers of the Load event
            // see a selection.
            base.OnLoad(e);
        }

        public override void ActivateModule()
        {
            base.ActivateModule();
        }

        #endregion

        #region "Properties"

        /// <summary>
        /// Gets or sets value of title
        /// </summary>
        public string Title
        {
            get
            {
                // always blank at design time
                if (Site != null && Site.DesignMode) return string.Empty;

                return TitlePanel.Text;
            }
            set
            {
                // Setting the title is refused in the designer, so the value is not saved into the
                // generated code.
                if (Site != null && Site.DesignMode)
                    throw new InvalidOperationException();

                TitlePanel.Text = value;
            }
        }

        /// <summary>
        /// Gets the currently selected item in the ListView.
        /// </summary>
        public object SelectedItem
        {
            get { return m_listView.SelectedItem; }
        }

        /// <summary>
        /// Gets the collection of items in the ListView.
        /// </summary>
        public virtual IList Items
        {
            get { return m_listView.Items; }
        }

        /// <summary>
        /// Gets or sets the data source for the ListView.
        /// </summary>
        public virtual object DataSource
        {
            get { return m_listView.DataSource; }
            set { m_listView.DataSource = value; }
        }

        /// <summary>
        /// ListView selection index changed
        /// </summary>
        void ListViewSelectedIndexChanged(object sender, EventArgs e)
        {
            LeftSoftKey.Enabled = (m_listView.SelectedIndex >= 0);
        }
        #endregion

        private void ListViewItemActivated(object sender, EventArgs e)
        {
            OnItemActivated(e);
        }

        /// <summary>
        /// Subclasses override this to react to activation; they should call the base so
        /// ItemActivated subscribers still run.
        /// </summary>
        protected virtual void OnItemActivated(EventArgs e)
        {
            if (itemActivated != null)
                itemActivated(this, e);
        }

        /// <summary>
        /// Hooked to RightSoftKey.Click in InitializeComponent; subclasses override it to give the
        /// key an action.
        /// </summary>
        protected virtual void RightSoftKeyClick(object sender, EventArgs e)
        {
        }

        protected EsriListView ListView
        {
            get { return m_listView; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ListViewPage));
            this.m_listView = new ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriListView();
            this.SuspendLayout();
            // 
            // RightSoftKey
            //
            RightSoftKey.Click += new System.EventHandler(this.RightSoftKeyClick);
            // 
            // TitlePanel
            // 
            resources.ApplyResources(this.TitlePanel, "TitlePanel");
            // 
            // m_listView
            // 
            this.m_listView.AlwaysShowSecondaryItems = true;
            this.m_listView.BackgroundImage = null;
            resources.ApplyResources(this.m_listView, "m_listView");
            this.m_listView.Name = "m_listView";
            this.m_listView.SecondaryFont = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.m_listView.ItemActivated += new System.EventHandler(this.ListViewItemActivated);
            // 
            // ListViewPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_listView);
            this.Name = "ListViewPage";
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(this.m_listView, 0);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
