/*
 * Writes the JSON result of a route solve on a network analysis layer. WriteJsonResponse casts the
 * handler's solver parameters and results to their route types and writes directions, routes,
 * stops and barriers in that fixed order, each only when its Return flag is set, and always ends
 * with the solver messages. Record sets are written as features with an attributes object built
 * from every non-geometry field and an optional geometry. Commas between sections are emitted
 * explicitly, tracked by a flag.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.NAServer
{
  class SolveNAServerLayerJsonFormatter : NAServerLayerJsonFormatter
  {
    private SolveNAServerLayerRequestHandler _handler;
    public SolveNAServerLayerJsonFormatter(SolveNAServerLayerRequestHandler handler)
      : base(handler)
    {
      _handler = handler;
    }

    public override void Init()
    {
      base.Init();
      NAServerSolverResults results = _handler.SolveResults;
    }

    protected override void WriteJsonResponse()
    {
      using (JsonWriter json = GetJsonWriter())
      {
        // These are explicit casts, so parameters or results of any other solver type throw
        // InvalidCastException here; only route solves are handled.
        NAServerRouteParams solveParams = (NAServerRouteParams)_handler.SolverParams;
        NAServerSolverResults solveResults = _handler.SolveResults;

        NAServerRouteResults routeResults = (NAServerRouteResults)solveResults;

        json.StartObject();

        // The flag becomes true once any section is written, and each later section writes a
        // separator first. For example, with only ReturnStops set the output is stops, a
        // separator, then messages.
        bool _wroteFirstSection = false;
        if (solveParams.ReturnCompactDirections)
        {
          WriteDirectionsProperty(json, routeResults);
          _wroteFirstSection = true;
        }

        if (solveParams.ReturnRoutes)
        {
          if (_wroteFirstSection)
          {
            json.AddSeparator();
          }
          else
          {
            _wroteFirstSection = true;
          }
          WriteRecordSetProperty(json, "routes", routeResults.Routes);
        }

        if (solveParams.ReturnStops)
        {
          if (_wroteFirstSection)
          {
            json.AddSeparator();
          }
          else
          {
            _wroteFirstSection = true;
          }
          WriteRecordSetProperty(json, "stops", routeResults.Stops);
        }

        if (solveParams.ReturnBarriers)
        {
          if (_wroteFirstSection)
          {
            json.AddSeparator();
          }
          else
          {
            _wroteFirstSection = true;
          }
          WriteRecordSetProperty(json, "barriers", routeResults.Barriers);
        }

        // Messages are always written, so a separator is needed whenever any earlier section
        // exists.
        if (_wroteFirstSection)
        {
          json.AddSeparator();
        }

        WriteMessages(json, solveResults.SolveMessages);

        json.EndObjectIndented();
      }
    }

    private void WriteMessages(JsonWriter json, GPMessages messages)
    {
      // The first message opens its object with StartObjectIndented and each later one with the
      // append variant. When there are no messages, the array is empty.
      json.StartPropertyIndented("messages");

      bool firstMessage = true;
      json.StartArray();
      foreach (GPMessage message in messages.GPMessages1)
      {
        if (firstMessage)
        {
          json.StartObjectIndented();
        }
        else
        {
          json.StartAppendObjectIndented();
        }
        firstMessage = false;
        json.WritePropertyIndented("type", message.MessageType);
        json.AppendPropertyIndented("description", message.MessageDesc);
        json.EndObjectIndented();
      }
      json.EndArrayIndented();
    }

    private void WriteRecordSetProperty(JsonWriter json, string name, RecordSet recordset)
    {
      int geometryIndex = -1;
      List<int> attributeIndices = null;
      // Indices are computed once per record set and reused for every record.
      GetIndices(recordset, out geometryIndex, out attributeIndices);
      json.StartPropertyIndented(name);
      json.StartObject();
      WriteRecordSet(json, recordset, geometryIndex, attributeIndices);
      json.EndObjectIndented();
    }

    private void WriteDirectionsProperty(JsonWriter json, NAServerRouteResults routeResults)
    {
      json.StartPropertyIndented("directions");
      json.StartArrayIndented();
      int num = 0;
      NACompactStreetDirections[] drSets = routeResults.CompactDirections;
      foreach (NACompactStreetDirections dir in drSets)
      {
        // The post-increment skips the separator only before the first direction set.
        if (num++ > 0)
        {
          json.AddSeparatorIndented();
        }
        json.StartObject();
        json.WritePropertyIndented("routeId", dir.RouteID);
        json.AppendPropertyIndented("routeName", dir.RouteName);

        WriteDirectionsSummaryProperty(json, dir);
        WriteDirectionsFeaturesProperty(json, dir);

        json.EndObjectIndented();
      }
      json.EndArrayIndented();
    }

    private static void WriteDirectionsSummaryProperty(JsonWriter json, NACompactStreetDirections dirs)
    {
      json.StartAppendPropertyIndented("summary");
      json.StartObject();
      NACompactStreetDirectionSummary summary = dirs.Summary;
      json.WritePropertyIndented("totalLength", summary.TotalLength);
      json.AppendPropertyIndented("totalTime", summary.TotalTime);
      json.AppendPropertyIndented("totalDriveTime", summary.TotalDriveTime);
      json.AppendExtentProperty("envelope", (EnvelopeN)summary.Envelope);
      json.EndObjectIndented();
    }

    private static void WriteDirectionsFeaturesProperty(JsonWriter json, NACompactStreetDirections dirs)
    {
      json.StartAppendPropertyIndented("features");
      json.StartArrayIndented();
      int drNum = 0;
      foreach (NACompactStreetDirection direction in dirs.Directions)
      {
        if (drNum++ > 0)
        {
          json.AddSeparatorIndented();
        }
        json.StartObject();
        json.StartPropertyIndented("attributes");
        json.StartObject();

        json.WritePropertyIndented("length", direction.Length);
        json.AppendPropertyIndented("time", direction.Time);
        json.AppendPropertyIndented("text", direction.Text);
        // ETA is written as milliseconds since the epoch, and maneuverType as the enum name.
        json.AppendPropertyIndented("ETA", RestUtils.ToMillisecondsSinceEpoch(direction.ETA));
        json.AppendPropertyIndented("maneuverType", direction.ManeuverType.ToString());

        json.EndObjectIndented();
        // compressedGeometry sits beside the attributes object in each direction feature.
        json.AppendPropertyIndented("compressedGeometry", direction.CompressedGeometry);
        json.EndObjectIndented();
      }
      json.EndArrayIndented();
    }

    private void WriteRecordSet(JsonWriter json, RecordSet recordSet, int geometryFieldIndex, List<int> attributeIndices)
    {
      // A null record set or null record array still produces "features": [] so clients always
      // find the key.
      if (recordSet == null || recordSet.Records == null)
      {
        json.StartPropertyIndented("features");
        json.StartArray();
        json.EndArray();
        return;
      }

      json.StartPropertyIndented("features");
      json.StartArray();

      Record[] records = recordSet.Records;
      Field[] fields = recordSet.Fields.FieldArray;
      for (int recordNum = 0; recordNum < records.Length; recordNum++)
      {
        if (recordNum > 0) json.AddSeparator();
        object[] vals = records[recordNum].Values;
        json.StartObjectIndented();

        json.StartPropertyIndented("attributes");
        json.StartObject();
        // Attributes follow the field order with the geometry field skipped: fields [OID, Shape,
        // Name] give attribute indices [0, 2] and geometry index 1.
        for (int a = 0; a < attributeIndices.Count; a++)
        {
          if (a > 0) json.AddSeparator();

          int i = attributeIndices[a];
          json.WritePropertyIndented(fields[i].Name, vals[i], fields[i].Type, true);
        }
        json.EndObjectIndented();//attributes

        // A geometry property is written only when the record set has a geometry field.
        if (geometryFieldIndex > -1)
        {
          json.WriteGeometry("geometry", vals[geometryFieldIndex], true);
        }
        json.EndObjectIndented();
      }

      json.EndArrayIndented();
    }

    /// <summary>
    /// If several fields are geometry, the last one wins; with none, the index stays -1 and every
    /// field counts as an attribute.
    /// </summary>
    private void GetIndices(RecordSet recordSet, out int geometryFieldIndex, out List<int> attributeIndices)
    {
      geometryFieldIndex = -1;
      attributeIndices = new List<int>();
      Field[] aFields = recordSet.Fields.FieldArray;

      int i = 0;
      foreach (Field field in aFields)
      {
        if (field.Type == esriFieldType.esriFieldTypeGeometry)
        {
          geometryFieldIndex = i;
        }
        else
        {
          attributeIndices.Add(i);
        }
        i++;
      }
    }
  }
}
