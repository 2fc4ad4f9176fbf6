/*
 * Renders a REST directory or admin resource as a complete HTML page. WriteResponse fixes the page
 * layout: the head, a title and login row, a navigation row with breadcrumbs and help links, a
 * header, and then a restBody div. That div holds a pending RestException, the handler's
 * pre-recorded errors, or the body that derived classes write through WriteBreadcrumbs and
 * WriteBody. The remaining public helpers write labelled properties, lists, fields, record sets,
 * geometries and GP values, using localized format strings looked up by resource key. The error
 * state shared by these steps is the RestException property and the handler-owned Errors list.
 */
using System;
using System.Web;
using System.Collections.Specialized;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Web.Script.Serialization;
using System.Linq;

using ESRI.ArcGIS.ADF.ArcGISServer;
using System.Web.UI;

using Geometry = ESRI.ArcGIS.ADF.ArcGISServer.Geometry;
using System.Net.Mail;

namespace ESRI.ArcGIS.REST
{
    internal abstract class HtmlFormatter : ResponseFormatter
    {
        /// <summary>
        /// When true, errors recorded before the body replace the body entirely and are then
        /// cleared. A subclass that sets it false gets its body written and those errors appended
        /// after it by the final check in WriteResponse.
        /// </summary>
        protected bool emptyBodyIfErrors = true;

        public HtmlFormatter(RequestHandler handler)
            : base(handler)
        { }

        /// <summary>
        /// True only for admin-type requests. It selects the admin title, the nav table id, the
        /// admin token lookup and the admin logout path.
        /// </summary>
        protected bool IsAdminRequest
        {
            get { return RestRequest.RequestType == RequestType.admin; }
        }

        /// <summary>
        /// Cache for the lazily parsed request; stays null until RestRequest is first read.
        /// </summary>
        private RestRequest restRequest;
        protected RestRequest RestRequest
        {
            get
            {
                // Parsed from the current context on first access only, so every later read in
                // this formatter sees the same object.
                if (restRequest == null)
                    restRequest = RestRequest.GetRestRequest(Context);
                return restRequest;
            }
        }

        public override void Init()
        {
            base.Init();
            // Only services-type requests are checked. When the services directory is disabled in
            // configuration, a Forbidden RestException carrying the localized message is thrown,
            // and admin requests are never blocked here.
            if (RestRequest.RequestType == RequestType.services)
            {
                if (!Handler.RestConfig.ServicesDirectory.Enabled)
                {
                    string msg = GetString("Rest_FormatHTMLDisabled");
                    throw new RestException(msg, null, HttpStatusCode.Forbidden);
                }
            }
        }

        /// <summary>
        /// The order of calls is the order of the document. Title and navigation are written before
        /// any error check, so even error pages carry the title row and breadcrumbs.
        /// </summary>
        protected override void WriteResponse()
        {
            try
            {
                WriteLine("<html>");
                WriteLine("<head>");
                WriteHead();
                WriteLine("</head>");
                WriteBodyStartTag();
                WriteTitleSection();
                WriteNavigationSection();
                WriteHeaderSection();

                // write entire content in a div
                WriteLine("<div class='restBody'>");

                // in the event of an error thrown we will only write the exception
                if (RestException != null)
                {
                    // A RestException set before writing replaces the body. WriteRestException
                    // also changes the HTTP status code to the exception's code.
                    WriteRestException(RestException);
                    // ETag suppression is requested on the handler on every path that writes an
                    // exception or an error list inside the try.
                    Handler.SuppressETag = true;
                }
                else if (Errors.Count > 0 && emptyBodyIfErrors)
                {
                    WriteErrors(Errors);
                    Handler.SuppressETag = true;
                    // Clearing here stops the check after the try from writing the same messages a
                    // second time.
                    Errors.Clear();
                }
                else
                    WriteBodySection();
            }
            catch (RestException re)
            {
                // An exception thrown mid-page, for example from WriteBody, is written inside the
                // same restBody div after whatever output has already been produced.
                WriteRestException(re);
                Handler.SuppressETag = true;
            }
            catch (Exception ex)
            {
                // Any other exception is reduced to its message and written by the check below. No
                // stack trace is shown, and the ETag flag is left unchanged.
                Errors.Add(ex.Message);
            }

            // Runs on every path: it lists errors added while the body was written, or by the
            // generic catch. With emptyBodyIfErrors true, errors present before the body were
            // already cleared, so they do not appear twice.
            if (Errors.Count > 0)
                WriteErrors(Errors);

            // close body div
            WriteLine("</div>");

            // Closing tags are written outside the try, so the page is closed even after a caught
            // exception.
            WriteBodyEndTag();
            WriteLine("</html>");
        }
        protected virtual void WriteTitleSection()
        {
            // One-row table with the localized title cell first. WriteLoginSection may add a
            // second, right-aligned cell to the same row.
            WriteLine("<table width=\"100%\" id=\"userTable\">");
            WriteLine("<tr>");
            Write("<td id=\"titlecell\">");
            Write(GetString(IsAdminRequest ? "Rest_AdminTitle" : "Rest_ServicesExplorerTitle"));
            WriteLine("</td>");
            WriteLoginSection();
            WriteLine("</tr>");
            WriteLine("</table>");
        }

        /// <summary>
        /// Overridable; an override should stay matched with WriteBodyEndTag, which closes the page
        /// after the restBody div.
        /// </summary>
        protected virtual void WriteBodyStartTag()
        {
            WriteLine("<body>");
        }
        protected virtual void WriteBodyEndTag()
        {
            WriteLine("</body>");
        }
        /// <summary>
        /// Called by WriteNavigationSection inside the left-hand breadcrumbs cell.
        /// </summary>
        protected abstract void WriteBreadcrumbs();
        /// <summary>
        /// Reached through WriteBodySection only when no RestException is pending and no pre-body
        /// errors emptied the body.
        /// </summary>
        protected abstract void WriteBody();

        #region Virtual methods
        protected virtual void WriteLoginSection()
        {
            // A cell is added only for admin requests, or when security is enabled and a token is
            // required. Otherwise the title row keeps a single cell.
            if (IsAdminRequest || (Handler.RestAppConfig.SecurityEnabled && Handler.RestAppConfig.RequireToken))
            {
                string loggedInUserName = null;
                WriteLine("<td align=\"right\">");

                if (IsAdminRequest)
                {
                    // The admin user counts as logged in only if a token can be read from the
                    // incoming request and it is valid.
                    Security.AdminToken t = RestUtils.GetAdminToken(Context.Request);
                    if (t != null && t.IsValid())
                        loggedInUserName = t.UserName;
                }
                else if (Handler.Token.IsValid() && Handler.Token.UserName != "?")
                    loggedInUserName = Handler.Token.UserName;

                // A known user gets the localized logout link, formatted with the user name as {0}
                // and the matching logout path as {1}. Anyone else gets a plain login link. On the
                // services path, a valid handler token whose user name is "?" still counts as not
                // logged in.
                if (loggedInUserName != null)
                    WriteLine(string.Format(GetString("Rest_LogoutLink"),
                        loggedInUserName, (IsAdminRequest ? Handler.AdminLogoutPath : Handler.LogoutPath)));
                else
                    WriteLine(string.Format("<a href=\"{0}\">{1}</a>", Handler.LoginPath, GetString("Rest_Login")));
                // The token-service link is added only for non-admin requests with a configured
                // URL. It follows the login or logout link after a " | " separator and opens in a
                // new window.
                if (!IsAdminRequest && !string.IsNullOrEmpty(Handler.RestAppConfig.TokenServiceURL))
                    WriteLine(string.Format(" | <a href=\"{0}\" target=\"_blank\">{1}</a>",
                        Handler.RestAppConfig.TokenServiceURL, GetString("Rest_GetToken")));

                WriteLine("</td>");
            }
        }

        protected virtual void WriteNavigationSection()
        {
            // The table id is adminNavTable for admin requests and navTable otherwise. Both cells
            // are always written, even when one of them ends up empty.
            WriteLine(string.Format("<table id=\"{0}\" width=\"100%\">", 
                IsAdminRequest ? "adminNavTable" : "navTable"));
            WriteLine("<tbody>");
            WriteLine("<tr valign=\"top\">");
            WriteLine("<td id=\"breadcrumbs\">");
            WriteBreadcrumbs();
            WriteLine("</td>"); // end left
            WriteLine("<td align=\"right\" id=\"help\">");
            WriteHelpSection();
            WriteLine("</td>"); // end right
            WriteLine("</tr>");
            WriteLine("</tbody>");
            WriteLine("</table>");
        }

        /// <summary>
        /// Each Pair's First is a path segment appended to the current resource URL, and its Second
        /// is the link text. An empty list shows the localized "no operations" text instead.
        /// </summary>
        protected void WriteSupportedOperations(List<Pair> operations)
        {
            WriteLine(string.Format("<b>{0} </b>", GetString("Rest_SupportedOperationsLabel")));

            if (operations.Count == 0)
                WriteLine(string.Format("&nbsp;&nbsp;<i>{0}</i>", GetString("Rest_NoOperationsSupported")));
            else
            {
                // The doubled braces survive this first Format as {0} and {1}, so the template is
                // built once per call. For example, a services path "/rest/services" and raw URI
                // "Map/MapServer" give href "/rest/services/Map/MapServer/{0}". A pair ("export",
                // "Export") then becomes a link to ".../MapServer/export" with the text "Export".
                string anchor = string.Format("&nbsp;&nbsp;<a href=\"{0}/{1}/{{0}}\">{{1}}</a>",
                    Handler.ServicesPath,
                    Handler.RawRestUriEncoded);
                foreach (Pair p in operations)
                    WriteLine(string.Format(anchor, p.First, p.Second));
            }

            // A break follows in both branches, so the next section always starts on a new line.
            WriteBreakingLine("<br/>");
        }

        protected virtual void WriteHelpSection()
        {
            // Tracks whether the configured help link was written, so the separator appears only
            // when both links are present.
            bool helpBeenWritten = false;
            string helpLink = Handler.RestConfig.ServicesDirectoryHelpUrl;
            if (!string.IsNullOrEmpty(helpLink))
            {
                Write(string.Format("<a href=\"{0}\" target=\"_blank\">{1}</a>", helpLink, GetString("Rest_Help")));
                helpBeenWritten = true;
            }

            // The API reference link is the relative query "?f=help" on the current URL. It
            // appears only when the handler has a help base URL, and if neither link is configured
            // the cell stays empty.
            if (!string.IsNullOrEmpty(Handler.HelpURLBase))
            {
                if (helpBeenWritten)
                    Write(" | ");
                Write(string.Format("<a href=\"?f=help\" target=\"_blank\">{0}</a>",
                    GetString("Rest_APIReference")));
            }
        }

        protected virtual void WriteHead()
        {
            // The title comes before the stylesheet link. Both are written inside the head element
            // opened by WriteResponse.
            AddTitle();
            AddCssLink();
        }

        protected virtual void AddCssLink()
        {
            // Configuration is read from the context here rather than through Handler.RestConfig.
            // The href is the application path joined with the configured filename by "/", and
            // nothing is written when Include is false.
            RestConfig config = RestConfig.GetCurrentConfig(Context);
            if (config.CSS.Include)
                WriteLine(string.Format("  <link href='{0}/{1}' rel='stylesheet' type='text/css'>",
                    Context.Request.ApplicationPath, config.CSS.Filename));
        }

        protected virtual void AddTitle()
        {
            WriteLine(string.Format("  <title>{0}</title>", Title));
        }

        protected virtual string Title
        {
            // Defaults to Header, which is empty unless a subclass overrides it, so the title
            // element can be empty.
            get { return Header; }
        }
        

        protected virtual void WriteHeaderSection()
        {
            // The header div is written when a subclass supplies a header or an exception is
            // already pending. It shows the localized error label instead of the header when an
            // exception is set. Otherwise a single break keeps the spacing, and exceptions caught
            // later in WriteResponse do not change this header.
            if (!string.IsNullOrEmpty(Header) || RestException != null)
            {
                // write header of the page
                WriteLine("<div class='restHeader'>");
                Write("<h2>");
                Write(RestException == null ? Header : GetString("Rest_Error"));
                WriteLine("</h2>");
                WriteLine("</div>");
            }
            else
                WriteBreakingLine("<br/>");
        }

        protected virtual string Header
        {
            get { return ""; }
        }


        /// <summary>
        /// Extra hook around WriteBody: overriding it can wrap or replace the body without changing
        /// the error handling in WriteResponse.
        /// </summary>
        protected virtual void WriteBodySection()
        {
            WriteBody();
        }

        /// <summary>
        /// Set by callers before WriteResponse to render an error page. The catch in WriteResponse
        /// writes a caught exception directly and does not assign it here.
        /// </summary>
        public RestException RestException { get; set; }
        public List<string> Errors
        {
            // The handler owns this list, so messages added anywhere during the request appear on
            // the page. WriteResponse clears it after writing pre-body errors.
            get { return Handler.Errors; }
        }
        #endregion

        #region Members for content generation

        public void WriteErrors(List<string> errors)
        {
            // Each message is HTML-encoded and written on its own line. An empty list still
            // produces an empty restErrors div.
            WriteLine("<div class=\"restErrors\">");
            foreach (string err in errors)
                WriteBreakingLine(HttpUtility.HtmlEncode(err));
            WriteLine("</div>");
        }
        public void WriteRestException(RestException re)
        {
            // The status code is set before any exception markup is written, and the numeric code
            // is also shown as a localized property.
            Context.Response.StatusCode = (int)re.Code;

            WriteLine("<div class=\"restException\">");

            WriteBreakingLine(string.Format("<h3>{0}</h3>", HttpUtility.HtmlEncode(re.Message)));
            WritePropertyLoc("Rest_Code", ((int)re.Code).ToString());

            WriteLine("</div>");
        }
        public void WriteBreakingLine(string s)
        {
            // Writes to Context.Response with a trailing br tag and newline. The text is not
            // encoded, so callers pass markup or already encoded values.
            Context.Response.Write(s + "<br/>\n");
        }
        public void WriteBreakingLine()
        {
            WriteBreakingLine("");
        }

        public void WriteLabelLoc(string name)
        {
            // Loc variants treat the argument as a resource key; WriteLabel takes literal text and
            // places it into the Rest_GenericLabel format as {0}.
            WriteLabel(GetString(name));
        }
        public void WriteLabel(string name)
        {
            Write(string.Format(GetString("Rest_GenericLabel"), name));
        }

        public void WritePropertyLoc(string name, string value)
        {
            WriteProperty(GetString(name), value);
        }
        public void WriteProperty(string name, string value)
        {
            // Name and value fill {0} and {1} of the bold-description format without encoding. The
            // two breaks leave a blank line, while the NoBr variants write only one.
            Write(string.Format(GetString("Rest_GenericBoldDescription"), name, value));
            WriteBreakingLine();
            WriteBreakingLine();
        }

        //Writes a litral within a list item tag.
        public void WriteListItemPropertyLoc(string name, string value)
        {
            // The name is a resource key. The break written by WritePropertyNoBr ends up inside
            // the list item.
            Write("<li>");
            WritePropertyNoBrLoc(name, value);
            WriteLine("</li>");
        }
        public void WritePropertyNoBr(string name, string value)
        {
            Write(string.Format(GetString("Rest_GenericBoldDescription"), name, value));
            WriteBreakingLine();
        }
        public void WritePropertyNoBr(string name, object value)
        {
            // A null value is shown as an empty string rather than passed to ToString.
            Write(string.Format(GetString("Rest_GenericBoldDescription"), name,
                value == null ? "" : value.ToString()));
            WriteBreakingLine();
        }
        public void WritePropertyNoBrLoc(string name, string value)
        {
            WritePropertyNoBr(GetString(name), value);
        }
        public void WritePropertyNoBrLoc(string name, object value)
        {
            // Converting to string here sends the call to the string overload of
            // WritePropertyNoBr.
            WritePropertyNoBr(GetString(name), value == null ? "" : value.ToString());
        }

        public void WriteExtentPropertyLoc(string name, EnvelopeN env)
        {
            // The label is written with an empty value, and the coordinates follow as a nested
            // list. A null envelope still produces the label and an empty list.
            WritePropertyNoBrLoc(name, "");
            WriteLine("<ul>");
            if (env != null)
            {
                // The invariant culture keeps a period as the decimal separator whatever the
                // server culture is.
                WriteBreakingLine(string.Format(CultureInfo.InvariantCulture,
                    GetString("Rest_XMinValue"), env.XMin));
                WriteBreakingLine(string.Format(CultureInfo.InvariantCulture,
                    GetString("Rest_YMinValue"), env.YMin));
                WriteBreakingLine(string.Format(CultureInfo.InvariantCulture,
                    GetString("Rest_XMaxValue"), env.XMax));
                WriteBreakingLine(string.Format(CultureInfo.InvariantCulture,
                    GetString("Rest_YMaxValue"), env.YMax));

                // The spatial reference line is omitted when the envelope has none.
                if (env.SpatialReference != null)
                    WriteSpatialReference(env.SpatialReference);
            }
            WriteLine("</ul>");
        }
        public void WriteSpatialReference(SpatialReference sr)
        {
            WriteBreakingLine(string.Format(GetString("Rest_SpatialReferenceValue"),
                SpatialReferenceToString(sr)));
        }
        /// <summary>
        /// A specified WKID is preferred and written as its numeric text, with WKT as the fallback.
        /// The result is an empty string when neither is set or sr is null.
        /// </summary>
        public string SpatialReferenceToString(SpatialReference sr)
        {
            string val = "";
            if (sr != null)
            {
                if (sr.WKIDSpecified)
                    val = sr.WKID.ToString();
                else if (sr.WKT != null)
                    val = sr.WKT;
            }
            return val;
        }

        public string DateTimeToString(DateTime time)
        {
            // The "R" pattern gives the RFC 1123 form, which labels the time GMT without
            // converting it, so the value is expected to be UTC already.
            return time.ToString("R");
        }

        /// <summary>
        /// Values go into list items unencoded. An empty list produces an empty ul after the bold
        /// label.
        /// </summary>
        public void WriteListPropertyLoc(string name, List<string> values)
        {
            Write("<b>");
            WriteLabelLoc(name);
            WriteLine("</b>");

            WriteLine("<ul>");
            foreach (string str in values)
                WriteLine(string.Format("  <li>{0}</li>", str));
            WriteLine("</ul>");
        }
        public void WriteArrayPropertyLoc(string name, IEnumerable values)
        {
            // WriteArrayPropertyNoBrLoc already ends with one break, and this adds a second.
            WriteArrayPropertyNoBrLoc(name, values);
            WriteBreakingLine();
        }
        public void WriteArrayPropertyNoBrLoc(string name, IEnumerable values)
        {
            Write("<b>");
            WriteLabelLoc(name);
            Write(" </b>");

            // Items are joined with ", " using ToString. A null sequence writes only the label and
            // the break.
            if (values != null)
            {
                bool firstTime = true;
                foreach (object obj in values)
                {
                    if (!firstTime)
                        Write(", ");
                    Write(obj.ToString());
                    firstTime = false;
                }
            }
            WriteBreakingLine();
        }
        public void WriteFieldsPropertyLoc(string name, Fields fields)
        {
            // The default omits the required flag from each field description.
            WriteFieldsPropertyLoc(name, fields, false);
        }
        public void WriteFieldsPropertyLoc(string name, Fields fields, bool showRequired)
        {
            WriteNameValueCollectionPropertyLoc(name, GetFieldsCollection(fields, showRequired));
        }
        public void WriteNameValueCollectionPropertyLoc(string name, NameValueCollection items)
        {
            Write("<b>");
            WriteLabelLoc(name);
            WriteLine("</b>");

            WriteLine("<ul>");
            // There is one item per distinct key, with the key followed by the italic value.
            // Fields sharing a name are merged by NameValueCollection into one comma-joined value.
            foreach (string k in items.AllKeys)
                WriteLine(string.Format("  <li>{0} <i>{1}</i></li>", k, items[k]));
            WriteLine("</ul>");
        }

        /// <summary>
        /// Attributes are the fields listed in attributeIndices, in that order. Display names are
        /// resolved once before the record loop: the alias if non-empty, otherwise the field name,
        /// HTML-encoded. All indices must be valid for both the field array and each record's value
        /// array.
        /// </summary>
        public void WriteRecords(RecordSet recordSet,
            int displayFieldIndex,
            int geometryFieldIndex,
            List<int> attributeIndices)
        {
            Record[] records = recordSet.Records;
            Field[] fields = recordSet.Fields.FieldArray;
            int i, j;
            int attribCount = attributeIndices.Count;
            string[] names = new string[attribCount];
            Field f;
            for (j = 0; j < attribCount; j++)
            {
                f = fields[attributeIndices[j]];
                names[j] = HttpUtility.HtmlEncode(string.IsNullOrEmpty(f.AliasName) ? f.Name : f.AliasName);
            }

            // Each record writes an italic display value, then its attributes, then its geometry.
            // The attribute loop skips the display field so that value is not repeated.
            foreach (Record r in records)
            {
                // write the display field
                if (displayFieldIndex >= 0)
                    WriteBreakingLine(string.Format("<i>{0}</i>", HtmlText(((object[])r.Values)[displayFieldIndex])));

                // write the attribute fields
                string generic = string.Format("&nbsp;&nbsp;&nbsp;&nbsp;{0}", GetString("Rest_GenericValue"));
                for (j = 0; j < attribCount; j++)
                {
                    i = attributeIndices[j];
                    if (i != displayFieldIndex)
                        WriteBreakingLine(string.Format(generic, names[j], HtmlText(((object[])r.Values)[i])));
                }

                // write the geometry field
                if (geometryFieldIndex >= 0)
                {
                    // Geometry is written as a nested list and ends on a new line. An extra break
                    // is added only when there is no display field, so a record with both a
                    // display field and geometry gets no trailing blank line.
                    WriteGeometry(((object[])r.Values)[geometryFieldIndex]);

                    if (displayFieldIndex < 0)
                        WriteBreakingLine(); // the output ends on a new line. So no need for double break.
                }
                else
                    WriteBreakingLine();
            }
        }
        /// <summary>
        /// Attributes are simply the first attributeCount fields. Here the geometry index is
        /// skipped rather than the display index, so a display field below attributeCount appears
        /// both as the italic heading and among the attributes.
        /// </summary>
        public void WriteRecords(RecordSet recordSet,
            int displayFieldIndex,
            int attributeCount,
            int geometryFieldIndex)
        {
            Record[] records = recordSet.Records;
            Field[] fields = recordSet.Fields.FieldArray;
            string[] names = new string[attributeCount];
            int j;
            Field f;
            for (j = 0; j < attributeCount; j++)
            {
                f = fields[j];
                names[j] = HttpUtility.HtmlEncode(string.IsNullOrEmpty(f.AliasName) ? f.Name : f.AliasName);
            }

            foreach (Record r in records)
            {
                // write the display field
                if (displayFieldIndex >= 0)
                    WriteBreakingLine(string.Format("<i>{0}</i>", HtmlText(((object[])r.Values)[displayFieldIndex])));

                // write the attribute fields
                string generic = string.Format("&nbsp;&nbsp;&nbsp;&nbsp;{0}", GetString("Rest_GenericValue"));
                for (j = 0; j < attributeCount; j++)
                {
                    if (j != geometryFieldIndex)
                        WriteBreakingLine(string.Format(generic, names[j], HtmlText(((object[])r.Values)[j])));
                }

                // write the geometry field
                if (geometryFieldIndex >= 0)
                {
                    WriteGeometry(((object[])r.Values)[geometryFieldIndex]);

                    if (displayFieldIndex < 0)
                        WriteBreakingLine(); // the output ends on a new line. So no need for double break.
                }
                else
                    WriteBreakingLine();
            }
        }

        public void WriteGPValueProperty(string name, GPValue gpValue)
        {
            // A null value, like any unrecognised GP type in the last branch, writes the name with
            // an empty value.
            if (gpValue == null)
            {
                WritePropertyNoBr(name, "");
                return;
            }

            // Strings are HTML-encoded. Doubles, longs and dates use default ToString formatting
            // under the current culture.
            if (gpValue is GPString)
                WritePropertyNoBr(name, HttpUtility.HtmlEncode(((GPString)gpValue).Value));
            else if (gpValue is GPBoolean)
                WritePropertyNoBr(name, ((GPBoolean)gpValue).Value.ToString().ToLower()); // not to Title case for JavaScript sake
            else if (gpValue is GPDouble)
                WritePropertyNoBr(name, ((GPDouble)gpValue).Value.ToString());
            else if (gpValue is GPLong)
                WritePropertyNoBr(name, ((GPLong)gpValue).Value.ToString());
            else if (gpValue is GPDate)
                WritePropertyNoBr(name, ((GPDate)gpValue).Value.ToString());
            else if (gpValue is GPLinearUnit)
            {
                GPLinearUnit gple = (GPLinearUnit)gpValue;
                // Written as the number, a space and then the unit name.
                WritePropertyNoBr(name, string.Format("{0} {1}", gple.Value, gple.Units));
            }
            else if (gpValue is GPDataFile)
            {
                GPDataFile gpdf = (GPDataFile)gpValue;
                // When a URL exists it becomes both the href and the link text, encoded once and
                // opening in a new window. A missing data object or empty URL writes an empty
                // value.
                if (gpdf.Data != null && !string.IsNullOrEmpty(gpdf.Data.URL))
                    WritePropertyNoBr(name, string.Format("<a target=\"_blank\" href=\"{0}\">{0}</a>",
                        HttpUtility.HtmlEncode(gpdf.Data.URL)));
                else
                    WritePropertyNoBr(name, "");
            }
            else if (gpValue is GPRasterData)
            {
                GPRasterData gprd = (GPRasterData)gpValue;
                if (gprd.Data != null && !string.IsNullOrEmpty(gprd.Data.URL))
                    WritePropertyNoBr(name, string.Format("<a target=\"_blank\" href=\"{0}\">{0}</a>",
                        HttpUtility.HtmlEncode(gprd.Data.URL)));
                else
                    WritePropertyNoBr(name, "");
            }
            else if (gpValue is GPRasterDataLayer)
            {
                GPRasterDataLayer gprd = (GPRasterDataLayer)gpValue;
                if (gprd.Data != null && !string.IsNullOrEmpty(gprd.Data.URL))
                {
                    // The localized "Format" label and the layer's format go through the generic
                    // name-value format. The result is appended in parentheses after the link.
                    string formatString = string.Format(GetString("Rest_GenericValue"),
                        GetString("Rest_Format"), gprd.Format);
                    WritePropertyNoBr(name, string.Format("<a target=\"_blank\" href=\"{0}\">{0}</a> ({1})",
                        HttpUtility.HtmlEncode(gprd.Data.URL), formatString));
                }
                else
                    WritePropertyNoBr(name, "");
            }
            else if (gpValue is GPFeatureRecordSetLayer)
            {
                // Record sets write the name with an empty value, then a nested list with geometry
                // details and fields from WriteGPRecordSetProperties.
                WritePropertyNoBr(name, "");
                WriteLine("<ul>");
                WriteGPRecordSetProperties(((GPFeatureRecordSetLayer)gpValue).RecordSet);
                WriteLine("</ul>");
            }
            else if (gpValue is GPRecordSet)
            {
                WritePropertyNoBr(name, "");
                WriteLine("<ul>");
                WriteGPRecordSetProperties(((GPRecordSet)gpValue).RecordSet);
                WriteLine("</ul>");
            }
            else
                WritePropertyNoBr(name, "");
        }
        /// <summary>
        /// Writes a link to results/&lt;name&gt; under the current resource, ending with a closing
        /// li tag, so the caller must open the list item. The name is encoded once and used for
        /// both the path segment and the text. For example, a raw URI "GP/GPServer/jobs/j1" with
        /// name "Out" links to "{services path}/GP/GPServer/jobs/j1/results/Out".
        /// </summary>
        public void WriteGPValueResultProperty(string name, GPValue gpValue, string resultMap)
        {
            string encodedName = HttpUtility.HtmlEncode(name);
            string relPath = string.Format("{0}/{1}/{2}",
                    Handler.RawRestUriEncoded, "results", encodedName);
            string url = string.Format("<a href=\"{0}/{1}\">{2}</a></li>", Handler.ServicesPath, relPath, encodedName);
            Write(url);
        }
        /// <summary>
        /// Same link shape as WriteGPValueResultProperty, but under the inputs segment.
        /// </summary>
        public void WriteGPValueInputProperty(string name, GPValue gpValue, string resultMap)
        {
            string encodedName = HttpUtility.HtmlEncode(name);
            string relPath = string.Format("{0}/{1}/{2}",
                    Handler.RawRestUriEncoded, "inputs", encodedName);
            string url = string.Format("<a href=\"{0}/{1}\">{2}</a></li>", Handler.ServicesPath, relPath, encodedName);
            Write(url);
        }

        public void WriteGPRecordSetProperties(RecordSet rs)
        {
            esriGeometryType gdtype;
            SpatialReference sr;
            int geomIndex;
            // Geometry type and spatial reference are written only when GPUtils finds geometry
            // among the fields. The enum name is used for the type.
            if (GPUtils.GetGeomFromFields(rs, out gdtype, out sr, out geomIndex))
            {
                WritePropertyNoBrLoc("Rest_GeometryType", Enum.GetName(typeof(esriGeometryType), gdtype));
                WritePropertyNoBrLoc("Rest_SpatialReference", SpatialReferenceToString(sr));
            }

            // Fields are listed without the required flag, and a null record set skips the list.
            if (rs != null)
                WriteFieldsPropertyLoc("Rest_Fields", rs.Fields);
        }
        public void WriteJobMessage(JobMessage msg)
        {
            Write("<li>"); // li needs break afterwards or be in a list
            // The message type is shown by its enum name and the description is HTML-encoded, both
            // placed into the italic name-value format.
            Write(string.Format(GetString("Rest_GenericItalicValue"),
                Enum.GetName(typeof(esriJobMessageType), msg.MessageType), HttpUtility.HtmlEncode(msg.MessageDesc)));
            WriteLine("</li>");
        }

        private static string HtmlText(object value)
        {
            // A null value becomes an empty string. Current-culture formatting means numbers and
            // dates in records follow the server culture, unlike the invariant-formatted extents.
            return HttpUtility.HtmlEncode(Convert.ToString(value, CultureInfo.CurrentCulture));
        }

        private NameValueCollection GetFieldsCollection(Fields fields, bool showRequired)
        {
            // Keys are field names and values are localized descriptions. A null Fields object
            // yields an empty collection and therefore an empty list.
            NameValueCollection items = new NameValueCollection();
            if (fields != null)
            {
                foreach (Field f in fields.FieldArray)
                {
                    if (showRequired)
                    {
                        // With showRequired, the description adds the lowercased Required flag
                        // after the type name and display name.
                        items.Add(f.Name, string.Format(GetString("Rest_FieldDescription"),
                            Enum.GetName(typeof(esriFieldType), f.Type),
                            string.IsNullOrEmpty(f.AliasName) ? f.Name : f.AliasName,
                            f.Required.ToString().ToLower())); // not to Title case for JavaScript sake
                    }
                    else
                    {
                        items.Add(f.Name, string.Format(GetString("Rest_FieldInfo"),
                            Enum.GetName(typeof(esriFieldType), f.Type),
                            !string.IsNullOrEmpty(f.AliasName) ? f.AliasName : f.Name));
                    }
                }
            }
            return items;
        }


        public void WriteGeometry(object geometry)
        {
            // Null geometry and any type not matched below write nothing at all.
            if (geometry == null)
                return;

            if (geometry is PointN)
                WritePoint((PointN)geometry);
            else if (geometry is EnvelopeN)
                WriteEnvelope((EnvelopeN)geometry);
            else if (geometry is PolygonN)
                WritePolygon((PolygonN)geometry);
            else if (geometry is PolylineN)
                WritePolyline((PolylineN)geometry);
            else if (geometry is MultipointN)
                WriteMultipoint((MultipointN)geometry);
        }

        public void WriteEnvelope(EnvelopeN env)
        {
            // Includes the spatial reference by default. A null reference still writes the label
            // with an empty value, because SpatialReferenceToString returns an empty string for
            // null.
            WriteEnvelope(env, true);
        }
        public void WriteEnvelope(EnvelopeN env, bool includeSR)
        {
            WriteLine("<ul>");
            Write("<i>");
            WriteLabelLoc("Rest_Envelope");
            WriteBreakingLine("</i>");

            WriteBreakingLine(string.Format(CultureInfo.InvariantCulture,
                    GetString("Rest_XMinValue"), env.XMin));
            WriteBreakingLine(string.Format(CultureInfo.InvariantCulture,
                    GetString("Rest_YMinValue"), env.YMin));
            WriteBreakingLine(string.Format(CultureInfo.InvariantCulture,
                GetString("Rest_XMaxValue"), env.XMax));
            WriteBreakingLine(string.Format(CultureInfo.InvariantCulture,
                GetString("Rest_YMaxValue"), env.YMax));
            if (includeSR)
                WriteSpatialReference(env.SpatialReference);
            WriteLine("</ul>");
        }
        public void WritePoint(PointN point)
        {
            WriteLine("<ul>");
            Write("<i>");
            Write(GetString("Rest_PointLabel"));
            WriteBreakingLine("</i>");
            // Point coordinates are formatted with the current culture, unlike envelope values,
            // which use the invariant culture.
            WriteBreakingLine(string.Format(GetString("Rest_XValue"), point.X));
            WriteBreakingLine(string.Format(GetString("Rest_YValue"), point.Y));
            if (point.SpatialReference != null)
                WriteSpatialReference(point.SpatialReference);
            WriteLine("</ul>");
        }
        public void WritePolyline(PolylineN polyline)
        {
            WriteLine("<ul>");
            Write("<i>");
            WriteLabelLoc("Rest_Polyline");
            WriteBreakingLine("</i>");

            // Each path is labelled with its zero-based index, followed by at most three of its
            // coordinates and a break. A null path array writes only the label and the spatial
            // reference.
            Path[] paths = polyline.PathArray;
            if (paths != null)
            {
                for (int i = 0; i < paths.Length; i++)
                {
                    Write(string.Format(GetString("Rest_PathNumLabel"), i));
                    WritePointArray(paths[i].PointArray);
                    WriteBreakingLine();
                }
            }
            if (polyline.SpatialReference != null)
                WriteSpatialReference(polyline.SpatialReference);
            WriteLine("</ul>");
        }
        public void WritePolygon(PolygonN polygon)
        {
            WriteLine("<ul>");
            Write("<i>");
            WriteLabelLoc("Rest_Polygon");
            WriteBreakingLine("</i>");

            // Rings are handled like polyline paths: a zero-based label, truncated coordinates,
            // then a break.
            Ring[] rings = polygon.RingArray;
            if (rings != null)
            {
                for (int i = 0; i < rings.Length; i++)
                {
                    Write(string.Format(GetString("Rest_RingNumLabel"), i));
                    WritePointArray(rings[i].PointArray);
                    WriteBreakingLine();
                }
            }
            if (polygon.SpatialReference != null)
                WriteSpatialReference(polygon.SpatialReference);
            WriteLine("</ul>");
        }

        /// <summary>
        /// Writes at most three comma-separated coordinates. On reaching the fourth point it writes
        /// the localized "more" note with the remaining count and stops; for example, 10 points
        /// show three coordinates and then the note with 7. Each element is cast to PointN.
        /// </summary>
        private void WritePointArray(Point[] points)
        {
            if (points != null)
            {
                for (int i = 0; i < points.Length; i++)
                {
                    if (i == 3)
                    {
                        Write("<i>");
                        Write(string.Format(GetString("Rest_MoreData"), (points.Length - i)));
                        Write("</i>");
                        break;
                    }
                    if (i > 0) Write(",");

                    PointN point = (PointN)points[i];
                    Write(string.Format(
                        GetString("Rest_Coordinate"), point.X, point.Y));
                }
            }
        }

        public void WriteMultipoint(MultipointN multipoint)
        {
            WriteLine("<ul>");
            Write("<i>");
            Write(GetString("Rest_MultipointLabel"));
            WriteBreakingLine("</i>");
            // The same three-point truncation as paths and rings applies to multipoints.
            WritePointArray(multipoint.PointArray);
            if (multipoint.SpatialReference != null)
                WriteSpatialReference(multipoint.SpatialReference);
            WriteLine("</ul>");
        }
        #endregion

        #region Service methods that will be overriden

        public string WriteToken(string href)
        {
            // The href is returned unchanged when tokens are not required or the handler's token
            // text is empty.
            if (!Handler.RestAppConfig.RequireToken)
                return href;

            string token = Handler.Token.ToString();
            if (string.IsNullOrEmpty(token))
                return href;

            string theHrefString;

            // The token is added as a new query parameter, using "&" if the href already has a
            // query. For example, "a/b?f=json" becomes "a/b?f=json&token=T" and "a/b" becomes
            // "a/b?token=T".
            if (href.Contains("?"))
            {
                theHrefString = href + "&token=" + token;
            }

            else
            {
                theHrefString = href + "?token=" + token;
            }

            return theHrefString;
        }

        protected static string JsStringEncode(string value)
        {
            if (String.IsNullOrEmpty(value))
                return "";

            System.Text.StringBuilder sb = new System.Text.StringBuilder(value.Length);
            foreach (char c in value)
            {
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') ||
                    c == '/' || c == '.' || c == '-' || c == '_')
                    sb.Append(c);
                else
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
            }
            return sb.ToString();
        }
        #endregion
    }
}
