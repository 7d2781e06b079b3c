/*
 * Serves an admin form that composes a news article, possibly split into several pages, and
 * inserts it into the Article table of a Jet database. Page_Load checks the session, the cookie
 * and the group permission, creates the connection that every handler uses, and on the first
 * request fills the category tree and the topic list. While the article is being edited, its full
 * text is kept as a draft row in Article_temp. The id of that row and the index of the page shown
 * in the editors are kept in ViewState as Aid and Page. Draft text is a list of pages separated by
 * "<page>", each page being a caption and a body joined by "<caption>"; the add, delete and
 * page-switch handlers each split it, put the editor text in place and write it back. Submitting
 * rebuilds the text once more, inserts the article and deletes the draft.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using HtmlTextFormat;

namespace news.admin
{
	/// <summary>
	/// admin_articleadd 的摘要说明。
	/// </summary>
	public class admin_articleadd : System.Web.UI.Page
	{
        /// <summary>
        /// Scratch fields reused by CheckLogin and by each handler; one Page instance serves one
        /// request, so anything that must survive a postback goes into ViewState instead.
        /// </summary>
        string strconn;
        string strsql;
        OleDbConnection myconn;
        DataSet ds;
        OleDbCommand cmd;
        OleDbDataReader dr;
        ListItem Class;
        /// <summary>
        /// Holds the prefix built for the previous category row; ShowTree reads it to decide which
        /// columns of the next prefix stay blank.
        /// </summary>
        string Tree;
        /// <summary>
        /// Working copy of the article text in the "&lt;page&gt;"/"&lt;caption&gt;" format, rebuilt
        /// by each handler before it is written back.
        /// </summary>
        string Content;
        string strtree;
        protected FreeTextBoxControls.FreeTextBox PageContent;
        protected System.Web.UI.WebControls.DropDownList aClassddl;
        /// <summary>
        /// Caption of the page currently shown; its body sits in PageContent, and Pageddl holds one
        /// item per page.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox PageTxt;
        protected System.Web.UI.WebControls.DropDownList Topicddl;
        protected FreeTextBoxControls.FreeTextBox SummaryTxt;
        protected System.Web.UI.WebControls.DropDownList Pageddl;
        protected System.Web.UI.WebControls.Button PageAdd;
        protected System.Web.UI.WebControls.Button PageDel;
        protected System.Web.UI.WebControls.TextBox TitleTxt;
        protected System.Web.UI.WebControls.TextBox NkeyTxt;
        protected System.Web.UI.WebControls.TextBox AuthorTxt;
        protected System.Web.UI.WebControls.TextBox AuthorEmailTxt;
        protected System.Web.UI.WebControls.TextBox SourceTxt;
        protected System.Web.UI.WebControls.TextBox SourceUrlTxt;
        protected System.Web.UI.WebControls.Button ArticleAddBtn;
        protected System.Web.UI.WebControls.TextBox TitleImgTxt;
        protected System.Web.UI.WebControls.CheckBox ImgNewsChk;
        protected System.Web.UI.WebControls.CheckBox IndexTopChk;
        protected System.Web.UI.WebControls.CheckBox HeadLineChk;
        protected System.Web.UI.WebControls.CheckBox SortTopChk;
        protected System.Web.UI.WebControls.CheckBox HighLightChk;
        protected System.Web.UI.WebControls.CheckBox ReMarkChk;
        protected System.Web.UI.WebControls.RequiredFieldValidator TitleValidator;
        protected System.Web.UI.WebControls.RequiredFieldValidator Summaryvalidator;
        protected System.Web.UI.WebControls.RequiredFieldValidator PageContentvalidator;
        protected System.Web.UI.WebControls.RegularExpressionValidator NkeyValidator;
        protected System.Web.UI.HtmlControls.HtmlForm ArticleForm;
        protected System.Web.UI.WebControls.CheckBox VipNewsChk;
        protected System.Web.UI.WebControls.RequiredFieldValidator PageTxtvalidator;
        /// <summary>
        /// Current recursion level of ShowList, 1 for top-level categories; it is raised on entry
        /// and lowered on exit, so it returns to 0 after the walk.
        /// </summary>
        int depth = 0;

        /// <summary>
        /// Shared formatter that every handler uses on text it stores or loads back into the
        /// editors.
        /// </summary>
        TextFormat TxtFormat = new TextFormat();
		private void Page_Load(object sender, System.EventArgs e)
		{
            // CheckLogin runs on every request, postbacks included, because it creates myconn;
            // Load fires before the postback event handlers that depend on it.
            CheckLogin();
		}

        private void CheckLogin()
        {
            // A missing session or member cookie sends the user to the login page; the cookie is
            // read later as the article's AddUserName.
            if (Session["Admin"] == null || Request.Cookies["MemberName"] == null || Request.Cookies["MemberName"] == null)
            {
                Response.Redirect("admin_login.aspx");
            }
            else
            {
                // The database file path comes from the ConnectionString app setting, resolved one
                // folder above this page.
                strconn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Server.MapPath("../" + System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
                myconn = new OleDbConnection(strconn);
                bool Check = false;
                // The Article column of the admin's group row is the permission flag; with no
                // matching row, Check stays false and access is refused.
                strsql = "Select Article From Groups Where Groupid=" + Convert.ToInt32(Session["Admin"]);
                cmd = new OleDbCommand(strsql, myconn);
                myconn.Open();
                dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    Check = Convert.ToBoolean(dr.GetValue(0));
                }
                myconn.Close();
                if (Check)
                {
                    // Lists are filled only on the first request; on postbacks their items and
                    // selections come back from view state.
                    if (!Page.IsPostBack)
                        DataLoad();
                }
                else
                {
                    // A refusal writes an alert script that sends the browser to admin_main.aspx;
                    // on a postback the response is ended, so no event handler runs.
                    Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
                    if (Page.IsPostBack)
                        Response.End();
                }
            }
        }

        private void DataLoad()
        {
            ds = new DataSet();
            // Categories are loaded in Orderid order, so ShowList emits siblings in that order.
            strsql = "Select Classid,ClassName,Parentid,LastNode,CanAdd From aClass Order By Orderid";
            OleDbDataAdapter aClassDataadapter = new OleDbDataAdapter(strsql, myconn);
            aClassDataadapter.Fill(ds, "aClass");
            // Builds the indented category list starting from the top level, whose Parentid is 0.
            ShowList(0);
            strsql = "Select * From aTopic Order By Topicid Desc";
            OleDbDataAdapter TopicDataadapter = new OleDbDataAdapter(strsql, myconn);
            TopicDataadapter.Fill(ds, "Topic");
            // Each topic gets a ├ prefix, and the last one, which has the lowest Topicid, gets └.
            for (int i = 0; i < ds.Tables["Topic"].Rows.Count; i++)
            {
                if (i != ds.Tables["Topic"].Rows.Count - 1)
                {
                    ListItem ti = new ListItem("├" + ds.Tables["Topic"].Rows[i]["Topic"].ToString(), ds.Tables["Topic"].Rows[i]["Topicid"].ToString());
                    Topicddl.Items.Add(ti);
                }
                else
                {
                    ListItem ti = new ListItem("└" + ds.Tables["Topic"].Rows[i]["Topic"].ToString(), ds.Tables["Topic"].Rows[i]["Topicid"].ToString());
                    Topicddl.Items.Add(ti);
                }
            }
            // Aid 0 means no draft row exists yet; Page 0 means the first page is in the editors.
            this.ViewState["Aid"] = "0";
            this.ViewState["Page"] = "0";
            ds.Dispose();
        }

        /// <summary>
        /// Walks the category rows depth first. For every row whose Parentid (column 2) equals pid,
        /// it adds an item whose value is the Classid and then recurses into that row's children,
        /// so each child follows its parent. Categories with CanAdd false get a (×) mark.
        /// </summary>
        private void ShowList(int pid)
        {
            depth = depth + 1;
            for (int i = 0; i < ds.Tables["aClass"].Rows.Count; i++)
            {
                if (Convert.ToInt32(ds.Tables["aClass"].Rows[i][2]) == pid)
                {
                    strtree = ShowTree(depth, Convert.ToBoolean(ds.Tables["aClass"].Rows[i]["LastNode"])) + ds.Tables["aClass"].Rows[i][1].ToString() + (Convert.ToBoolean(ds.Tables["aClass"].Rows[i]["CanAdd"]) ? "" : "(×)");
                    Class = new ListItem(strtree, ds.Tables["aClass"].Rows[i][0].ToString());
                    aClassddl.Items.Add(Class);
                    ShowList(Convert.ToInt32(ds.Tables["aClass"].Rows[i][0]));
                }
            }
            depth = depth - 1;
        }

        /// <summary>
        /// Builds the prefix for a row at Treedepth from the previous row's prefix in Tree. Columns
        /// where the previous prefix had a blank or └ stay blank, other columns become │, and the
        /// last column is ├ or └ by LastNode. Example: top-level A gives ├, its child A1 gives │├,
        /// last child A2 gives │└, last top-level B gives └, and B's child B1 gives a full-width
        /// blank then ├.
        /// </summary>
        private string ShowTree(int Treedepth, bool LastNode)
        {
            if (Treedepth == 1)
            {
                if (LastNode == false)
                {
                    Tree = "├";
                }
                else
                {
                    Tree = "└";
                }
            }
            if (Treedepth != 1)
            {
                // Unset cells hold '\0' and are turned into │ below.
                char[] Arraytree = new char[Treedepth];
                // A previous prefix of exactly └ means this row follows the last top-level node,
                // so its first column is blank.
                if (Tree == "└")
                {
                    Arraytree[0] = '　';
                }
                else
                {
                    // Only the first Treedepth-1 columns are copied. The previous prefix is at
                    // least that long, because in depth-first order the previous row is either the
                    // parent or lies deeper in a sibling's subtree.
                    for (int i = 0; i < Arraytree.Length - 1; i++)
                    {
                        if (Tree.Substring(i, 1) == "　" || Tree.Substring(i, 1) == "└")
                        {
                            Arraytree[i] = '　';
                        }
                    }
                    if (Arraytree[0] != ('　'))
                    {
                        Arraytree[0] = '│';
                    }
                }
                Tree = Convert.ToString(Arraytree[0]);
                for (int i = 1; i < Arraytree.Length - 1; i++)
                {
                    if (Arraytree[i] != ('　'))
                    {
                        Arraytree[i] = '│';
                    }
                    Tree = Tree + Arraytree[i];
                }
                if (LastNode == false)
                {
                    Arraytree[Arraytree.Length - 1] = '├';
                    Tree = Tree + Arraytree[Arraytree.Length - 1];
                }
                else
                {
                    Arraytree[Arraytree.Length - 1] = '└';
                    Tree = Tree + Arraytree[Arraytree.Length - 1];
                }
            }
            return Tree;
        }

        /// <summary>
        /// Saves the editor text as the current page, inserts an empty page right after it and
        /// selects that new page. Nothing happens unless a category other than the first list item
        /// is chosen.
        /// </summary>
        private void PageAdd_Click(object sender, System.EventArgs e)
        {
            if (aClassddl.SelectedIndex != 0)
            {
                string[] PageArray;
                int i;
                // With a single page no draft exists yet, so the page is inserted as a new
                // Article_temp row, and that row's id, taken as the highest Articleid, becomes
                // Aid.
                if (Pageddl.Items.Count == 1)
                {
                    Content = TxtFormat.InSingleLine(PageTxt.Text) + "<caption>" + PageContent.Text.Replace("'", "");
                    strsql = "Insert Into Article_temp (Content) Values(?)";
                    cmd = new OleDbCommand(strsql, myconn);
                    cmd.Parameters.AddWithValue("@Content", Content);
                    // strsql is replaced before the insert runs, but cmd already holds the insert;
                    // the select gets its own command afterwards.
                    strsql = "Select Top 1 Articleid From Article_temp Order By Articleid Desc";
                    myconn.Open();
                    cmd.ExecuteNonQuery();
                    cmd = new OleDbCommand(strsql, myconn);
                    dr = cmd.ExecuteReader();
                    if (dr.Read())
                    {
                        this.ViewState["Aid"] = Convert.ToString(dr.GetValue(0));
                    }
                    myconn.Close();
                }
                else
                {
                    strsql = "Select Content From Article_temp Where Articleid=" + Convert.ToInt32(this.ViewState["Aid"]);
                    cmd = new OleDbCommand(strsql, myconn);
                    myconn.Open();
                    dr = cmd.ExecuteReader();
                    if (dr.Read())
                    {
                        Content = dr.GetString(0);
                        dr.Close();
                        PageArray = Regex.Split(Content, "<page>");
                        // When page 0 is being edited, Content starts with it and an empty page
                        // "<page><caption>" right after it; the loop then appends stored pages 1
                        // onward.
                        if (Convert.ToInt32(this.ViewState["Page"]) == 0)
                        {
                            Content = TxtFormat.InSingleLine(PageTxt.Text) + "<caption>" + PageContent.Text.Replace("'", "") + "<page><caption>";
                        }
                        // Rebuilds the text over the list's item count. Index 0 reopens from the
                        // stored first page unless that page is being edited; the page at index
                        // Page is replaced by the editor text and followed by an empty page; every
                        // other page is copied from the draft. Example: three pages with Page 1
                        // give stored0, edited1, empty, stored2.
                        for (i = 0; i < Pageddl.Items.Count; i++)
                        {
                            if (i == 0 && Convert.ToInt32(this.ViewState["Page"]) != 0)
                            {
                                Content = PageArray.GetValue(i).ToString();
                            }
                            else
                            {
                                if (i == Convert.ToInt32(this.ViewState["Page"]) && i != 0)
                                {
                                    Content = Content + "<page>" + TxtFormat.InSingleLine(PageTxt.Text) + "<caption>" + PageContent.Text.Replace("'", "") + "<page><caption>";
                                }
                                else
                                {
                                    if (i > 0)
                                    {
                                        Content = Content + "<page>" + PageArray.GetValue(i).ToString();
                                    }
                                }
                            }
                        }
                        strsql = "Update Article_temp Set Content=? Where Articleid=" + Convert.ToInt32(this.ViewState["Aid"]);
                        cmd = new OleDbCommand(strsql, myconn);
                        cmd.Parameters.AddWithValue("@Content", Content);
                        cmd.ExecuteNonQuery();
                    }
                    myconn.Close();
                }
                // The new item is labeled with the new page count; the selection moves to the
                // inserted page, and Page follows it.
                Pageddl.Items.Add("第" + (Pageddl.Items.Count + 1) + "页");
                Pageddl.SelectedIndex = Pageddl.SelectedIndex + 1;
                this.ViewState["Page"] = Pageddl.SelectedIndex.ToString();
                // The editors are cleared for the empty page.
                PageTxt.Text = "";
                PageContent.Text = "";
            }
        }

        /// <summary>
        /// Removes the selected page from the draft and shows a neighbouring page; when only one
        /// page exists, it deletes the draft row and reloads the form empty.
        /// </summary>
        private void PageDel_Click(object sender, System.EventArgs e)
        {
            if (Pageddl.Items.Count > 1)
            {
                strsql = "Select * From Article_temp Where Articleid=" + Convert.ToInt32(this.ViewState["Aid"]);
                cmd = new OleDbCommand(strsql, myconn);
                myconn.Open();
                dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    // Column 1 of Article_temp is read as Content.
                    Content = dr.GetString(1);
                    string[] PageArray = Regex.Split(Content, "<page>");
                    string AlterPage;
                    int i;
                    for (i = 0; i < Pageddl.Items.Count; i++)
                    {
                        // The first kept page starts Content: index 0, or index 1 when page 0 is
                        // the one deleted. The selected page is skipped and the rest are appended.
                        // Example: pages 0, 1, 2 with 1 selected give 0<page>2.
                        if ((i == 0 && Pageddl.SelectedIndex != 0) || (i == 1 && Pageddl.SelectedIndex == 0))
                        {
                            Content = PageArray.GetValue(i).ToString();
                        }
                        else
                        {
                            if (i > 0 && Pageddl.SelectedIndex != i)
                            {
                                Content = Content + "<page>" + PageArray.GetValue(i).ToString();
                            }
                            else
                            {
                                Content = Content + "";
                            }
                        }
                    }
                    strsql = "Update Article_temp Set Content=? Where Articleid=" + Convert.ToInt32(this.ViewState["Aid"]);
                    cmd = new OleDbCommand(strsql, myconn);
                    cmd.Parameters.AddWithValue("@Content", Content);
                    // Closing and reopening the connection releases the reader still open on it
                    // before the update runs.
                    myconn.Close();
                    myconn.Open();
                    cmd.ExecuteNonQuery();
                    // Deleting page 0 shows the old page 1, which is now first, and keeps index 0;
                    // otherwise the previous page is shown and the selection moves back one.
                    if (Pageddl.SelectedIndex == 0)
                    {
                        AlterPage = Convert.ToString(PageArray.GetValue(Pageddl.SelectedIndex + 1));
                        Pageddl.SelectedIndex = Pageddl.SelectedIndex;
                    }
                    else
                    {
                        AlterPage = Convert.ToString(PageArray.GetValue(Pageddl.SelectedIndex - 1));
                        Pageddl.SelectedIndex = Pageddl.SelectedIndex - 1;
                    }
                    // Splitting on <caption> gives the caption in element 0 and the body in
                    // element 1.
                    string[] PageCaption = Regex.Split(AlterPage, "<caption>");
                    PageTxt.Text = PageCaption.GetValue(0).ToString();
                    PageContent.Text = PageCaption.GetValue(1).ToString();
                }
                myconn.Close();
                // The last item is removed rather than the selected one, which keeps the labels
                // numbered in order from 1.
                Pageddl.Items.RemoveAt(Pageddl.Items.Count - 1);
            }
            else
            {
                // With one page left, the whole draft is deleted and the form is reloaded from
                // scratch.
                strsql = "Delete * From Article_temp Where Articleid=" + Convert.ToInt32(this.ViewState["Aid"]);
                cmd = new OleDbCommand(strsql, myconn);
                myconn.Open();
                cmd.ExecuteNonQuery();
                myconn.Close();
                Response.Redirect("admin_articleadd.aspx");
            }
            // Page now tracks the selection left after the delete.
            this.ViewState["Page"] = Pageddl.SelectedIndex.ToString();
        }

        /// <summary>
        /// Saves the editor text into the page at index Page, then loads the newly selected page
        /// into the editors. If either editor field is empty, the switch is refused and the
        /// selection goes back to Page.
        /// </summary>
        private void Pageddl_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (PageTxt.Text == "" || PageContent.Text == "")
            {
                Pageddl.SelectedIndex = Convert.ToInt32(this.ViewState["Page"]);
            }
            else
            {
                strsql = "Select * From Article_temp Where Articleid=" + Convert.ToInt32(this.ViewState["Aid"]);
                cmd = new OleDbCommand(strsql, myconn);
                myconn.Open();
                dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    Content = dr.GetString(1);
                    string[] PageArray = Regex.Split(Content, "<page>");
                    // The target page is read from the stored text before the rebuild, so it holds
                    // what was saved, not what is in the editors.
                    string AlterPage = Convert.ToString(PageArray.GetValue(Pageddl.SelectedIndex));
                    string[] PageCaption = Regex.Split(AlterPage, "<caption>");
                    // Same rebuild as in PageAdd_Click, except that no empty page is added after
                    // the edited one.
                    if (Convert.ToInt32(this.ViewState["Page"]) == 0)
                    {
                        Content = TxtFormat.InSingleLine(PageTxt.Text) + "<caption>" + PageContent.Text.Replace("'", "");
                    }
                    int i;
                    for (i = 0; i < Pageddl.Items.Count; i++)
                    {
                        if (i == 0 && Convert.ToInt32(this.ViewState["Page"]) != 0)
                        {
                            Content = PageArray.GetValue(i).ToString();
                        }
                        else
                        {
                            if (i == Convert.ToInt32(this.ViewState["Page"]) && i != 0)
                            {
                                Content = Content + "<page>" + TxtFormat.InSingleLine(PageTxt.Text) + "<caption>" + PageContent.Text.Replace("'", "");
                            }
                            else
                            {
                                if (i > 0)
                                {
                                    Content = Content + "<page>" + PageArray.GetValue(i).ToString();
                                }
                            }
                        }
                    }
                    dr.Close();
                    strsql = "Update Article_temp Set Content=? Where Articleid=" + Convert.ToInt32(this.ViewState["Aid"]);
                    cmd = new OleDbCommand(strsql, myconn);
                    cmd.Parameters.AddWithValue("@Content", Content);
                    cmd.ExecuteNonQuery();
                    // The caption passes through OutString on its way back into the text box; the
                    // body is loaded as stored.
                    PageTxt.Text = TxtFormat.OutString(PageCaption.GetValue(0).ToString());
                    PageContent.Text = PageCaption.GetValue(1).ToString();
                }
                myconn.Close();
                // Page now points at the page shown in the editors.
                this.ViewState["Page"] = Pageddl.SelectedIndex.ToString();
            }
        }

        /// <summary>
        /// Collects the form into one Article row; nothing is saved unless a category beyond the
        /// first list item is chosen.
        /// </summary>
        private void ArticleAddBtn_Click(object sender, System.EventArgs e)
        {
            if (aClassddl.SelectedIndex > 0)
            {
                string Title, Summary, Nkey, TitleImg, AddUserName, Source, SourceUrl, Author, AuthorEmail;
                int Classid = Convert.ToInt32(aClassddl.SelectedValue);
                Title = TxtFormat.InSingleLine(TitleTxt.Text);
                // The summary goes through InFreeText with 255 as its second argument.
                Summary = TxtFormat.InFreeText(SummaryTxt.Text, 255);
                // The member cookie value is recorded as AddUserName.
                AddUserName = Request.Cookies["MemberName"].Value;
                if (NkeyTxt.Text != "")
                {
                    Nkey = TxtFormat.InSingleLine(NkeyTxt.Text);
                }
                else
                {
                    // Empty optional fields become null and are stored as DBNull below.
                    Nkey = null;
                }
                if (TitleImgTxt.Text != "")
                {
                    TitleImg = TxtFormat.InSingleLine(TitleImgTxt.Text);
                }
                else
                {
                    TitleImg = null;
                }
                int Topicid;
                if (Topicddl.SelectedIndex != 0)
                {
                    Topicid = Convert.ToInt32(Topicddl.SelectedValue);
                }
                else
                {
                    // A topic at index 0 stores 0 as Topicid.
                    Topicid = 0;
                }
                if (SourceTxt.Text != "")
                {
                    Source = TxtFormat.InSingleLine(SourceTxt.Text);
                }
                else
                {
                    // An empty Source falls back to the NewsName app setting; the leading "" turns
                    // a missing setting into an empty string.
                    Source = "" + System.Configuration.ConfigurationSettings.AppSettings["NewsName"];
                }
                if (SourceUrlTxt.Text != "")
                {
                    SourceUrl = TxtFormat.InSingleLine(SourceUrlTxt.Text);
                }
                else
                {
                    // An empty SourceUrl falls back to the application's virtual path.
                    SourceUrl = "" + Request.ApplicationPath;
                }
                if (AuthorTxt.Text != "")
                {
                    Author = TxtFormat.InSingleLine(AuthorTxt.Text);
                }
                else
                {
                    Author = null;
                }
                if (AuthorEmailTxt.Text != "")
                {
                    AuthorEmail = TxtFormat.InSingleLine(AuthorEmailTxt.Text);
                }
                else
                {
                    AuthorEmail = null;
                }
                string[] PageArray;
                int i;
                // A single page is stored straight from the editors. Otherwise the draft is
                // reopened and the page at the selected index is replaced by the editor text, as
                // in the page-switch handler.
                if (Pageddl.Items.Count == 1)
                {
                    Content = TxtFormat.InSingleLine(PageTxt.Text) + "<caption>" + PageContent.Text.Replace("'", "");
                }
                else
                {
                    strsql = "Select Content From Article_temp Where Articleid=" + Convert.ToInt32(this.ViewState["Aid"]);
                    cmd = new OleDbCommand(strsql, myconn);
                    myconn.Open();
                    dr = cmd.ExecuteReader();
                    if (dr.Read())
                    {
                        Content = dr.GetString(0);
                        PageArray = Regex.Split(Content, "<page>");
                        if (Pageddl.SelectedIndex == 0)
                        {
                            Content = TxtFormat.InSingleLine(PageTxt.Text) + "<caption>" + PageContent.Text.Replace("'", "");
                        }
                        for (i = 0; i < Pageddl.Items.Count; i++)
                        {
                            if (i == 0 && Pageddl.SelectedIndex != 0)
                            {
                                Content = PageArray.GetValue(i).ToString();
                            }
                            else
                            {
                                if (i == Pageddl.SelectedIndex && i != 0)
                                {
                                    Content = Content + "<page>" + TxtFormat.InSingleLine(PageTxt.Text) + "<caption>" + PageContent.Text.Replace("'", "");
                                }
                                else
                                {
                                    if (i > 0)
                                    {
                                        Content = Content + "<page>" + PageArray.GetValue(i).ToString();
                                    }
                                }
                            }
                        }
                    }
                    myconn.Close();
                }
                // Classid, Topicid and the check boxes are written into the SQL itself, the
                // booleans as True or False. OleDb matches ? markers by position, so the ten
                // AddWithValue calls below must stay in marker order; their names are not used.
                strsql = "Insert Into Article (Classid,Title,Content,Summary,Nkey,IndexTop,HeadLine,HighLight,SortTop,ImgNews,TitleImg,Topicid,AddUserName,Source,SourceUrl,Author,AuthorEmail,ReMark,VipNews) Values" + "(" + Classid + ",?,?,?,?," + IndexTopChk.Checked + "," + HeadLineChk.Checked + "," + HighLightChk.Checked + "," + SortTopChk.Checked + "," + ImgNewsChk.Checked + ",?," + Topicid + ",?,?,?,?,?," + ReMarkChk.Checked + "," + VipNewsChk.Checked + ")";
                cmd = new OleDbCommand(strsql, myconn);
                cmd.Parameters.AddWithValue("@Title", Title);
                cmd.Parameters.AddWithValue("@Content", Content);
                cmd.Parameters.AddWithValue("@Summary", Summary);
                cmd.Parameters.AddWithValue("@Nkey", (object)Nkey ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@TitleImg", (object)TitleImg ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@AddUserName", AddUserName);
                cmd.Parameters.AddWithValue("@Source", Source);
                cmd.Parameters.AddWithValue("@SourceUrl", SourceUrl);
                cmd.Parameters.AddWithValue("@Author", (object)Author ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@AuthorEmail", (object)AuthorEmail ?? DBNull.Value);
                myconn.Open();
                cmd.ExecuteNonQuery();
                // Besides this article's draft, any draft whose DateTime falls on an earlier day
                // is purged; when Aid is 0, only the old drafts go.
                strsql = "Delete * From Article_temp Where Datediff('D',DateTime,Now())>0 Or Articleid=" + Convert.ToInt32(this.ViewState["Aid"]);
                cmd = new OleDbCommand(strsql, myconn);
                cmd.ExecuteNonQuery();
                // Counts one more added article for the member who submitted it.
                strsql = "Update Member Set AddNum=AddNum+1 Where MemberName=?";
                cmd = new OleDbCommand(strsql, myconn);
                cmd.Parameters.AddWithValue("@MemberName", TxtFormat.InSingleLine(Request.Cookies["MemberName"].Value));
                cmd.ExecuteNonQuery();
                // Records the addition in Logs under the member's name.
                strsql = "Insert Into Logs (MemberName,LogContent) Values";
                strsql = strsql + "(?,'添加新闻')";
                cmd = new OleDbCommand(strsql, myconn);
                cmd.Parameters.AddWithValue("@MemberName", Request.Cookies["MemberName"].Value);
                cmd.ExecuteNonQuery();
                myconn.Close();
                // After a successful insert, the browser goes to the article list.
                Response.Redirect("admin_article.aspx");
            }
        }
		#region Web 窗体设计器生成的代码
		/// <summary>
		/// Wires the event handlers before the base class raises Init, so later events such as Load
		/// reach them.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
            this.Pageddl.SelectedIndexChanged += new System.EventHandler(this.Pageddl_SelectedIndexChanged);
            this.PageAdd.Click += new System.EventHandler(this.PageAdd_Click);
            this.PageDel.Click += new System.EventHandler(this.PageDel_Click);
            this.ArticleAddBtn.Click += new System.EventHandler(this.ArticleAddBtn_Click);
            this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
