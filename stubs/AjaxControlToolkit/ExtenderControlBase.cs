// Stand-in for the toolkit's extender base: an ASP.NET AJAX extender of a target control that keeps its settings
// on the server and sends no client behaviour (the toolkit's scripts are not part of the stand-in).
using System.Collections.Generic;
using System.Web.UI;

namespace AjaxControlToolkit
{
    public abstract class ExtenderControlBase : ExtenderControl
    {
        protected override IEnumerable<ScriptDescriptor> GetScriptDescriptors(Control targetControl)
        {
            return new ScriptDescriptor[0];
        }

        protected override IEnumerable<ScriptReference> GetScriptReferences()
        {
            return new ScriptReference[0];
        }
    }
}
