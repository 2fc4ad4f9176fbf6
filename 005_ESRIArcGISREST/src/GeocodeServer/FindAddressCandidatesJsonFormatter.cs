/*
 * Validates the address fields of a find-address-candidates request during Init, then writes the
 * candidates as one indented JSON object only when no errors were recorded.
 */
using ESRI.ArcGIS.ADF.ArcGISServer;
namespace ESRI.ArcGIS.REST.GeocodeServer
{
    internal class FindAddressCandidatesJsonFormatter : JsonFormatter
    {
        public FindAddressCandidatesJsonFormatter(FindAddressCandidatesRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }
        public override void Init()
        {
            base.Init();
            // Every required field whose submitted value is null or empty adds its own error,
            // named by its alias when one exists, else by its field name; the summary is set once
            // after the loop.
            bool hasMissingField = false;
            foreach (Field f in this.handler.Info.AddressFields.FieldArray)
            {
                if (f.Required && string.IsNullOrEmpty(this.handler.AddressFieldValues[f.Name]))
                {
                    Handler.Errors.Add(string.Format(GetString("Rest_RequiredFieldReq"), string.IsNullOrEmpty(f.AliasName) ? f.Name : f.AliasName));
                    hasMissingField = true;
                }
            }
            if (hasMissingField)
                Handler.ErrorSummary = GetString("Rest_MissingFieldsMsg");
        }
        protected override void WriteJsonResponse()
        {
            // Any error, whether from this check or recorded earlier on the handler, suppresses
            // the JSON body entirely.
            if (Handler.Errors.Count > 0)
                return;
            using (JsonWriter json = GetJsonWriter())
            {
                json.StartObject();
                json.WriteAddressCandidates(handler.Results, handler.ReturnFieldIndices);
                json.EndObjectIndented();
            }
        }
        /// <summary>
        /// Typed handler kept alongside the base Handler, giving access to Info,
        /// AddressFieldValues, Results and ReturnFieldIndices.
        /// </summary>
        FindAddressCandidatesRequestHandler handler;
    }
}
