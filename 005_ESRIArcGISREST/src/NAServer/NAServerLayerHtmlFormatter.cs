/*
 * Renders the HTML page for one network analysis layer. The header comes from the layer name, and
 * the body writes the layer type, then the default solver settings chosen by layer type. Next come
 * the network classes with their candidate field maps, then the network dataset's attributes and
 * sources, then any supported operations. Every writer reads from the handler stored by the
 * constructor. The three per-type writers share a common set of properties (impedance,
 * restrictions, accumulations, attribute parameter values, snapping, U-turns, output spatial
 * reference) and then add their own. Booleans are lowercased and enums are written by member name.
 */
using ESRI.ArcGIS.ADF.ArcGISServer;
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Xml;

namespace ESRI.ArcGIS.REST.NAServer
{
  /// <summary>
  /// The <c>ResponseFormatter</c> used for formatting a response for a task as 
  /// HTML.
  /// </summary>
  internal class NAServerLayerHtmlFormatter : HtmlFormatter
  {
    #region Private Member

    /// <summary>
    /// Typed handler kept so the layer type, solver parameters and dataset description can be read
    /// everywhere; the base constructor receives the same object.
    /// </summary>
    private NAServerLayerRequestHandler handler;

    #endregion

    /// <summary>
    /// Initializes a new instance of the <c>ResponseFormatter</c> class 
    /// for the specified <c>RequestHandler</c>.
    /// </summary>
    public NAServerLayerHtmlFormatter(NAServerLayerRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
    }

    /// <summary>
    /// Gets the header.
    /// </summary>
    /// <value>The header.</value>
    protected override string Header
    {
      // The localized label is a format string and the layer name fills its {0} slot.
      get { return String.Format(GetString("Rest_NetworkLayerLabel"), handler.LayerName); }
    }

    /// <summary>
    /// Writes the body.
    /// </summary>
    protected override void WriteBody()
    {
      // Enum.GetName yields the member name, e.g. esriNAServerRouteLayer; for a value not defined
      // in the enum it returns null.
      WritePropertyLoc("Rest_LayerType", Enum.GetName(typeof(esriNAServerLayerType), handler.LayerType));

      // Each case casts DefaultSolverParams with as, so the cast relies on the parameters object
      // matching the layer type. A layer type not listed here writes no solver section at all.
      switch (handler.LayerType)
      {
        case esriNAServerLayerType.esriNAServerRouteLayer:
          WriteRouteLayerProperties(handler.DefaultSolverParams as NAServerRouteParams);
          break;
        case esriNAServerLayerType.esriNAServerClosestFacilityLayer:
          WriteClosestFacilityLayerProperties(handler.DefaultSolverParams as NAServerClosestFacilityParams);
          break;
        case esriNAServerLayerType.esriNAServerServiceAreaLayer:
          WriteServiceAreaLayerProperties(handler.DefaultSolverParams as NAServerServiceAreaParams);
          break;
      }

      #region Network Class List

      Write("<b>");
      Write(GetString("Rest_NetworkClassesLabel"));
      WriteLine("</b>");
      WriteLine("<ul>");

      // Builds nested lists: one item per network analysis class, each holding one item per
      // candidate field map of that class.
      foreach (NAClassCandidateFieldMap fieldMap in handler.DefaultSolverParams.NAClassCandidateFieldMaps)
      {
        WriteLine("<li>");
        WriteLine(String.Format(GetString("Rest_ClassNameValue"), fieldMap.NAClassName));
        WriteLine("<ul>");

        foreach (NACandidateFieldMap candidateFieldMap in fieldMap.CandidateFieldMaps)
        {
          Write("<li>");
          WriteLine(String.Format(GetString("Rest_FieldNameValue"), candidateFieldMap.FieldName));
          WriteLine("<i>");
          WriteLine("<ul>");

          // The default is boxed so FormatValue can turn null or XmlNode[] defaults into an empty
          // string.
          WriteBreakingLine(String.Format(GetString("Rest_DefaultValueValue"), FormatValue((object)candidateFieldMap.DefaultValue)));
          WriteLine(GetString("Rest_CandidateFieldsLabel"));
          // The first flag places ", " only between names, so ["A","B"] prints "A, B". When the
          // array is null, only the label is written.
          bool first = true;
          if (candidateFieldMap.CandidateFieldNames != null)
          {
            foreach (string s in candidateFieldMap.CandidateFieldNames)
            {
              if (!first) Write(", ");
              Write(s);
              first = false;
            }
          }
          WriteLine("</ul>");
          WriteLine("</i>");
        }

        WriteLine("</ul>");
        WriteLine("</li>");
      }
      WriteLine("</ul>");
      #endregion


      #region NetworkDataset List
      // The dataset section is a list with two items, attributes and then sources, each holding
      // its own nested list.
      WritePropertyLoc("Rest_NetworkDataset", handler.Description.Name);
      WriteLine("<ul>");

      WriteLine("<li>");
      // The empty value writes just the localized label, which heads the nested list that follows.
      WritePropertyNoBrLoc("Rest_NetworkAttributes", "");
      WriteLine("<ul>");

      foreach (var attr in handler.Description.NetworkAttributes)
      {
        Write("<li>");
        WriteLine(String.Format("<b>{0}</b>", attr.Name));
        WriteLine("<i>");
        WriteLine("<ul>");

        // Usage type, units and data type are each written by enum member name under their
        // localized labels.
        WriteBreakingLine(String.Format(GetString("Rest_UsageTypeValue"), Enum.GetName(typeof(esriNetworkAttributeUsageType), attr.UsageType)));
        WriteBreakingLine(String.Format(GetString("Rest_UnitsValue"), Enum.GetName(typeof(esriNetworkAttributeUnits), attr.Units)));
        WriteBreakingLine(String.Format(GetString("Rest_DataTypeValue"), Enum.GetName(typeof(esriNetworkAttributeDataType), attr.DataType)));
        WriteLine(GetString("Rest_ParameterNamesLabel"));

        // Same separator pattern as the candidate fields: commas only between parameter names, and
        // nothing after the label when the array is null.
        bool first = true;
        if (attr.ParameterNames != null)
        {
          foreach (string s in attr.ParameterNames)
          {
            if (!first) Write(", ");
            Write(s);
            first = false;
          }
        }

        WriteLine("</ul>");
        WriteLine("</i>");
        WriteLine("</li>");
      }

      WriteLine("</ul>");
      WriteLine("</li>");

      WriteLine("<li>");
      WritePropertyNoBrLoc("Rest_NetworkSources", "");
      WriteLine("<ul>");
      foreach (var source in handler.Description.NetworkSources)
      {
        Write("<li>");
        WriteLine(String.Format("<b>{0}</b>", source.Name));
        WriteLine("<i>");
        WriteLine("<ul>");

        // For sources, the element type is written under the usage-type label and the source type
        // under the units label, followed by the numeric ID.
        WriteBreakingLine(String.Format(GetString("Rest_UsageTypeValue"), Enum.GetName(typeof(esriNetworkElementType), source.ElementType)));
        WriteBreakingLine(String.Format(GetString("Rest_UnitsValue"), Enum.GetName(typeof(esriNetworkSourceType), source.SourceType)));
        WriteBreakingLine(String.Format(GetString("Rest_ID_Value"), source.ID.ToString()));

        WriteLine("</ul>");
        WriteLine("</i>");
        WriteLine("</li>");
      }
      WriteLine("</ul>");
      WriteLine("</li>");

      WriteLine("</ul>");
      #endregion

      // Operations come last, after the dataset section has been closed.
      WriteOperations();
    }

    /// <summary>
    /// Route layers write the shared prefix including the hierarchy settings. They then add
    /// best-sequence, start time, time windows, first/last stop preservation, output lines and
    /// directions settings.
    /// </summary>
    private void WriteRouteLayerProperties(NAServerRouteParams naParams)
    {
      WritePropertyLoc("Rest_Impedance", naParams.ImpedanceAttributeName);
      WriteArrayPropertyLoc("Rest_Restrictions", naParams.RestrictionAttributeNames);
      WriteArrayPropertyLoc("Rest_AccumulateAttrNames", naParams.AccumulateAttributeNames);
      WriteAttributeParamValues(naParams.AttributeParameterValues);
      // bool.ToString gives "True"/"False", so ToLower makes the page show "true"/"false".
      WritePropertyLoc("Rest_UseHierarchy", naParams.UseHierarchy.ToString().ToLower());
      WritePropertyLoc("Rest_HierarchyAttrName", naParams.HierarchyAttributeName);
      WritePropertyLoc("Rest_HierarchyLevelCount", naParams.HierarchyLevelCount.ToString());
      WriteArrayPropertyLoc("Rest_HierarchyMaxValues", naParams.HierarchyMaxValues);
      WriteArrayPropertyLoc("Rest_HierarchyNumTransitions", naParams.HierarchyNumTransitions);
      WritePropertyLoc("Rest_SnapTolerance", naParams.SnapTolerance.ToString());
      WritePropertyLoc("Rest_MaxSnapTolerance", naParams.MaxSnapTolerance.ToString());
      WritePropertyLoc("Rest_SnapToleranceUnits", Enum.GetName(typeof(esriUnits), naParams.SnapToleranceUnits));
      WritePropertyLoc("Rest_IgnoreInvalidLocations", naParams.IgnoreInvalidLocations.ToString().ToLower());
      WritePropertyLoc("Rest_RestrictUTurns", Enum.GetName(typeof(esriNetworkForwardStarBacktrack), naParams.RestrictUTurns));
      WritePropertyLoc("Rest_OutputSpatialReference", SpatialReferenceToString(naParams.OutputSpatialReference));
      WritePropertyLoc("Rest_FindBestSequence", naParams.FindBestSequence.ToString().ToLower());
      WritePropertyLoc("Rest_UseStartTime", naParams.UseStartTime.ToString().ToLower());
      WritePropertyLoc("Rest_StartTime", DateTimeToString(naParams.StartTime));
      WritePropertyLoc("Rest_UseTimeWindows", naParams.UseTimeWindows.ToString().ToLower());
      WritePropertyLoc("Rest_PreserveFirstStop", naParams.PreserveFirstStop.ToString().ToLower());
      WritePropertyLoc("Rest_PreserveLastStop", naParams.PreserveLastStop.ToString().ToLower());
      WritePropertyLoc("Rest_OutputLineType", Enum.GetName(typeof(esriNAOutputLineType), naParams.OutputLines));
      WritePropertyLoc("Rest_DirectionsLanguage", naParams.DirectionsLanguage);
      WritePropertyLoc("Rest_DirectionsLengthUnits", Enum.GetName(typeof(esriNetworkAttributeUnits), naParams.DirectionsLengthUnits));
      WritePropertyLoc("Rest_DirectionsTimeAttribute", naParams.DirectionsTimeAttributeName);
    }

    /// <summary>
    /// Always writes the label with an empty value. The nested list follows only when the array has
    /// at least one entry, so null or empty leaves just the label. A null parameter value is shown
    /// as an empty string.
    /// </summary>
    private void WriteAttributeParamValues(NAAttributeParameterValue[] values)
    {
      WritePropertyLoc("Rest_AttributeParamValues", "");
      if (values != null && values.Length > 0)
      {
        WriteLine("<ul>");
        foreach (var value in values)
        {
          WriteLine("<li>");
          WritePropertyNoBrLoc("Rest_AttributeName", value.AttributeName);
          WritePropertyNoBrLoc("Rest_ParameterName", value.ParameterName);
          WritePropertyNoBrLoc("Rest_ParameterValue", value.Value == null ? "" : value.Value.ToString());
          WriteLine("</li>");
        }

        WriteLine("</ul>");
      }
    }

    /// <summary>
    /// Closest facility layers repeat the route prefix through output spatial reference. They then
    /// write the default cutoff, facility count, travel direction, output lines and directions
    /// settings.
    /// </summary>
    private void WriteClosestFacilityLayerProperties(NAServerClosestFacilityParams naParams)
    {
      WritePropertyLoc("Rest_Impedance", naParams.ImpedanceAttributeName);
      WriteArrayPropertyLoc("Rest_Restrictions", naParams.RestrictionAttributeNames);
      WriteArrayPropertyLoc("Rest_AccumulateAttrNames", naParams.AccumulateAttributeNames);
      WriteAttributeParamValues(naParams.AttributeParameterValues);
      WritePropertyLoc("Rest_UseHierarchy", naParams.UseHierarchy.ToString().ToLower());
      WritePropertyLoc("Rest_HierarchyAttrName", naParams.HierarchyAttributeName);
      WritePropertyLoc("Rest_HierarchyLevelCount", naParams.HierarchyLevelCount.ToString());
      WriteArrayPropertyLoc("Rest_HierarchyMaxValues", naParams.HierarchyMaxValues);
      WriteArrayPropertyLoc("Rest_HierarchyNumTransitions", naParams.HierarchyNumTransitions);
      WritePropertyLoc("Rest_SnapTolerance", naParams.SnapTolerance.ToString());
      WritePropertyLoc("Rest_MaxSnapTolerance", naParams.MaxSnapTolerance.ToString());
      WritePropertyLoc("Rest_SnapToleranceUnits", Enum.GetName(typeof(esriUnits), naParams.SnapToleranceUnits));
      WritePropertyLoc("Rest_IgnoreInvalidLocations", naParams.IgnoreInvalidLocations.ToString().ToLower());
      WritePropertyLoc("Rest_RestrictUTurns", Enum.GetName(typeof(esriNetworkForwardStarBacktrack), naParams.RestrictUTurns));
      WritePropertyLoc("Rest_OutputSpatialReference", SpatialReferenceToString(naParams.OutputSpatialReference));
      // The cutoff is boxed to object so FormatValue blanks a null or XmlNode[] value instead of
      // printing it.
      WritePropertyLoc("Rest_DefaultCutoffValue", FormatValue((object)naParams.DefaultCutoff));
      WritePropertyLoc("Rest_FacilityCount", naParams.DefaultTargetFacilityCount.ToString());
      WritePropertyLoc("Rest_TravelDirection", Enum.GetName(typeof(esriNATravelDirection), naParams.TravelDirection));
      WritePropertyLoc("Rest_OutputLineType", Enum.GetName(typeof(esriNAOutputLineType), naParams.OutputLines));
      WritePropertyLoc("Rest_DirectionsLanguage", naParams.DirectionsLanguage);
      WritePropertyLoc("Rest_DirectionsLengthUnits", Enum.GetName(typeof(esriNetworkAttributeUnits), naParams.DirectionsLengthUnits));
      WritePropertyLoc("Rest_DirectionsTimeAttribute", naParams.DirectionsTimeAttributeName);
    }

    /// <summary>
    /// Service area layers skip the hierarchy settings. After the shared snapping and spatial
    /// reference values, they write breaks, travel direction, polygon options and line options.
    /// </summary>
    private void WriteServiceAreaLayerProperties(NAServerServiceAreaParams naParams)
    {
      WritePropertyLoc("Rest_Impedance", naParams.ImpedanceAttributeName);
      WriteArrayPropertyLoc("Rest_Restrictions", naParams.RestrictionAttributeNames);
      WriteArrayPropertyLoc("Rest_AccumulateAttrNames", naParams.AccumulateAttributeNames);
      WriteAttributeParamValues(naParams.AttributeParameterValues);
      WritePropertyLoc("Rest_SnapTolerance", naParams.SnapTolerance.ToString());
      WritePropertyLoc("Rest_MaxSnapTolerance", naParams.MaxSnapTolerance.ToString());
      WritePropertyLoc("Rest_SnapToleranceUnits", Enum.GetName(typeof(esriUnits), naParams.SnapToleranceUnits));
      WritePropertyLoc("Rest_IgnoreInvalidLocations", naParams.IgnoreInvalidLocations.ToString().ToLower());
      WritePropertyLoc("Rest_RestrictUTurns", Enum.GetName(typeof(esriNetworkForwardStarBacktrack), naParams.RestrictUTurns));
      WritePropertyLoc("Rest_OutputSpatialReference", SpatialReferenceToString(naParams.OutputSpatialReference));
      // The array of default breaks is joined into a single displayed value by
      // RestUtils.DoublesToCSV.
      WritePropertyLoc("Rest_DefaultBreaks", RestUtils.DoublesToCSV(naParams.DefaultBreaks));
      WritePropertyLoc("Rest_TravelDirection", Enum.GetName(typeof(esriNATravelDirection), naParams.TravelDirection));
      WritePropertyLoc("Rest_OutputPolygons", Enum.GetName(typeof(esriNAOutputPolygonType), naParams.OutputPolygons));
      WritePropertyLoc("Rest_SplitPolygonsAtBreaks", naParams.SplitPolygonsAtBreaks.ToString().ToLower());
      WritePropertyLoc("Rest_OverlapPolygons", naParams.OverlapPolygons.ToString().ToLower());
      WritePropertyLoc("Rest_MergeSimilarPolygonRanges", naParams.MergeSimilarPolygonRanges.ToString().ToLower());
      WritePropertyLoc("Rest_TrimOuterPolygons", naParams.TrimOuterPolygon.ToString().ToLower());
      WritePropertyLoc("Rest_TrimPolygonDistance", naParams.TrimPolygonDistance.ToString());
      WritePropertyLoc("Rest_PolygonDistanceUnits", Enum.GetName(typeof(esriUnits), naParams.TrimPolygonDistanceUnits));
      WriteArrayPropertyLoc("Rest_ExcludeSourcesFromPolygons", naParams.ExcludeSourcesFromPolygons);
      WritePropertyLoc("Rest_OutputLines", Enum.GetName(typeof(esriNAOutputLineType), naParams.OutputLines));
      WritePropertyLoc("Rest_SplitLinesAtBreaks", naParams.SplitLinesAtBreaks.ToString().ToLower());
      WritePropertyLoc("Rest_IncludeSourceInfoOnLines", naParams.IncludeSourceInformationOnLines.ToString().ToLower());
      WritePropertyLoc("Rest_OverlapLines", naParams.OverlapLines.ToString().ToLower());
    }

    /// <summary>
    /// Returns the empty string for null and for XmlNode[]; any other object is shown through its
    /// ToString.
    /// </summary>
    private string FormatValue(object o)
    {
      if (o == null) return "";
      if (o is XmlNode[]) return ""; // Invalid defaults come back as XML nodes.
      return o.ToString();
    }

    /// <summary>
    /// Breadcrumb rendering is delegated to the shared writer, which takes the layer handler.
    /// </summary>
    protected override void WriteBreadcrumbs()
    {
      BreadcrumbWriter.WriteNAServerLayerBreadcrumbs(handler);
    }

    /// <summary>
    /// Only route layers advertise an operation, solve; closest facility and service area pages
    /// write no operations list here.
    /// </summary>
    private void WriteOperations()
    {
      if (handler.LayerType == esriNAServerLayerType.esriNAServerRouteLayer)
      {
        // Each Pair holds the operation name used in links and its localized display label.
        List<Pair> operations = new List<Pair>();
        operations.Add(new Pair("solve", GetString("Rest_Solve")));
        WriteSupportedOperations(operations);
      }
    }

  }
}
