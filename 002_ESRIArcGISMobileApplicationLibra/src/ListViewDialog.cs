using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
    /// A dialog that lets the user pick one item of a list: activating an item, or the left soft key
    /// on a selected item, closes it with OK; cancelling closes it with no item chosen.
    /// </summary>
    [DesignerCategory("code")]
    internal class ListViewDialog : DialogBase
    {
        private readonly EsriListView m_listView;

        public ListViewDialog(Form owner)
            : base(owner)
        {
            m_listView = new EsriListView();
            m_listView.Name = "ListView";
            m_listView.Dock = DockStyle.Fill;
            m_listView.AlwaysShowSecondaryItems = true;
            m_listView.SecondaryFont = new Font(Font.FontFamily, 9F, FontStyle.Regular);
            m_listView.ItemActivated += new EventHandler(ListViewItemActivated);
            m_listView.SelectedIndexChanged += new EventHandler(ListViewSelectedIndexChanged);
            Controls.Add(m_listView);
            Controls.SetChildIndex(m_listView, 0);
        }

        /// <summary>The items of a list that has no data source.</summary>
        public IList Items
        {
            get { return m_listView.Items; }
        }

        public object DataSource
        {
            get { return m_listView.DataSource; }
            set { m_listView.DataSource = value; }
        }

        public string DisplayMember
        {
            get { return m_listView.DisplayMember; }
            set { m_listView.DisplayMember = value; }
        }

        public string ValueMember
        {
            get { return m_listView.ValueMember; }
            set { m_listView.ValueMember = value; }
        }

        public string Title
        {
            get { return TitlePanel.Text; }
            set { TitlePanel.Text = value; }
        }

        /// <summary>The item chosen, or null when the dialog was cancelled.</summary>
        public object SelectedItem
        {
            get { return DialogResult == DialogResult.OK ? m_listView.SelectedItem : null; }
        }

        /// <summary>Removes the soft key menu: the list's items are then the only choices.</summary>
        public void HideSoftKeyMenu()
        {
            Menu = null;
        }

        protected override void OnLoad(EventArgs e)
        {
            m_listView.Focus();
            m_listView.SelectFirstItem();
            base.OnLoad(e);
        }

        protected override void LeftSoftKeyClick(object sender, EventArgs e)
        {
            if (m_listView.SelectedIndex >= 0)
                base.LeftSoftKeyClick(sender, e);
        }

        private void ListViewItemActivated(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void ListViewSelectedIndexChanged(object sender, EventArgs e)
        {
            LeftSoftKey.Enabled = m_listView.SelectedIndex >= 0;
        }
    }
}
