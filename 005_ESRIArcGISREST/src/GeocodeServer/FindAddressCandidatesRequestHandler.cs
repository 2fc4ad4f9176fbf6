/*
 * Handles find-address-candidates requests against a geocode service. Query parameters are sorted
 * as they arrive: outFields is kept as text, parameters naming a locator address field become
 * address values, and the rest go to the base handler. The geocode call runs lazily on the first
 * Results read, which also turns outFields into field indices for the formatters.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Xml.Schema;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GeocodeServer
{
  internal class FindAddressCandidatesRequestHandler : GeocodeServerRequestHandler
  {
    RecordSet results;
    NameValueCollection addressFieldValues = new NameValueCollection();
    string inReturnFields;
    List<int> returnFieldIndices = new List<int>();

    public FindAddressCandidatesRequestHandler(HttpContext context, string folder, string geocodeServiceName)
      : base(context, folder, geocodeServiceName)
    {
      // Recorded up front; the HTML formatter then draws no form.
      if (!this.GeocodeServiceInfo.SupportsGeocodeCapability)
        Errors.Add(GetString("Rest_FindAddressNotSupported"));
    }

    public string GetAddressFieldValue(string fieldName)
    {
      // Absent fields give an empty string rather than null.
      string fieldValue = addressFieldValues[fieldName];
      if (fieldValue != null)
        return fieldValue;
      return "";
    }

    public RecordSet Results
    {
      get
      {
        // The geocode request runs once, on first read; later reads reuse the cached record set.
        if (results == null)
          results = GetAddressCandidates();
        return results;
      }
    }

    public NameValueCollection AddressFieldValues
    {
      get { return addressFieldValues; }
    }

    public string InReturnFields
    {
      get { return inReturnFields; }
    }

    public List<int> ReturnFieldIndices
    {
      get { return returnFieldIndices; }
    }

    public RecordSet GetAddressCandidates()
    {
      PropertySet addressFieldsVals = new PropertySet();
      PropertySetProperty p;
      if (addressFieldValues.Count > 0)
      {
        p = new PropertySetProperty();
        // Sized by the number of distinct keys; a repeated parameter is sent as one comma-joined
        // value, e.g. x and y become x,y.
        addressFieldsVals.PropertyArray = new PropertySetProperty[addressFieldValues.Count];
        int i = 0;
        foreach (string key in addressFieldValues.Keys)
        {
          p = new PropertySetProperty();
          p.Key = key;
          p.Value = addressFieldValues[key];
          addressFieldsVals.PropertyArray[i++] = p;
        }
      }
      using (GeocodeServerProxy geocodeServiceProxy = GetProxy())
      {
        RecordSet result = geocodeServiceProxy.FindAddressCandidates(addressFieldsVals, null);
        if (!string.IsNullOrEmpty(InReturnFields))
        {
          // Spaces are stripped before splitting, e.g. "Score, Addr_type" gives Score and
          // Addr_type; unknown names, repeats and the object ID field are skipped.
          string[] returnFields = InReturnFields.Replace(" ", "").Split(new char[] { ',' });
          Fields resultFields = result.Fields;
          Field[] fields = resultFields.FieldArray;
          foreach (string fieldName in returnFields)
          {
            int fieldIndex = RestUtils.GetFieldIndex(resultFields, fieldName);
            if (fieldIndex >= 0 && !returnFieldIndices.Contains(fieldIndex) &&
              fields[fieldIndex].Type != esriFieldType.esriFieldTypeOID)
              returnFieldIndices.Add(fieldIndex);
          }
        }
        return result;
      }
    }

    protected override ResponseFormatter GetFormatter()
    {
      switch (Format)
      {
        case "html":
          return new FindAddressCandidatesHtmlFormatter(this);
        case "json":
          return new FindAddressCandidatesJsonFormatter(this);
        // Slashes also become underscores in the download file name, e.g. Folder/My Locator gives
        // Folder_My_Locator.
        case "kmz":
          // Replace space with underscore
          return new FindAddressCandidatesKmzFormatter(this, GeocodeServiceName.Replace(' ', '_').Replace('/', '_'));
        default:
          // An unknown format still gets the HTML page, carrying an invalid-format exception.
          return new FindAddressCandidatesHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
      }
    }

    #region OverridesProperties

    public override string HelpPage
    {
      get { return this.RestConfig.Help.GeocodeService.FindAddressCandidates; }
    }

    protected override void ProcessQueryParameter(string name, string value)
    {
      if (string.Compare(name, "outFields", true) == 0)
      {
        inReturnFields = value;
      }
      else
      {
        string fieldName = MapParameterToFieldName(name);
        if (fieldName != null)
          addressFieldValues.Add(fieldName, value);
        else
          base.ProcessQueryParameter(name, value);
      }
    }

    private string MapParameterToFieldName(string name)
    {
      if (Info.AddressFields.FieldArray != null)
      {
        foreach (Field fld in Info.AddressFields.FieldArray)
        {
          // The field name is lowered but the parameter name is not, so only the field's
          // lower-case spelling matches, e.g. field Street matches street but not Street.
          if (fld.Name.ToLower() == name)
          {
            return fld.Name; // found match
          }
        }
      }

      return null;
    }

    public override object ETagObject
    {
      // Null until Results has been read, since only that lazy getter fills the field.
      get { return results; }
    }

    public override ResponseCacheMode ResponseCacheMode
    {
      get { return ResponseCacheMode.DYNAMIC; }
    }

    #endregion


  }
}
