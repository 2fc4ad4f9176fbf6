/*
 * Wraps a SOAP web service through SoapHttpClientProtocol. Projects exposes three operations, each
 * as a blocking call plus a Begin/End pair for asynchronous use, and ProjectSummary is the
 * XML-serialized item that the catalog call returns. Every method passes the operation name and
 * its arguments as an object array to the base Invoke or BeginInvoke, and reads the single return
 * value from element 0 of the result array. An asynchronous call is completed by passing the
 * IAsyncResult from the Begin method to the matching End method.
 */
using System;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.MobileProject
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "ProjectsSoap", Namespace = "http://tempuri.org/")]
    public class Projects : System.Web.Services.Protocols.SoapHttpClientProtocol
    {

        /// <summary>
        /// Sets a fixed endpoint; callers can assign Url on the instance before the first call to
        /// target another server.
        /// </summary>
        public Projects()
        {
            this.Url = "http://projects.example/ArcGIS/Mobile/Projects.asmx";
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetProjectCatalog", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ProjectSummary[] GetProjectCatalog()
        {
            // The operation takes no arguments, so an empty array is sent; the reply's first
            // element is cast to the array of summaries.
            object[] results = this.Invoke("GetProjectCatalog", new object[0]);
            return ((ProjectSummary[])(results[0]));
        }

        public System.IAsyncResult BeginGetProjectCatalog(System.AsyncCallback callback, object asyncState)
        {
            // The callback and asyncState go straight to BeginInvoke; call EndGetProjectCatalog
            // with the returned IAsyncResult to get the summaries.
            return this.BeginInvoke("GetProjectCatalog", new object[0], callback, asyncState);
        }

        public ProjectSummary[] EndGetProjectCatalog(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((ProjectSummary[])(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetMobileProject", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetMobileProject(string projectName)
        {
            // projectName is sent as the only argument, and the first result element is returned
            // as a string.
            object[] results = this.Invoke("GetMobileProject", new object[] {
                        projectName});
            return ((string)(results[0]));
        }

        public System.IAsyncResult BeginGetMobileProject(string projectName, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("GetMobileProject", new object[] {
                        projectName}, callback, asyncState);
        }

        public string EndGetMobileProject(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetVersionNumber", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetVersionNumber(string projectName)
        {
            // Returns the service's version number for the named project, unboxed from the first
            // result element.
            object[] results = this.Invoke("GetVersionNumber", new object[] {
                        projectName});
            return ((int)(results[0]));
        }

        public System.IAsyncResult BeginGetVersionNumber(string projectName, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("GetVersionNumber", new object[] {
                        projectName}, callback, asyncState);
        }

        public int EndGetVersionNumber(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
    }

    /// <summary>
    /// Holds a project's name and description and is filled by XML deserialization of the catalog
    /// response; both properties stay null unless set.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public class ProjectSummary
    {

        private string nameField;

        private string descriptionField;

        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }
    }
}
