using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
   internal class GpsConnectionSettingsPage : PageBase
   {
      #region Constructor
      
      /// <summary>
      /// Initializes a new GpsConnectionSettingsPage.
      /// </summary>
      /// 
      public GpsConnectionSettingsPage()
      {
         InitializeComponent();
         // The panel must know the form's navigation before controls are added to it.
         this.DynamicPanel.FormNavigation = FormNavigation;
         this.DynamicPanel.TabStop = false;

         // Add port name
         this.DynamicPanel.AddGroupLabel(Properties.Resources.SerialPort);

         m_portNamesCombo = new EsriComboBox();

         // get the available serial ports from the system
         List<KeyValuePair<string, string>> items = GetSerialPorts();

         // Add this it to our data sources
         m_portNamesCombo.DisplayMember = "Value";
         m_portNamesCombo.ValueMember = "Key";
         m_portNamesCombo.DataSource = items;
         // Scrolling back to the top keeps the group label visible when the first control gets
         // focus.
         m_portNamesCombo.GotFocus += new EventHandler(m_portNamesCombo_GotFocus);
         this.DynamicPanel.AddControl(m_portNamesCombo);

         // Add the auto detect serial port check box
         m_autoDetectCheckBox = new EsriCheckBox();
         m_autoDetectCheckBox.Text = Properties.Resources.AutoDetectSerialPort;
         m_autoDetectCheckBox.Checked = false;
         m_autoDetectCheckBox.CheckStateChanged += 
            new EventHandler(AutoDetectCheckBoxCheckStateChanged);
         this.DynamicPanel.AddControl(m_autoDetectCheckBox);
         
         // Add baud rate
         this.DynamicPanel.AddGroupLabel(Properties.Resources.BaudRate);

         m_baudRateComboBox = new EsriComboBox();
         // Items are GpsBaudRate enum members, so SelectedItem can be cast straight back to the
         // enum when saving.
         m_baudRateComboBox.DataSource = new EnumMemberCollection<ESRI.ArcGIS.Mobile.Gps.GpsBaudRate>();
         this.DynamicPanel.AddControl(m_baudRateComboBox);

         // Add open on startup
         m_openOnStartup = new EsriCheckBox();
         m_openOnStartup.Text = Properties.Resources.OpenOnStartup;
         this.DynamicPanel.AddControl(m_openOnStartup);
      }

      #endregion

      #region Private Variables

      /// <summary>
      /// A combo box which lists available serial ports
      /// </summary>
      private EsriComboBox m_portNamesCombo;

      /// <summary>
      /// Whether to detect the com port automatically
      /// </summary>
      private EsriCheckBox m_autoDetectCheckBox;

      /// <summary>
      /// A combo box which lists available baud rates
      /// </summary>
      private EsriComboBox m_baudRateComboBox;

      /// <summary>
      /// A checkbox for open on startup
      /// </summary>
      private EsriCheckBox m_openOnStartup;

      #endregion

      #region Froms Designer Components

      private System.ComponentModel.IContainer components;
      private FormNavigation FormNavigation;
      private DynamicPanel DynamicPanel;

      #endregion

      #region Protected/Internal Methods

      /// <summary>
      /// Scrolls the panel back to the top when the port list gets the focus.
      /// </summary>
      private void m_portNamesCombo_GotFocus(object sender, EventArgs e)
      {
         this.DynamicPanel.AutoScrollPosition = new System.Drawing.Point(0, 0);
      }
      
      // When the SoftKey Pane is activated this callback is run.
      public override void ActivateModule()
      {
         base.ActivateModule();

         // Display on page
         ESRI.ArcGIS.Mobile.Gps.SerialPortGpsConnection connection =
            ApplicationManager.Gps.Connection as ESRI.ArcGIS.Mobile.Gps.SerialPortGpsConnection;

         // The stored port name "AUTO" means auto-detect; the comparison ignores case.
         if (String.Compare(connection.PortName, "auto", 
            StringComparison.InvariantCultureIgnoreCase) == 0)
         {
            m_autoDetectCheckBox.Checked = true;
         }

         // Select the last used com port.
         if (connection.PortName.StartsWith("com", StringComparison.InvariantCultureIgnoreCase))
         {
            // If the saved port is no longer listed, the combo keeps its current selection.
            m_portNamesCombo.SelectedValue = connection.PortName;
         }

         m_baudRateComboBox.SelectedItem = connection.BaudRate;
         m_openOnStartup.Checked = ApplicationManager.Gps.OpenOnStartup;
      }

      /// <summary>
      /// Delay the process of auto search serial port until the user press OK button and the browser back to the serial port page
      /// </summary>
      private void AutoDetectCheckBoxCheckStateChanged(object sender, EventArgs e)
      {
         // A fixed port is meaningless while auto-detect is on, so the list is disabled.
         m_portNamesCombo.Enabled = !m_autoDetectCheckBox.Checked;
      }

      /// <summary>
      /// Save any changes made in the property page.
      /// </summary>
      protected override void LeftSoftKeyClick(object sender, EventArgs e)
      {
         try
         {
            Cursor.Current = Cursors.WaitCursor;

            // Remember whether port is already open
            bool isOpen = false;
            // The connection is closed before its settings change and reopened afterwards only if
            // it was open before.
            if (ApplicationManager.Gps.Connection.IsOpen)
            {
               ApplicationManager.Gps.Connection.Close();
               isOpen = true;
            }

            // Assumes the GPS connection is a serial connection; any other type gives null and
            // fails below.
            ESRI.ArcGIS.Mobile.Gps.SerialPortGpsConnection connection =
               ApplicationManager.Gps.Connection as ESRI.ArcGIS.Mobile.Gps.SerialPortGpsConnection;

            // Save all changes to global settings the user has made.
            //
            if (m_autoDetectCheckBox.Checked)
            {
               connection.PortName = "AUTO";
            }
            else if (m_portNamesCombo.SelectedValue != null)
            {
               // If no port is selected (for example when no ports were found), the stored port
               // name is kept.
               connection.PortName = m_portNamesCombo.SelectedValue.ToString();
            }
            
            connection.BaudRate = (ESRI.ArcGIS.Mobile.Gps.GpsBaudRate)m_baudRateComboBox.SelectedItem;
            ApplicationManager.Gps.OpenOnStartup = m_openOnStartup.Checked;

            // do not throw exception
            if (isOpen)
            {
               try
               {
                  ApplicationManager.Gps.Connection.Open();
               }
               // Catch any exception thrown when opening the serial port.
               catch
               {
                  // A failed reopen leaves the connection closed and only warns the user; the new
                  // settings stay saved.
                  ApplicationManager.Gps.Connection.Close();
                  MessageBox.Show(Properties.Resources.ErrorOpeningGpsConnection,
                        Properties.Resources.Error,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button1);
               }
            }
         }
         finally
         {
            Cursor.Current = Cursors.Default;
            // Runs even after an error, so the page always restores the cursor and continues
            // navigation.
            base.LeftSoftKeyClick(sender, e);
         }
      }
      
      /// <summary>
      /// Cancel any changes that were made to the property page.
      /// </summary>
      private void RightSoftKey_Click(object sender, EventArgs e)
      {
         // Cancel any changes that the user may have made, and go back.
         Flow.GoBack();
      }

      #region Icon property

      /// <summary>
      /// Returns a small icon that is associated with this property page.
      /// </summary>
      public override System.Drawing.Bitmap SmallIcon
      {
         get
         {
            // Reuses the calling module's icon, so PreviousModule must be set before this is read.
            return PreviousModule.SmallIcon;
         }
      }

      #endregion 

      /// <summary>
      /// Get the available serial ports
      /// </summary>
      /// <returns></returns>
      private static List<KeyValuePair<string, string>> GetSerialPorts()
      {
         List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();

         // Port names may be ports, or "device objects" which are the
         // names which can sometimes be different.

         // Populate all known serial ports
         string formatstring = "{0} - {1}";

         // normal built-in serial (com) ports
         Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Drivers\\Active", false);
         // Each active driver entry whose Name starts with "COM" is treated as a serial port
         // candidate.
         if (key != null)
         {
            string[] subkeynames = key.GetSubKeyNames();
            foreach (string subkeyname in subkeynames)
            {
               Microsoft.Win32.RegistryKey drivekey = key.OpenSubKey(subkeyname);
               string port = drivekey.GetValue("Name") as string;
               if (!string.IsNullOrEmpty(port) &&
                  String.Compare(port, 0, "COM", 0, 3, true) == 0)
               {
                  // The key is the "object" name which can be used to access this device
                  string sub = drivekey.GetValue("Key") as string;
                  if (!string.IsNullOrEmpty(sub))
                  {
                     Microsoft.Win32.RegistryKey comkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(sub, false);
                     if (comkey != null)
                     {
                        // The Unimodem subkey, when present, holds the device type and friendly
                        // name used below.
                        Microsoft.Win32.RegistryKey sub1key = comkey.OpenSubKey("Unimodem");
                        if (sub1key != null)
                        {
                           comkey = sub1key;
                        }

                        // Only serial devices (ignore infrared port
                        try
                        {
                           int deviceType = Convert.ToInt32(comkey.GetValue("DeviceType", -1));
                           // Entries whose DeviceType value is 6 are skipped as infrared; a
                           // missing value reads as -1 and is kept.
                           if (deviceType == 6)
                              continue;
                        }
                        catch
                        {
                           // Ignore errors
                        }

                        string friendlyname = string.Empty;

                        // Description may be a string array
                        string[] friendlyNameObject = comkey.GetValue("FriendlyName") as string[];
                        if (friendlyNameObject != null)
                        {
                           // A multi-string FriendlyName uses its first entry only.
                           friendlyname = friendlyNameObject[0];
                        }
                        else
                        {
                           // or a simple string
                           friendlyname = comkey.GetValue("FriendlyName") as string;
                        }

                        if (!string.IsNullOrEmpty(friendlyname))
                        {
                           // Description may explicitly say its infrared
                           if (friendlyname.IndexOf("Infrared", StringComparison.InvariantCultureIgnoreCase) >= 0)
                              continue;
                        }
                        else
                        {
                           // Special case for GPS Intermediate Driver
                           string key1 = "GPS Intermediate Driver";
                           if (comkey.ToString().IndexOf(key1, StringComparison.InvariantCultureIgnoreCase) >= 0)
                           {
                              // The GPS Intermediate Driver port is put first so it appears at the
                              // top of the list.
                              items.Insert(0, new KeyValuePair<string, string>(port.TrimEnd(':', '\0'),
                                 String.Format(formatstring, port.TrimEnd(':', '\0'), key1)));
                              continue;
                           }
                           else
                           {
                              // Falls back to the registry key path as the description when there
                              // is no friendly name.
                              friendlyname = sub;
                           }
                        }
                        // Trailing ':' and NUL characters are removed so the value matches names
                        // like "COM4".
                        items.Add(new KeyValuePair<string, string>(port.TrimEnd(':', '\0'),
                           String.Format(formatstring, port.TrimEnd(':', '\0'), friendlyname)));
                     }
                  }
               }
            }
         }

         // Bluetooth serial COM ports, stored in a seperate location
         Microsoft.Win32.RegistryKey btkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
            "Software\\\\Microsoft\\\\Bluetooth\\\\Serial\\\\Ports", false);
         if (btkey != null)
         {
            string[] subkeynames = btkey.GetSubKeyNames();
            foreach (string subkeyname in subkeynames)
            {
               Microsoft.Win32.RegistryKey drivekey = btkey.OpenSubKey(subkeyname);
               string port = drivekey.GetValue("Port") as string;
               if (!string.IsNullOrEmpty(port))
               {
                  // Bluetooth ports are appended after built-in ports, so a port can appear twice
                  // if it is listed in both places.
                  items.Add(new KeyValuePair<string, string>(port.TrimEnd(':', '\0'),
                     String.Format(formatstring, port.TrimEnd(':', '\0'), "Bluetooth")));
               }
            }
         }

         return items;
      }

      #endregion

      #region Component Designer generated code

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Windows Form Designer generated code

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GpsConnectionSettingsPage));
         this.FormNavigation = new ESRI.ArcGIS.Mobile.ApplicationLibrary.FormNavigation(this.components);
         this.DynamicPanel = new ESRI.ArcGIS.Mobile.ApplicationLibrary.DynamicPanel();
         this.SuspendLayout();
         // 
         // RightSoftKey
         // 
         resources.ApplyResources(this.RightSoftKey, "RightSoftKey");
         this.RightSoftKey.Click += new System.EventHandler(this.RightSoftKey_Click);
         // 
         // LeftSoftKey
         // 
         resources.ApplyResources(this.LeftSoftKey, "LeftSoftKey");
         // 
         // TopPanel
         // 
         resources.ApplyResources(this.TitlePanel, "TopPanel");
         // 
         // FormNavigation
         // 
         this.FormNavigation.Form = this;
         // 
         // DynamicPanel
         // 
         resources.ApplyResources(this.DynamicPanel, "DynamicPanel");
         this.DynamicPanel.Name = "DynamicPanel";
         // 
         // GpsConnectionSettingsPage
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
         resources.ApplyResources(this, "$this");
         this.Controls.Add(this.DynamicPanel);
         this.Name = "GpsConnectionSettingsPage";
         this.Controls.SetChildIndex(this.TitlePanel, 0);
         this.Controls.SetChildIndex(this.DynamicPanel, 0);
         this.ResumeLayout(false);

      }

      #endregion

      #endregion
   }
}
