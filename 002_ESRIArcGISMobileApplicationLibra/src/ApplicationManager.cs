using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
    /// Starts and ends the application and holds what every page shares: the GPS connection, the
    /// project list page that is the root of the navigation, the startup project, and the
    /// application's images and strings.
    /// </summary>
    public static class ApplicationManager
    {
        /// <summary>Name of the GPS connection settings file, kept beside the program.</summary>
        private const string m_gpsSettingsFileName = "GpsConnection.xml";

        private static readonly CultureInfo m_englishUSCulture = CultureInfo.GetCultureInfo("en-US");
        private static GpsConnectionInfo m_gps;
        private static ChooseProjectPage m_chooseProjectPage;
        private static ProjectFileInfo m_startupProject;
        private static Bitmap m_backgroundImage;
        private static bool m_exiting;

        /// <summary>
        /// Culture of the numbers and dates written into project, settings and state files, so the
        /// files read the same whatever the device's culture.
        /// </summary>
        internal static CultureInfo EnglishUSCulture
        {
            get { return m_englishUSCulture; }
        }

        /// <summary>The GPS connection and its settings.</summary>
        public static GpsConnectionInfo Gps
        {
            get
            {
                if (m_gps == null)
                    m_gps = new GpsConnectionInfo();
                return m_gps;
            }
        }

        /// <summary>The project list page, the root of the navigation.</summary>
        internal static ChooseProjectPage ChooseProjectPage
        {
            get { return m_chooseProjectPage; }
        }

        /// <summary>The project file named on the command line, or null.</summary>
        internal static ProjectFileInfo StartupProject
        {
            get { return m_startupProject; }
        }

        /// <summary>The image drawn in the corner of list pages.</summary>
        internal static Bitmap BackgroundImage
        {
            get
            {
                if (m_backgroundImage == null)
                    m_backgroundImage = GetResourceBitmap("Background");
                return m_backgroundImage;
            }
        }

        /// <summary>Side of the square feature type swatches, in pixels.</summary>
        internal static int SwatchSize
        {
            get { return 16; }
        }

        /// <summary>Path of the GPS connection settings file.</summary>
        internal static string GpsSettingsFile
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, m_gpsSettingsFileName); }
        }

        /// <summary>
        /// Runs the application: shows the splash, reads the GPS settings, takes the startup project
        /// from the first argument, and shows the project list until the application exits.
        /// </summary>
        /// <param name="args">The command line; the first argument, if any, is a project file to open.</param>
        public static void Run(string[] args)
        {
            Application.ThreadException += ApplicationThreadException;
            m_exiting = false;

            if (File.Exists(GpsSettingsFile))
                Gps.Open(GpsSettingsFile);

            m_startupProject = null;
            if (args != null && args.Length > 0 && !string.IsNullOrEmpty(args[0]))
                m_startupProject = new ProjectFileInfo(new FileInfo(args[0]));

            SplashPage.ShowSplash();

            // The root page is never disposed by a navigation, and closing it ends the run.
            m_chooseProjectPage = new ChooseProjectPage();
            m_chooseProjectPage.WorkFlowDisposable = false;
            Flow.ResetRoot(m_chooseProjectPage);

            Application.Run(m_chooseProjectPage);
        }

        /// <summary>
        /// Ends the application: saves and closes the open project, saves the GPS settings and
        /// closes the GPS connection, then exits the message loop. Pages call this when they close,
        /// so it runs its work once.
        /// </summary>
        public static void ExitApplication()
        {
            if (m_exiting)
                return;
            m_exiting = true;

            try
            {
                ProjectManager.Close();
            }
            finally
            {
                if (m_gps != null)
                {
                    try
                    {
                        m_gps.Save(GpsSettingsFile);
                    }
                    catch (IOException)
                    {
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                    m_gps.Dispose();
                    m_gps = null;
                }
                Application.Exit();
            }
        }

        /// <summary>
        /// Height of a date picker in the current font: the controls built at run time are given
        /// this height so they show their whole text.
        /// </summary>
        internal static int CalculateDateTimePickerAbsoluteHeight()
        {
            using (DateTimePicker picker = new DateTimePicker())
            {
                return picker.PreferredHeight;
            }
        }

        /// <summary>
        /// Gets an icon of the application: the image resource named after the icon and its size in
        /// pixels, for example "Cancel16" or "Cancel32".
        /// </summary>
        internal static Bitmap GetResourceIcon(string name, IconSize size)
        {
            return GetResourceBitmap(name + (size == IconSize.Small ? "16" : "32"));
        }

        /// <summary>
        /// Gets an image resource of the application (Images/&lt;name&gt;.png), or null if there is
        /// none of that name.
        /// </summary>
        internal static Bitmap GetResourceBitmap(string name)
        {
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
                typeof(ApplicationManager).Namespace + ".Images." + name + ".png");
            if (stream == null)
                return null;
            using (stream)
            using (Bitmap image = new Bitmap(stream))
            {
                // The copy does not keep the stream open.
                return new Bitmap(image);
            }
        }

        /// <summary>
        /// Gets the display text of an enumeration value: the string resource named
        /// "&lt;EnumType&gt;_&lt;Member&gt;", or null if there is none.
        /// </summary>
        internal static string GetResourceString(Enum value)
        {
            if (value == null)
                return null;
            return Resources.ResourceManager.GetString(value.GetType().Name + "_" + value.ToString(), Resources.Culture);
        }

        internal static Bitmap GetGpsIcon(IconSize size)
        {
            return GetResourceIcon("Gps", size);
        }

        internal static Bitmap GetNetworkIcon(IconSize size)
        {
            return GetResourceIcon("Network", size);
        }

        internal static Bitmap GetBatteryIcon(IconSize size)
        {
            return GetResourceIcon("Battery", size);
        }

        /// <summary>
        /// An exception that no page handled: the error page tells the user that the application
        /// must end, and its key exits.
        /// </summary>
        private static void ApplicationThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Console.Error.WriteLine(e.Exception);
            // Mono: Application.Exit inside a dialog's message loop closes the windows but leaves
            // the application's loop running, so the page is shown in that loop, not as a dialog.
            new ErrorPage(e.Exception).Show();
        }
    }
}
