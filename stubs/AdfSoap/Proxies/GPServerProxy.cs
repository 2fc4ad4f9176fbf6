// Stand-in for the maker's SOAP proxy of geoprocessing services (GPServerProxy): the geoprocessing service's end
// point itself. Its tasks are those of the service's toolbox (stubs/GisServer/Toolbox.cs); a task runs the
// stand-in's own operation that the toolbox names: "Buffer" buffers each input feature by the input linear unit and
// gives the buffers as the output feature set, each carrying the input feature's values and the inputs whose names
// its fields bear. A submitted job is kept in the store's jobs directory (ServerStore.Jobs.cs) and runs on a
// thread of its own, from submitted through executing to succeeded or failed; execute runs at once and keeps none.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ESRI.ArcGIS.Server;
using GisServer;
using NetTopologySuite.IO;
using Nts = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    /// <summary>
    /// Requests are answered in this process from the local server store; the library's proxy sends
    /// each one as a SOAP message to a server. SubmitJob and Execute take an environment but never
    /// apply it, while a real server applies the environment settings it is sent. Tasks run only
    /// the operations this class implements, whereas a real server runs the service's actual
    /// geoprocessing tools.
    /// </summary>
    public class GPServerProxy : ServiceProxy
    {
        /// <summary>The linear units of geoprocessing values, in meters (decimal degrees: the reference's own units).</summary>
        private static readonly Dictionary<esriUnits, double> meters = new Dictionary<esriUnits, double>
        {
            { esriUnits.esriInches, 0.0254 }, { esriUnits.esriFeet, 0.3048 }, { esriUnits.esriYards, 0.9144 }, { esriUnits.esriMiles, 1609.344 },
            { esriUnits.esriNauticalMiles, 1852 }, { esriUnits.esriMillimeters, 0.001 }, { esriUnits.esriCentimeters, 0.01 },
            { esriUnits.esriDecimeters, 0.1 }, { esriUnits.esriMeters, 1 }, { esriUnits.esriKilometers, 1000 }
        };

        protected GPServerProxy(string serviceName) : base(serviceName, "GPServer") { }

        protected GPServerProxy(IServerContext context) : base(context, "GPServer") { }

        public static GPServerProxy Create(string serverName, string serviceName, Identity identity)
        {
            // The server name and identity are ignored, and every proxy reads the local store. The
            // library's proxy instead addresses its requests to the server's URL.
            return new GPServerProxy(serviceName);
        }

        internal Toolbox Toolbox
        {
            get
            {
                Toolbox toolbox = Store.GetServiceData<Toolbox>(Service);
                if (toolbox == null)
                    throw Fault("The geoprocessing service '" + ServiceName + "' has no toolbox.");
                return toolbox;
            }
        }

        private Tool FindTool(string name)
        {
            Tool tool = Toolbox.Tools.Find(t => t.Name == name || t.DisplayName == name);
            if (tool == null)
                throw Fault("The task '" + name + "' does not exist in '" + ServiceName + "'.");
            return tool;
        }

        public string SubmitJob(string toolName, GPValue[] values, GPResultOptions options, PropertySet environment)
        {
            Tool tool = FindTool(toolName);
            GPJob job = new GPJob { Id = "j" + Guid.NewGuid().ToString("N"), Service = ServiceName, Task = tool.Name, Status = "Submitted", Submitted = DateTime.Now };
            job.Inputs = Inputs(tool, values);
            job.Messages.Add(new GPJobMessage { Type = "Informative", Text = "Submitted." });
            ServerStore store = Store;
            store.WriteJob(job);
            ThreadPool.QueueUserWorkItem(state => Run(store, job, tool));
            return job.Id;
        }

        private static void Run(ServerStore store, GPJob job, Tool tool)
        {
            job.Status = "Executing";
            job.Messages.Add(new GPJobMessage { Type = "Informative", Text = "Executing (" + tool.DisplayName + ")." });
            store.WriteJob(job);
            try
            {
                job.Results = Operate(tool, job.Inputs);
                job.Status = "Succeeded";
                job.Messages.Add(new GPJobMessage { Type = "Informative", Text = "Succeeded at " + DateTime.Now.ToString("F", CultureInfo.InvariantCulture) + "." });
            }
            catch (Exception e)
            {
                job.Status = "Failed";
                job.Messages.Add(new GPJobMessage { Type = "Error", Text = e.Message });
            }
            store.WriteJob(job);
        }

        public GPResult Execute(string toolName, GPValue[] values, GPResultOptions options, PropertySet environment)
        {
            Tool tool = FindTool(toolName);
            List<GPJobValue> results = Operate(tool, Inputs(tool, values));
            return new GPResult
            {
                Values = results.ConvertAll(r => ToGPValue(r, options)).ToArray(),
                Messages = new[] { new JobMessage { MessageType = esriJobMessageType.esriJobMessageTypeInformative, MessageDesc = "Executed (" + tool.DisplayName + ")." } }
            };
        }

        private GPJob Job(string jobID)
        {
            GPJob job = Store.GetJob(jobID);
            if (job == null || job.Service != ServiceName)
                throw Fault("The job '" + jobID + "' does not exist.");
            return job;
        }

        /// <summary>
        /// Jobs written by this class only ever have the status Submitted, Executing, Succeeded or
        /// Failed. A real server's jobs can also be waiting, timed out or cancelled.
        /// </summary>
        public esriJobStatus GetJobStatus(string jobID)
        {
            return (esriJobStatus)Enum.Parse(typeof(esriJobStatus), "esriJob" + Job(jobID).Status);
        }

        public JobMessage[] GetJobMessages(string jobID)
        {
            return Job(jobID).Messages.ConvertAll(m => new JobMessage
            {
                MessageType = (esriJobMessageType)Enum.Parse(typeof(esriJobMessageType), "esriJobMessageType" + m.Type), MessageDesc = m.Text
            }).ToArray();
        }

        public GPResult GetJobResult(string jobID, string[] outputParameterNames, GPResultOptions options)
        {
            GPJob job = Job(jobID);
            if (job.Status != "Succeeded")
                throw Fault("The job '" + jobID + "' has no results: it is " + job.Status + ".");
            return new GPResult { Values = Array.ConvertAll(outputParameterNames, name => ToGPValue(Find(job.Results, name), options)) };
        }

        public GPValue[] GetJobInputValues(string jobID, string[] inputParameterNames)
        {
            GPJob job = Job(jobID);
            return Array.ConvertAll(inputParameterNames, name => ToGPValue(Find(job.Inputs, name), null));
        }

        private GPJobValue Find(List<GPJobValue> values, string name)
        {
            GPJobValue value = values.Find(v => v.Name == name);
            if (value == null)
                throw Fault("The job has no parameter '" + name + "'.");
            return value;
        }

        // ---- the tasks ----

        internal static GPToolInfo ToolInfo(Tool tool)
        {
            return new GPToolInfo
            {
                Name = tool.Name, DisplayName = tool.DisplayName ?? tool.Name, Category = tool.Category, Help = tool.Help,
                ParameterInfo = tool.Parameters.ConvertAll(p => new GPParameterInfo
                {
                    Name = p.Name, DisplayName = p.DisplayName ?? p.Name, DataType = p.DataType, Category = "",
                    Direction = p.Direction == "Output" ? esriGPParameterDirection.esriGPParameterDirectionOutput : esriGPParameterDirection.esriGPParameterDirectionInput,
                    ParamType = (esriGPParameterType)Enum.Parse(typeof(esriGPParameterType), "esriGPParameterType" + p.Type),
                    Value = p.Value == null && p.Schema == null ? null : ToGPValue(new GPJobValue
                    {
                        Name = p.Name, DataType = p.DataType, Value = p.Value, Units = p.Units, Features = p.Schema, Wkid = 4326
                    }, null),
                    ChoiceList = p.Choices.Count > 0 ? p.Choices.ToArray() : null
                }).ToArray()
            };
        }

        /// <summary>The input values (given in the order of the task's input parameters) as the job keeps them.</summary>
        private static List<GPJobValue> Inputs(Tool tool, GPValue[] values)
        {
            List<GPJobValue> inputs = new List<GPJobValue>();
            List<ToolParameter> parameters = tool.Parameters.FindAll(p => p.Direction != "Output");
            for (int i = 0; i < parameters.Count; i++)
                inputs.Add(ToJobValue(parameters[i], values != null && i < values.Length ? values[i] : null));
            return inputs;
        }

        private static List<GPJobValue> Operate(Tool tool, List<GPJobValue> inputs)
        {
            // Any task whose operation is not Buffer fails here. A real geoprocessing service runs
            // whatever tool its toolbox holds.
            if (tool.Operation != "Buffer")
                throw new NotSupportedException("The GIS server stand-in has no operation '" + tool.Operation + "'.");
            GPJobValue features = inputs.Find(v => v.Features != null && v.Features.Features.Count > 0);
            GPJobValue distance = inputs.Find(v => v.DataType == "GPLinearUnit" && v.Value != null);
            if (features == null || distance == null)
                throw new ArgumentException("The task needs input features and a distance.");
            double metersPerUnit;
            meters.TryGetValue((esriUnits)Enum.Parse(typeof(esriUnits), distance.Units), out metersPerUnit);
            double d = double.Parse(distance.Value, CultureInfo.InvariantCulture);
            List<GPJobValue> results = new List<GPJobValue>();
            foreach (ToolParameter output in tool.Parameters.FindAll(p => p.Direction == "Output"))
            {
                Layer layer = new Layer { Id = 0, Name = output.Name, GeometryType = "Polygon", Fields = output.Schema.Fields };
                foreach (Feature feature in features.Features.Features)
                {
                    Nts.Geometry shape = GeometryServerProxy.BufferShape(new WKTReader().Read(feature.Wkt), features.Wkid, d, metersPerUnit);
                    Feature buffer = new Feature { Wkt = shape.AsText() };
                    foreach (GisServer.Field field in layer.Fields)
                    {
                        int index = features.Features.FieldIndex(field.Name);
                        GPJobValue input = inputs.Find(v => v.Name == field.Name);
                        buffer.Values.Add(field.Type == "OID" ? (layer.Features.Count + 1).ToString(CultureInfo.InvariantCulture) :
                            field.Type == "Geometry" ? "" : index >= 0 && index < feature.Values.Count ? feature.Values[index] : input != null ? input.Value : "");
                    }
                    layer.Features.Add(buffer);
                }
                results.Add(new GPJobValue { Name = output.Name, DataType = output.DataType, Wkid = features.Wkid, Features = layer });
            }
            return results;
        }

        // ---- values ----

        private static GPJobValue ToJobValue(ToolParameter parameter, GPValue value)
        {
            GPJobValue kept = new GPJobValue { Name = parameter.Name, DataType = parameter.DataType };
            RecordSet records = value is GPFeatureRecordSetLayer ? ((GPFeatureRecordSetLayer)value).RecordSet : value is GPRecordSet ? ((GPRecordSet)value).RecordSet : null;
            if (records != null)
            {
                Layer layer = new Layer { Name = parameter.Name, GeometryType = "" };
                kept.Wkid = 4326;
                foreach (Field f in records.Fields.FieldArray)
                {
                    layer.Fields.Add(new GisServer.Field { Name = f.Name, Alias = f.AliasName, Type = f.Type.ToString().Substring("esriFieldType".Length), Length = f.Length });
                    if (f.GeometryDef != null)
                    {
                        layer.GeometryType = f.GeometryDef.GeometryType.ToString().Substring("esriGeometry".Length);
                        kept.Wkid = SpatialReferences.WkidOf(f.GeometryDef.SpatialReference, kept.Wkid);
                    }
                }
                foreach (Record record in records.Records ?? new Record[0])
                {
                    Feature feature = new Feature();
                    foreach (object v in record.Values)
                        if (v is Geometry)
                        {
                            feature.Values.Add("");
                            feature.Wkt = Topology.ToNts((Geometry)v).AsText();
                        }
                        else
                            feature.Values.Add(v is DateTime ? ((DateTime)v).ToString("o") : Convert.ToString(v, CultureInfo.InvariantCulture));
                    layer.Features.Add(feature);
                }
                kept.Features = layer;
            }
            else if (value is GPLinearUnit)
            {
                kept.Value = ((GPLinearUnit)value).Value.ToString("R", CultureInfo.InvariantCulture);
                kept.Units = ((GPLinearUnit)value).Units.ToString();
            }
            else if (value is GPDate)
                kept.Value = ((GPDate)value).Value.ToString("o");
            else if (value != null)
                kept.Value = Convert.ToString(value.GetType().GetProperty("Value").GetValue(value, null), CultureInfo.InvariantCulture);
            return kept;
        }

        /// <summary>A kept value as a GP value of its data type; feature sets in the options' spatial reference.</summary>
        private static GPValue ToGPValue(GPJobValue kept, GPResultOptions options)
        {
            if (kept.Features != null)
            {
                MapDocument document = new MapDocument { Wkid = kept.Wkid, Layers = { kept.Features } };
                StoreMap map = new StoreMap(document);
                int outWkid = SpatialReferences.WkidOf(options == null ? null : options.SpatialReference, kept.Wkid);
                Fields fields = map.GetFields(kept.Features);
                foreach (Field f in fields.FieldArray)
                    if (f.GeometryDef != null)
                        f.GeometryDef.SpatialReference = SpatialReferences.Create(outWkid);
                RecordSet records = new RecordSet
                {
                    Fields = fields,
                    Records = kept.Features.Features.ConvertAll(feature => new Record
                    {
                        Values = kept.Features.Fields.ConvertAll(f => map.GetValue(kept.Features, feature, kept.Features.Fields.IndexOf(f), outWkid)).ToArray()
                    }).ToArray()
                };
                GisServer.Field oid = kept.Features.Fields.Find(f => f.Type == "OID"), shape = kept.Features.Fields.Find(f => f.Type == "Geometry");
                if (kept.DataType == "GPRecordSet")
                    return new GPRecordSet { RecordSet = records, OIDFieldName = oid == null ? null : oid.Name };
                return new GPFeatureRecordSetLayer { RecordSet = records, OIDFieldName = oid == null ? null : oid.Name, ShapeFieldName = shape == null ? null : shape.Name };
            }
            if (kept.Value == null)
                return null;
            switch (kept.DataType)
            {
                case "GPLinearUnit": return new GPLinearUnit { Value = double.Parse(kept.Value, CultureInfo.InvariantCulture), Units = (esriUnits)Enum.Parse(typeof(esriUnits), kept.Units) };
                case "GPLong": return new GPLong { Value = int.Parse(kept.Value, CultureInfo.InvariantCulture) };
                case "GPDouble": return new GPDouble { Value = double.Parse(kept.Value, CultureInfo.InvariantCulture) };
                case "GPBoolean": return new GPBoolean { Value = bool.Parse(kept.Value) };
                case "GPDate": return new GPDate { Value = DateTime.Parse(kept.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) };
                default: return new GPString { Value = kept.Value };
            }
        }
    }
}
