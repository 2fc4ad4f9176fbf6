/*
 * Handles a geoprocessing task request, either as an asynchronous job submission or as a
 * synchronous execution. Query parameters arrive one at a time through ProcessQueryParameter. The
 * two env settings become spatial references, and names that match a task parameter are converted
 * to GPValue and stored in UserInputs. Problems are added to Errors rather than thrown.
 * ValidateRequest then checks that the task's execution type fits the request kind and, when
 * allowed, calls SubmitJob or ExecuteTask. Both of these build their options, environment and
 * value array through GetTaskParameters before calling the proxy; a submitted job sets RedirectUrl
 * to its job resource, while an executed task keeps its result in ExecuteResult.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GPServer
{
    class SubmitGPTaskRequestHandler : GPTaskRequestHandler
    {
        /// <summary>
        /// Set only by SubmitJob from the server's reply; ValidateRequest appends it to the
        /// redirect URL.
        /// </summary>
        private string jobID;
        private string outSrStr;        // string value of out_sr
        private string outProcessStr;   // string value of process_sr
        /// <summary>
        /// Assigned by SetOutSr and passed as the result spatial reference in GetTaskParameters;
        /// stays null when env:outSR is absent or empty.
        /// </summary>
        private SpatialReference outSR;
        /// <summary>
        /// When non-null, sent to the server as the "SpatialReference" environment property.
        /// </summary>
        private SpatialReference outProcessSR;

        private bool isAsyncRequest;
        /// <summary>
        /// Set only by ExecuteTask; it stays null for a submitted job or when the task was not run.
        /// </summary>
        private GPResult executeResult;

        /// <summary>
        /// Becomes true in ExecuteTask only for kmz output whose single output parameter is a
        /// feature record set or raster type.
        /// </summary>
        private Boolean kmzEmbedded = false;

        public SubmitGPTaskRequestHandler(HttpContext context, string folder,
            string GPServiceName, string taskName, bool asyncRequest)
            : base(context, folder, GPServiceName, taskName)
        {
            this.isAsyncRequest = asyncRequest;
        }

        /// <summary>
        /// Null means not computed yet; the first read scans the parameters once and caches the
        /// answer.
        /// </summary>
        private Boolean? usesInputParams = null;
        public Boolean TaskUsesInputParams
        {
            get
            {
                if (usesInputParams == null)
                {
                    usesInputParams = false;

                    foreach (GPParameterInfo param in ToolInfo.ParameterInfo)
                    {
                        if (param.Direction == esriGPParameterDirection.esriGPParameterDirectionInput)
                        {
                            // if the task has at least one input parameter, it uses input params
                            usesInputParams = true;
                            break;
                        }
                    }
                }

                // False when the task has no parameters or only non-input ones, such as a task
                // with only outputs.
                return (bool)usesInputParams;
            }

        }

        /// <summary>
        /// Keyed by the parameter's declared name, not the lowercased query name. Only successfully
        /// converted or defaulted values are stored here.
        /// </summary>
        private Dictionary<string, GPValue> userInputs = new Dictionary<string, GPValue>();

        public Dictionary<string, GPValue> UserInputs
        {
            get { return userInputs; }
        }

        /// <summary>
        /// Raw query text for every matched task parameter, including empty and unconvertible
        /// values.
        /// </summary>
        private Dictionary<string, string> userInputsStr = new Dictionary<string, string>();

        public Dictionary<string, string> UserInputsStr
        {
            get { return userInputsStr; }
        }


        public string JobID
        {
            get { return jobID; }
        }

        public string OutSrStr
        {
            get { return outSrStr; }
        }


        public string OutProcessStr
        {
            get { return outProcessStr; }
        }


        public bool IsAsyncRequest
        {
            get { return isAsyncRequest; }
        }

        public GPResult ExecuteResult
        {
            get { return executeResult; }
        }

        public bool KmzEmbedded
        {
            get { return kmzEmbedded; }
        }

        public override ResponseCacheMode ResponseCacheMode
        {
            // Responses from this handler are never cached.
            get { return ResponseCacheMode.NONE; }
        }

        public override string HelpPage
        {
            get
            {
                if (isAsyncRequest)
                {
                    // The help page follows the request kind: submit for async requests, execute
                    // otherwise.
                    return RestConfig.Help.GPService.Submit;
                }
                else
                {
                    return RestConfig.Help.GPService.Execute;
                }
            }
        }

        protected override ResponseFormatter GetFormatter()
        {
            switch (Format)
            {
                case "html":
                    return new SubmitGPTaskHtmlFormatter(this);
                case "json":
                    return new SubmitGPTaskJsonFormatter(this);
                case "kmz":
                    // The kmz file name comes from the tool's display name, with spaces and
                    // slashes turned into underscores, so "Buffer Points" becomes "Buffer_Points".
                    // Without a display name it is "results".
                    return new SubmitGPTaskKmzFormatter(this, string.IsNullOrEmpty(ToolInfo.DisplayName) ? "results" : ToolInfo.DisplayName.Replace(' ', '_').Replace('/', '_'));
                default:
                    // An unknown format still renders the HTML page, carrying an invalid-format
                    // exception.
                    return new SubmitGPTaskHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
            }
        }

        protected override void ProcessQueryParameter(string name, string value)
        {
            // check if this is any of the parameters passed in by user
            // out_sr
            if (string.Compare(name, "env:outSR", true) == 0)
            {
                outSrStr = value;
                SetOutSr(value);
            }

            // process_sr
            else if (string.Compare(name, "env:processSR", true) == 0)
            {
                outProcessStr = value;
                SetOutProcessSr(value);
            }

            // check if it's one of the user defined parameters
            else
            {
                foreach (GPParameterInfo param in ToolInfo.ParameterInfo)
                {
                    // Only the parameter name is lowercased, so a match needs the query name to
                    // arrive in lowercase. For example, "Input_Features" matches "input_features".
                    if (param.Name.ToLower() == name)
                    {
                        // The raw text is recorded before conversion, so it is kept even if
                        // conversion fails. Dictionary.Add throws ArgumentException if the same
                        // parameter is processed twice.
                        userInputsStr.Add(param.Name, value);
                        SetInputParameter(param, value);
                        return;
                    }
                }

                // Names that are neither env settings nor task parameters go to the base handler.
                base.ProcessQueryParameter(name, value);
            }
        }

        #region Process Parameters

        /// <summary>
        /// An empty value leaves outSR null without an error. Text that isn't an integer adds an
        /// error and leaves outSR unchanged. An integer with no known coordinate system adds an
        /// error, but the unknown reference is still stored.
        /// </summary>
        private void SetOutSr(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                int wkid;
                if (!int.TryParse(value, out wkid))
                {
                    Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "env:outSR"));
                    return;
                }
                outSR = RestUtils.WKIDToSpatialReference(wkid);
                if ((outSR as UnknownCoordinateSystem) != null)
                {
                    Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "env:outSR"));
                }
            }
        }

        /// <summary>
        /// Follows the same rules as SetOutSr, but for env:processSR and outProcessSR.
        /// </summary>
        private void SetOutProcessSr(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                int wkid;
                if (!int.TryParse(value, out wkid))
                {
                    Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "env:processSR"));
                    return;
                }
                outProcessSR = RestUtils.WKIDToSpatialReference(wkid);
                if ((outProcessSR as UnknownCoordinateSystem) != null)
                {
                    Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "env:processSR"));
                }
            }
        }

        private void SetInputParameter(GPParameterInfo param, string value)
        {
            GPValue gpval = null;

            if (String.IsNullOrEmpty(value))
            {
                // An empty value falls back to the parameter's default, which may itself be null,
                // in which case nothing is stored.
                gpval = param.Value;
            }
            else
            {
                try
                {
                    gpval = GPUtils.ConvertToGPValue(param, value);
                    if (gpval == null)
                    {
                        // A null conversion result counts as an invalid value, just as an
                        // exception does.
                        Errors.Add(string.Format(GetString("Rest_InvalidParameterValue"), param.Name));
                    }
                }
                catch (Exception ex)
                {
                    Errors.Add(string.Format(GetString("Rest_InvalidParameterValue"), param.Name));
                    // The exception message is added as a second error after the generic one.
                    Errors.Add(ex.Message);
                }
            }

            if (gpval != null)
            {
                // A parameter whose value failed to convert is left out, so GetGPValues treats it
                // as not supplied.
                userInputs.Add(param.Name, gpval);
            }
        }

        #endregion Process Parameters

        #region submit & execute gp task

        /// <summary>
        /// Only queues the job and records its id; it does not wait for a result.
        /// </summary>
        internal void SubmitJob()
        {
            GPResultOptions gpOptions;
            PropertySet envProps;
            GPValue[] valArray;

            GetTaskParameters(out gpOptions, out envProps, out valArray);

            // The proxy is disposed once the call returns.
            using (GPServerProxy proxy = GetProxy())
            {
                // SubmitJob and ExecuteTask both use ToolInfo.Name.
                jobID = proxy.SubmitJob(ToolInfo.Name, valArray, gpOptions, envProps);
            }
        }

        internal void ExecuteTask()
        {
            GPResultOptions gpOptions;
            PropertySet envProps;
            GPValue[] valArray;

            GetTaskParameters(out gpOptions, out envProps, out valArray);

            //if output format is kmz
            if (Format == "kmz")
            {
                // For kmz output, the server is asked for KML.
                gpOptions.Format = "KML";
                // Embedded transport is used only when there is exactly one output parameter of
                // these types. Otherwise the URL transport set in GetTaskParameters stays in
                // place.
                if (this.OutputParameters.Count == 1)
                {
                    string dataType = this.OutputParameters[0].DataType;
                    if ((dataType == "GPFeatureRecordSetLayer") || (dataType == "GPRasterDataLayer") || (dataType == "GPRasterData"))
                    {
                        kmzEmbedded = true;
                        gpOptions.TransportType = esriGDSTransportType.esriGDSTransportTypeEmbedded;
                        gpOptions.TransportTypeSpecified = true;
                    }
                }
            }

            using (GPServerProxy proxy = GetProxy())
            {
                executeResult = proxy.Execute(ToolInfo.Name, valArray, gpOptions, envProps);
            }
        }

        /// <summary>
        /// Both SubmitJob and ExecuteTask use these shared settings: densified features, URL
        /// transport and the requested output spatial reference, which may be null. envProps is
        /// null unless a process spatial reference was given.
        /// </summary>
        private void GetTaskParameters(out GPResultOptions options, out PropertySet envProps, out GPValue[] valArray)
        {
            options = new GPResultOptions();
            options.DensifyFeatures = true;
            options.DensifyFeaturesSpecified = true;
            options.TransportType = esriGDSTransportType.esriGDSTransportTypeUrl;
            options.TransportTypeSpecified = true;
            options.SpatialReference = outSR;

            envProps = null;
            if (outProcessSR != null)
            {
                envProps = new PropertySet();
                PropertySetProperty newProperty = new PropertySetProperty();
                newProperty.Key = "SpatialReference";
                newProperty.Value = outProcessSR;
                envProps.PropertyArray = new PropertySetProperty[] { newProperty };
            }

            List<GPValue> gpValues = GetGPValues();

            // Produces an empty array, never null, when there are no values.
            valArray = gpValues.Count > 0 ? gpValues.ToArray() : new GPValue[0];
        }

        /// <summary>
        /// Builds one entry per input parameter, in ToolInfo order. An optional input the user
        /// didn't give is added as a null entry. A required one falls back to its default, or else
        /// is skipped with an error. Because it adds to Errors, calling it is also how missing
        /// required inputs get reported.
        /// </summary>
        private List<GPValue> GetGPValues()
        {
            List<GPValue> gpValues = new List<GPValue>();
            foreach (GPParameterInfo param in ToolInfo.ParameterInfo)
            {
                if (param.Direction == esriGPParameterDirection.esriGPParameterDirectionInput)
                {
                    bool mandatory = param.ParamType == esriGPParameterType.esriGPParameterTypeRequired;

                    string paramName = param.Name;

                    GPValue val; // may be null if the parameter is optional and the user didn't specify it
                    userInputs.TryGetValue(paramName, out val);
                    GPValue defaultVal = param.Value; // may be null

                    // A required input with no user value uses its default; if there is none, an
                    // error is recorded and the slot is skipped, so the task is not run.
                    if (mandatory && val == null)
                    {
                        if (defaultVal != null)
                        {
                            gpValues.Add(defaultVal);
                        }
                        else
                        {
                            Errors.Add(string.Format(GetString("Rest_ParamNotSpecified"), paramName));
                        }
                    }
                    else
                    {
                        gpValues.Add(val);
                    }
                }
            }
            return gpValues;
        }

        /// <summary>
        /// Mismatched execution types throw a 400 error, and a failure while running or submitting
        /// throws a 500 error with the original exception inside. If the task has inputs but none
        /// were supplied, nothing runs and no error is added.
        /// </summary>
        internal void ValidateRequest()
        {
            // Missing required inputs are reported only when the user supplied at least one input.
            if (UserInputs.Count > 0)
            {
                // Records any required input that is missing before deciding whether to run.
                GetGPValues();
            }

            if (IsAsyncRequest)
            {
                if (ExecutionType == esriExecutionType.esriExecutionTypeSynchronous)
                {
                    // 400 - Bad Request
                    throw new RestException(GetString("Rest_SubmitJobNotAllowed"), null, HttpStatusCode.BadRequest);
                }

                // A task without input parameters always runs. A task with inputs runs only when
                // at least one was supplied and no error has been recorded, including errors from
                // the base handler.
                if (!TaskUsesInputParams || (UserInputs.Count > 0 && Errors.Count == 0))
                {
                    try
                    {
                        SubmitJob();

                        // Cuts RawUrl just before its last "submitJob", ignoring case, then
                        // appends jobs/{id}. For example, ".../GPServer/Buffer/submitJob?f=json"
                        // becomes ".../GPServer/Buffer/jobs/j1?f=json".
                        StringBuilder sb = new StringBuilder(RawUrl.Substring(0, RawUrl.LastIndexOf("submitJob", StringComparison.CurrentCultureIgnoreCase)));
                        sb.AppendFormat("{0}/{1}", "jobs", JobID);

                        if (Format == "kmz")
                        {
                            // A kmz request is redirected to the job's kml/job.kmz resource.
                            sb.AppendFormat("/{0}/{1}", "kml", "job.kmz");
                        }

                        sb.AppendFormat("?f={0}", Format);

                        if (!string.IsNullOrEmpty(Callback))
                        {
                            // The callback name is URL-encoded before it is put back into the
                            // query string.
                            sb.AppendFormat("&{0}={1}", "callback", Context.Server.UrlEncode(Callback));
                        }

                        RedirectUrl = sb.ToString();
                    }
                    catch (Exception ex)
                    {
                        // Any failure during submission or URL building ends up here.
                        throw new RestException(GetString("Rest_ErrorSubmittingJob"), ex, HttpStatusCode.InternalServerError);
                    }
                }
            }
            else
            {
                // A synchronous request is refused when the task only runs asynchronously.
                if (ExecutionType == esriExecutionType.esriExecutionTypeAsynchronous)
                {
                    // 400 - Bad Request
                    throw new RestException(GetString("Rest_ExecuteNotAllowed"), null, HttpStatusCode.BadRequest);
                }

                if (!TaskUsesInputParams || (UserInputs.Count > 0 && Errors.Count == 0))
                {
                    try
                    {
                        ExecuteTask();
                    }
                    catch (Exception ex)
                    {
                        throw new RestException(GetString("Rest_ErrorExecutingTask"), ex, HttpStatusCode.InternalServerError);
                    }
                }
            }
        }
        #endregion submit & execute gp task
    }

}
