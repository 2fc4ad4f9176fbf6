using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ESRI.ArcGIS.ADF.Manager.Framework.Controls
{
    /// <summary>
    /// Data-bound pager that reads the page number from the query string, wraps the data in a
    /// PagedDataSource, binds it to another control found by id or set directly, and renders
    /// Previous and Next links around a "start - end of count" label.
    /// </summary>
    public class Pager : CompositeDataBoundControl
    {
        #region Fields
        private PagerSettings _pagerSettings;
        private string _queryStringPageIndexParameter;
        private int _pageSize;
        private string _controlIdToPage;
        private Control _controlToPage;
        #endregion

        #region Public Properties

        [Description("Pager Settings")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public PagerSettings PagerSettings
        {
            get
            {
                // Created on first use; it joins view state tracking if that has already begun, so
                // later changes are saved.
                if (_pagerSettings == null)
                {
                    _pagerSettings = new PagerSettings();

                    if (this.IsTrackingViewState)
                    {
                        ((IStateManager)_pagerSettings).TrackViewState();
                    }
                }
                return _pagerSettings;
            }
        }

        /// <summary>
        /// Query string parameter for the page number
        /// </summary>
        [DefaultValue("Page")]
        [System.ComponentModel.Description("The query string parameter for the page number.")]
        public string QueryStringPageIndexParameter
        {
            get
            {
                if (string.IsNullOrEmpty(_queryStringPageIndexParameter))
                    _queryStringPageIndexParameter = "Page";
                return _queryStringPageIndexParameter;
            }
            set
            {
                _queryStringPageIndexParameter = value;
            }
        }

        /// <summary>
        /// Number of records to display
        /// </summary>
        [DefaultValue("25")]
        [System.ComponentModel.Description("Number of records to display.")]
        public int PageSize
        {
            get
            {
                // Default, of course, is 25 records
                if (_pageSize == 0)
                    _pageSize = 25;
                return _pageSize;
            }
            set
            {
                _pageSize = value;
            }
        }

        /// <summary>
        /// Control Id of the control to page
        /// </summary>
        [System.ComponentModel.Description("Id of the control to page.")]
        public string ControlIdToPage
        {
            get
            {
                return _controlIdToPage;
            }
            set
            {
                _controlIdToPage = value;
            }
        }

        /// <summary>
        /// The control to page.  This can be manually set
        /// if desired.
        /// </summary>
        [Browsable(false)]
        public Control ControlToPage
        {
            get
            {
                return _controlToPage;
            }
            set
            {
                _controlToPage = value;
            }
        }

        /// <summary>
        /// Zero-based index of the current page
        /// </summary>
        public int CurrentPageIndex
        {
            // The query string holds a 1-based page number: "?Page=3" gives index 2, absent gives
            // 0. A value that is not a number throws from int.Parse.
            get
            {
                //
                // Get the value from the query string.  If absent, return 0, else return - 1.
                //
                string sPageNum = System.Web.HttpContext.Current.Request.QueryString[QueryStringPageIndexParameter];
                if (string.IsNullOrEmpty(sPageNum))
                    return 0;
                else
                    return(int.Parse(sPageNum) - 1);
            }
        }
        
        /// <summary>
        /// Number of items returned from the data source
        /// </summary>
        public int Count
        {
            get
            {
                if (this.ViewState["Count"] == null)
                    // Not initialized yet
                    return 0;
                else
                    return (int)this.ViewState["Count"];
            }
        }

        /// <summary>
        /// Number of pages based on PageSize
        /// </summary>
        public int PageCount
        {
            get
            {
                if (this.ViewState["PageCount"] == null)
                    // Not initialized yet
                    return 0;
                else
                    return (int)this.ViewState["PageCount"];
            }
        }

        /// <summary>
        /// First index with adjustment for paging
        /// </summary>
        public int StartIndex
        {
            get
            {
                // 1-based position of the first record shown: with index 2 and size 25 this is 51.
                return CurrentPageIndex * PageSize + 1;
            }
        }

        /// <summary>
        /// Last index for the page
        /// </summary>
        public int EndIndex
        {
            get
            {
                // Capped at Count: index 2, size 25, Count 60 gives 60, not 75.
                if ((CurrentPageIndex +  1) * PageSize > Count)
                    return Count;
                else
                    return (CurrentPageIndex + 1) * PageSize;
            }
        }

        #endregion

        #region NamingContainer Methods
        /// <summary>
        /// Controls are not rendered automatically, since we don't have any sort of Templates
        /// that we actually defined.  
        /// </summary>
        protected override void CreateChildControls()
        {
            Controls.Clear();
            // Always create Next / Previous controls regardless of whether
            // there is data or not
            createNextPrevControls();
            
        }
        #endregion

        #region DataBoundControl Methods

        protected override int CreateChildControls(System.Collections.IEnumerable dataSource, bool dataBinding)
        {
            // Binding happens only on a data bind with a data source; any other call creates no
            // children and returns 0.
            if (dataBinding && dataSource != null)
            {
                // The control to page might be ok, so here we verify it.
                if (_controlToPage == null)
                {
                    // The Control to page should not ever be empty 
                    if (!string.IsNullOrEmpty(_controlIdToPage))
                    {
                        // Try to find the control by its Id
                        _controlToPage = this.Page.FindControl(_controlIdToPage);
                    }
                }
                // If the Control to page still isn't there, it's not a majorly
                // useful control
                if (_controlToPage == null)
                    throw new System.Exception(string.Format("Cannot find control {0}.", _controlIdToPage));

                // Now, page the paged data source the way we want
                PagedDataSource pagedDataSource = new PagedDataSource();
                pagedDataSource.DataSource = dataSource;
                pagedDataSource.AllowPaging = true;
                pagedDataSource.PageSize = PageSize;
                // Page index comes from the URL on every bind, so paging is done by links rather
                // than postbacks.
                pagedDataSource.CurrentPageIndex = CurrentPageIndex;

                // We need to persist count
                this.ViewState["Count"] = pagedDataSource.DataSourceCount;
                this.ViewState["PageCount"] = pagedDataSource.PageCount;

                // Woot - found the control to page (yea, I said to page a few times)
                // so, now we want to attach the custom data source to it.
                System.Reflection.PropertyInfo prop = _controlToPage.GetType().GetProperty("DataSource");
                if (prop == null)
                    throw new System.Exception(string.Format("Control {0} cannot bind to a data source.", _controlIdToPage));
                prop.SetValue(_controlToPage, pagedDataSource, null);
                _controlToPage.DataBind();
                // Now that the data has been rebound, recreate the pager controls (this time with data)
                CreateChildControls();
                return pagedDataSource.Count;
            }
            else
                return 0;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            AddAttributesToRender(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Span);
            RenderChildren(writer);
            writer.RenderEndTag();
        }

        #endregion

        /// <summary>
        /// Shows Next Page and Previous page controls
        /// </summary>
        private void createNextPrevControls()
        {
            HyperLink linkPrev = new HyperLink();
            linkPrev.ID = "PrevLink";
            linkPrev.Text = System.Web.HttpUtility.HtmlEncode(PagerSettings.PreviousPageText);

            linkPrev.ImageUrl = PagerSettings.PreviousPageImageUrl;

            // On the first page Previous is shown disabled with no URL.
            if (CurrentPageIndex == 0)          // Can't have a negative page - thus, 0 is the low page
            {
                linkPrev.Enabled = false;
                linkPrev.Attributes["style"] = "cursor:default";
            }
            else
            {
                linkPrev.NavigateUrl = getUrlForPage(CurrentPageIndex - 1);
            }
            Controls.Add(linkPrev);

            Label label = new Label();
            label.ID = "Label";

            if (Count == 0)
            {
                label.Text = "0 - 0 of 0";
                // With no records the whole pager is hidden.
                this.Visible = false;       // No data, so not visible at all
            }
            else
            {
                label.Text = string.Format("{0} - {1} of {2}", StartIndex, EndIndex, Count);
                this.Visible = true;        // Data was returned, so visible
            }
            Controls.Add(label);
            
            HyperLink linkNext = new HyperLink();
            linkNext.ID = "NextLink";
            linkNext.Text = System.Web.HttpUtility.HtmlEncode(PagerSettings.NextPageText);

            linkNext.ImageUrl = PagerSettings.NextPageImageUrl;

            // On the last page Next has no URL. With no pages PageCount - 1 is -1, so this does
            // not match on the first page.
            if (CurrentPageIndex == (PageCount - 1))          // Can't go past the end - thus, PagedCount - 1 is the high page
            {
                linkNext.Enabled = false;
                linkNext.Attributes["style"] = "cursor:default";
            }
            else
            {
                linkNext.NavigateUrl = getUrlForPage(CurrentPageIndex + 1);
            }
            Controls.Add(linkNext);
        }

        #region Private Methods
        /// <summary>
        /// Returns a URL to be navigated to for a specific page.  
        /// Query string parameter is added or incremented.
        /// </summary>
        /// <returns></returns>
        public string getUrlForPage(int pageIndex)
        {
            System.Text.StringBuilder urlBuilder = new System.Text.StringBuilder();
            System.Collections.Specialized.NameValueCollection queryString = System.Web.HttpContext.Current.Request.QueryString;

            // Rebuilds the current query string without the page parameter, then adds it once with
            // the new 1-based number, e.g. index 3 gives "Page=4".
            for (int i = 0; i < queryString.Count; i++)
            {
                if(queryString.Keys[i] != null)
                {
                    // The separator is added before the key test, so skipping the old page
                    // parameter can leave an extra "&".
                    if (urlBuilder.ToString().Length > 0)
                    {
                        urlBuilder.Append('&');
                    }

                    // Only append name/value pair if the name does not match the
                    // QueryStringPageIndexParameter
                    if (!queryString.Keys[i].Equals(QueryStringPageIndexParameter))
                    {
                        urlBuilder.Append(string.Format("{0}={1}", this.Page.Server.UrlEncode(queryString.Keys[i]), this.Page.Server.UrlEncode(queryString[i])));
                    }
                }
            }

            if (urlBuilder.ToString().Length > 0)
            {
                urlBuilder.Append('&');
            }
            urlBuilder.Append(string.Format("{0}={1}", QueryStringPageIndexParameter, pageIndex + 1));
            // Returns an app-relative path beginning with "~"; it is resolved when the HyperLink
            // renders.
            return this.Page.AppRelativeVirtualPath + "?" + urlBuilder.ToString();

        }

        #endregion      // Private methods
    }
}
