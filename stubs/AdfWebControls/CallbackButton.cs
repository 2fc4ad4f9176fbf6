// Stand-in for the maker's CallbackButton: a button that sends a callback instead of a postback; on the server the
// callback raises Clicked, whose handlers add to CallbackResults what the browser then does.
using System;
using System.Collections.Specialized;
using System.Web.UI;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public class CallbackButtonClickEventArgs : EventArgs
    {
        public CallbackButtonClickEventArgs(string argument)
        {
            Argument = argument;
        }

        /// <summary>The argument the browser sent with the click.</summary>
        public string Argument { get; private set; }
    }

    public delegate void CallbackButtonClickEventHandler(object sender, CallbackButtonClickEventArgs e);

    public class CallbackButton : WebControl
    {
        public CallbackButton() : base(HtmlTextWriterTag.Input) { }

        public event CallbackButtonClickEventHandler Clicked;

        public string Text { get; set; }

        /// <summary>The client script whose value the click sends as the callback's argument ("name=value&amp;...").</summary>
        public string CallbackArgumentsJavaScript { get; set; }

        /// <summary>Whether the maker's default client scripts are used (the stand-in sends none of its own).</summary>
        public bool UseDefaultWebResources { get; set; }

        /// <summary>The argument of the callback being answered, as name/value pairs.</summary>
        public NameValueCollection CallbackArguments
        {
            get { return CallbackUtility.ParseStringIntoNameValueCollection(CallbackEventArgument); }
        }

        public override void RaiseCallbackEvent(string eventArgument)
        {
            base.RaiseCallbackEvent(eventArgument);
            if (Clicked != null)
                Clicked(this, new CallbackButtonClickEventArgs(eventArgument));
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "button");
            writer.AddAttribute(HtmlTextWriterAttribute.Value, Text ?? string.Empty);
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick, CallbackScript.For(this, string.IsNullOrEmpty(CallbackArgumentsJavaScript) ? "''" : CallbackArgumentsJavaScript, "null") + ";return false;");
        }
    }
}
