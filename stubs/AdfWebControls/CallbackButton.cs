// Stand-in for the maker's CallbackButton: a button that sends a callback instead of a postback; on the server the
// callback raises Clicked, whose handlers add to CallbackResults what the browser then does.
using System;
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

        /// <summary>The browser expression whose value ("name=value&amp;...") the click sends as the callback's
        /// argument.</summary>
        public string CallbackArgumentsJavaScript { get; set; }

        /// <summary>The names and values of the last callback's argument.</summary>
        public System.Collections.Specialized.NameValueCollection CallbackArguments { get; private set; }

        public override void RaiseCallbackEvent(string eventArgument)
        {
            base.RaiseCallbackEvent(eventArgument);
            CallbackArguments = CallbackUtility.ParseStringIntoNameValueCollection(eventArgument);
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

        /// <summary>Clicked, under the name that a markup's OnClick attribute binds.</summary>
        public event CallbackButtonClickEventHandler Click
        {
            add { Clicked += value; }
            remove { Clicked -= value; }
        }
    }
}
