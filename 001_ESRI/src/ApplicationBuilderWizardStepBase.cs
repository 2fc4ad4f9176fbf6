/*
 * Base page for Application Builder wizard steps that run inside a parent frame. On the first
 * request of a page, OnLoad registers four client scripts. The first sends the browser to the home
 * page if the step is not framed. The second blocks Backspace outside text inputs. The last tells
 * the parent wizard which step has finished loading. Between these registrations, OnLoad fills the
 * page's controls from the shared wizard model, if one exists. Subclasses supply the step ID and
 * the LoadFromModel logic; the model itself comes from WizardState.Current.
 */
using System;
using System.Web.UI;
using ESRI.ArcGIS.ADF.ApplicationBuilder;

public abstract class ApplicationBuilderWizardStepBase : System.Web.UI.Page, IApplicationBuilderWizardStep
{
    public abstract string WizardStepID { get; }

    public abstract void LoadFromModel(ADFWebApplication model);

    protected override void OnLoad(EventArgs e)
    {
        // The base call comes first, so Load handlers attached to the page run before the scripts
        // are registered and before the model is applied.
        base.OnLoad(e);
        // Everything below runs only on the first request, so a postback does not refill the
        // controls from the model over values the user has changed.
        if (IsPostBack == false)
        {
            //  Check if Application Builder is intact and not loaded inside other site as an inline frame.           
            string _embedChecker = string.Format(@"
                                        if(top.location == self.location) //if current page ended up as the main window page
                                        {{
                                            // Redirect them to Home page
                                            var homePageUrl = '{0}';                                            
                                            top.location.href = homePageUrl;
                                        }}                                        
                                        ", this.Page.ResolveClientUrl("~/Default.aspx"));

            // RegisterClientScriptBlock places this near the start of the form, so the frame check
            // runs before the rest of the page is built.
            ClientScript.RegisterClientScriptBlock(this.GetType(), "ensureFramework", _embedChecker, true);

            // Register a script to prevent back space key from working while not typing, because
            // this instead causes the browser back button to be clicked in IE.
            string _scriptToPreventBackSpace = @"
                                        function _disableBackSpace(event)
                                        {                                              
                                            var e = event ? event : window.event;
                                            var target = e.target ? e.target : e.srcElement;                                                      
                                            if(e.keyCode == Sys.UI.Key.backspace) {                                                                                                   
                                                if(!(target.type == 'text' || target.type == 'textarea' || target.type == 'password')) {
                                                    e.preventDefault();return false;
                                                }
                                            }                                            
                                        }                 
                                        var elem = (Sys.Browser.agent == Sys.Browser.Firefox) ? document.documentElement : document.body;                          
                                        $addHandler(elem,'keydown',_disableBackSpace);                                        
                                        ";

            // The script relies on the ASP.NET AJAX client library (Sys.UI.Key, Sys.Browser,
            // $addHandler), so the page needs a ScriptManager. Registering it as a startup script
            // runs it after that library has loaded.
            ScriptManager.RegisterStartupScript(this, this.GetType(), "disableBackPress", _scriptToPreventBackSpace, true);

            //  Update page control from module state.
            if (WizardState.Current.ApplicationModel != null)
                LoadFromModel(WizardState.Current.ApplicationModel);

            // The guard on parent.ApplicationBuilderWizard keeps a page opened on its own from
            // raising a script error. WizardStepID is placed inside single quotes unescaped, so it
            // must not contain quote characters.
            ScriptManager.RegisterStartupScript(this,this.GetType(),"NotifyOfLoad", 
                string.Format("if(parent.ApplicationBuilderWizard)parent.ApplicationBuilderWizard.NotifyWizardOfLoadFinish('{0}');", this.WizardStepID), true );
        }
    }

    /// <summary>
    /// Both scripts end with return false, so the button's own postback does not happen and the
    /// parent wizard handles the action. Subclasses may override either one.
    /// </summary>
    protected virtual string CancelButtonJavascript { get { return "parent.ApplicationBuilderWizard.CancelWizard();return false;"; } }
    protected virtual string FinishButtonJavascript { get { return "parent.ApplicationBuilderWizard.FinishWizard(this);return false;"; } }
}
