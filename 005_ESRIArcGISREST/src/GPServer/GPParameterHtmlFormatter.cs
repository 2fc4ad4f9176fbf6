/*
 * Renders one geoprocessing job parameter as an HTML page. WriteBody writes the parameter's data
 * type, then picks a writer from the value's runtime type. Feature record set layers and raster
 * layers are either listed as data or drawn through the map export formatter. Record sets are
 * written as a count and a table, and any other value as a plain value. A failure while reading or
 * writing the parameter becomes one internal-server-error RestException that names the parameter
 * and the job.
 */
using System;
using System.Net;

using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.REST.MapServer;

namespace ESRI.ArcGIS.REST.GPServer
{
  class GPParameterHtmlFormatter : HtmlFormatter
  {
    /// <summary>
    /// The same handler is also passed to the base; it is kept typed here to reach the parameter,
    /// job ID, return type and result map service name.
    /// </summary>
    private GPParameterRequestHandler _handler;
    public GPParameterHtmlFormatter(GPParameterRequestHandler handler)
      : base(handler)
    {
      _handler = handler;
    }

    protected override string Header
    {
      get 
      {
        return string.Format(GetString("Rest_GPParameter"), _handler.ParamName);
      }
    }

    protected override void WriteBody()
    {
      // Both the data type line and the value write are inside the try, so an error in either
      // gives the same message, and the original exception is not attached.
      try
      {
        WritePropertyLoc("Rest_DataType", _handler.ParameterInfo.DataType);
        WriteGPParameter(_handler.Parameter);
      }
      catch
      {
        string msg = string.Format(GetString("Rest_GPParamNotAvailable"), _handler.ParamName, _handler.JobID);
        throw new RestException(msg, null, HttpStatusCode.InternalServerError);
      }
    }

    /// <summary>
    /// The type tests run in this order and the first match returns; a value that matches none of
    /// them falls through to the generic value writer.
    /// </summary>
    private void WriteGPParameter(GPValue parameter)
    {
      if (parameter is GPFeatureRecordSetLayer)
      {
        WriteFeatureRecordSetLayerResultParameter(parameter as GPFeatureRecordSetLayer);
        return;
      }

      if (parameter is GPRasterDataLayer)
      {
        WriteRasterDataLayer(parameter as GPRasterDataLayer);
        return;
      }

      if (parameter is GPRecordSet)
      {
        WriteRecordSet(parameter as GPRecordSet);
        return;
      }
      WriteGPValueProperty(GetString("Rest_Value"), parameter);
    }

    private void WriteRecordSet(GPRecordSet gpRecordSet)
    {
      RecordSet rs = gpRecordSet.RecordSet;
      // The format keeps one placeholder for the count, so 12 records writes the localized label
      // with 12 in italics, followed by a line break.
      string format = string.Format("&nbsp;<i>{0}</i><br/>", GetString("Rest_NumRecords"));
      if (rs != null && rs.Records != null)
      {
        // When the server hit its transfer limit, only a notice is written, with no count and no
        // rows.
        if (gpRecordSet.ExceededTransferLimit)
        {
          WriteBreakingLine(GetString("Rest_ExceedededTransferLimit"));
          return;
        }
        WriteBreakingLine(string.Format(format, rs.Records.Length));
        // The last argument is passed where the feature layer path passes its geometry field
        // index; -1 here means no column is treated as geometry.
        WriteRecords(rs, -1, rs.Fields.FieldArray.Length, -1);
      }
      else
      {
        // A missing record set or record array is shown as zero records, not as an error.
        WriteBreakingLine(string.Format(format, 0));
      }
    }

    private void WriteRasterDataLayer(GPRasterDataLayer gPRasterDataLayer)
    {
      // Data is listed when there is no result map service or the request asked for returnType
      // "data", compared case-insensitively; otherwise the raster is drawn by an export-map
      // formatter built on the same handler.
      if (string.IsNullOrEmpty(_handler.ResultMapServerName) || _handler.ReturnType.ToLower() == "data")
      {
        WriteGPValueProperty(GetString("Rest_Value"), gPRasterDataLayer);
        return;
      }
      var exportHandler = new ExportMapRequestHandler(_handler);
      ExportMapHtmlFormatter exportHtmlFormatter = new ExportMapHtmlFormatter(exportHandler);
      exportHtmlFormatter.WriteMap();
    }

    private void WriteFeatureRecordSetLayerResultParameter(GPFeatureRecordSetLayer layer)
    {
      if (string.IsNullOrEmpty(_handler.ResultMapServerName) || _handler.ReturnType.ToLower() == "data")
      {
        esriGeometryType geometryType;
        SpatialReference spatialReference;
        int geometryFieldIndex;
        // Geometry type and spatial reference are written only when GetGeomFromFields reports
        // success; the index it returns is used for the record table below.
        if (GPUtils.GetGeomFromFields(layer.RecordSet, out geometryType, out spatialReference, out geometryFieldIndex))
        {
          WritePropertyLoc("Rest_GeometryType", Enum.GetName(typeof(esriGeometryType), geometryType));
          WritePropertyLoc("Rest_SpatialReference", SpatialReferenceToString(spatialReference));
        }

        RecordSet recordSet = layer.RecordSet;
        // Unlike WriteRecordSet, a null record set or null record array writes nothing here, not
        // even a zero count.
        if (recordSet != null && recordSet.Records != null)
        {
          if (layer.ExceededTransferLimit)
          {
            WriteBreakingLine(GetString("Rest_ExceedededTransferLimit"));
            return;
          }
          string format = string.Format("&nbsp;<i>{0}</i><br/>", GetString("Rest_NumRecords"));
          WriteBreakingLine(string.Format(format, recordSet.Records.Length));
          WriteRecords(recordSet, -1, recordSet.Fields.FieldArray.Length, geometryFieldIndex);
        }
      }
      else
      {
        ExportMapRequestHandler exportHandler = new ExportMapRequestHandler(_handler);
        ExportMapHtmlFormatter exportHtmlFormatter = new ExportMapHtmlFormatter(exportHandler);
        exportHtmlFormatter.WriteMap();
      }
    }

    protected override void WriteBreadcrumbs()
    {
      BreadcrumbWriter.WriteGPParameterBreadcrumbs(_handler);
    }
  }
}
