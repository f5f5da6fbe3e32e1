/*
 * Web control that shows a keyword box and a search button from its skin and, on click, sends the
 * user to the forum search results page. The skin is chosen in OnInit, and AttachChildControls
 * finds the child controls and wires the click handler. The handler builds a full-text query from
 * the keyword and redirects with it encoded in the query string.
 */
using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Controls;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Components;

namespace SpaceBuilder.Forums.Controls
{
    public class ForumSearchBlock : ForumThemedControl
    {
        #region 控件字段
        TextBox postKeyword;
        Button searchButton;
        #endregion

        #region 重载方法

        /// <summary>
        /// OnInit
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // A skin set by the page is kept, and only an unset SkinName falls back to this
            // default.
            if (SkinName == null) SkinName = "Skin-ForumSearchBlock.ascx";

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Forces AttachChildControls during load, so the button's Click handler is attached by
            // the time postback events are raised.
            EnsureChildControls();

           
        }

        /// <summary>
        /// AttachChildControls
        /// </summary>
        protected override void AttachChildControls()
        {            
            postKeyword = this.FindControl("PostKeyword") as TextBox;
            searchButton = this.FindControl("SearchButton") as Button;
            if (searchButton != null)
            {
                searchButton.Click += new EventHandler(SearchButton_Click);
            }
        }
        #endregion

        protected void SearchButton_Click(object sender, EventArgs e)
        {
            PostFullTextQuery query = new PostFullTextQuery();
            query.FullTextSearchType = FullTextSearchType.Forum;
            query.PostKeyword = postKeyword.Text;

            string url = Globals.FullPathForSearchSite(ChannelUrls.Instance().ForumSearchResults() + "?" + query.ConvertToQueryString());

            // Passing true ends the current response at the redirect.
            Context.Response.Redirect(url, true);
        }
       
       

      

    }
}
