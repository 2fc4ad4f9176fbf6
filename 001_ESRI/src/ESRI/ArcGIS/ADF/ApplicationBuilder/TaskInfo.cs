/*
 * Describes one configurable task and builds its runtime objects. XML serialization writes it as a
 * "Task" element and stores only Name, DisplayName, Type, TagPrefix, UserControlConfigurator and
 * TaskControl, as attributes; ID, Tag, Path and Title exist only at run time. The Type string is
 * resolved through GetTaskControlType, and both CreateTaskControl and CreateConfigurator depend on
 * that lookup. Control paths are stored as short names, and the getters join them to folders from
 * AppSettings each time they are read.
 */
using System;
using System.Xml.Serialization;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Reflection;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using System.Web;

namespace ESRI.ArcGIS.ADF.ApplicationBuilder
{
    /* Holds information about a single Task */
    [Serializable()]
    [XmlType("Task")]
    public class TaskInfo
    {
        /// <summary>
        /// Set by the two-argument constructor or the XML serializer; no member checks or
        /// normalises it.
        /// </summary>
        private string _name;
        private string _id;
        private string _displayName;
        private string _type;
        private string _tag;
        /// <summary>
        /// Null is kept here, but the Path getter turns it into an empty string.
        /// </summary>
        private string _path;
        private string _title;
        /// <summary>
        /// Used by CreateTaskControl to strip "prefix:" out of _tag.
        /// </summary>
        private string _tagPrefix;
        /// <summary>
        /// Raw control name without a folder; the TaskControl getter adds the tasks folder on every
        /// read.
        /// </summary>
        private string _taskControl;
        /// <summary>
        /// Raw configurator name without a folder; the UserControlConfigurator getter adds the
        /// configurators folder on every read.
        /// </summary>
        private string _userControlConfigurator;

        public TaskInfo()
        {
        }

        public TaskInfo(string name, string type)
        {
            _name = name;
            _type = type;
        }

        [XmlAttribute]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [XmlIgnore]
        public string ID
        {
            get
            {
                // Created on first read and then kept, so repeated reads match. Because the
                // property is XmlIgnore, each deserialized instance gets a fresh value.
                // Guid.ToString() gives 36 characters with dashes, which leaves 32 hex characters
                // here.
                if (string.IsNullOrEmpty(_id))
                {
                    _id = Guid.NewGuid().ToString().Replace("-", "");
                }
                return _id;
            }
            set { _id = value; }
        }

        [XmlAttribute]
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        [XmlAttribute]
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        [XmlAttribute]
        public string TagPrefix
        {
            get { return _tagPrefix; }
            set { _tagPrefix = value; }
        }

        [XmlIgnore]
        public string Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        [XmlIgnore]
        public string Path
        {
            get { return _path ?? string.Empty; }
            set { _path = value; }
        }

        [XmlIgnore]
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        [XmlAttribute]
        public string UserControlConfigurator
        {
            // Getter makes the actual location of the control configurator transparent
            get 
            {
                // Null or empty is passed through unchanged. Only a real name is combined, for
                // example folder "~/Configurators/" plus "My.ascx" gives
                // "~/Configurators/My.ascx".
                if (string.IsNullOrEmpty(_userControlConfigurator))
                    return _userControlConfigurator;
                else
                    return System.Web.VirtualPathUtility.Combine(AppSettings.UserControlTaskConfiguratorsPath, _userControlConfigurator);
            }
            set { _userControlConfigurator = value; }
        }

        [XmlAttribute]
        public string TaskControl
        {
            // Getter makes the actual location of the task control transparent
            get 
            {
                // Null or empty is returned as is. Otherwise the path is built by
                // GenerateTaskControlRelativePath, which yields an empty string if the combine
                // fails.
                if (string.IsNullOrEmpty(_taskControl))
                    return _taskControl;
                else
                    return GenerateTaskControlRelativePath(AppSettings.UserControlTasksPath);
            }
            set { _taskControl = value; }
        }

        /* Creates an instance of the task control represented in by the Type */
        public ITask CreateTaskControl()
        {
            ITask task = null;
            // With a tag, the control is created through ControlInfo. Without one, the resolved
            // type is instantiated directly. In both branches _type has to resolve through
            // Type.GetType.
            if (!String.IsNullOrEmpty(_tag))
            {
                // Need to strip off the tag prefix
                string cleanTag = _tag.Replace(_tagPrefix + ":", "");

                // Get the type of the task
                Type taskType = GetTaskControlType();

                ControlInfo controlInfo = new ControlInfo(cleanTag, taskType);
                // Unlike the else branch, this is a hard cast, so an object that does not
                // implement ITask throws InvalidCastException instead of giving null.
                task = (ITask)controlInfo.CreateInstance();
            }
            else
            {
                Type taskType = GetTaskControlType();
                // Uses the type's public parameterless constructor from its own assembly; "as"
                // gives null when the instance is not an ITask.
                task = taskType.Assembly.CreateInstance(taskType.FullName) as ITask;
            }
            
            return task;
        }

        /* Creates the instance of the tasks configurator object */
        public object CreateConfigurator()
        {
            Type taskControlType = GetTaskControlType();
            // An unresolvable Type is the only case that throws; every later failure ends in a
            // null return.
            if (taskControlType == null)
            {
                throw new ApplicationException("Could not get type information for " + _type + " using System.Type.GetType");
            }

            IWebConfigurator configurator = null;

            // Load the user control configurator for this task
            if (!string.IsNullOrEmpty(UserControlConfigurator))
            {
                try
                {
                    // Attempt to load the UCC (configurator) that is specified on this task
                    configurator = null;

                    // LoadControl needs the current request's handler to be a Page. Outside a page
                    // request, configurator stays null.
                    if (HttpContext.Current != null && HttpContext.Current.Handler != null)
                    {
                        Page taskPage = HttpContext.Current.Handler as Page;

                        if (taskPage != null)
                        {
                            configurator = taskPage.LoadControl(UserControlConfigurator) as IWebConfigurator;
                        }
                    }
                    return configurator;
                }
                catch
                {
                    // Unable to load the user control configurator
                    return null;
                }
            }

            // Second choice: a WebConfiguratorAttribute on the task type names a configurator
            // class, which is created through its parameterless constructor.
            WebConfiguratorAttribute webConfigurator = (WebConfiguratorAttribute)Attribute.GetCustomAttribute(taskControlType, typeof(WebConfiguratorAttribute));
            if (webConfigurator != null)
            {
                // it has a WebConfigurator attribute - use that
                Type webConfiguratorType = webConfigurator.WebConfiguratorType;
                configurator = webConfiguratorType.Assembly.CreateInstance(webConfiguratorType.FullName) as IWebConfigurator;
                return configurator;
            }

            // All else fails, try to load the TaskControl as a UserControl configurator
            if (!string.IsNullOrEmpty(TaskControl))
            {
                try
                {
                    if (HttpContext.Current != null && HttpContext.Current.Handler != null)
                    {
                        Page taskPage = HttpContext.Current.Handler as Page;
                        if (taskPage != null)
                        {
                            IDefaultWebConfiguration taskConfiguratorControl = taskPage.LoadControl(TaskControl) as IDefaultWebConfiguration;

                            if (taskConfiguratorControl != null)
                                return taskConfiguratorControl;
                        }
                    }
                }
                catch
                {
                    // Unable to find a configurator
                }
            }
            return null;
        }

        public Type GetTaskControlType()
        {
            // Type.GetType returns null when the name is not found. Types outside the calling
            // assembly and mscorlib need an assembly-qualified name.
            return System.Type.GetType(_type);
        }

        // Combines the given relative path with the task control
        public string GenerateTaskControlRelativePath(string relativePath)
        {
            string path;
            try
            {
                // VirtualPathUtility.Combine resolves the name against the base the way a URL is
                // resolved, so the base should end in a slash. It throws for a base that is not
                // rooted, which is caught and turned into an empty string.
                path = System.Web.VirtualPathUtility.Combine(relativePath, _taskControl);
            }
            catch
            {
                path = string.Empty;
            }
            return path;
        }

        /// <summary>
        /// Returns a clone of this TaskInfo
        /// </summary>
        public TaskInfo Clone()
        {
            // Set attributes of TaskInfoClone
            TaskInfo TaskInfoClone = new TaskInfo(_name, _type) 
            {
                TagPrefix = this.TagPrefix,
                Path = Path,
                Title = Title,
                Tag = Tag,

                // unique properties
                ID = ID,
                _taskControl = _taskControl,
                _userControlConfigurator = _userControlConfigurator
            };

            return TaskInfoClone;
        } 
    }
}
