/*
 * Lets a logged-in member compose a multi-page news article and submit it to Article_nc. While
 * several pages exist, a draft lives in Article_temp as one string: pages joined by "<page>", each
 * page a title and body joined by "<caption>". ViewState "Aid" holds the draft id, ViewState
 * "Page" the index of the page in the editor, and Pageddl has one item per page. The page handlers
 * read the draft, splice the editor in or drop a page, and write it back; ArticleAddBtn_Click
 * merges once more, inserts the article and deletes the draft. CheckLogin runs on every request
 * and builds the shared myconn.
 */
namespace news
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using HtmlTextFormat;
	using System.Data.OleDb;
	using System.Configuration;
	using FreeTextBoxControls;
	using System.Text.RegularExpressions;

	public class newsadd : System.Web.UI.Page
	{
		protected string htmlTitle, Url, Email, Logo, Banner, Style, jsSortNav;
		protected System.Web.UI.HtmlControls.HtmlForm ArticleForm;
		protected FreeTextBoxControls.FreeTextBox PageContent;
		protected FreeTextBoxControls.FreeTextBox SummaryTxt;
		protected System.Web.UI.WebControls.DropDownList aClassddl;
		protected System.Web.UI.WebControls.RequiredFieldValidator TitleValidator;
		protected System.Web.UI.WebControls.TextBox TitleTxt;
		protected System.Web.UI.WebControls.TextBox TitleImgTxt;
		protected System.Web.UI.WebControls.CheckBox ImgNewsChk;
		protected System.Web.UI.WebControls.CheckBox IndexTopChk;
		protected System.Web.UI.WebControls.CheckBox HeadLineChk;
		protected System.Web.UI.WebControls.CheckBox SortTopChk;
		protected System.Web.UI.WebControls.CheckBox HighLightChk;
		protected System.Web.UI.WebControls.CheckBox ReMarkChk;
		protected System.Web.UI.WebControls.DropDownList Topicddl;
		protected System.Web.UI.WebControls.RequiredFieldValidator PageTxtvalidator;
		protected System.Web.UI.WebControls.TextBox PageTxt;
		protected System.Web.UI.WebControls.DropDownList Pageddl;
		protected System.Web.UI.WebControls.Button PageAdd;
		protected System.Web.UI.WebControls.Button PageDel;
		protected System.Web.UI.WebControls.RequiredFieldValidator PageContentvalidator;
		protected System.Web.UI.WebControls.TextBox NkeyTxt;
		protected System.Web.UI.WebControls.TextBox AuthorTxt;
		protected System.Web.UI.WebControls.TextBox AuthorEmailTxt;
		protected System.Web.UI.WebControls.TextBox SourceTxt;
		protected System.Web.UI.WebControls.TextBox SourceUrlTxt;
		protected System.Web.UI.WebControls.RegularExpressionValidator NkeyValidator;
		protected System.Web.UI.WebControls.Button ArticleAddBtn;
		protected System.Web.UI.WebControls.RequiredFieldValidator Summaryvalidator;
		private string strconn, strsql;
		private OleDbConnection myconn;
		private DataSet ds;
		private OleDbCommand cmd;
		private OleDbDataReader dr;
		private ListItem Class;
		private string Tree, Content, strtree;
		private int depth = 0;
		private TextFormat TxtFormat = new TextFormat();
		protected System.Web.UI.WebControls.DataList NavMenuList;
		protected System.Web.UI.WebControls.Literal CopyRight;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Load runs before control events, so the connection exists before any button handler
			// uses it.
			CheckLogin();
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.Pageddl.SelectedIndexChanged += new System.EventHandler(this.Pageddl_SelectedIndexChanged);
			this.PageAdd.Click += new System.EventHandler(this.PageAdd_Click);
			this.PageDel.Click += new System.EventHandler(this.PageDel_Click);
			this.ArticleAddBtn.Click += new System.EventHandler(this.ArticleAddBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}

		/// <summary>
		/// BasicInfo and MenuLoad run before the credentials are checked; a member passes when a
		/// Member row matches both cookie values after InSingleLine encoding.
		/// </summary>
		private void CheckLogin()
		{
			if(Request.Cookies["MemberName"]!=null && Request.Cookies["MemberPass"]!=null)
			{
				BasicInfo();
				MenuLoad();
				strconn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Server.MapPath(ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn = new OleDbConnection(strconn);

				strsql = "Select * From Member Where MemberName='" + TxtFormat.InSingleLine(Request.Cookies["MemberName"].Value) + "' And MemberPass='" + TxtFormat.InSingleLine(Request.Cookies["MemberPass"].Value) + "'";
				cmd = new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr = cmd.ExecuteReader();
				if(dr.Read())
				{
					myconn.Close();
					// The dropdowns keep their items in view state, so they are filled only on
					// first view.
					if(!Page.IsPostBack)
						DataLoad();
				}
				else
				{
					myconn.Close();
					Response.Redirect("index.aspx");
				}
			}
			else
			{
				Response.Redirect("index.aspx");
			}
		}

		private void DataLoad()
		{
			//返回类别内容
			ds = new DataSet();
			strsql = "Select Classid,ClassName,Parentid,LastNode,CanAdd From aClass Order By Orderid";
			OleDbDataAdapter mydata = new OleDbDataAdapter(strsql,myconn);
			mydata.Fill(ds,"aClass");
			// Starting at parent id 0 lists the root categories, each followed by its subtree.
			ShowList(0);
			//返回专题内容
			strsql = "Select * From aTopic Order By Topicid Desc";
			mydata = new OleDbDataAdapter(strsql,myconn);
			mydata.Fill(ds,"Topic");
			for(int i=0; i<ds.Tables["Topic"].Rows.Count; i++)
			{
				// Every topic but the last gets the branch glyph ├ and the last one └, so the list
				// draws as one branch.
				if(i != ds.Tables["Topic"].Rows.Count-1)
				{
					ListItem Topic =new ListItem("├" + ds.Tables["Topic"].Rows[i]["Topic"].ToString(), ds.Tables["Topic"].Rows[i]["Topicid"].ToString());
					Topicddl.Items.Add(Topic);
				}
				else
				{
					ListItem Topic =new ListItem("└" + ds.Tables["Topic"].Rows[i]["Topic"].ToString(), ds.Tables["Topic"].Rows[i]["Topicid"].ToString());
					Topicddl.Items.Add(Topic);
				}
			}
			
            // Aid 0 means no draft row yet; Page 0 means the first page is in the editor.
            ViewState["Aid"] = "0";
			ViewState["Page"] = "0";
			ds.Dispose();
		}

		/// <summary>
		/// Walks aClass depth first: each category whose Parentid equals pid is added, then its own
		/// children right after it, so a child always follows its parent. The depth field counts
		/// nesting for ShowTree and is restored on return. Categories with CanAdd false show "(×)"
		/// and carry value "0", which ArticleAddBtn_Click refuses.
		/// </summary>
		private void ShowList(int pid)
		{
			depth++;
			for(int i=0; i<ds.Tables["aClass"].Rows.Count; i++)
			{
				if(Convert.ToInt32(ds.Tables["aClass"].Rows[i]["Parentid"]) == pid)
				{
					strtree = ShowTree(depth,Convert.ToBoolean(ds.Tables["aClass"].Rows[i]["LastNode"])) + ds.Tables["aClass"].Rows[i]["ClassName"].ToString() + (Convert.ToBoolean(ds.Tables["aClass"].Rows[i]["CanAdd"])?"":"(×)");
					Class = new ListItem(strtree,Convert.ToBoolean(ds.Tables["aClass"].Rows[i]["CanAdd"])?ds.Tables["aClass"].Rows[i]["Classid"].ToString():"0");
					aClassddl.Items.Add(Class);
					ShowList(Convert.ToInt32(ds.Tables["aClass"].Rows[i]["Classid"]));
				}
			}		
			depth--;
		}

		/// <summary>
		/// Builds a row's tree prefix from the previous row's prefix, kept in the Tree field, so
		/// calls must come in ShowList order. A column stays blank where the previous prefix had a
		/// blank or └, becomes │ otherwise, and the last column is ├ or └. Example: after root
		/// prefix ├, a last child at depth 2 gives │└; after root prefix └, a first child gives a
		/// blank then ├.
		/// </summary>
		private string ShowTree(int Treedepth, bool LastNode)
		{
			if(Treedepth == 1)
			{
				Tree = (!LastNode)?"├":"└";
			}
			else
			{
				// A new char array starts as '\0', so any column not marked blank here turns into
				// │ below.
				char[] chartree = new char[Treedepth];
				if(Tree == "└")
				{
					chartree[0] = '\u3000';
				}
				else
				{
					for(int i=0; i<chartree.Length-1; i++)
					{
						// Substring needs the previous prefix to be at least depth-1 long, which
						// holds because depth rises by at most one from one row to the next.
						if(Tree.Substring(i,1)=="　" || Tree.Substring(i,1)=="└") chartree[i] = '\u3000';
					}
					if(chartree[0]!='\u3000') chartree[0] = '│';
				}

				Tree = Convert.ToString(chartree[0]);

				for(int i=1; i<chartree.Length-1; i++)
				{
					if(chartree[i]!='\u3000') chartree[i] = '│';
					Tree = Tree + chartree[i];
				}
				
				if(!LastNode)
				{
					chartree[chartree.Length-1] = '├';
					Tree = Tree + chartree[chartree.Length-1];
				}
				else
				{
					chartree[chartree.Length-1] = '└';
					Tree = Tree + chartree[chartree.Length-1];
				}
			}
			return Tree;
		}
		
		#region 基本共用函数
		private void BasicInfo()
		{
			htmlTitle = ConfigurationSettings.AppSettings["NewsName"] + " - 添加新闻";

			ConfInfo myconf = new ConfInfo();        //运用实例类
			myconf.Info();			                 //返回基本配置内容
			if(myconf.SysState == "close") {
				myconf.Dispose();
			    Response.Redirect("error.aspx?error=close");
			}
			Url = myconf.Url;
			Email = myconf.Email;
			Logo = myconf.Logo;
			Banner = myconf.Banner;
			Style = myconf.StyleFilePath;
			myconf.Dispose();

			CopyRight.Visible = true;
			CopyRightInfo ObjCopyRight = new CopyRightInfo();
			CopyRight.Text = ObjCopyRight.CopyRight();
		}

		/// <summary>
		/// Builds both menus once and keeps them in the application cache; if either entry is
		/// missing, both are rebuilt.
		/// </summary>
		private void MenuLoad()
		{
			if(Cache["MainMenu"]==null || Cache["PopMenu"]==null)
			{
				NavMenu MyMenu = new NavMenu();
				MyMenu.PopMenu();
				Cache["MainMenu"] = MyMenu.ds.Tables["MainMenu"];
				Cache["PopMenu"] = MyMenu.ChildMenu;
				MyMenu.ds.Dispose();
			}
			DataTable MainMenu = (DataTable)Cache["MainMenu"];
			jsSortNav = Cache["PopMenu"].ToString();
			NavMenuList.DataSource = MainMenu.DefaultView;
			NavMenuList.DataBind();
			MainMenu.Dispose();
		}
		#endregion

		/// <summary>
		/// Saves the editor into the draft, adds a list item for a new page and clears the editor.
		/// Nothing happens while the first category item is selected.
		/// </summary>
		private void PageAdd_Click(object sender, System.EventArgs e)
		{
			if(aClassddl.SelectedIndex!=0)
			{
				if(Pageddl.Items.Count == 1)
				{
					// Apostrophes are stripped from the body and the title is encoded, so the text
					// holds none inside the quoted literal.
					Content = "'" + TxtFormat.InSingleLine(PageTxt.Text) + "<caption>" + PageContent.Text.Replace("'", "") + "'";
					strsql = "Insert Into Article_temp (Content) Values(" + Content + ")";
					cmd = new OleDbCommand(strsql,myconn);
					// The new draft's id is taken as the highest Articleid right after the insert.
					strsql = "Select Top 1 Articleid From Article_temp Order By Articleid Desc";
					myconn.Open();
					cmd.ExecuteNonQuery();
					cmd = new OleDbCommand(strsql,myconn);
					dr = cmd.ExecuteReader();
                    if (dr.Read	()) 
					{
						ViewState["Aid"] = Convert.ToString(dr.GetValue(0));
					}
					myconn.Close();
				}
				else
				{
					// Rewrites the draft with the editor at index Page. Example: stored
					// T1<caption>B1 with Page 1 becomes
					// T1<caption>B1<page>T2<caption>B2<page><caption>; the trailing empty page
					// stands for the item about to be added and is replaced on the next add.
					strsql = "Select Content From Article_temp Where Articleid=" + Convert.ToInt32(ViewState["Aid"]);
					cmd = new OleDbCommand(strsql,myconn);
					myconn.Open();
					dr = cmd.ExecuteReader();
					if  (dr.Read()) 
					{
						Content = dr.GetString(0);
						dr.Close();

						string[] temp = Regex.Split(Content, "<page>");
						int i;
						if(Convert.ToInt32(ViewState["Page"]) == 0)
						{
							// With the first page in the editor, the rebuild starts from that page
							// followed by an empty page, and the loop appends the stored pages
							// from index 1.
							Content = TxtFormat.InSingleLine(PageTxt.Text) + "<caption>" + PageContent.Text.Replace("'", "") + "<page><caption>";
						}
						for(i=0; i<Pageddl.Items.Count; i++)
						{
							if(i == 0 && Convert.ToInt32(ViewState["Page"]) != 0)
							{
								Content = temp.GetValue(i).ToString();
							}
							else if(i == Convert.ToInt32(ViewState["Page"]) && i != 0)
							{
								Content += "<page>" + TxtFormat.InSingleLine(PageTxt.Text) + "<caption>" + PageContent.Text.Replace("'", "") + "<page><caption>";
							}
							else if(i > 0)
							{
								Content = Content + "<page>" + temp.GetValue(i).ToString();
							}
						}
						
						Content = "'" + Content + "'";
						strsql = "Update Article_temp Set Content=" + Content + " Where Articleid=" + Convert.ToInt32(ViewState["Aid"]);
						cmd = new OleDbCommand(strsql,myconn);
						cmd.ExecuteNonQuery();
					}
					myconn.Close();
				}

				// Items are numbered from the count; moving the selection one step reaches the new
				// item when the last page was being edited, and Page records the new index.
				Pageddl.Items.Add("第" + (Pageddl.Items.Count+1) + "页");
				Pageddl.SelectedIndex = Pageddl.SelectedIndex + 1;
				ViewState["Page"] = Pageddl.SelectedIndex.ToString();
				PageTxt.Text = "";
				PageContent.Text = "";
			}
		}

		/// <summary>
		/// With more than one page, drops the selected page from the draft and shows a neighbour;
		/// with one page, deletes the draft and reloads an empty form.
		/// </summary>
		private void PageDel_Click(object sender, System.EventArgs e)
		{	
			if(Pageddl.Items.Count > 1)
			{
				strsql = "Select Content From Article_temp Where Articleid=" + Convert.ToInt32(ViewState["Aid"]);
				cmd = new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr = cmd.ExecuteReader();
				if  (dr.Read()) 
				{
					Content = dr.GetString(0);
					dr.Close();

					string[] temp = Regex.Split(Content, "<page>");
					string strtemp = "";
					int i;

					// Reads one segment per list item and skips the selected one. Example: pages
					// A, B, C with B selected give A<page>C; with A selected they give B<page>C.
					for(i=0; i<Pageddl.Items.Count; i++)
					{
						if((i == 0 && Pageddl.SelectedIndex != 0) || (i == 1 && Pageddl.SelectedIndex == 0))
						{
							Content = temp.GetValue(i).ToString();
						}
						else if(i > 0 && Pageddl.SelectedIndex != i)
						{
							Content = Content + "<page>" + temp.GetValue(i).ToString();
						}
						else
						{
							Content += "";
						}
					}
						
					Content = "'" + Content + "'";
					strsql = "Update Article_temp Set Content=" + Content + " Where Articleid=" + Convert.ToInt32(ViewState["Aid"]);
					cmd = new OleDbCommand(strsql,myconn);
					cmd.ExecuteNonQuery();

					// Deleting the first page shows the next one, now at index 0; deleting any
					// other page shows and selects the one before it.
					if(Pageddl.SelectedIndex == 0)
					{
						strtemp = Convert.ToString(temp.GetValue(Pageddl.SelectedIndex + 1));
						Pageddl.SelectedIndex = Pageddl.SelectedIndex;
					}
					else
					{
						strtemp = Convert.ToString(temp.GetValue(Pageddl.SelectedIndex - 1));
						Pageddl.SelectedIndex = Pageddl.SelectedIndex - 1;
					}

					string[] chartemp = Regex.Split(strtemp, "<caption>");
					PageTxt.Text = chartemp.GetValue(0).ToString();
					PageContent.Text = chartemp.GetValue(1).ToString();
				}
				myconn.Close();

				// Items are labelled by position, so removing the last item renumbers the list
				// whichever page was dropped.
				Pageddl.Items.RemoveAt(Pageddl.Items.Count-1);
			}
			else
			{
				strsql = "Delete * From Article_temp Where Articleid=" + Convert.ToInt32(ViewState["Aid"]);
				cmd = new OleDbCommand(strsql,myconn);
				myconn.Open();
				cmd.ExecuteNonQuery();
				myconn.Close();
                
				// Redirect ends the request, so the Page update below runs only after the first
				// branch.
				Response.Redirect("newsadd.aspx");
			}
			ViewState["Page"] = Pageddl.SelectedIndex.ToString();
		}

        /// <summary>
        /// Switching pages needs both title and body filled; otherwise the selection snaps back to
        /// Page. Otherwise the editor is saved into segment Page and the newly selected segment is
        /// loaded.
        /// </summary>
        private void Pageddl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(PageTxt.Text == "" || PageContent.Text == "")
			{
				Pageddl.SelectedIndex = Convert.ToInt32(ViewState["Page"]);
			}
			else
			{
				strsql = "Select Content From Article_temp Where Articleid=" + Convert.ToInt32(ViewState["Aid"]);
				cmd = new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr = cmd.ExecuteReader();
				if  (dr.Read()) 
				{
					Content = dr.GetString(0);
					dr.Close();

					string[] chartemp = Regex.Split(Content, "<page>");
					// The target page is taken from the draft as read, before the editor is merged
					// into it.
					string strtemp = Convert.ToString(chartemp.GetValue(Pageddl.SelectedIndex));
					string[] strarraytemp = Regex.Split(strtemp, "<caption>");

					int i;
					// Unlike PageAdd_Click, this merge adds no trailing empty page: Page 0 with
					// stored A<page>B and edited text A2 gives A2<page>B.
					if(Convert.ToInt32(ViewState["Page"]) == 0)
					{
						Content = TxtFormat.InSingleLine(PageTxt.Text) + "<caption>" + PageContent.Text.Replace("'", "");
					}
					for(i=0; i<Pageddl.Items.Count; i++)
					{
						if(i == 0 && Convert.ToInt32(ViewState["Page"]) != 0)
						{
							Content = chartemp.GetValue(i).ToString();
						}
						else if(i == Convert.ToInt32(ViewState["Page"]) && i != 0)
						{
							Content += "<page>" + TxtFormat.InSingleLine(PageTxt.Text) + "<caption>" + PageContent.Text.Replace("'", "");
						}
						else if(i > 0)
						{
							Content = Content + "<page>" + chartemp.GetValue(i).ToString();
						}
					}
						
					Content = "'" + Content + "'";
					strsql = "Update Article_temp Set Content=" + Content + " Where Articleid=" + Convert.ToInt32(ViewState["Aid"]);
					cmd = new OleDbCommand(strsql,myconn);
					cmd.ExecuteNonQuery();

					PageTxt.Text = strarraytemp.GetValue(0).ToString();
					PageContent.Text = strarraytemp.GetValue(1).ToString();
				}
				myconn.Close();

				ViewState["Page"] = Pageddl.SelectedIndex.ToString();
			}
		}

		/// <summary>
		/// Categories that forbid adding carry value "0" and are refused here. Each field becomes a
		/// SQL literal: quoted text, the word null for an empty optional field, or a number.
		/// </summary>
		private void ArticleAddBtn_Click(object sender, System.EventArgs e)
		{
			if(Convert.ToInt32(aClassddl.SelectedValue) > 0)
			{
				string Title, Nkey, TitleImg, Summary, AddUserName, Source, SourceUrl, Author, AuthorEmail;
				int Classid = Convert.ToInt32(aClassddl.SelectedValue);
				Title = "'" + TxtFormat.InSingleLine(TitleTxt.Text) + "'";
				Summary = "'" + TxtFormat.InFreeText(SummaryTxt.Text,255) + "'";
				AddUserName = "'" + Request.Cookies["MemberName"].Value.Replace("'", "''") + "'";
				if(NkeyTxt.Text != "")
				{
					Nkey = "'" + TxtFormat.InSingleLine(NkeyTxt.Text) + "'";
				}
				else
				{
					Nkey = "null";
				}
				if(TitleImgTxt.Text != "")
				{
					TitleImg = "'" + TxtFormat.InSingleLine(TitleImgTxt.Text) + "'";
				}
				else
				{
					TitleImg = "null";
				}

				int Topicid;
				if(Topicddl.SelectedIndex != 0)
				{
					Topicid = Convert.ToInt32(Topicddl.SelectedValue);
				}
				else
				{
					Topicid = 0;
				}
				
				if(SourceTxt.Text != "")
				{
					Source = "'" + TxtFormat.InSingleLine(SourceTxt.Text) + "'";
				}
				else
				{
					// An empty source falls back to the NewsName setting and an empty source URL
					// to the application path.
					Source = "'" + ConfigurationSettings.AppSettings["NewsName"] + "'";
				}
				if(SourceUrlTxt.Text != "")
				{
					SourceUrl = "'" + TxtFormat.InSingleLine(SourceUrlTxt.Text) + "'";
				}
				else
				{
					SourceUrl = "'" + Request.ApplicationPath + "'";
				}
				if(AuthorTxt.Text != "")
				{
					Author = "'" + TxtFormat.InSingleLine(AuthorTxt.Text) + "'";
				}
				else
				{
					Author = "null";
				}
				if(AuthorEmailTxt.Text != "")
				{
					AuthorEmail = "'" + TxtFormat.InSingleLine(AuthorEmailTxt.Text) + "'";
				}
				else
				{
					AuthorEmail = "null";
				}

				// A one-page article comes straight from the editor; otherwise the editor is
				// merged into the draft at the selected page, as on a page switch.
				if(Pageddl.Items.Count == 1)
				{
					Content = "'" + TxtFormat.InSingleLine(PageTxt.Text) + "<caption>" + PageContent.Text.Replace("'", "") + "'";
				}
				else
				{
					strsql = "Select Content From Article_temp Where Articleid=" + Convert.ToInt32(ViewState["Aid"]);
					cmd = new OleDbCommand(strsql,myconn);
					myconn.Open();
					dr = cmd.ExecuteReader();
					if  (dr.Read()) 
					{
						Content = dr.GetString(0);
						string[] temp = Regex.Split(Content, "<page>");
						int i;
						if(Pageddl.SelectedIndex == 0)
						{
							Content = TxtFormat.InSingleLine(PageTxt.Text) + "<caption>" + PageContent.Text.Replace("'", "");
						}
						for(i=0; i<Pageddl.Items.Count; i++)
						{
							if(i == 0 && Pageddl.SelectedIndex != 0)
							{
								Content = temp.GetValue(i).ToString();
							}
							else if(i == Pageddl.SelectedIndex && i != 0)
							{
								Content += "<page>" + TxtFormat.InSingleLine(PageTxt.Text) + "<caption>" + PageContent.Text.Replace("'", "");
							}
							else if(i > 0)
							{
								Content = Content + "<page>" + temp.GetValue(i).ToString();
							}
						}
						Content = "'" + Content + "'";
					}
					myconn.Close();
				}

				// Check boxes are concatenated as .NET booleans, so they appear as True or False
				// in the statement text.
				strsql = "Insert Into Article_nc (Classid,Title,Content,Summary,Nkey,IndexTop,HeadLine,HighLight,SortTop,ImgNews,TitleImg,Topicid,AddUserName,Source,SourceUrl,Author,AuthorEmail,ReMark) Values" + 
						"(" + Classid + "," + 
						Title + "," + 
						Content + "," + 
						Summary + "," + 
						Nkey + "," + 
						IndexTopChk.Checked + "," + 
						HeadLineChk.Checked + "," + 
						HighLightChk.Checked + "," + 
						SortTopChk.Checked + "," + 
						ImgNewsChk.Checked + "," + 
						TitleImg + "," + 
						Topicid + "," + 
						AddUserName + "," + 
						Source + "," + 
						SourceUrl + "," + 
						Author + "," + 
						AuthorEmail + "," + 
						ReMarkChk.Checked + ")";
				cmd = new OleDbCommand(strsql,myconn);
				myconn.Open();
				cmd.ExecuteNonQuery();

				// Besides this article's draft, removes every draft whose DateTime falls on an
				// earlier day.
				strsql = "Delete * From Article_temp Where Datediff('D',DateTime,Now())>0 Or Articleid=" + Convert.ToInt32(ViewState["Aid"]);
				cmd = new OleDbCommand(strsql,myconn);
				cmd.ExecuteNonQuery();

				// AddNum rises by one per submitted article; the raw cookie value is bound as a
				// parameter.
				strsql = "Update Member Set AddNum=AddNum+1 Where MemberName=?";
				cmd = new OleDbCommand(strsql,myconn);
				cmd.Parameters.Add(new OleDbParameter("MemberName", Request.Cookies["MemberName"].Value));
				cmd.ExecuteNonQuery();
				myconn.Close();

				Response.Write("<script>alert('添加新闻成功，请等待管理员审核。');location.href='index.aspx'</script>");
			}
		}
	}
}	
