/*
 * Keeps a project's list of ITask objects and reads and writes them as Task elements inside a
 * Tasks element. Each Task element records the task's assembly and type name. When a task is read,
 * a serializer is chosen for a known built-in type, or the type is loaded from the named assembly.
 * Deserialization is run on the thread of the project chooser page when needed. Disposal closes
 * page tasks and disposes the others.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Reflection;
using System.Windows.Forms;
using System.Threading;

using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Status;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    [XmlRoot("Tasks")]
    public sealed class TaskCollection : List<ITask>, IXmlSerializable, IDisposable
    {
        public XmlSchema GetSchema()
        {
            return (null);
        }

        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            // If the reader is not on a Tasks element, nothing is read and the reader is not
            // moved.
            if (reader.Name == "Tasks")
            {
                if (reader.IsEmptyElement)
                {
                    reader.Read(); // Advance from start tag
                    return;
                }
                reader.Read(); // advance from start tag
                while (true)
                {
                    // ReadTask always moves the reader past the Task element. Null results from
                    // empty or unreadable tasks are left out of the list.
                    if (reader.Name == "Task")
                    {
                        ITask task = ReadTask(reader);
                        if (task != null)
                        {
                            base.Add(task);
                        }
                    }
                    else
                    {
                        // The Tasks end tag, or the end of the input, ends the loop. Other nodes
                        // are skipped.
                        if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            reader.Read(); // Advance from end tag
                            return;
                        }
                        if (reader.EOF)
                            return;
                        reader.Skip();
                    }
                }
            }
        }

        /// <summary>
        /// Only Task elements are written. The enclosing Tasks element comes from the XmlRoot
        /// attribute when this collection is serialized through XmlSerializer.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            for (int i = 0; i < Count; i++)
            {
                this.WriteTask(writer, this[i]);
            }
        }

        /// <summary>
        /// Returns null for an empty Task element, for an unknown or unloadable type, and for a
        /// type that does not implement ITask.
        /// </summary>
        private ITask ReadTask(XmlReader reader)
        {
            ITask task = null;
            if (reader.IsEmptyElement)
            {
                reader.Read(); // Advance from start
                return (null);
            }
            string strType = reader.GetAttribute("type");
            string assembly = reader.GetAttribute("assembly");
            // This is the depth of the Task element itself. The cleanup loop below uses it to find
            // the matching end tag.
            int depth = reader.Depth;
            reader.Read(); // Advance from start element			

            XmlSerializer serializer = null;
            // The type attribute is compared with the full names of the built-in task types. These
            // can be deserialized without loading an assembly by name.
            if (strType == typeof(CollectFeaturesModule).FullName)
            {
                serializer = new XmlSerializer(typeof(CollectFeaturesModule));
            }
            else if (strType == typeof(SearchFeaturesModule).FullName)
            {
                serializer = new XmlSerializer(typeof(SearchFeaturesModule));
            }
            else if (strType == typeof(FeatureListPage).FullName)
            {
                serializer = new XmlSerializer(typeof(FeatureListPage));
            }
            else if (strType == typeof(StatusMenuPage).FullName)
            {
                serializer = new XmlSerializer(typeof(StatusMenuPage));
            }
            else if (strType == typeof(SynchronizePage).FullName)
            {
                serializer = new XmlSerializer(typeof(SynchronizePage));
            }
            else if (strType == typeof(MapPage).FullName)
            {
                serializer = new XmlSerializer(typeof(MapPage));
            }

            if (serializer != null)
            {
                // When called off the UI thread, deserialization is run through Invoke on the
                // chooser page. Task objects are then created on the thread that owns that page,
                // and the caller blocks until this finishes.
                if (ApplicationManager.ChooseProjectPage.InvokeRequired)
                {
                    ApplicationManager.ChooseProjectPage.Invoke(new ThreadStart(
                        delegate()
                        {
                            task = (ITask)serializer.Deserialize(reader);
                        }));
                }
                else
                {
                    // On this path a deserialization error is caught and the task stays null.
                    try
                    {
                        task = (ITask)serializer.Deserialize(reader);
                    }
                    catch (Exception e)
                    {
                        string message = e.Message;
                    }
                }
            }
            else
            {
                try
                {
                    // Tasks that are not built in are loaded by the assembly name written by
                    // WriteTask. A missing or bad assembly attribute, a load failure or a bad type
                    // is caught by the empty catch, and the method returns null.
                    Assembly assem = Assembly.Load(assembly);
                    Type type = assem.GetType(strType);
                    if (type != null && typeof(ITask).IsAssignableFrom(type))
                    {
                        serializer = new XmlSerializer(type);
                        if (ApplicationManager.ChooseProjectPage.InvokeRequired)
                        {
                            ApplicationManager.ChooseProjectPage.Invoke(new ThreadStart(
                                delegate()
                                {
                                    task = (ITask)serializer.Deserialize(reader);
                                }));
                        }
                        else
                        {
                            task = (ITask)serializer.Deserialize(reader);
                        }
                    }
                }
                catch (Exception) { }
            }
            // Deserialize leaves the reader on the Task end tag; content that was not read is
            // skipped up to it, and this steps past it.
            while (reader.Depth > depth && !reader.EOF)
                reader.Skip();
            reader.Read(); // Advance from closing element			
            return (task);
        }

        private void WriteTask(XmlWriter writer, ITask task)
        {
            // For a non-generic type, ToString gives the same text as FullName, which ReadTask
            // compares against. The assembly's full name is what Assembly.Load receives when the
            // task is read.
            Type type = task.GetType();
            if (type != null)
            {
                writer.WriteStartElement("Task");// Task
                writer.WriteAttributeString("assembly", type.Assembly.FullName);
                writer.WriteAttributeString("type", type.ToString());
                XmlSerializer serializer = new XmlSerializer(type);
                serializer.Serialize(writer, task);
                writer.WriteEndElement();
            }
        }

        #region IDisposable Members

        /// <summary>
        /// The finalizer passes false, so it does not touch the tasks and only marks the collection
        /// as disposed.
        /// </summary>
        ~TaskCollection()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool m_disposed = false;

        private void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            try
            {
                if (disposing)
                {
                    for (int i = 0; i < this.Count; i++)
                    {
                        // Page tasks are closed with Close(false) rather than disposed. Every
                        // other task is disposed directly.
                        if (this[i] is PageBase)
                        {
                            ((PageBase)this[i]).Close(false);
                        }
                        else
                        {
                            this[i].Dispose();
                        }
                    }

                    this.Clear();
                }
            }
            finally
            {
                // The flag is set in finally, so even if closing a task throws, later Dispose
                // calls do nothing.
                m_disposed = true;
            }
        }
        #endregion
    }
}
