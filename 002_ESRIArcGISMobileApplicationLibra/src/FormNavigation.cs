/*
 * Makes arrow keys move focus between a form's controls when the focused control has nowhere
 * further to go in that direction. Assigning Form subscribes to the form's Load event. On Load the
 * code walks the Controls tree and attaches a type-specific KeyDown handler to each recognized
 * control, descending into the children of any other control. Controls added after Load must be
 * passed to RegisterDynamicControl. Each handler calls SelectNextControl on the top-level control,
 * moving forward or backward, and marks the key handled so the control does not also act on it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Mobile.Native;  // Needed for smartphone support

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	/// <summary>
	/// Makes Visual Studio open this class in code view rather than the component designer.
	/// </summary>
	[DesignerCategory("code")]
    internal sealed class FormNavigation : Component
	{
		public FormNavigation()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public FormNavigation(System.ComponentModel.IContainer container)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			if (container == null)
			{
				throw new ArgumentNullException("container");
			}

			// Adding itself to the container means disposing the container also disposes this
			// component.
			container.Add(this);

		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The finally block makes base.Dispose run even if disposing the inner container
			// throws.
			try
			{
				if( disposing )
				{
					if(components != null)
					{
						components.Dispose();
					}
				}
			}
			finally
			{
				base.Dispose( disposing );
			}
			
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		// Set the Form that owns this FormNavigation Component.  
		public System.Windows.Forms.Form Form
		{
			get
			{
				return m_form;
			}
			// Handlers are attached only from the form's Load event, so the form must be assigned
			// before it loads. Assigning null stores null and subscribes nothing.
			set
			{
				m_form = value;
				if (m_form != null) 
				{
					m_form.Load += new EventHandler(form_Load);
				}
			}
		}

		// Wire up the Load Event for the Owner Form
		private void form_Load(object sender, EventArgs e)
		{   
			// The sender is the form that raised Load, so its whole control tree is scanned once,
			// at load time.
			addKeyDownHandlersToControls(((Form) sender).Controls);
		}

		// Program can call this method to have FormNavigation track a dynamically 
		// added control
		public void RegisterDynamicControl(Control c)
		{
			// Uses the same type dispatch as the load-time scan. A container control is searched
			// only for the children it holds at the moment of this call.
			addKeyDownHandlerToControl(c);
		}

		// Add KeyDown events to all navigable controls;
		private void addKeyDownHandlersToControls(Control.ControlCollection cc)
		{
			foreach (Control c in cc)
			{
				addKeyDownHandlerToControl(c);
			}
		}

		// Add KeyDown handler to a Control
		private void addKeyDownHandlerToControl(Control c)
		{
			// The first matching type test wins, so a subclass of TextBox gets the TextBox
			// handler. The children of a recognized control are never scanned. On a smartphone,
			// ComboBox, NumericUpDown and DateTimePicker get no handler, and their children are
			// not scanned either.
			if (c is TextBox)
			{
				c.KeyDown += new KeyEventHandler(textBox_KeyDown);
			}
			else if (c is ComboBox)
			{
				if(!WindowsApi.IsSmartphone) // Needed for smartphone support
					c.KeyDown += new KeyEventHandler(comboBox_KeyDown);
			}
			else if (c is ListBox)
				c.KeyDown += new KeyEventHandler(listBox_KeyDown);
			else if (c is EsriListView)
				c.KeyDown += new KeyEventHandler(EsriListView_KeyDown);
			else if (c is EsriTreeView)
				c.KeyDown += new KeyEventHandler(EsriTreeView_KeyDown);
			else if (c is NumericUpDown)
			{
				if(!WindowsApi.IsSmartphone) // Needed for smartphone support
					c.KeyDown += new KeyEventHandler(numericUpDown_KeyDown);
			}
			else if (c is EsriLabel)
				c.KeyDown += new KeyEventHandler(EsriLabel_KeyDown);
			else if (c is EsriPictureBox)
				c.KeyDown += new KeyEventHandler(EsriPictureBox_KeyDown);
			else if (c is EsriCheckBox)
				c.KeyDown += new KeyEventHandler(EsriCheckBox_KeyDown);
			else if (c is System.Windows.Forms.DateTimePicker)
			{
				if(!WindowsApi.IsSmartphone) // Needed for smartphone support
					c.KeyDown += new KeyEventHandler(DateTimePicker_KeyDown);
			}
			else
				addKeyDownHandlersToControls(c.Controls);
		}


		// Handle KeyDown Events for DateTimePicker
		private void DateTimePicker_KeyDown(object sender, KeyEventArgs e)
		{
			// All four arrow keys move focus, so the picker never receives them. Return opens the
			// drop-down by clicking it.
			DateTimePicker c = (DateTimePicker)sender;
			if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Down)
			{
				// The arguments mean: move forward, stop only at tab stops, include nested
				// controls, and wrap around from the last control to the first.
				c.TopLevelControl.SelectNextControl(c, true, true, true, true);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Up)
			{
				c.TopLevelControl.SelectNextControl(c, false, true, true, true);
				e.Handled = true;
			} 
			else if (e.KeyCode == Keys.Return)
			{
				// Picks a point 5 pixels inside the bottom-right of the client area, where the
				// drop-down button sits, and converts it to screen coordinates.
				Point lowerRightDatePickerCorner = c.PointToScreen(
					new Point(c.ClientRectangle.Right - 5,
					c.ClientRectangle.Bottom - 5)
					);

				// With the Absolute flag, mouse_event expects coordinates scaled to the range 0 to
				// 65535. Integer division truncates the scale factor. For example, a
				// 240-pixel-wide screen gives 273, so pixel x 230 becomes 62790.
				int mul1000_x = 65535 / Screen.PrimaryScreen.Bounds.Width;
				int mul1000_y = 65535 / Screen.PrimaryScreen.Bounds.Height;

				int x = mul1000_x * lowerRightDatePickerCorner.X;
				int y = mul1000_y * lowerRightDatePickerCorner.Y;

				// Simulate a downarrow click at the lower right corner of the datetimepicker
				NativeMethods.mouse_event(
					NativeMethods.MouseFlags.LeftDown 
					| NativeMethods.MouseFlags.Absolute, 
					x, 
					y, 
					0, 
					UIntPtr.Zero);

				// Releasing the button at the same point completes a single click on the drop-down
				// button.
				NativeMethods.mouse_event(
					NativeMethods.MouseFlags.LeftUp 
					| NativeMethods.MouseFlags.Absolute, 
					x, 
					y, 
					0, 
					UIntPtr.Zero);

				//By handling the event, a Return key will not trigger the screen default button
				e.Handled = true;
				return;
			}
		}

		// Handle KeyDown Events for EsriCheckBox
		private void EsriCheckBox_KeyDown(object sender, KeyEventArgs e)
		{
			EsriCheckBox c = (EsriCheckBox)sender;

			// Only Up and Down move focus. Left and Right reach the check box unchanged.
			if (e.KeyCode == Keys.Down)
			{
				c.TopLevelControl.SelectNextControl(c, true, true, true, true);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Up)
			{
				c.TopLevelControl.SelectNextControl(c, false, true, true, true);
				e.Handled = true;
			}
		}

		// Handle KeyDown Events for EsriLabel
		private void EsriLabel_KeyDown(object sender, KeyEventArgs e)
		{
			EsriLabel c = (EsriLabel)sender;

			// Labels do not use arrow keys themselves, so all four arrows move focus.
			if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Right)
			{
				c.TopLevelControl.SelectNextControl(c, true, true, true, true);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Left)
			{
				c.TopLevelControl.SelectNextControl(c, false, true, true, true);
				e.Handled = true;
			}
		}

		// Handle KeyDown Events for EsriPictureBox
		private void EsriPictureBox_KeyDown(object sender, KeyEventArgs e)
		{
			EsriPictureBox c = (EsriPictureBox)sender;

			// Handled the same way as labels: Down and Right move forward, Up and Left move
			// backward.
			if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Right)
			{
				c.TopLevelControl.SelectNextControl(c, true, true, true, true);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Left)
			{
				c.TopLevelControl.SelectNextControl(c, false, true, true, true);
				e.Handled = true;
			}
		}

		//Handle KeyDown Event for NumericUpDown Control
		private void numericUpDown_KeyDown(object sender, KeyEventArgs e)
		{
			NumericUpDown c = (NumericUpDown)sender;
			// Only Left and Right move focus. Up and Down reach the control so it can step its
			// value.
			if (e.KeyCode == Keys.Right)
			{
				c.TopLevelControl.SelectNextControl(c, true, true, true, true);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Left)
			{
				c.TopLevelControl.SelectNextControl(c, false, true, true, true);
				e.Handled = true;
			}
		}

		/// <summary>
		/// Left and Right always move focus. Up and Down move focus only when the list is empty;
		/// otherwise they move between items.
		/// </summary>
		private void EsriListView_KeyDown(object sender, KeyEventArgs e)
		{
			EsriListView c = (EsriListView)sender;
			if (e.KeyCode == Keys.Right)
			{
				c.TopLevelControl.SelectNextControl(c, true, true, true, true);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Left)
			{
				c.TopLevelControl.SelectNextControl(c, false, true, true, true);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Down && c.Items.Count == 0)
			{
				c.TopLevelControl.SelectNextControl(c, true, true, true, true);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Up && c.Items.Count == 0)
			{
				c.TopLevelControl.SelectNextControl(c, false, true, true, true);
				e.Handled = true;
			}
		}

		//Handle KeyDown Events for EsriTreeView
		private void EsriTreeView_KeyDown(object sender, KeyEventArgs e)
		{
			// Mirrors the list view handler, but tests for an empty tree using Nodes.Count instead
			// of item count.
			EsriTreeView c = (EsriTreeView)sender;
			if (e.KeyCode == Keys.Right)
			{
				c.TopLevelControl.SelectNextControl(c, true, true, true, true);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Left)
			{
				c.TopLevelControl.SelectNextControl(c, false, true, true, true);
				e.Handled = true;
			} 
			else if (e.KeyCode == Keys.Down && c.Nodes.Count == 0)
			{
				c.TopLevelControl.SelectNextControl(c, true, true, true, true);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Up && c.Nodes.Count == 0)
			{
				c.TopLevelControl.SelectNextControl(c, false, true, true, true);
				e.Handled = true;
			}
		}


		// Handle KeyDown Events for ComboBox
		private void comboBox_KeyDown(object sender, KeyEventArgs e)
		{
			ComboBox c = (ComboBox)sender;
			if (e.KeyCode == Keys.Right)
			{
				c.TopLevelControl.SelectNextControl(c, true, true, true, true);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Left)
			{
				c.TopLevelControl.SelectNextControl(c, false, true, true, true);
				e.Handled = true;
			} 
			else if (e.KeyCode == Keys.Down)
			{
				// While the list is dropped down, the handler returns without setting Handled, so
				// Down moves within the open list. When the list is closed, Down moves focus.
				if (EsriComboBox.IsDroppedDown(c))
					return;
				else
				{
					c.TopLevelControl.SelectNextControl(c, true, true, true, true);
					e.Handled = true;
				}
			}
			else if (e.KeyCode == Keys.Up)
			{
				if (EsriComboBox.IsDroppedDown(c))
					return;
				else
				{
					c.TopLevelControl.SelectNextControl(c, false, true, true, true);
					e.Handled = true;
				}
			}
		}

		// Handle KeyDown Events for ListBox
		private void listBox_KeyDown(object sender, KeyEventArgs e)
		{
			ListBox c = (ListBox)sender;
			if (e.KeyCode == Keys.Right)
			{
				c.TopLevelControl.SelectNextControl(c, true, true, true, true);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Left)
			{
				c.TopLevelControl.SelectNextControl(c, false, true, true, true);
				e.Handled = true;
			} 
			else if (e.KeyCode == Keys.Down && c.SelectedIndex == c.Items.Count - 1)
			{
				c.TopLevelControl.SelectNextControl(c, true, true, true, true);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Up && c.SelectedIndex == 0)
			{
				c.TopLevelControl.SelectNextControl(c, false, true, true, true);
				e.Handled = true;
			}
		}

		// Handle KeyDown Events for TextBox
		private void textBox_KeyDown(object sender, KeyEventArgs e)
		{
			TextBox c = (TextBox)sender;
			// Vertical arrows leave only from the first or last line. Right leaves only with the
			// caret at the end of the text. Left leaves only with the caret at the start and no
			// text selected, so a selection is collapsed before focus moves.
			if (e.KeyCode == Keys.Down && LastLine(c))
			{
				c.TopLevelControl.SelectNextControl(c, true, true, true, true);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Up && FirstLine(c))
			{
				c.TopLevelControl.SelectNextControl(c, false, true, true, true);
				e.Handled = true;
			} 
			else if (e.KeyCode == Keys.Right && c.SelectionStart == c.Text.Length)
			{
				c.TopLevelControl.SelectNextControl(c, true, true, true, true);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Left && c.SelectionStart == 0 && c.SelectionLength == 0)
			{
				c.TopLevelControl.SelectNextControl(c, false, true, true, true);
				e.Handled = true;
			}
		}

		// Determine if TextBox on last line
		private static bool LastLine(System.Windows.Forms.TextBoxBase textBox) {
			if (textBox == null) {
				throw new ArgumentNullException("textBox");
			}
			// A single-line box counts as both its first and last line, so Up and Down always move
			// focus.
			if (textBox.Multiline) {
				int curLine = 1 + NativeMethods.SendMessage(textBox.Handle, EM_LINEFROMCHAR, textBox.SelectionStart, 0);
				int totalLines = 1 + NativeMethods.SendMessage(textBox.Handle, EM_LINEFROMCHAR, textBox.Text.Length, 0);
				return (curLine == totalLines);
			} else
				return true;
		}

		// Determine if TextBox is on the first line
		private static bool FirstLine(System.Windows.Forms.TextBoxBase textBox) {
			if (textBox == null) {
				throw new ArgumentNullException("textBox");
			}
			if (textBox.Multiline) {
				// Only the caret's line matters here. Line index 0, plus one, means the caret is
				// on the first line.
				int curLine = 1 + NativeMethods.SendMessage(textBox.Handle, EM_LINEFROMCHAR, textBox.SelectionStart, 0);
				return (curLine == 1);
			} else
				return true;
		}


		// Native/PInvoke interop
		internal static class NativeMethods
		{
			/// <summary>
			/// coredll.dll is the Windows CE system library, so these imports target a Windows CE
			/// device.
			/// </summary>
			[DllImport("coredll.dll")]
			internal static extern int SendMessage(IntPtr handle, int msg, int wParam, int lParam);

			[DllImport("coredll.dll", SetLastError = true)]
			internal static extern void mouse_event(
				MouseFlags dwFlags,
				int dx,
				int dy,
				int dwData,
				UIntPtr dwExtraInfo);

			internal enum MouseFlags
			{
				/// <summary>
				/// These values are combined with the bitwise OR operator. Absolute makes the
				/// coordinates screen-normalized rather than relative to the current cursor
				/// position.
				/// </summary>
				Absolute = 0x8000,
				LeftDown = 0x2,
				LeftUp = 0x4,
			}
		}
	
		//Data Members
		private const int EM_LINEFROMCHAR = 201;
		/// <summary>
		/// This field is set only through the Form property. It is held for the getter only, since
		/// the handlers find their form through TopLevelControl.
		/// </summary>
		private Form m_form;
		/// <summary>
		/// Created in InitializeComponent and disposed in Dispose when disposing is true.
		/// </summary>
		private System.ComponentModel.IContainer components;
	}
}
