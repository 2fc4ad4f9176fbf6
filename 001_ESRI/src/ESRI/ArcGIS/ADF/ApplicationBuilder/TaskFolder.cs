/*
 * One node in a tree of tasks: a named folder holding task entries and nested subfolders. Both
 * lists are created with the folder and have no setters, so callers fill them in place and never
 * replace them.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ESRI.ArcGIS.ADF.ApplicationBuilder
{
    public class TaskFolder
    {
        string _folderName;
        List<TaskInfo> _tasks = new List<TaskInfo>();
        List<TaskFolder> _taskFolders = new List<TaskFolder>();

        public TaskFolder(string folderName)
        {
            _folderName = folderName;
        }

        public string FolderName
        {
            get { return _folderName; }
            set { _folderName = value; }
        }

        public List<TaskInfo> Tasks
        {
            get { return _tasks; }
        }

        public List<TaskFolder> TaskFolders
        {
            get { return _taskFolders; }
        }
    }
}
