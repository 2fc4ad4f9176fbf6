// Stand-in for the maker's task configurators: edits a task's title and the resource item it works on (one of the
// page's resource managers of the task's type). OK raises WebConfigurationCompleted with the task's markup tag,
// Cancel raises WebConfigurationCanceled (both are postbacks of the configurator's buttons).
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public class TaskConfigurator : CompositeControl, IWebConfigurator
    {
        private TextBox title;
        private DropDownList resource;

        private Control controlToConfigure;

        /// <summary>The task; one without an ID takes the configurator's (the ID its markup tag has).</summary>
        public Control ControlToConfigure
        {
            get { return controlToConfigure; }
            set
            {
                controlToConfigure = value;
                if (value != null && string.IsNullOrEmpty(value.ID))
                    value.ID = ID;
            }
        }
        public ControlCollection AdditionalControls { get; set; }

        public event WebConfigurationCompleteEventHandler WebConfigurationCompleted;
        public event WebConfigurationCanceledEventHandler WebConfigurationCanceled;

        private ResourceTask Task
        {
            get { return (ResourceTask)ControlToConfigure; }
        }

        /// <summary>The names of the items of the page's resource managers of the task's type.</summary>
        private System.Collections.Generic.List<string> ResourceNames()
        {
            System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
            if (AdditionalControls != null)
                foreach (Control control in AdditionalControls)
                    if (Task.ResourceManagerType.IsInstanceOfType(control))
                        foreach (GISResourceItem item in (System.Collections.IEnumerable)control.GetType().GetProperty("ResourceItems").GetValue(control, null))
                            names.Add(item.Name);
            return names;
        }

        /// <summary>A map task needs a map resource; a geocode or geoprocessing task a supporting service.</summary>
        public bool ValidateResources(out string message)
        {
            message = string.Empty;
            if (ResourceNames().Count > 0)
                return true;
            message = "The task '" + Task.Title + "' needs a resource of its kind (" + Task.ResourceManagerType.Name + ") in the application.";
            if (Task.ResourceManagerType != typeof(MapResourceManager))
                throw new SupportingServiceRequiredException(message);
            return false;
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            title = new TextBox { ID = "txtTitle", Text = Task.Title };
            resource = new DropDownList { ID = "lstResource" };
            foreach (string name in ResourceNames())
                resource.Items.Add(new ListItem(name) { Selected = name == Task.Resource });
            Button ok = new Button { ID = "btnOk", Text = "OK" };
            ok.Click += delegate { Complete(); };
            Button cancel = new Button { ID = "btnCancel", Text = "Cancel" };
            cancel.Click += delegate { if (WebConfigurationCanceled != null) WebConfigurationCanceled(this, EventArgs.Empty); };
            foreach (Control control in new Control[] { title, resource, ok, cancel })
                Controls.Add(control);
        }

        private void Complete()
        {
            Task.Title = title.Text;
            Task.Resource = resource.SelectedValue;
            if (WebConfigurationCompleted != null)
                WebConfigurationCompleted(this, new WebConfigurationCompleteEventArgs(Task, Tag(Task)));
        }

        /// <summary>The task's markup tag: "&lt;esri:Type ID runat Title Resource NavigationPath /&gt;".</summary>
        private static string Tag(ResourceTask task)
        {
            ESRI.ArcGIS.ADF.XmlHelper xml = new ESRI.ArcGIS.ADF.XmlHelper();
            StringBuilder tag = new StringBuilder("<esri:" + task.GetType().Name);
            tag.AppendFormat(" ID=\"{0}\" runat=\"server\"", xml.Encode(task.ID));
            foreach (string[] property in new[] { new[] { "Title", task.Title }, new[] { "Resource", task.Resource }, new[] { "NavigationPath", task.NavigationPath } })
                if (!string.IsNullOrEmpty(property[1]))
                    tag.AppendFormat(" {0}=\"{1}\"", property[0], xml.Encode(property[1]));
            return tag.Append(" />").ToString();
        }
    }
}
