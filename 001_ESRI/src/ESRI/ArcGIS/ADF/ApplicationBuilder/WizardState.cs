/*
 * Keeps one wizard state object per ASP.NET session under a fixed key, holding a mode, a config
 * path, an ADFWebApplication model and a hashtable of temporary settings. Current returns the
 * stored object, creating and storing it on first access. LoadFromPhysicalPath replaces the model
 * with one loaded from disk, and SaveToPhysicalPath writes it back. Clear and Dispose empty the
 * settings and clear the model's session state, and only Clear also removes the session entry.
 */
using System;
using System.Collections;
using System.Web;

namespace ESRI.ArcGIS.ADF.ApplicationBuilder
{
    [Serializable]
    public class WizardState : IDisposable
    {
        /// <summary>
        /// Every instance is stored under this single key, so a session holds at most one wizard
        /// state.
        /// </summary>
        private const string wizardStateKey = "SiteBuilder_WizardState";
        private WizardMode _wizardMode;
        private string _configPath;
        private global::ADFWebApplication _ApplicationModel;

        private Hashtable _tempSettings = new Hashtable();

        /// <summary>
        /// The constructor is private, so instances come only from Current.
        /// </summary>
        private WizardState()
        {
        }

        #region Properties

        public WizardMode WizardMode
        {
            get { return _wizardMode; }
            set { _wizardMode = value; }
        }

        public string ConfigPath
        {
            get { return _configPath; }
            set { _configPath = value; }
        }

        public global::ADFWebApplication ApplicationModel
        {
            get { return _ApplicationModel; }
            set { _ApplicationModel = value; }
        }

        public Hashtable TempSettings
        {
            get { return _tempSettings; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Delegates to the model, so a model must already be set, for example by
        /// LoadFromPhysicalPath.
        /// </summary>
        public bool HasArcGISLocalDatasources()
        {
            return ApplicationModel.HasArcGISLocalDatasources();
        }

        public void ChangeWebApplicationIdentity(Identity iden)
        {
            _ApplicationModel.WebApplicationIdentity = iden;
        }

        /// <summary>
        /// Any earlier model is discarded, and the site is assigned before the load runs.
        /// </summary>
        public void LoadFromPhysicalPath(string websitePhysicalPath, global::Site webSite)
        {
            _ApplicationModel = null;
            _ApplicationModel = new global::ADFWebApplication(websitePhysicalPath);
            _ApplicationModel.Website = webSite;
            _ApplicationModel.LoadWebApplicationFromPhysicalPath(true);
        }

        /// <summary>
        /// Runs in order: set the path, save, then clean up the website.
        /// </summary>
        public void SaveToPhysicalPath(string webSitePhysicalPath)
        {
            _ApplicationModel.WebsitePhysicalPath = webSitePhysicalPath;
            _ApplicationModel.SaveToPhysicalPath();
            _ApplicationModel.PerformWebsiteHousekeeping();
        }

        #endregion

        #region Session Handling

        /// <summary>
        /// Creates a state object only when a session exists to hold it; with no HttpContext or
        /// session it throws instead of returning an unstored object.
        /// </summary>
        public static WizardState Current
        {
            get
            {
                WizardState currentObject = null;
                if (HttpContext.Current != null && HttpContext.Current.Session != null)
                {
                    currentObject = (WizardState)HttpContext.Current.Session[wizardStateKey];
                }

                if (currentObject == null)
                {
                    currentObject = new WizardState();

                    if (HttpContext.Current != null && HttpContext.Current.Session != null)
                    {
                        HttpContext.Current.Session[wizardStateKey] = currentObject;
                    }
                    else
                    {
                        throw new ApplicationException("Unable to retrieve session from HttpContext");
                    }
                }

                return currentObject;
            }
        }

        /// <summary>
        /// Each access to Current returns the same stored object, so every step here acts on one
        /// instance. Removing the key makes the next access to Current create a fresh state. A
        /// session must be available, or the first access to Current throws.
        /// </summary>
        public static void Clear()
        {
            if (Current._ApplicationModel != null)
                Current._ApplicationModel.ClearStateFromSession();

            Current.Dispose();
            Current._ApplicationModel = null;
            Current.TempSettings.Clear();
            HttpContext.Current.Session[wizardStateKey] = null;
            HttpContext.Current.Session.Remove(wizardStateKey);
        }


        #endregion

        #region IDisposable Members

        /// <summary>
        /// Empties the state but leaves it in the session, so Current still returns this same, now
        /// empty, object.
        /// </summary>
        public void Dispose()
        {
            TempSettings.Clear();
            if (ApplicationModel != null)
            {
                ApplicationModel.ClearStateFromSession();
            }

            ApplicationModel = null;
        }

        #endregion
    }
}
