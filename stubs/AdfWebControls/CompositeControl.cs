// Stand-in for the maker's callback composite control base: as WebControl, for controls made of child controls.
using System.Web.UI;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public class CompositeControl : System.Web.UI.WebControls.CompositeControl, ICallbackEventHandler
    {
        protected string _callbackArg;
        private CallbackResultCollection callbackResults;

        public CallbackResultCollection CallbackResults
        {
            get { return callbackResults ?? (callbackResults = new CallbackResultCollection()); }
        }

        public string CallbackEventArgument
        {
            get { return _callbackArg; }
        }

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
}
