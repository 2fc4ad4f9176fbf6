// Stand-in for the maker's web configurator contracts: a control that edits a task's settings in the application
// builder (IWebConfigurator: told the page's other controls, checks the resources the task needs, and raises
// completed with the task's markup tag, or canceled), a user control that gives a task's defaults
// (IDefaultWebConfiguration), and the attribute that names a task's configurator type.
using System;
using System.Web.UI;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public interface IWebConfigurator
    {
        /// <summary>The control being configured.</summary>
        Control ControlToConfigure { get; set; }

        /// <summary>The page's other controls (its resource managers) that the task can use.</summary>
        ControlCollection AdditionalControls { get; set; }

        /// <summary>Whether the page has the resources the task needs; else why not.</summary>
        bool ValidateResources(out string message);

        event WebConfigurationCompleteEventHandler WebConfigurationCompleted;
        event WebConfigurationCanceledEventHandler WebConfigurationCanceled;
    }

    public class WebConfigurationCompleteEventArgs : EventArgs
    {
        public WebConfigurationCompleteEventArgs(Control configuredWebControl, string designTimeTag)
        {
            ConfiguredWebControl = configuredWebControl;
            DesignTimeTag = designTimeTag;
        }

        public Control ConfiguredWebControl { get; private set; }
        /// <summary>The configured control's markup tag.</summary>
        public string DesignTimeTag { get; private set; }
    }

    public delegate void WebConfigurationCompleteEventHandler(object sender, WebConfigurationCompleteEventArgs args);
    public delegate void WebConfigurationCanceledEventHandler(object sender, EventArgs args);

    /// <summary>A task needs a supporting service (a geocode or geoprocessing resource) that the page lacks.</summary>
    public class SupportingServiceRequiredException : Exception
    {
        public SupportingServiceRequiredException(string message) : base(message) { }
    }

    public interface IDefaultWebConfiguration
    {
        void SetDefaultConfiguration(Control control);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class WebConfiguratorAttribute : Attribute
    {
        public WebConfiguratorAttribute(Type webConfiguratorType)
        {
            WebConfiguratorType = webConfiguratorType;
        }

        public Type WebConfiguratorType { get; private set; }
    }
}
