/*
 * Handles a REST solve request against a network analysis route layer. Query parameters are
 * collected into a case-insensitive table of ParmInfo entries, converted onto a copy of the
 * service's default solver parameters, and sent to the server proxy. The constructor seeds that
 * table with literal defaults and, for route parameters, with string forms of the server defaults,
 * so omitted parameters round-trip back to the same values. The first read of SolveResults runs
 * the conversion and the solve once and caches the outcome. Problems are recorded in Errors, and
 * any recorded error blocks the solve.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Web;

using ESRI.ArcGIS.ADF.ArcGISServer;

using SpatialReference = ESRI.ArcGIS.ADF.ArcGISServer.SpatialReference;

namespace ESRI.ArcGIS.REST.NAServer
{
  using Geometry = ESRI.ArcGIS.ADF.ArcGISServer.Geometry;
  internal class SolveNAServerLayerRequestHandler : NAServerLayerRequestHandler
  {
    /// <summary>
    /// Outcome of the single solve attempt; stays null when the solve is blocked or the server call
    /// fails.
    /// </summary>
    private NAServerSolverResults solveResults;
    /// <summary>
    /// Set after the first attempt, so a null result is cached too and the proxy is called at most
    /// once per handler.
    /// </summary>
    private bool hasExecutedSolve = false;
    /// <summary>
    /// Lookup ignores case, so "OUTSR" and "outSR" reach the same entry; each value is the raw
    /// query string, a literal default or a cached server default.
    /// </summary>
    private Dictionary<string, ParmInfo> parms = new Dictionary<string, ParmInfo>(22, System.StringComparer.InvariantCultureIgnoreCase);
    /// <summary>
    /// Working copy of DefaultSolverParams; SetSolverParams mutates it and Solve receives it.
    /// </summary>
    private NAServerSolverParams solverParams;

    #region constructor

    public SolveNAServerLayerRequestHandler(HttpContext context, string folder, string naServiceName, string layerName)
      : base(context, folder, naServiceName, layerName)
    {
      // Other layer types only get an error here; the table is still built, but the error makes
      // CanExecuteSolve false.
      if (LayerType != esriNAServerLayerType.esriNAServerRouteLayer)
      {
        Errors.Add(GetString("Rest_SolveOperationNotSupported"));
      }

      // Only stops is mandatory; every other entry is optional and starts with a null value unless
      // a literal default is given.
      parms.Add("stops", new ParmInfo("stops", parmType.mandatory));
      parms.Add("barriers", new ParmInfo("barriers"));
      parms.Add("outSR", new ParmInfo("outSR"));
      parms.Add("ignoreInvalidLocations", new ParmInfo("ignoreInvalidLocations"));
      parms.Add("accumulateAttributeNames", new ParmInfo("accumulateAttributeNames"));
      parms.Add("impedanceAttributeName", new ParmInfo("impedanceAttributeName"));
      parms.Add("restrictionAttributeNames", new ParmInfo("restrictionAttributeNames"));
      parms.Add("restrictUTurns", new ParmInfo("restrictUTurns"));
      parms.Add("useHierarchy", new ParmInfo("useHierarchy"));
      // These four carry literal defaults, so CacheServerDefaults skips them and they always reach
      // bool.Parse in SetSolverParams, even when the query omits them.
      parms.Add("returnDirections", new ParmInfo("returnDirections", parmType.optional, "true"));
      parms.Add("returnRoutes", new ParmInfo("returnRoutes", parmType.optional, "true"));
      parms.Add("returnStops", new ParmInfo("returnStops", parmType.optional, "false"));
      parms.Add("returnBarriers", new ParmInfo("returnBarriers", parmType.optional, "false"));
      parms.Add("directionsLanguage", new ParmInfo("directionsLanguage"));
      parms.Add("outputLines", new ParmInfo("outputLines"));
      parms.Add("findBestSequence", new ParmInfo("findBestSequence"));
      parms.Add("preserveFirstStop", new ParmInfo("preserveFirstStop"));
      parms.Add("preserveLastStop", new ParmInfo("preserveLastStop"));
      parms.Add("useTimeWindows", new ParmInfo("useTimeWindows"));
      parms.Add("startTime", new ParmInfo("startTime"));
      parms.Add("outputGeometryPrecision", new ParmInfo("outputGeometryPrecision"));
      parms.Add("outputGeometryPrecisionUnits", new ParmInfo("outputGeometryPrecisionUnits"));
      parms.Add("directionsTimeAttributeName", new ParmInfo("directionsTimeAttributeName"));
      parms.Add("directionsLengthUnits", new ParmInfo("directionsLengthUnits"));
      parms.Add("attributeParameterValues", new ParmInfo("attributeParameterValues"));

      //cache default solver params
      solverParams = RestUtils.Copy<NAServerSolverParams>(DefaultSolverParams);

      //cache the default values for the parameters
      if (solverParams is NAServerRouteParams)
        CacheServerDefaults();
    }

    /// <summary>
    /// Returns the current string for a registered name, ignoring case; the name must be
    /// registered, since an unknown name leaves pi null and reading its value throws
    /// NullReferenceException.
    /// </summary>
    internal string GetParm(string name)
    {
      ParmInfo pi;
      parms.TryGetValue(name, out pi);
      return pi.value;
    }

    #endregion

    #region Properties

    public NAServerSolverParams SolverParams
    {
      get { return solverParams; }
    }

    public override string HelpPage
    {
      get { return this.RestConfig.Help.NAService.NASolve; }
    }

    /// <summary>
    /// Returns the field directly without triggering a solve, so it is null until SolveResults has
    /// been read.
    /// </summary>
    public override object ETagObject
    {
      get { return solveResults; }
    }

    public override ResponseCacheMode ResponseCacheMode
    {
      get { return ESRI.ArcGIS.REST.ResponseCacheMode.DYNAMIC; }
    }

    #endregion

    #region process input overrides

    protected override ResponseFormatter GetFormatter()
    {
      switch (Format)
      {
        case "html":
          return new SolveNAServerLayerHtmlFormatter(this);
        case "json":
          return new SolveNAServerLayerJsonFormatter(this);
      }
      // Unknown formats still get an HTML formatter, carrying the invalid-format exception for it
      // to report.
      return new SolveNAServerLayerHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
    }

    /// <summary>
    /// Joins names with commas and no spaces, e.g. ["Length","Time"] gives "Length,Time"; an empty
    /// array gives an empty string.
    /// </summary>
    private string ToCommaSep(string[] array)
    {
      string sep = string.Empty;
      StringBuilder sb = new StringBuilder(30);
      foreach (string name in array)
      {
        sb.Append(sep);
        sb.Append(name);
        sep = ",";
      }
      return sb.ToString();
    }

    /// <summary>
    /// Converts one route default to the string form SetSolverParams parses back, so an omitted
    /// parameter re-applies the server value unchanged.
    /// </summary>
    private string GetServerDefaultValue(string name)
    {
      NAServerRouteParams routeParams = (NAServerRouteParams)solverParams;

      if (string.Compare(name, "outSR", true) == 0)
      {
        return routeParams.OutputSpatialReference.WKID.ToString();
      }
      else if (string.Compare(name, "ignoreInvalidLocations", true) == 0)
      {
        bool ignoreInvalid = routeParams.IgnoreInvalidLocations;
        // bool.ToString yields "True" or "False", both of which bool.Parse accepts when the value
        // is read back.
        return ignoreInvalid.ToString();
      }
      else if (string.Compare(name, "accumulateAttributeNames", true) == 0)
      {
        return ToCommaSep(routeParams.AccumulateAttributeNames);
      }
      else if (string.Compare(name, "impedanceAttributeName", true) == 0)
      {
        return routeParams.ImpedanceAttributeName.ToString();
      }
      else if (string.Compare(name, "restrictionAttributeNames", true) == 0)
      {
        return ToCommaSep(routeParams.RestrictionAttributeNames);
      }
      else if (string.Compare(name, "restrictUTurns", true) == 0)
      {
        return routeParams.RestrictUTurns.ToString();
      }
      else if (string.Compare(name, "useHierarchy", true) == 0)
      {
        bool useH = routeParams.UseHierarchy;
        return useH.ToString();
      }
      else if (string.Compare(name, "directionsLanguage", true) == 0)
      {
        return routeParams.DirectionsLanguage;
      }
      else if (string.Compare(name, "outputLines", true) == 0)
      {
        // Enum defaults are cached by member name, which Enum.Parse turns back into the same
        // value.
        return routeParams.OutputLines.ToString();
      }
      else if (string.Compare(name, "findBestSequence", true) == 0)
      {
        bool findBS = routeParams.FindBestSequence;
        return findBS.ToString();
      }
      else if (string.Compare(name, "preserveFirstStop", true) == 0)
      {
        bool preserveFirst = routeParams.PreserveFirstStop;
        return preserveFirst.ToString();
      }
      else if (string.Compare(name, "preserveLastStop", true) == 0)
      {
        bool preserveLast = routeParams.PreserveLastStop;
        return preserveLast.ToString();
      }
      else if (string.Compare(name, "useTimeWindows", true) == 0)
      {
        return routeParams.UseTimeWindows.ToString();
      }
      else if (string.Compare(name, "directionsTimeAttributeName", true) == 0)
      {
        return routeParams.DirectionsTimeAttributeName;
      }
      else if (string.Compare(name, "directionsLengthUnits", true) == 0)
      {
        return routeParams.DirectionsLengthUnits.ToString();
      }
      else if (string.Compare(name, "outputGeometryPrecision", true) == 0)
      {
        // Precision is cached only together with its units, matching SetSolverParams, which
        // rejects a precision given without units.
        if (routeParams.OutputGeometryPrecision != null && routeParams.OutputGeometryPrecisionUnitsSpecified)
        {
          // Invariant formatting matches the invariant double.Parse used when the value is read
          // back.
          return Convert.ToString(routeParams.OutputGeometryPrecision, CultureInfo.InvariantCulture); //this is a double
        }
      }
      else if (string.Compare(name, "outputGeometryPrecisionUnits", true) == 0)
      {
        if (routeParams.OutputGeometryPrecisionUnitsSpecified)
        {
          return routeParams.OutputGeometryPrecisionUnits.ToString();
        }
      }
      // Names without a mapping here, such as stops, barriers, startTime and
      // attributeParameterValues, fall through to null.
      return null;
    }

    /// <summary>
    /// Fills optional entries that have no value yet with server defaults; entries that already
    /// hold a literal default keep it.
    /// </summary>
    private void CacheServerDefaults()
    {
      foreach (ParmInfo pi in parms.Values)
      {
        if (pi.type == parmType.optional && pi.value == null)
        {
          string value = GetServerDefaultValue(pi.name);
          // An empty default, such as an empty name list joined by ToCommaSep, leaves the value
          // null, so SetSolverParams skips that parameter.
          if (!string.IsNullOrEmpty(value))
          {
           pi.value = value;
          }
        }
      }
    }

    /// <summary>
    /// Names not in the table go to the base handler; matched names overwrite the stored value.
    /// </summary>
    protected override void ProcessQueryParameter(string name, string value)
    {
      ParmInfo pi;
      if (!parms.TryGetValue(name, out pi))
      {
        base.ProcessQueryParameter(name, value);
        return;
      }
      // Only the mandatory check happens here; an optional parameter given empty still replaces
      // its default, so "returnRoutes=" later fails bool.Parse and is reported invalid, while an
      // empty outSR is just skipped.
      if (pi.type == parmType.mandatory && string.IsNullOrEmpty(value))
      {
        Errors.Add(string.Format(GetString("Rest_ParamNotSpecified"), name));
        return;
      }
      pi.value = value;
    }

    internal bool CanExecuteSolve
    {
      get
      {
        if (Errors.Count > 0)
        {
          return false;
        }
        // Covers a query that never mentions stops, which ProcessQueryParameter would never see.
        string stops = GetParm("stops");
        if (string.IsNullOrEmpty(stops)) //should have been caught in process input, but just in case
        {
          return false;
        }
        return true;
      }
    }

    /// <summary>
    /// Lazily runs the solve on first read; later reads return the cached result, even a null one.
    /// </summary>
    internal NAServerSolverResults SolveResults
    {
      get
      {
        if (!hasExecutedSolve)
        {
          solveResults = ExecuteSolve();
          hasExecutedSolve = true;
        }
        return solveResults;
      }
    }

    /// <summary>
    /// Returns null when input errors exist, conversion adds errors, or the server call throws; in
    /// each case Errors explains why.
    /// </summary>
    private NAServerSolverResults ExecuteSolve()
    {
      if (!CanExecuteSolve) //safety valve for issue caught in preprocess
      {
        return null;
      }

      // Conversion can add errors, for example an unparsable outSR, so Errors is checked again
      // before the server call.
      SetSolverParams();

      if (Errors.Count > 0)
      {
        return null;
      }

      NAServerSolverResults results = null;
      // The proxy is disposed after the call whether Solve succeeds or throws.
      using (NAServerProxy proxy = GetProxy())
      {
        try
        {
          results = proxy.Solve(SolverParams);
        }
        catch (Exception ex)
        {
          // A server failure is logged, becomes the error summary plus the exception message, and
          // leaves results null.
          string msg = GetString("Rest_ErrorSolvingRoute");
          Logger.Error(msg, ex);
          ErrorSummary = msg;
          Errors.Add(ex.Message);
        }
      }
      return results;
    }

    /// <summary>
    /// Splits on commas, drops empty entries and trims each name, e.g. " Length, Time ,," gives
    /// ["Length","Time"].
    /// </summary>
    private string[] ParseCSV(string csv)
    {
      string[] names = csv.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
      string[] fixedNames = new string[names.Length];
      int i = 0;
      foreach (string name in names)
      {
        fixedNames[i++] = name.Trim();
      }
      return fixedNames;
    }

    /// <summary>
    /// Applies every parameter string to the route parameters in a fixed order, stopping at the
    /// first one that fails.
    /// </summary>
    private void SetSolverParams()
    {
      solverParams.MapDescription = null; //explicitly indicate that a map image is not needed
      solverParams.ImageDescription = null;

      NAServerRouteParams routeParams = (NAServerRouteParams)solverParams;

      // Tracks the parameter being converted so the catch can name it; the first exception leaves
      // all later parameters unapplied.
      string where = "Unknown Parameter";

      try
      {
        // Full directions are always off; the returnDirections parameter controls only the compact
        // form.
        routeParams.ReturnDirections = false;
        where = "returnDirections";
        routeParams.ReturnCompactDirections = bool.Parse(GetParm(where));

        where = "returnRoutes";
        routeParams.ReturnRoutes = bool.Parse(GetParm(where));

        where = "returnStops";
        routeParams.ReturnStops = bool.Parse(GetParm(where));

        where = "returnBarriers";
        routeParams.ReturnBarriers = bool.Parse(GetParm(where));

        where = "stops";
        string stops = GetParm(where);
        SetRouteLocations(routeParams, stops, locationType.stops); //validation of string should have happened in CanExecuteSolve method, but shouldn't be empty

        where = "barriers";
        string barStr = GetParm(where);
        if (!string.IsNullOrEmpty(barStr))
        {
          SetRouteLocations(routeParams, barStr, locationType.barriers);
        }

        where = "attributeParameterValues";
        string attParamValuesStr = GetParm(where);
        if (!string.IsNullOrEmpty(attParamValuesStr))
        {
          SetAttributeParameterValues(routeParams, attParamValuesStr);
        }

        where = "outSR";
        string outSR = GetParm(where);
        if (!string.IsNullOrEmpty(outSR))
        {
          // A non-integer WKID records an error and assigns null; that error stops ExecuteSolve
          // before the server call.
          routeParams.OutputSpatialReference = CreateOutSR(outSR);
        }

        where = "ignoreInvalidLocations";
        string ignoreInvalid = GetParm(where);
        if (!string.IsNullOrEmpty(ignoreInvalid))
        {
          routeParams.IgnoreInvalidLocations = bool.Parse(ignoreInvalid);
        }

        where = "accumulateAttributeNames";
        string aan = GetParm(where);
        if (!string.IsNullOrEmpty(aan))
        {
          // "none" clears the list, unlike omitting the parameter, which keeps the server default.
          if (string.Compare(aan, "none", true) == 0)
          {
            routeParams.AccumulateAttributeNames = null;
          }
          else
          {
            routeParams.AccumulateAttributeNames = ParseCSV(aan);
          }
        }

        where = "impedanceAttributeName";
        string ian = GetParm(where);
        if (!string.IsNullOrEmpty(ian))
        {
          routeParams.ImpedanceAttributeName = ian;
        }

        where = "restrictionAttributeNames";
        string ran = GetParm(where);
        if (!string.IsNullOrEmpty(ran))
        {
          if (string.Compare(ran, "none", true) == 0)
          {
            routeParams.RestrictionAttributeNames = null;
          }
          else
          {
            routeParams.RestrictionAttributeNames = ParseCSV(ran);
          }
        }

        where = "restrictUTurns";
        string rut = GetParm(where);
        if (!string.IsNullOrEmpty(rut))
        {
          // restrictUTurns and outputLines match enum names ignoring case; directionsLengthUnits
          // and outputGeometryPrecisionUnits below must match exactly.
          routeParams.RestrictUTurns = (esriNetworkForwardStarBacktrack)Enum.Parse(typeof(esriNetworkForwardStarBacktrack), rut, true);
        }

        where = "useHierarchy";
        string uh = GetParm(where);
        if (!string.IsNullOrEmpty(uh))
        {
          routeParams.UseHierarchy = bool.Parse(uh);
        }

        where = "directionsLanguage";
        string directionsLanguage = GetParm(where);
        if (!string.IsNullOrEmpty(directionsLanguage))
        {
          routeParams.DirectionsLanguage = directionsLanguage;
        }

        where = "outputLines";
        string outputLines = GetParm(where);
        if (!string.IsNullOrEmpty(outputLines))
        {
          routeParams.OutputLines = (esriNAOutputLineType)Enum.Parse(typeof(esriNAOutputLineType), outputLines, true);
        }

        where = "findBestSequence";
        string findBestSequence = GetParm(where);
        if (!string.IsNullOrEmpty(findBestSequence))
        {
          routeParams.FindBestSequence = bool.Parse(findBestSequence);
        }

        where = "preserveFirstStop";
        string preserveFirstStop = GetParm(where);
        if (!string.IsNullOrEmpty(preserveFirstStop))
        {
          routeParams.PreserveFirstStop = bool.Parse(preserveFirstStop);
        }

        where = "preserveLastStop";
        string preserveLastStop = GetParm(where);
        if (!string.IsNullOrEmpty(preserveLastStop))
        {
          routeParams.PreserveLastStop = bool.Parse(preserveLastStop);
        }

        where = "useTimeWindows";
        string useTimeWindows = GetParm(where);
        if (!string.IsNullOrEmpty(useTimeWindows))
        {
          routeParams.UseTimeWindows = bool.Parse(useTimeWindows);
        }

        where = "startTime";
        string startTime = GetParm(where);
        if (!string.IsNullOrEmpty(startTime) && string.Compare(startTime, "none", true) != 0)
        {
          // The number goes through RestUtils.ToDateTime; Double.Parse uses the invariant culture
          // here.
          double d = Double.Parse(startTime, CultureInfo.InvariantCulture);
          // UseStartTime is switched on only when a numeric time is given; "none" or an absent
          // value leaves the copied setting.
          routeParams.StartTime = RestUtils.ToDateTime(d);
          routeParams.UseStartTime = true;
        }

        where = "outputGeometryPrecision";
        string ogp = GetParm(where);
        if (!string.IsNullOrEmpty(ogp))
        {
          //ogp is specified as a double value
          routeParams.OutputGeometryPrecision = double.Parse(ogp, CultureInfo.InvariantCulture);

          where = "outputGeometryPrecisionUnits";
          string ogpu = GetParm(where);
          if (!string.IsNullOrEmpty(ogpu))
          {
            // Units must be an exact, case-sensitive esriUnits member name.
            routeParams.OutputGeometryPrecisionUnits=(esriUnits) Enum.Parse(typeof(esriUnits), ogpu);
            routeParams.OutputGeometryPrecisionUnitsSpecified=true;
          }
          else
          {
            // A precision without units is rejected by forcing a parse failure while where names
            // outputGeometryPrecisionUnits, so the catch reports that parameter.
            esriUnits myUnits = (esriUnits)Enum.Parse(typeof(esriUnits), "BadUnits"); //will throw exception
          }
        }

        where = "directionsTimeAttributeName";
        string dtan = GetParm(where);
        if (!string.IsNullOrEmpty(dtan))
        {
          routeParams.DirectionsTimeAttributeName = dtan;
        }

        where = "directionsLengthUnits";
        string dlu = GetParm(where);
        if (!string.IsNullOrEmpty(dlu))
        {
          routeParams.DirectionsLengthUnits = (esriNetworkAttributeUnits)Enum.Parse(typeof(esriNetworkAttributeUnits), dlu);
        }
      }
      catch
      {
        // Any exception, including JSON, cast and validation failures from the helpers, becomes
        // one ParamInvalid error naming the parameter in where.
        Errors.Add(string.Format(GetString("Rest_ParamInvalid"), where));
      }
    }

    /// <summary>
    /// Indexes the default values by "AttributeName:ParameterName", e.g. "Time:Factor"; a repeated
    /// pair makes Dictionary.Add throw.
    /// </summary>
    private Dictionary<string, NAAttributeParameterValue> ToDictionary(NAAttributeParameterValue[] attParmValues)
    {
      Dictionary<string, NAAttributeParameterValue> dict = new Dictionary<string, NAAttributeParameterValue>(attParmValues.Length);
      foreach (NAAttributeParameterValue value in attParmValues)
      {
        dict.Add(value.AttributeName + ":" + value.ParameterName, value);
      }
      return dict;
    }

    /// <summary>
    /// Updates matching entries of routeParams.AttributeParameterValues in place from a JSON array
    /// such as [{"attributeName":"Time","parameterName":"Factor","value":1.5}].
    /// </summary>
    private void SetAttributeParameterValues(NAServerRouteParams routeParams, string attParamValuesStr)
    {
      System.Web.Script.Serialization.JavaScriptSerializer jSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
      // Input that is not a JSON array of objects fails these casts and is reported as an invalid
      // attributeParameterValues.
      object[] input = (object[])jSerializer.DeserializeObject(attParamValuesStr);
      Dictionary<string, NAAttributeParameterValue> dict = ToDictionary(routeParams.AttributeParameterValues);

      string attName = null;
      string paramName = null;
      object value = null;
      foreach (object ourObj in input)
      {
        Dictionary<string, object> innerObj = (Dictionary<string, object>)ourObj;
        object objValue = null;

        if (innerObj.TryGetValue("attributeName", out objValue))
        {
          attName = objValue as string;
        }
        if (string.IsNullOrEmpty(attName))
        {
          throw new InvalidOperationException("The attribute parameter value doesn't have an attributeName property.");
        }

        if (innerObj.TryGetValue("parameterName", out objValue))
        {
          paramName = objValue as string;
        }
        if (string.IsNullOrEmpty(paramName))
        {
          throw new InvalidOperationException("The attribute parameter value doesn't have a parameterName property.");
        }

        innerObj.TryGetValue("value", out value); //doesn't matter what this is, depending on schema might not be a string

        string key = attName + ":" + paramName;
        NAAttributeParameterValue parmValue = null;
        // Only pairs already present in the default values can be set; any other pair is rejected.
        if (!dict.TryGetValue(key, out parmValue))
        {
          throw new InvalidOperationException(string.Format("The attribute name {0} or parameter name {1} is invalid.", attName, paramName));
        }

        // A missing or null value clears the entry; anything else, number or string, is stored as
        // its ToString text.
        if (value == null)
        {
          parmValue.Value = value;
        }
        else
        {
          parmValue.Value = value.ToString();
        }
      }                              
    }

    /// <summary>
    /// Fills Stops or Barriers from one of three input forms: simple "x,y;x,y" text, a JSON feature
    /// set, or a JSON layer reference.
    /// </summary>
    private void SetRouteLocations(NAServerRouteParams routeParams, string locationsStr, locationType locType)
    {
      // Callers pass only non-empty strings; any input not starting with '{' is read as coordinate
      // pairs.
      if (locationsStr[0] != '{')
      {
        //simple syntax
        if (locType == locationType.stops)
        {
          routeParams.Stops = CreateLocationsFromSimpleSyntax(locationsStr);
        }
        else
        {
          routeParams.Barriers = CreateLocationsFromSimpleSyntax(locationsStr);
        }
        return;
      }

      System.Web.Script.Serialization.JavaScriptSerializer jSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
      Dictionary<string, object> inputObj = (Dictionary<string, object>)jSerializer.DeserializeObject(locationsStr);

      // A JSON object without a type member is treated as a feature set.
      string locInputType = "features";
      object result = null;
      if (inputObj.TryGetValue("type", out result))
      {
        locInputType = (string)result;
      }

      if (string.Compare("features", locInputType, true) == 0)
      {
        if (locType == locationType.stops)
        {
          routeParams.Stops = CreateLocations(inputObj);
        }
        else
        {
          routeParams.Barriers = CreateLocations(inputObj);
        }
      }
      else if (string.Compare("layer", locInputType, true) == 0)
      {
        SetLayerLocations(routeParams, inputObj, locType);
      }
      else
      {
        throw new ArgumentException("Unrecognized json type.");
      }

      // The restricted-element flag applies only to stops, is set after Stops is assigned for
      // either JSON form, and must be a JSON boolean or the cast throws.
      if (locType == locationType.stops)
      {
        bool loc = false;
        result = null;
        if (inputObj.TryGetValue("doNotLocateOnRestrictedElements", out result))
        {
          loc = (bool)result;
          routeParams.Stops.DoNotLocateOnRestrictedElements = loc;
          routeParams.Stops.DoNotLocateOnRestrictedElementsSpecified = true;
        }
      }
    }

    /// <summary>
    /// Reads the geometryType member of layer JSON, either as an esriGeometryType value or as the
    /// envelope flag.
    /// </summary>
    class GeomType
    {
      public esriGeometryType geomType;
      public bool isEnvelope = false;

      public GeomType(Dictionary<string, object> inputObj)
      {
        object geometryType = null;
        if (!inputObj.TryGetValue("geometryType", out geometryType))
        {
          throw new ArgumentException("Missing json element: geometryType.");
        }

        string geometryTypeString = (string)geometryType;

        // esriGeometryEnvelope is matched ignoring case and only sets the flag; geomType then
        // stays at its default and is never validated.
        if (string.Compare(geometryTypeString, "esriGeometryEnvelope", true) == 0)
        {
          isEnvelope = true;
        }

        if (!isEnvelope)
        {
          // Any other name must be an exact, case-sensitive member name of esriGeometryType.
          if (!Enum.IsDefined(typeof(esriGeometryType), geometryTypeString))
          {
            throw new ArgumentException(string.Format(RestUtils.GetString("Rest_InvalidGeometryTypeValue"), geometryTypeString));
          }
        }

        if (!isEnvelope)
        {
          geomType = (esriGeometryType)Enum.Parse(typeof(esriGeometryType), geometryTypeString);
        }
      }
    }
    /// <summary>
    /// Builds a data-layer reference to a layer on the server, optionally filtered by a where
    /// clause and a geometry, and assigns it to Stops or Barriers.
    /// </summary>
    private void SetLayerLocations(NAServerRouteParams routeParams, Dictionary<string, object> inputObj, locationType locType)
    {
      string layerName = null;
      string where = null;
      Geometry geometry = null;
      esriSpatialRelEnum spatialRel = esriSpatialRelEnum.esriSpatialRelIntersects; //for default if not set

      object val;
      // The runtime type name "String" matches, so only a JSON string is accepted; a missing, null
      // or non-string layerName ends in an exception.
      if (inputObj.TryGetValue("layerName", out val) && string.Compare(val.GetType().Name, "string", true) == 0)
      {
        layerName = (string)val;
      }
      if (string.IsNullOrEmpty(layerName))
      {
        throw new ArgumentException("Missing or invalid layer name in Layer json.");
      }

      if (inputObj.TryGetValue("where", out val) && string.Compare(val.GetType().Name, "string", true) == 0)
      {
        where = (string)val;
      }

      GeomType geomType; //wrapper class
      // geometryType is required only when a geometry member is present.
      if (inputObj.TryGetValue("geometry", out val))
      {
        geomType = new GeomType(inputObj); //will throw exception if missing or bad type
        if (geomType.isEnvelope)
        {
          geometry = RestUtils.GetEnvelope(val as Dictionary<string, object>, null);
        }
        else
        {
          geometry = RestUtils.GetGeometry(val as Dictionary<string, object>, geomType.geomType, null);
        }
      }

      // spatialRel must be an exact esriSpatialRelEnum member name; when absent it stays
      // intersects.
      if (inputObj.TryGetValue("spatialRel", out val))
      {
        spatialRel = (esriSpatialRelEnum)Enum.Parse(typeof(esriSpatialRelEnum), (string)val);
      }

      NAServerDataLayer dataLayer = new NAServerDataLayer();
      dataLayer.DataLayerName = layerName;

      // A filter is attached only for a where clause or a geometry; spatialRel without a geometry
      // has no effect.
      if (!string.IsNullOrEmpty(where) || geometry != null)
      {
        SpatialFilter sf = new SpatialFilter();
        if (geometry != null)
        {
          sf.FilterGeometry = geometry;
          sf.SpatialRel = spatialRel;
        }
        if (!string.IsNullOrEmpty(where))
        {
          sf.WhereClause = where;
        }
        dataLayer.QueryFilter = sf;
      }

      if (locType == locationType.stops)
      {
        routeParams.Stops = dataLayer;
      }
      else
      {
        routeParams.Barriers = dataLayer;
      }
    }

    /// <summary>
    /// Returns the spatial reference for an integer WKID; other text records an error and returns
    /// null.
    /// </summary>
    private SpatialReference CreateOutSR(string value)
    {
      int wkid;
      if (!int.TryParse(value, out wkid))
      {
        Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "outSR"));
        return null;
      }
      return RestUtils.WKIDToSpatialReference(wkid);
    }

    /// <summary>
    /// Flattens every object member of one feature into a single property list, e.g.
    /// {"geometry":{"x":1,"y":2},"attributes":{"Name":"A"}} gives properties x, y and Name.
    /// </summary>
    private PropertySet ToPropertySet(Dictionary<string, object> location)
    {
      ArrayList props = new ArrayList();
      PropertySetProperty psp;
      // Each member value must be an object or null; any other value fails this cast and the whole
      // location parameter is reported invalid.
      foreach (Dictionary<string, object> dict in location.Values)
      {
        if (dict == null)
        {
          continue;
        }
        foreach (KeyValuePair<string, object> kvp in dict)
        {
          psp = new PropertySetProperty();
          psp.Key = kvp.Key;

          if (string.Compare(kvp.Key, "spatialReference", true) == 0)
          {
            Dictionary<string, object> props2 = (Dictionary<string, object>)kvp.Value;
            // The wkid must be a JSON integer, since the value is unboxed straight to int.
            psp.Value = RestUtils.WKIDToSpatialReference((int)(props2["wkid"]));
          }
          else if (kvp.Value == null)
          {
            psp.Value = kvp.Value;
          }
          else if (kvp.Value.GetType().Name == "Decimal")
          {
            // Decimal values from the deserializer are stored as double; other values pass through
            // unchanged.
            psp.Value = Convert.ToDouble(kvp.Value, CultureInfo.InvariantCulture);
          }
          else
          {
            psp.Value = kvp.Value;
          }
          props.Add(psp);
        }  
      }
      {
        int i = 0;
        {
          // Copies the collected properties into the array form PropertySet expects.
          PropertySet ps = new PropertySet();
          ps.PropertyArray = new PropertySetProperty[props.Count];
          foreach (PropertySetProperty prop in props)
          {
            ps.PropertyArray[i++] = prop;
          }
          return ps;
        }
      }
    }

    /// <summary>
    /// Requires a "features" array; a missing key or a non-array value throws. Property sets keep
    /// the order of the features.
    /// </summary>
    private NAServerPropertySets CreateLocations(Dictionary<string, object> inputObj)
    {
      object[] features = inputObj["features"] as object[];
      NAServerPropertySets psets = new NAServerPropertySets();
      psets.PropertySets = new PropertySet[features.GetLength(0)];
      int i = 0;
      foreach (object feature in features)
      {
        psets.PropertySets[i++] = ToPropertySet((Dictionary<string, object>)feature);
      }
      return psets;
    }

    /// <summary>
    /// Parses "x1,y1;x2,y2" into one property set per pair, e.g. "-117.1,34.0;-117.2,34.1" gives
    /// two locations.
    /// </summary>
    private NAServerPropertySets CreateLocationsFromSimpleSyntax(string stops)
    {
      string[] locations = stops.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
      PropertySet[] pset = new PropertySet[locations.GetLength(0)];
      int i = 0;
      foreach (string location in locations)
      {
        string[] xy = location.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        // Each location needs at least two comma-separated parts; extra parts are ignored and
        // fewer throw.
        pset[i++] = CreateLocation(xy[0], xy[1]);
      }
      NAServerPropertySets locations2 = new NAServerPropertySets();
      locations2.PropertySets = pset;
      return locations2;
    }

    private PropertySet CreateLocation(string x, string y)
    {
      PropertySet pset = new PropertySet();
      pset.PropertyArray = CreateLocationProperty(x, y);
      return pset;
    }

    /// <summary>
    /// Coordinates stay strings under the keys X and Y; they are not parsed here.
    /// </summary>
    private PropertySetProperty[] CreateLocationProperty(string x, string y)
    {
      PropertySetProperty[] props = new PropertySetProperty[2];
      //X
      props[0] = new PropertySetProperty();
      props[0].Key = "X";
      props[0].Value = x;
      //Y
      props[1] = new PropertySetProperty();
      props[1].Key = "Y";
      props[1].Value = y;

      return props;
    }

    #endregion

    #region helper class
    /// <summary>
    /// Mutable slot for one query parameter; a null value means neither the query, a literal
    /// default nor a server default supplied one.
    /// </summary>
    private class ParmInfo
    {
      internal string name;
      internal string value;
      internal parmType type = parmType.optional;

      internal ParmInfo(string name)
      {
        this.name = name;
        type = parmType.optional;
        value = null;
      }
      internal ParmInfo(string name, parmType type)
      {
        this.name = name;
        this.type = type;
        value = null;
      }
      internal ParmInfo(string name, parmType type, string defaultValue)
      {
        this.name = name;
        this.type = type;
        this.value = defaultValue;
      }
    }

    private enum parmType { optional, mandatory };

    private enum locationType { stops, barriers };
    #endregion
  }
}
