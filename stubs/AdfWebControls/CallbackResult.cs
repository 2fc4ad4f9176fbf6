// Stand-in for the maker's CallbackResult: one instruction that a callback sends back to the browser (run a script,
// set a control's inner content, ...). Its text form is one JSON object: {"id":...,"type":...,"action":...,"params":[...]}.
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public class CallbackResult
    {
        public CallbackResult(string controlType, string controlID, string eventArg, params object[] parameters)
        {
            ControlType = controlType;
            ControlID = controlID;
            EventArg = eventArg;
            Parameters = parameters ?? new object[0];
        }

        public string ControlType { get; private set; }
        public string ControlID { get; private set; }
        public string EventArg { get; private set; }
        public object[] Parameters { get; private set; }

        /// <summary>A result for a control of the page (its client id), e.g. "innercontent" with the new HTML.</summary>
        public CallbackResult(System.Web.UI.Control control, string eventArg, params object[] parameters)
            : this(control == null ? null : control.GetType().Name.ToLowerInvariant(), control == null ? null : control.ClientID, eventArg, parameters)
        {
        }

        /// <summary>A script for the browser to run.</summary>
        public static CallbackResult CreateJavaScript(string script)
        {
            return new CallbackResult(null, null, "javascript", script);
        }

        /// <summary>Replaces the inner HTML of the element with the given client id.</summary>
        public static CallbackResult CreateSetInnerContent(string clientId, string html)
        {
            return new CallbackResult("div", clientId, "content", html);
        }

        internal Dictionary<string, object> ToDictionary()
        {
            Dictionary<string, object> value = new Dictionary<string, object>();
            value["id"] = ControlID;
            value["type"] = ControlType;
            value["action"] = EventArg;
            value["params"] = Parameters;
            return value;
        }

        public override string ToString()
        {
            return new JavaScriptSerializer().Serialize(ToDictionary());
        }
    }
}
