/*
 * Loads an existing news article into an admin edit form, lets the editor change it one page at a
 * time, and writes it back. Article content is a string of pages joined by "<page>", and each page
 * is a title and a body joined by "<caption>". During editing, the full content lives in a scratch
 * row of Article_temp whose id is kept in ViewState["Aid"]. Each page switch, add or delete reads
 * that row, puts the on-screen page in at the index in ViewState["Page"], and writes the row back.
 * The save button updates the row ViewState["Eid"] in the table named by ViewState["Article"],
 * deletes the scratch row and logs the change.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using HtmlTextFormat;

namespace news.admin
{
	public class admin_articleedit : System.Web.UI.Page
	{
		/// <summary>
		/// Recursion level of ShowList; it starts at 0 so root classes are drawn at depth 1.
		/// </summary>
		private int depth=0;
		private string strconn,strsql;
		/// <summary>
		/// Created only in CheckLogin, which Page_Load runs before any click or change handler, so
		/// every handler can open and close this connection.
		/// </summary>
		private OleDbConnection myconn;
		private System.Data.DataSet ds;
		private OleDbCommand cmd;
		private OleDbDataReader dr;
		private ListItem Class;
		/// <summary>
		/// Tree keeps the prefix from the previous ShowTree call, and the next call builds on it,
		/// so calls must follow the row order ShowList produces.
		/// </summary>
		private string Article,Tree,Content,strtree;
		private HtmlTextFormat.TextFormat TxtFormat=new HtmlTextFormat.TextFormat();
       
		protected FreeTextBoxControls.FreeTextBox PageContent;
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
		protected FreeTextBoxControls.FreeTextBox SummaryTxt;
		protected System.Web.UI.WebControls.RequiredFieldValidator PageTxtvalidator;
		protected System.Web.UI.WebControls.TextBox PageTxt;
		protected System.Web.UI.WebControls.DropDownList Pageddl;
		protected System.Web.UI.WebControls.RequiredFieldValidator PageContentvalidator;
		protected System.Web.UI.WebControls.TextBox NkeyTxt;
		protected System.Web.UI.WebControls.TextBox AuthorTxt;
		protected System.Web.UI.WebControls.TextBox AuthorEmailTxt;
		protected System.Web.UI.WebControls.TextBox SourceTxt;
		protected System.Web.UI.WebControls.TextBox SourceUrlTxt;
		protected System.Web.UI.WebControls.Button PageAdd;
		protected System.Web.UI.WebControls.Button PageDel;
		protected System.Web.UI.WebControls.RegularExpressionValidator NkeyValidator;
        protected System.Web.UI.HtmlControls.HtmlForm ArticleForm;
	
		protected System.Web.UI.WebControls.RequiredFieldValidator Summaryvalidator;
		protected System.Web.UI.WebControls.CheckBox VipNewsChk;
        protected System.Web.UI.WebControls.Button ArticleBtn;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			CheckLogin();
		}

		#region Web 窗体设计器生成的代码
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
            this.ArticleBtn.Click += new System.EventHandler(this.ArticleBtn_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
		#endregion

		private void CheckLogin()
		{
			// Needs the admin group id in the session and the MemberName cookie; otherwise the
			// user is sent to the login page.
			if(Session["Admin"]!=null && Request.Cookies["MemberName"]!=null && Request.Cookies["MemberName"]!=null)
			{
				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+Server.MapPath("../"+System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn=new OleDbConnection(strconn);
				bool rights=false;
				// The Article column of Groups is read as the edit right; if no group row matches,
				// rights stays false.
				strsql="Select Article From Groups Where Groupid="+Convert.ToInt32(Session["Admin"]);
				cmd= new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if(dr.Read())
				{
					rights=Convert.ToBoolean(dr.GetValue(0));
				}
				dr.Close();
				myconn.Close();
				// The form is filled only on the first request. On a postback without rights,
				// Response.End stops the request before the button handlers run.
				if(!Page.IsPostBack)
				{
					if(rights)
						DataLoad();
					else
						Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
				}
				else if(!rights)
				{
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
					Response.End();
				}
			}
			else
			{
				Response.Redirect("admin_login.aspx");
			}
		}

		private void DataLoad()
		{

			// An article id is required unless nc is present; otherwise the user goes back to the
			// article list.
			if(Request.QueryString["nc"]!=null || Convert.ToInt32(Request.QueryString["id"])>0)
			{
				ds=new DataSet();
				strsql="Select Classid,ClassName,Parentid,LastNode,CanAdd From aClass Order By Orderid";
				OleDbDataAdapter myda=new OleDbDataAdapter(strsql,myconn);
				myda.Fill(ds,"aClass");
				// The class list is filled before the article is read, so the article's Classid
				// can be matched to a list item below.
				ShowList(0);
				strsql="Select Topicid,Topic From aTopic Order By Topicid Desc";
				myda=new OleDbDataAdapter(strsql,myconn);
				myda.Fill(ds,"Topic");
				// Every topic gets a branch glyph and the last gets a corner glyph; with three
				// topics the prefixes are ├, ├, └.
				for (int i=0;i<ds.Tables["Topic"].Rows.Count; i++)
				{
					if (i!=ds.Tables["Topic"].Rows.Count-1)
					{
						ListItem tp = new ListItem("├" + ds.Tables["Topic"].Rows[i]["Topic"].ToString(),ds.Tables["Topic"].Rows[i]["Topicid"].ToString());
						Topicddl.Items.Add(tp);
					}
					else
					{
						ListItem tp = new ListItem("└" + ds.Tables["Topic"].Rows[i]["Topic"].ToString(),ds.Tables["Topic"].Rows[i]["Topicid"].ToString());
						Topicddl.Items.Add(tp);
					}
				}
				// nc=true reads Article, while false or a missing value reads Article_nc. The two
				// tables have their columns at different positions, which is why the branches
				// below use different indexes.
				if(Convert.ToBoolean(Request.QueryString["nc"]))
					Article="Article";
				else
					Article="Article_nc";
				strsql="Select * From "+Article+" Where Articleid="+Convert.ToInt32((Request.QueryString["id"]));
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if(dr.Read())
				{
					// Column 0 is the article key that the final update targets.
					ViewState["Eid"]=dr.GetValue(0).ToString();
					for(int i=0;i<aClassddl.Items.Count;i++)
						if(Convert.ToInt32(aClassddl.Items[i].Value)==Convert.ToInt32(dr.GetValue(1)) )
							aClassddl.SelectedIndex=i;
					TitleTxt.Text= TxtFormat.OutString(dr.GetString(2)); 
					Content = dr.GetString(3); 
					SummaryTxt.Text= dr.GetString(4); 
					NkeyTxt.Text= TxtFormat.OutString(dr.GetValue(5).ToString()); 
					IndexTopChk.Checked=Convert.ToBoolean(dr.GetValue(6));
					HeadLineChk.Checked=Convert.ToBoolean(dr.GetValue(7));
					HighLightChk.Checked=Convert.ToBoolean(dr.GetValue(8));
					SortTopChk.Checked=Convert.ToBoolean(dr.GetValue(9));
					// VipNewsChk is filled only from the Article table; for Article_nc it keeps
					// its default.
					if(Article=="Article")
					{
						ImgNewsChk.Checked=Convert.ToBoolean(dr.GetValue(12));
						TitleImgTxt.Text=dr.GetValue(13).ToString();
						for(int i=0;i<Topicddl.Items.Count;i++)
							if(Convert.ToInt32(Topicddl.Items[i].Value)==Convert.ToInt32(dr.GetValue(14)) )
								Topicddl.SelectedIndex=i;
						SourceTxt.Text= TxtFormat.OutString(dr.GetValue(17).ToString()); 
						SourceUrlTxt.Text= dr.GetValue(18).ToString();
						AuthorTxt.Text= TxtFormat.OutString(dr.GetValue(19).ToString()); 
						AuthorEmailTxt.Text= dr.GetValue(20).ToString();
						ReMarkChk.Checked=Convert.ToBoolean(dr.GetValue(21));
						VipNewsChk.Checked=Convert.ToBoolean(dr.GetValue(23));
					}
					else
					{
						ImgNewsChk.Checked=Convert.ToBoolean(dr.GetValue(11));
						TitleImgTxt.Text=dr.GetValue(12).ToString();
						for(int i=0;i<Topicddl.Items.Count;i++)
							if(Convert.ToInt32(Topicddl.Items[i].Value)==Convert.ToInt32(dr.GetValue(13)) )
								Topicddl.SelectedIndex=i;
						SourceTxt.Text= TxtFormat.OutString(dr.GetValue(15).ToString()); 
						SourceUrlTxt.Text= dr.GetValue(16).ToString();
						AuthorTxt.Text= TxtFormat.OutString(dr.GetValue(17).ToString()); 
						AuthorEmailTxt.Text= dr.GetValue(18).ToString();
						ReMarkChk.Checked=Convert.ToBoolean(dr.GetValue(19));
					}
					dr.Close();
					// Only the first page goes on screen. For "T1<caption>B1<page>T2<caption>B2",
					// PageTxt gets T1, PageContent gets B1, and the loop adds one item labelled 2.
					string[] PageArray=Regex.Split(Content,"<page>");
					string AlterPage=Convert.ToString(PageArray.GetValue(0));
					string[] PageCaption=Regex.Split(AlterPage,"<caption>");
					PageTxt.Text=PageCaption.GetValue(0).ToString();
					PageContent.Text=PageCaption.GetValue(1).ToString();
					// Elsewhere Pageddl.Items.Count is treated as the page count, so the list must
					// end up with one item per page.
					for(int i=2;i<=PageArray.Length;i++)
						Pageddl.Items.Add("第"+i+"页");
					Content="'"+Content+"'";
					// The whole content is copied into a new scratch row so that page edits never
					// touch the real article until it is saved.
					strsql="Insert Into Article_temp (Content) Values("+Content+")";
					cmd=new OleDbCommand(strsql,myconn);
					// strsql is replaced before the insert runs, but cmd already holds the insert
					// text, so the insert runs first and the newest row it then selects is the one
					// just added.
					strsql="Select Top 1 * From Article_temp Order By Articleid Desc";
					cmd.ExecuteNonQuery();
					cmd= new OleDbCommand(strsql,myconn);
					dr=cmd.ExecuteReader();
					if(dr.Read())
					{
						ViewState["Aid"]=Convert.ToString(dr.GetValue(0));
					}
					dr.Close();
					// The first page is the one on screen.
					ViewState["Page"]="0";
					ViewState["Article"]=Article;
				}
				myconn.Close();
				ds.Dispose();
			}
			else
			{
				Response.Redirect("admin_article.aspx");
			}

		}

		/// <summary>
		/// Walks the class tree depth first, listing each class right after its parent. The item
		/// value is the Classid; classes whose CanAdd is false get a marker after their name.
		/// </summary>
		private void ShowList(int pid)  
		{
			depth++;
			for(int i=0;i<ds.Tables["aClass"].Rows.Count;i++)
				if(Convert.ToInt32(ds.Tables["aClass"].Rows[i][2])==pid)
				{
					strtree=ShowTree(depth,Convert.ToBoolean(ds.Tables["aClass"].Rows[i]["LastNode"]))
						+ds.Tables["aClass"].Rows[i][1].ToString()
						+(Convert.ToBoolean(ds.Tables["aClass"].Rows[i]["CanAdd"])?"":"(×)");
					Class=new ListItem(strtree,ds.Tables["aClass"].Rows[i][0].ToString());
					aClassddl.Items.Add(Class);
					ShowList(Convert.ToInt32(ds.Tables["aClass"].Rows[i][0]));
				}
			depth--;
		}


		private string ShowTree(int Treedepth,Boolean LastNode)
		{
			if(Treedepth==1)
			{
				if(!LastNode)
					Tree="├";
				else
					Tree="└";
			}
			else
			{
				char[] chararr=new char[Treedepth];
				if(Tree=="└")
					chararr[0]='　';				    
				else
				{
					for (int j=0;j<chararr.Length-1;j++)
					{
						if (Tree.Substring(j,1)=="　" || Tree.Substring(j,1)=="└")
						{
							chararr[j]='　';
						}
					}
					if (chararr[0]!='　')                    
						chararr[0]='│';
				}
				Tree=Convert.ToString(chararr[0]);
				for(int j=1;j<chararr.Length-1;j++)
				{
					if (chararr[j]!='　')                    
						chararr[j]='│';
					Tree+=chararr[j];
				}
				if(!LastNode)
				{
					chararr[chararr.Length-1]='├';
					Tree+=chararr[chararr.Length-1];
				}
				else
				{
					chararr[chararr.Length-1]='└';
					Tree+=chararr[chararr.Length-1];
				}
			}
			return Tree;
		}

		/// <summary>
		/// Stores the on-screen page and inserts an empty page right after it. With pages A,B,C and
		/// page 0 on screen, the content becomes
		/// A'&lt;page&gt;&lt;caption&gt;&lt;page&gt;B&lt;page&gt;C, and the selection moves to
		/// index 1.
		/// </summary>
		private void PageAdd_Click(object sender, System.EventArgs e)
		{
			if(aClassddl.SelectedIndex!=0)
			{
			strsql="Select Content From Article_temp Where Articleid="+Convert.ToInt32(ViewState["Aid"]);
			cmd=new OleDbCommand(strsql,myconn);
			myconn.Open();
			dr=cmd.ExecuteReader();
			if(dr.Read())
			{
				Content=dr.GetString(0);
				dr.Close();
				string[] PageArray=Regex.Split(Content,"<page>");
				if(Convert.ToInt32(ViewState["Page"])==0)
					Content=TxtFormat.InSingleLine(PageTxt.Text)+"<caption>"+PageContent.Text.Replace("'","")+"<page><caption>";
				// The loop runs over the old page count, so PageArray indexes still match the
				// stored pages.
				for(int i=0;i<Pageddl.Items.Count;i++)
				{
					if(i==0 && Convert.ToInt32(ViewState["Page"])!=0)
						Content=PageArray.GetValue(i).ToString();
					else if(i==Convert.ToInt32(ViewState["Page"]) && i!=0)
						Content=Content+"<page>"+TxtFormat.InSingleLine(PageTxt.Text)+"<caption>"+PageContent.Text.Replace("'","")+"<page><caption>";
					else if(i>0)
						Content=Content+"<page>"+PageArray.GetValue(i).ToString();
				}
				Content="'"+Content+"'";
				strsql="Update Article_temp Set Content="+Content+" Where Articleid="+Convert.ToInt32(ViewState["Aid"]);
				cmd=new OleDbCommand(strsql,myconn);
				cmd.ExecuteNonQuery();
			}
			myconn.Close();
			// Items are only numbered labels, so adding a label at the end is enough even though
			// the new page sits after the current one.
			Pageddl.Items.Add("第"+(Pageddl.Items.Count + 1)+"页");
			Pageddl.SelectedIndex=Pageddl.SelectedIndex+1;
			ViewState["Page"]=Pageddl.SelectedIndex.ToString();
			PageTxt.Text="";
			PageContent.Text="";
			}
		}

		/// <summary>
		/// Rebuilds the content without the selected page. Deleting page 0 shows the old page 1,
		/// which becomes the new page 0; deleting page k shows page k-1 and selects it.
		/// </summary>
		private void PageDel_Click(object sender, System.EventArgs e)
		{
			if(Pageddl.Items.Count>1)
			{
				strsql="Select Content From Article_temp Where Articleid="+Convert.ToInt32(ViewState["Aid"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if(dr.Read())
				{
					Content=dr.GetString(0);
					dr.Close();
					string[] PageArray=Regex.Split(Content,"<page>");
					for(int i=0;i<Pageddl.Items.Count;i++)
					{
						if(i==0 && Pageddl.SelectedIndex!=0)
							Content=PageArray.GetValue(i).ToString();
						else if(i>0 && (Pageddl.SelectedIndex)!=i)
							Content=Content+"<page>"+PageArray.GetValue(i).ToString();
						else
							Content+="";
					}
					Content="'"+Content+"'";
					strsql="Update Article_temp Set Content="+Content+" Where Articleid="+Convert.ToInt32(ViewState["Aid"]);
					cmd=new OleDbCommand(strsql,myconn);
					cmd.ExecuteNonQuery();
					string AlterPage;
					if(Pageddl.SelectedIndex==0)
					{
						AlterPage=Convert.ToString(PageArray.GetValue(Pageddl.SelectedIndex+1));
						Pageddl.SelectedIndex=Pageddl.SelectedIndex;
					}
					else
					{
						AlterPage=Convert.ToString(PageArray.GetValue(Pageddl.SelectedIndex-1));
						Pageddl.SelectedIndex=Pageddl.SelectedIndex-1;
					}
					string[] PageCaption=Regex.Split(AlterPage,"<caption>");
					PageTxt.Text=PageCaption.GetValue(0).ToString();
					PageContent.Text=PageCaption.GetValue(1).ToString();
				}
				myconn.Close();
				// The last label is removed because labels are only numbers, so the count still
				// equals the number of pages.
				Pageddl.Items.RemoveAt(Pageddl.Items.Count-1);
			}
			else
			{
				// With a single page, the scratch row is deleted and the page reloads without an
				// id; DataLoad then sends the user to the article list.
				strsql="Delete * From Article_temp Where Articleid="+Convert.ToInt32(ViewState["Aid"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				cmd.ExecuteNonQuery();
				myconn.Close();
				Response.Redirect("admin_articleedit.aspx");
			}
			ViewState["Page"]=Pageddl.SelectedIndex.ToString();
		}

		/// <summary>
		/// Stores the page that was on screen and shows the newly selected one.
		/// </summary>
		private void Pageddl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// An empty title or body puts the previous selection back, so a page cannot be left
			// blank.
			if(PageTxt.Text=="" || PageContent.Text=="")
			{
				Pageddl.SelectedIndex=Convert.ToInt32(ViewState["Page"]);
				return;
			}
			else
			{
				strsql="Select Content From Article_temp Where Articleid="+Convert.ToInt32(ViewState["Aid"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if(dr.Read())
				{
					Content=dr.GetString(0);
					dr.Close();
					string[] PageArray=Regex.Split(Content,"<page>");
					// The page to show is taken from the stored content before the on-screen page
					// is merged in.
					string AlterPage=Convert.ToString(PageArray.GetValue(Pageddl.SelectedIndex));
					string[] PageCaption=Regex.Split(AlterPage,"<caption>");
					// Unlike PageAdd_Click, no empty page is added here, so the page count stays
					// the same.
					if(Convert.ToInt32(ViewState["Page"])==0)
						Content=TxtFormat.InSingleLine(PageTxt.Text)+"<caption>"+PageContent.Text.Replace("'","");
					for(int i=0;i<Pageddl.Items.Count;i++)
					{
						if(i==0 && Convert.ToInt32(ViewState["Page"])!=0)
							Content=PageArray.GetValue(i).ToString();
						else if(i==Convert.ToInt32(ViewState["Page"]) && i!=0)
							Content=Content+"<page>"+TxtFormat.InSingleLine(PageTxt.Text)+"<caption>"+PageContent.Text.Replace("'","");
						else if(i>0)
							Content=Content+"<page>"+PageArray.GetValue(i).ToString();
					}
					Content="'"+Content+"'";
					strsql="Update Article_temp Set Content="+Content+" Where Articleid="+Convert.ToInt32(ViewState["Aid"]);
					cmd=new OleDbCommand(strsql,myconn);
					cmd.ExecuteNonQuery();
					PageTxt.Text=PageCaption.GetValue(0).ToString();
					PageContent.Text=PageCaption.GetValue(1).ToString();
				}
				myconn.Close();
				ViewState["Page"]=Pageddl.SelectedIndex.ToString();
			}
		}

		/// <summary>
		/// Saves only when a class other than the first item is chosen.
		/// </summary>
		private void ArticleBtn_Click(object sender, System.EventArgs e)
		{
			if(aClassddl.SelectedIndex>0)
			{
			int Classid=Convert.ToInt32(aClassddl.SelectedValue);
			string Title="'"+TxtFormat.InSingleLine(TitleTxt.Text)+"'";
			string Summary="'"+TxtFormat.InFreeText(SummaryTxt.Text,255)+"'";
			// Quotes in the cookie value are doubled so the SQL literal stays closed.
			string AddUserName="'"+Request.Cookies["MemberName"].Value.Replace("'","''")+"'";
			string Nkey;
			if(NkeyTxt.Text!="")
				Nkey="'"+TxtFormat.InSingleLine(NkeyTxt.Text)+"'";
			else
				Nkey="null";
			string TitleImg;
			if(TitleImgTxt.Text!="")
				TitleImg="'"+TxtFormat.InSingleLine(TitleImgTxt.Text)+"'";
			else
				TitleImg="null";
			int Topicid;
			if(Topicddl.SelectedIndex!=0)
				Topicid=Convert.ToInt32(Topicddl.SelectedValue);
			else
				Topicid=0;
			string Source;
			if(SourceTxt.Text!="")
				Source="'"+TxtFormat.InSingleLine(SourceTxt.Text)+"'";
			else
				Source="'"+System.Configuration.ConfigurationSettings.AppSettings["NewsName"]+"'";
			string SourceUrl;
			if(SourceUrlTxt.Text!="")
				SourceUrl="'"+TxtFormat.InSingleLine(SourceUrlTxt.Text)+"'";
			else
				SourceUrl="'"+Request.ApplicationPath+"'";
			string Author;
			if(AuthorTxt.Text!="")
				Author="'"+TxtFormat.InSingleLine(AuthorTxt.Text)+"'";
			else
				Author="null";
			string AuthorEmail;
			if(AuthorEmailTxt.Text!="")
				AuthorEmail="'"+TxtFormat.InSingleLine(AuthorEmailTxt.Text)+"'";
			else
				AuthorEmail="null";
			// A single page needs no scratch row, so the content comes from the screen alone.
			if(Pageddl.Items.Count==1)
				Content="'"+TxtFormat.InSingleLine(PageTxt.Text)+"<caption>"+PageContent.Text.Replace("'","")+"'";
			else
			{
				strsql="Select Content From Article_temp Where Articleid="+Convert.ToInt32(ViewState["Aid"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if(dr.Read())
				{
					Content=dr.GetString(0);
					string[] PageArray=Regex.Split(Content,"<page>");
					// The page on screen is the selected one, which the change handler keeps equal
					// to ViewState["Page"]. It is put in at that index, and the other pages come
					// from the scratch row.
					if(Pageddl.SelectedIndex==0)
						Content=TxtFormat.InSingleLine(PageTxt.Text)+"<caption>"+PageContent.Text.Replace("'","");
					for(int i=0;i<Pageddl.Items.Count;i++)
					{
						if(i==0 && Pageddl.SelectedIndex!=0)
							Content=PageArray.GetValue(i).ToString();
						else if(i==Pageddl.SelectedIndex && i!=0)
							Content=Content+"<page>"+TxtFormat.InSingleLine(PageTxt.Text)+"<caption>"+PageContent.Text.Replace("'","");
						else if(i>0)
							Content=Content+"<page>"+PageArray.GetValue(i).ToString();
					}
					Content="'"+Content+"'";
				}
				myconn.Close();
			}
			

			// Checkbox values are concatenated as True or False. ViewState["Article"] picks the
			// table chosen when the article was loaded.
			strsql="Update "+ViewState["Article"]+" Set Classid="+Classid+",Title="+Title+",Content="+Content+",Summary="+Summary+",Nkey="+Nkey+",IndexTop="+IndexTopChk.Checked;
			strsql+=",HeadLine="+HeadLineChk.Checked+",HighLight="+HighLightChk.Checked+",SortTop="+SortTopChk.Checked+",ImgNews="+ImgNewsChk.Checked;
			strsql+=",TitleImg="+TitleImg+",Topicid="+Topicid+",AddUserName="+AddUserName+",Source="+Source+",";			
			strsql+="SourceUrl="+SourceUrl+",Author="+Author+",AuthorEmail="+AuthorEmail+",ReMark="+ReMarkChk.Checked+",VipNews="+VipNewsChk.Checked;
			strsql+=" Where Articleid="+Convert.ToInt32(ViewState["Eid"]);
			cmd=new OleDbCommand(strsql,myconn);
			myconn.Open();
			cmd.ExecuteNonQuery();
			// Besides this edit's scratch row, this also removes scratch rows left from earlier
			// days by edits that were never saved.
			strsql="Delete * From Article_temp Where Datediff('D',DateTime,Now())>0 Or Articleid=" + Convert.ToInt32(ViewState["Aid"]);
			cmd=new OleDbCommand(strsql,myconn);
			cmd.ExecuteNonQuery();
			// Each save adds a log row under the member name from the cookie.
			strsql="Insert Into Logs (MemberName,LogContent) Values";
			strsql+="('"+Request.Cookies["MemberName"].Value.Replace("'","''")+"','修改新闻')";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.ExecuteNonQuery();
			myconn.Close();
			Response.Redirect("admin_article.aspx");
			}
		}
	}
}
