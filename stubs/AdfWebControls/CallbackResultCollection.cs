// Stand-in for the maker's CallbackResultCollection: the results of one callback, sent as a JSON array.
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public class CallbackResultCollection : List<CallbackResult>
    {
        /// <summary>Adds a result for the element of a server control.</summary>
        public void Add(System.Web.UI.Control control, string eventArg, params object[] parameters)
        {
            Add(new CallbackResult(control, eventArg, parameters));
        }

        public void CopyFrom(CallbackResultCollection results)
        {
            if (results != null && results != this)
                AddRange(results);
        }

        public override string ToString()
        {
            List<object> items = new List<object>();
            foreach (CallbackResult result in this)
                items.Add(result.ToDictionary());
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            serializer.MaxJsonLength = int.MaxValue;
            return serializer.Serialize(items);
        }
    }
}
