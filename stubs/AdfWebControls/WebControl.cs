// Stand-in for the maker's callback web control base: an ASP.NET web control that answers client callbacks
// (ICallbackEventHandler) with the text form of its CallbackResults.
using System.Web.UI;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public class WebControl : System.Web.UI.WebControls.WebControl, ICallbackEventHandler
    {
        protected string _callbackArg;
        private CallbackResultCollection callbackResults;

        public WebControl() { }

        public WebControl(HtmlTextWriterTag tag) : base(tag) { }

        /// <summary>Whether the control uses the framework's own client scripts (the stand-in has none to add).</summary>
        public bool UseDefaultWebResources { get; set; }

        public CallbackResultCollection CallbackResults
        {
            get { return callbackResults ?? (callbackResults = new CallbackResultCollection()); }
        }

        /// <summary>The argument of the callback being answered.</summary>
        public string CallbackEventArgument
        {
            get { return _callbackArg; }
        }

        /// <summary>The client script that sends a callback to this control; "argument" and "context" are its inputs.</summary>
        public string CallbackFunctionString
        {
            get { return CallbackScript.For(this); }
        }

        public virtual void RaiseCallbackEvent(string eventArgument)
        {
            _callbackArg = eventArgument;
        }

        public virtual string GetCallbackResult()
        {
            return CallbackResults.ToString();
        }
    }

    internal static class CallbackScript
    {
        public static string For(Control control)
        {
            return For(control, "argument", "context");
        }

        public static string For(Control control, string argument, string context)
        {
            return control.Page.ClientScript.GetCallbackEventReference(control, argument, "ESRI.ADF.System.processCallbackResult", context, true);
        }
    }
}
