/*
 * Handles REST requests for geoprocessing resources at four depths: the service, one task, one job
 * of that task, and one input or result of that job. Each class extends the previous one, so a
 * deeper handler reuses the lookups above it. Service info is built once per service name and kept
 * in the shared cache. Task info is found by display name among that service's tasks, and its
 * parameters are split by direction. Job state is fetched through a proxy on the first read of any
 * job property. Each handler picks a formatter from the requested format and falls back to HTML
 * carrying an invalid-format exception.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Runtime.InteropServices;
using System.Net;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GPServer
{
    internal class GPServerRequestHandler : RequestHandler
    {
        private string serviceName;
        private GPServiceInfo gpServiceInfo;

        /// <summary>
        /// The base constructor runs first. Reading GPServiceInfo here then loads the service
        /// description. If that load fails, the localized error goes into Errors instead of being
        /// thrown, so the request still reaches a formatter that can report it.
        /// </summary>
        public GPServerRequestHandler(HttpContext context, string folder, string GPServiceName)
            : base(context, folder)
        {
            this.serviceName = GPServiceName;

            if (GPServiceInfo == null)
            {
                string error = string.Format(GetString("Rest_ServiceNotAvailable"), serviceName, "GPServer");
                Errors.Add(error);
            }
        }

        public string GPServiceName
        {
            get { return serviceName; }
        }

        public string ServiceDescription
        {
            get { return GPServiceInfo.Description; }
        }

        /// <summary>
        /// Falls back to an empty list when the service description is unavailable, so the task
        /// search in ToolInfo finds nothing instead of failing on null.
        /// </summary>
        public List<GPToolInfo> Tasks
        {
            get
            {
                GPServiceInfo info = GPServiceInfo;
                return info != null ? info.Tasks : new List<GPToolInfo>();
            }
        }

        public string ResultMapServerName
        {
            get
            {
                return GPServiceInfo.ResultMapServerName;
            }
        }

        public ESRI.ArcGIS.ADF.ArcGISServer.esriExecutionType ExecutionType
        {
            get
            {
                return GPServiceInfo.ExecutionType;
            }
        }

        /// <summary>
        /// Format is matched exactly against "html" and "json". Any other value, such as "kmz" at
        /// service level, gets the HTML formatter carrying an invalid-format exception, so the page
        /// can show the error.
        /// </summary>
        protected override ResponseFormatter GetFormatter()
        {
            switch (Format)
            {
                case "html":
                    return new GPServerHtmlFormatter(this);
                case "json":
                    return new GPServerJsonFormatter(this);
            }

            return new GPServerHtmlFormatter(this)
            {
                RestException = RestUtils.GetInvalidFormatException()
            };
        }

        public override string HelpPage
        {
            get { return RestConfig.Help.GPService.GPServer; }
        }

        public GPServerProxy GetProxy()
        {
            // Builds a new proxy on every call for the configured server, this service and the
            // request's identity. The callers in this file dispose it with a using block.
            return GPServerProxy.Create(RestConfig.GISServer.ServerName, serviceName, Identity);
        }

        /// <summary>
        /// Returns null, and logs, when the service cannot be described. Callers such as
        /// ServiceDescription do not check for that.
        /// </summary>
        public GPServiceInfo GPServiceInfo
        {
            // Only a successful load is kept in gpServiceInfo. After an exception the field stays
            // null, so the next read tries the load again and logs again.
            get
            {
                if (gpServiceInfo == null)
                {
                    try
                    {
                        GetGPServiceInfo();
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.Message);
                        return null;
                    }
                }

                return gpServiceInfo;
            }
        }

        /// <summary>
        /// Looks up the cache under a per-service key, for example "Buffer.GPServiceInfokey" for a
        /// service named Buffer. On a miss it builds the description from the server and stores it,
        /// and the value AddToCache returns becomes the field.
        /// </summary>
        private void GetGPServiceInfo()
        {
            string cacheKey = String.Format("{0}.GPServiceInfokey", serviceName); // key specific for GPService

            if (!ReadFromCache<GPServiceInfo>(cacheKey, ref gpServiceInfo))
            {
                gpServiceInfo = AddToCache(cacheKey,
                    new GPServiceInfo(RestConfig.GISServer.ServerName, serviceName, Identity));
            }
        }
    }

    internal class GPTaskRequestHandler : GPServerRequestHandler
    {
        private string taskName;
        private ESRI.ArcGIS.ADF.ArcGISServer.GPToolInfo toolInfo;
        private List<GPParameterInfo> outputParameters;
        private List<GPParameterInfo> inputParameters;
        private string styleUrl;

        /// <summary>
        /// If the service itself failed to load, Tasks is empty and ToolInfo is null. In that case
        /// this task error is recorded in addition to the service error.
        /// </summary>
        public GPTaskRequestHandler(HttpContext context, string folder, string GPServiceName, string taskName)
            : base(context, folder, GPServiceName)
        {
            this.taskName = taskName;

            if (ToolInfo == null)
            {
                string error = string.Format(GetString("Rest_GPTaskNotAvailable"), taskName);
                Errors.Add(error);
            }
        }

        public string TaskName
        {
            get { return taskName; }
        }

        /// <summary>
        /// Finds the task by exact, case-sensitive DisplayName and keeps what RestUtils.Copy
        /// returns for the first match. When nothing matches, the field stays null and the search
        /// repeats on every read.
        /// </summary>
        public GPToolInfo ToolInfo
        {
            get
            {
                if (toolInfo == null)
                {
                    foreach (ESRI.ArcGIS.ADF.ArcGISServer.GPToolInfo currentToolInfo in Tasks)
                    {
                        if (currentToolInfo.DisplayName == taskName)
                        {
                            toolInfo = ESRI.ArcGIS.REST.RestUtils.Copy<ESRI.ArcGIS.ADF.ArcGISServer.GPToolInfo>(currentToolInfo);
                            break;
                        }
                    }
                }

                return toolInfo;
            }
        }

        /// <summary>
        /// Built once from ToolInfo, which must not be null here. Every parameter whose direction
        /// is not input counts as an output. This list and InputParameters therefore hold each
        /// parameter exactly once between them, in the tool's order.
        /// </summary>
        public List<GPParameterInfo> OutputParameters
        {
            get
            {
                if (outputParameters == null)
                {
                    outputParameters = new List<GPParameterInfo>();

                    foreach (GPParameterInfo parameterInfo in ToolInfo.ParameterInfo)
                    {
                        if (parameterInfo.Direction != esriGPParameterDirection.esriGPParameterDirectionInput)
                            outputParameters.Add(parameterInfo);
                    }
                }

                return outputParameters;
            }
        }

        /// <summary>
        /// Holds only the parameters whose direction is exactly input. Like OutputParameters, it is
        /// cached after the first read.
        /// </summary>
        public List<GPParameterInfo> InputParameters
        {
            get
            {
                if (inputParameters == null)
                {
                    inputParameters = new List<GPParameterInfo>();
                    foreach (GPParameterInfo parameterInfo in ToolInfo.ParameterInfo)
                    {
                        if (parameterInfo.Direction == esriGPParameterDirection.esriGPParameterDirectionInput)
                            inputParameters.Add(parameterInfo);
                    }
                }
                return inputParameters;
            }
        }

        public override string HelpPage
        {
            get { return RestConfig.Help.GPService.Task; }
        }

        public string StyleUrl
        {
            get
            {
                return styleUrl;
            }
        }

        protected override ResponseFormatter GetFormatter()
        {
            switch (Format)
            {
                case "html":
                    return new GPTaskHtmlFormatter(this);
                case "json":
                    return new GPTaskJsonFormatter(this);
            }

            return new GPTaskHtmlFormatter(this)
            {
                RestException = RestUtils.GetInvalidFormatException()
            };
        }

        /// <summary>
        /// The styleUrl name matches in any letter case, and its value is stored as given. All
        /// other names go on to the base handler.
        /// </summary>
        protected override void ProcessQueryParameter(string name, string value)
        {
            if (String.Compare(name, "styleUrl", true) == 0)
            {
                styleUrl = value;
                return;
            }

            base.ProcessQueryParameter(name, value);
        }
    }

    internal class GPJobRequestHandler : GPTaskRequestHandler
    {
        private string jobID;
        /// <summary>
        /// Stays null until CheckJob has read the job status. ETagObject relies on this to tell a
        /// checked job from an unchecked one.
        /// </summary>
        private esriJobStatus? jobStatus;
        private GPResult result; //should not be used for inputs
        private GPValue[] inputValues;
        private JobMessage[] jobMessages;
        private bool checkedJob;
        private bool returnMessages = true;

        public GPJobRequestHandler(HttpContext context, string folder, string GPServiceName, string taskName, string jobID)
            : base(context, folder, GPServiceName, taskName)
        {
            this.jobID = jobID;
        }

        public string JobID
        {
            get { return jobID; }
        }

        /// <summary>
        /// After a check that completed, the status always has a value, because CheckJob assigns it
        /// before any later step can fail. After a check that threw, Value throws on this and every
        /// later read.
        /// </summary>
        public esriJobStatus JobStatus
        {
            get
            {
                EnsureJobChecked();
                return jobStatus.Value;
            }
        }

        public GPResult Result
        {
            get
            {
                EnsureJobChecked();
                return result;
            }
        }

        public GPValue[] JobInputs
        {
            get
            {
                EnsureJobChecked();
                return inputValues;
            }
        }

        public JobMessage[] JobMessages
        {
            get
            {
                EnsureJobChecked();
                return jobMessages;
            }
        }

        public bool ReturnMessages
        {
            get
            {
                EnsureJobChecked();
                return returnMessages;
            }
        }

        /// <summary>
        /// The flag is set before CheckJob runs, so the proxy calls happen at most once per request
        /// and a failed check is not retried.
        /// </summary>
        private void EnsureJobChecked()
        {
            if (!checkedJob)
            {
                checkedJob = true;
                CheckJob();
            }
        }

        /// <summary>
        /// bool.TryParse accepts only true or false, in any letter case, and sets the flag to false
        /// for anything else, so returnMessages=1 turns messages off. This must run before any job
        /// property is read, because CheckJob reads the flag only once.
        /// </summary>
        protected override void ProcessQueryParameter(string name, string value)
        {
            if (String.Compare(name, "returnMessages", true) == 0)
            {
                bool.TryParse(value, out returnMessages);
                return;
            }

            base.ProcessQueryParameter(name, value);
        }

        /// <summary>
        /// Uses one proxy for every call. A failure to read the status becomes a 500 RestException.
        /// Failures fetching inputs or messages are only added to Errors, so the status and results
        /// can still be shown.
        /// </summary>
        private void CheckJob()
        {
            using (GPServerProxy proxy = GetProxy())
            {
                try
                {
                    jobStatus = proxy.GetJobStatus(JobID);
                }
                catch (Exception ex)
                {
                    throw new RestException(ex.Message, ex, System.Net.HttpStatusCode.InternalServerError);
                }
                // Results and inputs are fetched only for succeeded jobs. For every other status,
                // result and inputValues stay null.
                if (jobStatus == esriJobStatus.esriJobSucceeded)
                {
                    // When the task has no output parameters, no result call is made and result
                    // stays null.
                    if (OutputParameters.Count > 0)
                    {
                        // Results come back densified and with the URL transport type, not the
                        // embedded transport that GetParameter may choose for KMZ.
                        GPResultOptions options = new GPResultOptions();
                        options.DensifyFeatures = true;
                        options.TransportType = esriGDSTransportType.esriGDSTransportTypeUrl;
                        options.TransportTypeSpecified = true;

                        int count = OutputParameters.Count;
                        string[] parameterNames = new string[count];
                        for (int i = 0; i < count; i++)
                        {
                            parameterNames[i] = OutputParameters[i].Name;
                        }
                        // One call fetches all outputs, with names in OutputParameters order.
                        result = proxy.GetJobResult(JobID, parameterNames, options);
                    }

                    try
                    {
                        // this should never fail, but we've gotten
                        // one report that it does from their service.
                        // report and continue
                        int count = InputParameters.Count;
                        string[] parameterNames = new string[count];
                        for (int i = 0; i < count; i++)
                        {
                            parameterNames[i] = InputParameters[i].Name;
                        }
                        inputValues = proxy.GetJobInputValues(JobID, parameterNames);
                    }
                    catch
                    {
                        jobMessages = null;
                        Errors.Add(string.Format(GetString("Rest_UnableToGetJobInputs"), TaskName, JobID));
                    }
                }
                // Messages are fetched for any job status, not only for succeeded jobs.
                if (returnMessages)
                {
                    try
                    {
                        jobMessages = proxy.GetJobMessages(JobID);
                    }
                    catch
                    {
                        jobMessages = null;
                        Errors.Add(string.Format(GetString("Rest_UnableToGetJobMessages"), TaskName, JobID));
                    }
                }
            }
        }

        public override string HelpPage
        {
            get { return RestConfig.Help.GPService.Job; }
        }

        protected override ResponseFormatter GetFormatter()
        {
            switch (Format)
            {
                case "html":
                    return new GPJobHtmlFormatter(this);
                case "json":
                    return new GPJobJsonFormatter(this);
                case "kmz":
                    // The KMZ name is the task's display name with spaces and slashes turned into
                    // underscores, so "Clip / Ship" becomes "Clip___Ship". An empty display name
                    // gives "results".
                    string name = !string.IsNullOrEmpty(ToolInfo.DisplayName) ? ToolInfo.DisplayName.Replace(' ', '_').Replace('/','_') : "results";
                    return new GPJobKmlFormatter(this, name);
            }

            return new GPJobHtmlFormatter(this)
            {
                RestException = RestUtils.GetInvalidFormatException()
            };
        }

        public override object ETagObject
        {
            get
            {
                // Reads the field rather than JobStatus, so computing the ETag never triggers the
                // job check. It is null until some job property has been read.
                return this.jobStatus.HasValue ? (object)jobStatus.Value : null;
            }
        }

        public override ResponseCacheMode ResponseCacheMode
        {
            get
            {
                return ResponseCacheMode.DYNAMIC;
            }
        }
    }

    internal class GPParameterRequestHandler : GPJobRequestHandler
    {
        private string paramRequestType;
        private string paramName;
        private GPValue param;
        public GPParameterInfo paramInfo;
        private string returnType = "";
        private int? minLodPixels;
        private int? maxLodPixels;
        private bool kmzEmbedded;

        public GPParameterRequestHandler(HttpContext context, string folder, string GPServiceName,
            string taskName, string jobID, string paramRequestType, string paramName)
            : base(context, folder, GPServiceName, taskName, jobID)
        {
            this.paramRequestType = paramRequestType;
            this.paramName = paramName;
        }

        public string ParamRequestType
        {
            get { return paramRequestType; }
        }

        public string ParamName
        {
            get { return paramName; }
        }

        /// <summary>
        /// A null from GetParameter is not cached, so every read of a missing value calls the
        /// server again.
        /// </summary>
        public GPValue Parameter
        {
            get
            {
                if (param == null)
                {
                    param = GetParameter();
                }
                return param;
            }
        }

        public bool KmzEmbedded
        {
            get
            {
                return kmzEmbedded;
            }
        }

        /// <summary>
        /// Handles two request types, matched exactly. "inputs" fetches only the named input value.
        /// "results" fetches only the named output, and only for a succeeded job. Any other type,
        /// any other status, or an empty reply yields null.
        /// </summary>
        private GPValue GetParameter()
        {
            if (paramRequestType == "inputs")
            {
                GPValue[] inputs;
                using (GPServerProxy proxy = GetProxy())
                {
                    inputs = proxy.GetJobInputValues(JobID, new string[] { paramName });
                }
                if (inputs != null)
                {
                    // Only the first element is used, since exactly one name was requested.
                    return inputs[0];
                }
            }
            else if (paramRequestType == "results" && JobStatus == esriJobStatus.esriJobSucceeded)
            {
                // Reading JobStatus in the condition above runs CheckJob first, which may already
                // fetch every output. This call still asks again for just the one parameter, with
                // its own options.
                GPResultOptions options = new GPResultOptions();
                options.DensifyFeatures = true;
                options.TransportType = esriGDSTransportType.esriGDSTransportTypeUrl;
                options.TransportTypeSpecified = true;
                // For KMZ the result is requested as KML. When the service has no result map
                // service and the parameter is a feature set layer or raster type, the data is
                // embedded instead of linked, and kmzEmbedded records that for the formatter.
                if (Format == "kmz")
                {
                    options.Format = "KML";

                    if (string.IsNullOrEmpty(ResultMapServerName))
                    {
                        string dataType = ParameterInfo.DataType;
                        if (dataType == "GPFeatureRecordSetLayer" || dataType == "GPRasterDataLayer" || dataType == "GPRasterData")
                        {
                            kmzEmbedded = true;
                            options.TransportType = esriGDSTransportType.esriGDSTransportTypeEmbedded;
                            options.TransportTypeSpecified = true;
                        }
                    }
                }

                GPResult result; 
                using (GPServerProxy proxy = GetProxy())
                {
                    result = proxy.GetJobResult(JobID, new string[] { paramName }, options);
                }
                if (result != null && result.Values != null)
                {
                    return result.Values[0];
                }
            }
            return null;
        }

        public string ReturnType
        {
            get { return returnType; }
        }

        public GPParameterInfo ParameterInfo
        {
            get
            {
                // Matches on Name, not on DisplayName as ToolInfo does, exactly and
                // case-sensitively. When no parameter has that name, the field stays null and the
                // search repeats on each read.
                if (paramInfo == null)
                {
                    foreach (GPParameterInfo currentParamInfo in ToolInfo.ParameterInfo)
                    {
                        if (currentParamInfo.Name == paramName)
                        {
                            paramInfo = currentParamInfo;
                            break;
                        }
                    }
                }

                return paramInfo;
            }
        }

        public int? MinLodPixels
        {
            get { return minLodPixels; }
        }

        public int? MaxLodPixels
        {
            get { return maxLodPixels; }
        }

        public override string HelpPage
        {
            get
            {
                // The request type is compared ignoring case here, unlike in GetParameter. Any
                // other type falls back to the job help page.
                if (String.Compare(paramRequestType, "inputs", true) == 0)
                {
                    return RestConfig.Help.GPService.Input;
                }
                else if (String.Compare(paramRequestType, "results", true) == 0)
                {
                    return RestConfig.Help.GPService.Result;
                }

                return base.HelpPage;
            }
        }

        protected override void ProcessQueryParameter(string name, string value)
        {
            // returntype must be lowercase to match, while the other names match in any letter
            // case. An LOD value that does not parse as an int, such as minLodPixels=abc, is
            // dropped: the field stays null and the pair is not passed to the base handler.
            if (name == "returntype")
            {
                returnType = value;
                return;
            }
            else if (String.Compare(name, "minLodPixels", true) == 0)
            {
                int mpixels;
                if (int.TryParse(value, out mpixels))
                {
                    minLodPixels = mpixels;
                    return;
                }
            }
            else if (String.Compare(name, "maxLodPixels", true) == 0)
            {
                int mpixels;
                if (int.TryParse(value, out mpixels))
                {
                    maxLodPixels = mpixels;
                    return;
                }
            }
            else
            {
                base.ProcessQueryParameter(name, value);
            }
        }

        protected override ResponseFormatter GetFormatter()
        {
            switch (Format)
            {
                case "html":
                    return new GPParameterHtmlFormatter(this);
                case "json":
                    return new GPParameterJsonFormatter(this);
                case "image":
                    return new GPParameterImageFormatter(this);
                case "kmz":
                    // The KMZ name is the parameter name with spaces and slashes replaced by
                    // underscores. It is "param" when that name is empty, and null when no
                    // parameter matches.
                    string name = ParameterInfo != null ? (!string.IsNullOrEmpty(ParameterInfo.Name) ? ParameterInfo.Name.Replace(' ', '_').Replace('/', '_') : "param") : null;
                    return new GPParameterKmzFormatter(this, name);
            }
            return new GPParameterHtmlFormatter(this)
            {
                RestException = RestUtils.GetInvalidFormatException()
            };
        }

        public override object ETagObject
        {
            get
            {
                // Reading Parameter here may call the server. When the value converts to
                // GPRecords, the records form the ETag; otherwise the parameter description's
                // Value does.
                if (Parameter != null)
                {
                    GPRecords records = GPRecords.CreateGPRecords(Parameter);
                    if (records != null)
                        return records.Records;
                    return this.paramInfo.Value;
                }
                return null;
            }
        }

        public override ResponseCacheMode ResponseCacheMode
        {
            get
            {
                return ResponseCacheMode.DYNAMIC;
            }
        }
    }
}
