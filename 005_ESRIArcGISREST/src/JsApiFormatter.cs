/*
 * Builds the shared HTML page frame for the JavaScript API pages: doctype, a head filled by
 * WriteHead, the body start tag, a navigation table, then either the body section or error output,
 * and the closing tags. A RestException that is set before writing takes priority over everything
 * else and suppresses the ETag. Pending errors replace the body when emptyBodyIfErrors is set.
 * Exceptions thrown while writing the body are turned into the same outputs, so a page is always
 * closed.
 */
using System;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF;

namespace ESRI.ArcGIS.REST
{
  //Provides base for html formatting of JavaScript API pages
  internal abstract class JsApiFormatter : HtmlFormatter
  {
    public JsApiFormatter(RequestHandler handler)
        : base(handler)
    {
    }

    protected override void WriteResponse()
    {
      this.WriteLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD HTML 4.01//EN\" \"http://www.w3.org/TR/html4/strict.dtd\">");
      this.WriteLine("<html>");
      this.WriteLine("<head>");
      this.WriteHead();
      this.WriteLine("</head>");

      this.WriteBodyStartTag();
      this.WriteLine("<table style=\"width:100%\">");
      this.WriteLine("<tr>");
      this.WriteLine("<td>");
      this.WriteNavigationSection();
      this.WriteLine("</td>");
      this.WriteLine("</tr>");
      this.WriteLine("</table>");
      try
      {
        if (this.RestException != null)
        {
          this.WriteRestException(this.RestException);
          // An error page must not carry the ETag of a normal response.
          this.Handler.SuppressETag = true;
        }
        else if (this.Errors.Count > 0 && this.emptyBodyIfErrors)
        {
          this.WriteErrors(this.Errors);
          // Cleared so the final error check below does not write the same messages a second time.
          this.Errors.Clear();
        }
        else
        {
          this.WriteBodySection();
        }
      }
      catch (RestException exp)
      {
        this.WriteRestException(exp);
        this.Handler.SuppressETag = true;
      }
      catch (Exception exp)
      {
        // Non-REST failures are only collected here; they are written after the try block, below
        // any partial body output.
        this.Errors.Add(exp.Message);
      }
      if (this.Errors.Count > 0)
      {
        this.WriteErrors(this.Errors);
      }
      this.WriteBodyEndTag();
      this.WriteLine("</html>");
    }

    protected override void WriteBreadcrumbs()
    {
      this.WriteLine(this.Title);
    }
  }
}
