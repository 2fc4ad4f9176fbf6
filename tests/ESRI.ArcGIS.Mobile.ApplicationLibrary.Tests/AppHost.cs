// Test helper: runs the mobile application (ApplicationManager.Run) on a thread of its own, with a project folder
// under the test host's home (test.runsettings), and runs test code on the application's UI thread.
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.ApplicationLibrary;
using Xunit;

// The tests run one after the other (the CollectionBehavior attribute is in the linked StandInServer.cs).

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Tests
{
    internal sealed class AppHost : IDisposable
    {
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string Projects = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ArcGIS Mobile");

        private readonly Thread m_thread;

        /// <summary>Empties the device's project folder; with a project name, puts the sample town project there.</summary>
        public static string PrepareProjects(string projectName)
        {
            if (Directory.Exists(Projects))
                Directory.Delete(Projects, true);
            Directory.CreateDirectory(Projects);
            if (projectName == null)
                return null;
            string folder = Path.Combine(Projects, projectName);
            string cache = Path.Combine(folder, "MobileServiceCache");
            Directory.CreateDirectory(cache);
            // The SDK's sample cache, with its layers open to edits (editing flags 3).
            foreach (string file in Directory.GetFiles(Path.Combine(Bin, "SampleCache")))
            {
                string[] lines = File.ReadAllLines(file);
                for (int i = 0; i < lines.Length; i++)
                {
                    string[] f = lines[i].Split('\t');
                    if (f[0] == "LAYER")
                    {
                        f[7] = "3";
                        lines[i] = string.Join("\t", f);
                    }
                }
                File.WriteAllLines(Path.Combine(cache, Path.GetFileName(file)), lines);
            }
            string amp = Path.Combine(folder, projectName + ".amp");
            File.WriteAllText(amp, TownProject);
            return amp;
        }

        public const string TownProject = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Project homePage=""Tasks"" version=""1"" updateMode=""Optional"" schemaVersion=""2"">
  <DataSources>
    <MobileService url=""http://127.0.0.1:1/Town/MapServer/MobileServer"" webClientProtocolType=""binaryWebService"">
      <FeatureLayers>
        <FeatureLayer name=""Hydrants"" editable=""True"" visible=""True"" queryable=""True""><GpsAveraging minimumPositions=""2"" /></FeatureLayer>
        <FeatureLayer name=""Roads"" editable=""False"" visible=""True"" queryable=""True"" />
      </FeatureLayers>
    </MobileService>
  </DataSources>
  <Tasks>
    <Task type=""ESRI.ArcGIS.Mobile.ApplicationLibrary.MapPage""><MapPage name=""View map"" description=""The map"" /></Task>
    <Task type=""ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor.CollectFeaturesModule""><CollectFeaturesModule name=""Collect"" /></Task>
    <Task type=""ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor.FeatureListPage""><FeatureListPage name=""Work list"" /></Task>
    <Task type=""ESRI.ArcGIS.Mobile.ApplicationLibrary.Status.StatusMenuPage""><StatusMenuPage name=""Status"" /></Task>
  </Tasks>
</Project>";

        /// <summary>Starts the application with the given command line and waits for its project list page.</summary>
        public AppHost(params string[] args)
        {
            Environment.CurrentDirectory = Bin;
            m_thread = new Thread(() => ApplicationManager.Run(args));
            m_thread.SetApartmentState(ApartmentState.STA);
            m_thread.IsBackground = true;
            m_thread.Start();
            WaitFor(() => true);
        }

        /// <summary>Runs the function on the application's UI thread; a page that blocks (a message box) fails the test.</summary>
        public T Run<T>(Func<T> function)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (ApplicationManager.ChooseProjectPage == null || !ApplicationManager.ChooseProjectPage.IsHandleCreated)
            {
                Assert.True(DateTime.Now < end, "the application did not start");
                Thread.Sleep(50);
            }
            if (Thread.CurrentThread == m_thread)
                return function();
            IAsyncResult result = ApplicationManager.ChooseProjectPage.BeginInvoke(function);
            Assert.True(result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(30)), "the UI thread is blocked");
            try
            {
                return (T)ApplicationManager.ChooseProjectPage.EndInvoke(result);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        public void Run(Action action)
        {
            Run<object>(() => { action(); return null; });
        }

        /// <summary>Starts the action on the UI thread without waiting for it (it opens a modal page).</summary>
        public void Post(Action action)
        {
            ApplicationManager.ChooseProjectPage.BeginInvoke(action);
        }

        /// <summary>Waits until the condition, checked on the UI thread, holds.</summary>
        public void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!Run(condition))
            {
                Assert.True(DateTime.Now < end, "timed out on " + Run(() => Top == null ? "no page" : Top.GetType().Name + " " + Top.Text + " " + Texts(Top)));
                Thread.Sleep(100);
            }
        }

        /// <summary>The page on top of the navigation.</summary>
        public Form Top
        {
            get
            {
                return Run(() =>
                {
                    Form top = null;
                    foreach (Form form in Application.OpenForms)
                        if (form.Visible)
                            top = form;
                    return top;
                });
            }
        }

        /// <summary>Exits the application, unless the test did.</summary>
        public void Dispose()
        {
            if (m_thread.IsAlive && ApplicationManager.ChooseProjectPage.IsHandleCreated)
                Run(() => ApplicationManager.ExitApplication());
            Assert.True(m_thread.Join(TimeSpan.FromSeconds(30)), "the application did not exit");
        }

        /// <summary>A field of a page (its controls are private).</summary>
        public static T Field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                System.Reflection.FieldInfo field = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        /// <summary>Calls a private method of a page, as its menu item or list would.</summary>
        public static object Call(object owner, string name, params object[] args)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                System.Reflection.MethodInfo method = type.GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
                if (method != null)
                    return method.Invoke(owner, args);
            }
            throw new MissingMethodException(owner.GetType().Name, name);
        }

        /// <summary>The texts of the visible controls of a page, in order.</summary>
        public static string Texts(Control control)
        {
            System.Text.StringBuilder texts = new System.Text.StringBuilder();
            foreach (Control child in control.Controls)
            {
                if (child.Visible && !string.IsNullOrEmpty(child.Text))
                    texts.Append('[').Append(child.Text).Append(']');
                texts.Append(Texts(child));
            }
            return texts.ToString();
        }
    }
}
