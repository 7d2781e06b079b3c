/*
 * Shows a member's public profile and that member's articles. Every first load pulls site settings
 * and the cached navigation menu. When the query string has a positive id, it reads that member's
 * row from an OLE DB (Jet) database into protected string fields that the page markup prints. It
 * then binds the articles that member wrote, twenty per page, and adds first/prev/next/last links
 * and a numbered window of page links. The markup calls Format for each article title.
 */
using System;
using System.Data;
using System.Configuration;
using System.Data.OleDb;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using HtmlTextFormat;

namespace news
{
	public class memberprofile : System.Web.UI.Page
	{
		#region Variable

		private string strconn;
		private string strsql;
		private OleDbConnection myconn;
		private OleDbDataAdapter da;
		private DataSet ds;
		private OleDbDataReader dr;
		private OleDbCommand cmd;
		/// <summary>
		/// Shared text helper that Format uses to shorten titles.
		/// </summary>
		private	HtmlTextFormat.TextFormat TxtFormat=new HtmlTextFormat.TextFormat();

		#endregion

		#region Property

		/// <summary>
		/// The markup reads these fields. Any left null renders as nothing: MemberEmail when the
		/// member hides the address, Birthday or Photo when the column is NULL, and all of them
		/// when no member matches.
		/// </summary>
		protected string htmlTitle;
		protected string Url;
		protected string Email;
		protected string Logo;
		protected string Banner;
		protected string Style;
		protected string MemberName;
		protected string Sex;
		protected string Birthday;
		protected string MemberEmail;
		protected string QQ;
		protected string ICQ;
		protected string MSN;
		protected string Location;
		protected string LogTimes;
		protected string LastLog;
		protected string AddNum;
		protected string Introduction;
		protected string Photo;
		protected string jsSortNav;

		#endregion

		#region WebForm UI

		protected System.Web.UI.WebControls.DataList NewsList;
		protected System.Web.UI.WebControls.HyperLink lnkFirst;
		protected System.Web.UI.WebControls.HyperLink lnkPrev;
		protected System.Web.UI.WebControls.HyperLink lnkNext;
		protected System.Web.UI.WebControls.HyperLink lnkLast;
		protected System.Web.UI.WebControls.Literal Pagination;
		protected System.Web.UI.WebControls.DataList NavMenuList;
		protected System.Web.UI.WebControls.Literal CopyRight;

		#endregion

		#region Page_Load

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Everything is built on the first GET only; a postback relies on view state.
			if(!Page.IsPostBack)
			{
				DataLoad();
			}
		}

		#endregion

		#region WebForm Code

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion

		#region DataLoad

		private void DataLoad()
		{
			BasicInfo();
			MenuLoad();

			// A missing id converts to 0, so the member and article section is skipped. A
			// non-numeric id makes Convert.ToInt32 throw.
			if(System.Convert.ToInt32(this.Request.QueryString["id"])>0)
			{
				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+
					Server.MapPath(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn=new OleDbConnection(strconn);
				// The id goes into the SQL text only after integer conversion, so only a number
				// can appear there.
				strsql="Select * From Member Where Memberid="+
					System.Convert.ToInt32(this.Request.QueryString["id"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				// Columns are read by position (1 name, 3 count shown as AddNum, 7 last login, 8
				// email, 29 photo), so this code depends on the Member table's column order.
				if(dr.Read())
				{
					MemberName=dr.GetString(1);
					htmlTitle+=" - "+MemberName;
					AddNum=dr.GetValue(3).ToString();
					LogTimes=dr.GetValue(6).ToString();
					LastLog=System.Convert.ToDateTime(dr.GetValue(7)).ToShortDateString();
					// When column 9 is true the email link is not built and MemberEmail stays
					// null.
					if(!System.Convert.ToBoolean(dr.GetValue(9)))
					{
						MemberEmail="<a href='mailto:"+HttpUtility.HtmlAttributeEncode(dr.GetValue(8).ToString())+"'>"+HttpUtility.HtmlEncode(dr.GetValue(8).ToString())+"</a>";
					}
					QQ=dr.GetValue(10).ToString();
					ICQ=dr.GetValue(11).ToString();
					MSN=dr.GetValue(12).ToString();
					Sex=System.Convert.ToBoolean(dr.GetValue(15))?"男":"女";
					if(!dr.IsDBNull(16))
					{
						Birthday=System.Convert.ToDateTime(dr.GetValue(16)).ToShortDateString();
					}
					Location=dr.GetValue(22).ToString();
					if(!dr.IsDBNull(29))
					{
						Photo="<img src='"+HttpUtility.HtmlAttributeEncode(dr.GetValue(29).ToString())+"' width='120' height='90' align='absmiddle' border='0'>";
					}
					Introduction=dr.GetValue(30).ToString();
				}
				// The adapter below reuses this connection; Fill opens and closes a closed
				// connection by itself.
				myconn.Close();

				ds=new DataSet();
				strsql="Select Articleid,Title,Summary,DateTime,HighLight,Hits From Article "+
					"Where AddUserName=? Order By Articleid Desc";
				da=new OleDbDataAdapter(strsql,myconn);
				// If no member row matched, MemberName is null and an empty string is sent, so
				// only articles with an empty author name match.
				da.SelectCommand.Parameters.AddWithValue("@AddUserName",MemberName==null?"":MemberName);
				da.Fill(ds,"Article");
	
				PagedDataSource ps=new PagedDataSource();
				ps.DataSource=ds.Tables["Article"].DefaultView;
				ps.AllowPaging=true;
				ps.PageSize=20;
				int CurrentPage,i;
				// A missing page, or a page of 1 or less, means page 1; the first and prev links
				// then keep no URL.
				if(System.Convert.ToInt32(this.Request.QueryString["page"])<=1)
				{
					CurrentPage=1;
				}
				else
				{
					CurrentPage=System.Convert.ToInt32(this.Request.QueryString["page"]);
					lnkFirst.NavigateUrl="memberprofile.aspx?id="+System.Convert.ToInt32(this.Request.QueryString["id"])+"&page=1";
					lnkPrev.NavigateUrl="memberprofile.aspx?id="+System.Convert.ToInt32(this.Request.QueryString["id"])+"&page="+(CurrentPage-1);
				}
				// Requests past the end are clamped to the last page, and next/last keep no URL.
				// Example: 45 articles give PageCount 3, so page=7 shows page 3.
				if(CurrentPage>=ps.PageCount)
				{
					ps.CurrentPageIndex=ps.PageCount-1;
					CurrentPage=ps.PageCount;
				}
				else
				{
					lnkNext.NavigateUrl="memberprofile.aspx?id="+System.Convert.ToInt32(this.Request.QueryString["id"])+"&page="+(CurrentPage+1);
					lnkLast.NavigateUrl="memberprofile.aspx?id="+System.Convert.ToInt32(this.Request.QueryString["id"])+"&page="+ps.PageCount;
				}
				// This overrides the index set in the clamp branch; the index is always
				// CurrentPage-1.
				ps.CurrentPageIndex=CurrentPage-1;

				if(ps.PageCount>1)
				{
					// From page 10 onward a [1...] jump link comes first.
					if(CurrentPage>9)
					{
						Pagination.Text="<a href='memberprofile.aspx?id="+System.Convert.ToInt32(this.Request.QueryString["id"])+"&page=1'>[1...]</a>&nbsp;";
					}
					// Shows a window of ten numbers starting at (CurrentPage/10)*10. Page 14 lists
					// 10–19. Page 5 starts at 0, which the i>=1 check drops, so it shows 1–9.
					// Numbers above PageCount are skipped.
					for(i=(CurrentPage/10)*10;i<(CurrentPage/10)*10+10;i++)
					{
						if(i==CurrentPage)
						{
							Pagination.Text+="<font color=gray>["+i+"]</font>&nbsp;";
						}
						else if(i>=1 && i<=ps.PageCount)
						{
							Pagination.Text+="<a href='memberprofile.aspx?id="+System.Convert.ToInt32(this.Request.QueryString["id"])+"&page="+i+"'>["+i+"]</a>&nbsp;";
						}
					}
					// The [...N] link to the last page appears only below the last full multiple
					// of ten. With 23 pages the bound is 20: page 14 shows the link, page 21 does
					// not.
					if(CurrentPage<ps.PageCount-ps.PageCount%10)
					{
						Pagination.Text+="<a href='memberprofile.aspx?id="+System.Convert.ToInt32(this.Request.QueryString["id"])+"&page="+ps.PageCount+"'>[...";
						Pagination.Text+=ps.PageCount+"]</a>&nbsp;";
					}
					Pagination.Text+="&nbsp;共"+ps.PageCount+"页";
				}
				NewsList.DataSource=ps;
				NewsList.DataBind();

				ds.Dispose();
				this.Dispose();
			}
		}

		#endregion

		#region BasicInfo

		private void BasicInfo()
		{
			htmlTitle=System.Configuration.ConfigurationSettings.AppSettings["NewsName"]+" - 会员资料";
			ConfInfo ConfigInfo=new ConfInfo();
			ConfigInfo.Info();
			if(ConfigInfo.SysState=="close")
			{
				ConfigInfo.Dispose();
				Response.Redirect("error.aspx?error=close");
			}
			Url=ConfigInfo.Url;
			Email=ConfigInfo.Email;
			Logo=ConfigInfo.Logo;
			Banner=ConfigInfo.Banner;
			Style=ConfigInfo.StyleFilePath;
			ConfigInfo.Dispose();

			CopyRight.Visible=true;
			CopyRightInfo ShowCopyRight=new CopyRightInfo();
			CopyRight.Text=ShowCopyRight.CopyRight();
		}

		#endregion

		#region MenuLoad

		/// <summary>
		/// Builds the menu once and keeps the table and the pop-up menu text in Cache under two
		/// keys. If either key is gone both are rebuilt. jsSortNav holds the pop-up text for the
		/// page script.
		/// </summary>
		private void MenuLoad()
		{
			DataTable dt;
			NavMenu MainMenu;
			if(Cache["MainMenu"]==null || Cache["PopMenu"]==null)
			{
				MainMenu=new NavMenu();
				MainMenu.PopMenu();
				Cache["MainMenu"]=MainMenu.ds.Tables["MainMenu"];
				Cache["PopMenu"]=MainMenu.ChildMenu;
				MainMenu.ds.Dispose();
			}
			dt=(DataTable)Cache["MainMenu"];
			jsSortNav=Cache["PopMenu"].ToString();
			NavMenuList.DataSource=dt.DefaultView;
			NavMenuList.DataBind();
			dt.Dispose();
		}

		#endregion

		#region Format

		/// <summary>
		/// Shortens the title to x through OutString and wraps it in red when hl is set. An item
		/// under one day old gets an age image: new1 in its first hour, new2 under 12 hours, new3
		/// otherwise. Example: an item posted 5 hours ago gets new2.
		/// </summary>
		protected string Format(string instr,int x,DateTime dt,bool hl)
		{
			TimeSpan ts=System.DateTime.Now-dt;
			instr=TxtFormat.OutString(instr,x,true);
			if(hl)
			{
				instr="<FONT Color=red>"+instr+"</FONT>";
			}
			if(ts.Days<1)
			{
				if(ts.Hours==0)
				{
					instr+="<img src='images/new1.gif' align='absmiddle' border='0'>";
				}
				else if(ts.Hours<12)
				{
					instr+="<img src='images/new2.gif' align='absmiddle' border='0'>";
				}
				else
				{
					instr+="<img src='images/new3.gif' align='absmiddle' border='0'>";
				}
			}
			return instr;
		}

		#endregion

	}
}
