// Stand-in for the maker's web configurator contracts: a control that edits a task's settings in the application
// builder (IWebConfigurator), a user control that gives a task's defaults (IDefaultWebConfiguration), and the
// attribute that names a task's configurator type.
using System;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public interface IWebConfigurator
    {
        /// <summary>The control being configured.</summary>
        System.Web.UI.Control ControlToConfigure { get; set; }
    }

    public interface IDefaultWebConfiguration
    {
        void SetDefaultConfiguration(System.Web.UI.Control control);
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
