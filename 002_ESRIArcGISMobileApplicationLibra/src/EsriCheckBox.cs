using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	[DesignerCategory("code")] 
	internal sealed class EsriCheckBox : EsriControl
	{
		CheckBox m_checkBox;
		EsriLabel m_label;

		/// <summary>
		/// Default constructor. Initializes and lays out the control's child controls, and sets up event handlers.
		/// </summary>
		public EsriCheckBox()
		{
			// Setup the control attributes
			m_checkBox = new CheckBox();
			m_checkBox.Parent = this;
			m_checkBox.Text = string.Empty;
			// The 21-pixel box is scaled for screen density and floored to a whole pixel count.
			m_checkBox.Width = (int)Math.Floor ( PixelResolutionFactor * 21 );
			m_checkBox.Height =  (int)Math.Floor ( PixelResolutionFactor * 21 );
			m_checkBox.Top = 0;
			m_checkBox.Left = 0;
			m_checkBox.Click += new EventHandler(m_checkBox_Click);
			m_checkBox.TabStop = false; // we don't want the checkbox to get focus, we want the EsriCheckbox to get focus
			m_checkBox.CheckStateChanged +=new EventHandler(m_checkBox_CheckStateChanged);

			// Setup the control attributes
			m_label = new EsriLabel();
			m_label.Parent = this;
			m_label.FixedHeight = false; // allow the label to grow vertically so the text word wraps
			m_label.CenterVertically = true;
			m_label.Top = 0;
			// The label starts right after the checkbox, and OnResize keeps it filling the
			// remaining width.
			m_label.Left = m_checkBox.Width;
			m_label.Click += new EventHandler(LabelClick);
			// The label changes height as its text wraps, and this handler grows the composite to
			// match.
			m_label.Resize += new EventHandler ( LabelResize );
			m_label.KeyDown += new KeyEventHandler(m_label_KeyDown);
			m_label.TabStop = false; // we don't want the label to get focus, we want the EsriCheckbox to get focus

			this.KeyDown += new KeyEventHandler(EsriCheckBox_KeyDown);
			this.GotFocus += new EventHandler(EsriCheckBox_GotFocus);
			this.LostFocus += new EventHandler(EsriCheckBox_LostFocus);

			// Height is the taller of the wrapped label and the checkbox, so neither is clipped.
			this.Height = Math.Max ( m_label.Height, m_checkBox.Height );
		}

		private void m_checkBox_CheckStateChanged(object sender, EventArgs e)
		{
			OnCheckStateChanged();
		}

		/// <summary>
		/// Occurs when the underlying checkbox control's CheckState property is modified.
		/// </summary>
		public event EventHandler CheckStateChanged;

		/// <summary>
		/// The event is raised with the composite as sender, so subscribers never see the inner
		/// CheckBox.
		/// </summary>
		private void OnCheckStateChanged()
		{
			if ( CheckStateChanged != null ) 
				CheckStateChanged ( this, EventArgs.Empty );
		}
		private void m_checkBox_Click(object sender, EventArgs e)
		{
			this.Focus(); // get the EsriCheckBox to get focus when user clicks on checkbox child
		}

		private void EsriCheckBox_LostFocus(object sender, EventArgs e)
		{
			m_label.DrawHighlighted = false; // reset the label to use the regular font color when the EsriCheckBox loses focus
		}

		private void EsriCheckBox_GotFocus(object sender, EventArgs e)
		{
			m_label.DrawHighlighted = true; // reset the label to use the highlighted font color when the EsriCheckBox recieves focus
		}

		private void EsriCheckBox_KeyDown ( object sender, KeyEventArgs e )
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Enter)
			{
				m_checkBox.Checked = !m_checkBox.Checked;
			}
		}

		private void m_label_KeyDown ( object sender, KeyEventArgs e )
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Enter)
			{
				m_checkBox.Checked = !m_checkBox.Checked;
			}
		}
		/// <summary>
		/// Only the label toggles here; clicks on the box itself are toggled by the CheckBox, which
		/// only moves focus.
		/// </summary>
		private void LabelClick(object sender, EventArgs e)
		{
			m_checkBox.Checked = !m_checkBox.Checked;  // cause the check box to change state based on click
			this.Focus();
		}

		private void LabelResize(object sender, EventArgs e)
		{
			// Comparing first avoids setting Height again, which would trigger OnResize and resize
			// the label back.
			if (Height != Math.Max ( m_label.Height, m_checkBox.Height ))
			{
				Height = Math.Max ( m_label.Height, m_checkBox.Height );
			}
		}

		protected override void OnResize(EventArgs e)
		{
			m_checkBox.Height = Height;
			m_label.Height = Height;
			// The label width shrinks by the checkbox width; a composite narrower than 21 scaled
			// pixels gives a negative width.
			m_label.Width = Width - m_checkBox.Width;
			base.OnResize(e);
		}

		/// <summary>
		/// Use this Text property to set the text displayed to the right of the checkbox.
		/// </summary>
		public override string Text 
		{
			// Under Mono the box reads its parent's text and font while the constructor adds it,
			// before the label exists.
			get { return m_label == null ? string.Empty : m_label.Text;}
			set { m_label.Text = value;}
		}

		/// <summary>
		/// <seealso cref="Font"/>
		/// </summary>
		public override Font Font
		{
			get { return m_label == null ? base.Font : m_label.Font; }
			set { m_label.Font = value; }
		}

		/// <summary>
		/// Gets or sets the checked state of the checkbox.
		/// </summary>
		public bool Checked
		{
			get {return m_checkBox.Checked;}
			set {m_checkBox.Checked = value;}
		}
	}
}
