// Stand-in for the GIS server (see ServerStore.cs): the geoprocessing jobs, one folder per job under the server's
// jobs directory (directories.xml, type "jobs"), holding job.xml: the job's status, its input and result values and
// its messages. Feature sets are kept as layers of the map document format (fields and features as WKT).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace GisServer
{
    public partial class ServerStore
    {
        /// <summary>The folder of a job (under the jobs directory).</summary>
        public string GetJobFolder(string jobId)
        {
            ServerDirectory jobs = Directories.Find(d => d.Type == "jobs");
            if (jobs == null)
                throw new InvalidOperationException("The GIS server has no jobs directory.");
            if (jobId.IndexOfAny(new[] { '/', '\\', '.' }) >= 0)
                throw new ArgumentException("Not a job id: " + jobId);
            return Path.Combine(Resolve(jobs.Path), jobId);
        }

        /// <summary>A job by its id, or null.</summary>
        public GPJob GetJob(string jobId)
        {
            string file = Path.Combine(GetJobFolder(jobId), "job.xml");
            return File.Exists(file) ? Read<GPJob>(file) : null;
        }

        public void WriteJob(GPJob job)
        {
            Write(Path.Combine(GetJobFolder(job.Id), "job.xml"), job);
        }
    }

    [XmlRoot("job")]
    public class GPJob
    {
        [XmlAttribute("id")] public string Id;
        [XmlAttribute("service")] public string Service;
        [XmlAttribute("task")] public string Task;
        /// <summary>Submitted, Executing, Succeeded or Failed.</summary>
        [XmlAttribute("status")] public string Status;
        [XmlAttribute("submitted")] public DateTime Submitted;
        [XmlElement("input")] public List<GPJobValue> Inputs = new List<GPJobValue>();
        [XmlElement("result")] public List<GPJobValue> Results = new List<GPJobValue>();
        [XmlElement("message")] public List<GPJobMessage> Messages = new List<GPJobMessage>();
    }

    public class GPJobValue
    {
        [XmlAttribute("name")] public string Name;
        [XmlAttribute("dataType")] public string DataType;
        [XmlAttribute("units")] public string Units;
        /// <summary>The spatial reference's well-known id of a feature set's geometries.</summary>
        [XmlAttribute("wkid")] public int Wkid;
        /// <summary>A simple value, as invariant text.</summary>
        [XmlAttribute("value")] public string Value;
        /// <summary>A feature set or record set.</summary>
        [XmlElement("layer")] public Layer Features;
    }

    public class GPJobMessage
    {
        /// <summary>Informative, Warning, Error ...</summary>
        [XmlAttribute("type")] public string Type;
        [XmlText] public string Text;
    }
}
