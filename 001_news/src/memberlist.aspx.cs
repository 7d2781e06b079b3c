/*
 * Lists members twenty to a page, optionally filtered by group. DataLoad picks the query from the
 * gid parameter, adds a group name to each row from the Groups table, reformats the e-mail column,
 * and binds the current page to the grid. It builds the same first/prev/next/last links and
 * numbered strip as the links page. The filter is carried in mylink so that every paging link
 * keeps it.
 */
namespace news
{
	using System;
	using System.Web.UI.WebControls;
	using System.Data;
	using System.Data.OleDb;
	using HtmlTextFormat;

	public class memberlist : System.Web.UI.Page
	{
		private TextFormat TxtFormat = new TextFormat();
   
		string strconn;
		string strsql;
		
		OleDbConnection myconn;
		DataSet ds;
		OleDbDataAdapter da;
		
		protected System.Web.UI.WebControls.DataGrid MemberGrid;

		protected System.Web.UI.WebControls.HyperLink lnkFirst;
		protected System.Web.UI.WebControls.HyperLink lnkPrev;
		protected System.Web.UI.WebControls.HyperLink lnkNext;
		protected System.Web.UI.WebControls.HyperLink lnkLast;
		protected System.Web.UI.WebControls.Literal Pagination;
		
		protected string htmlTitle;
		protected string Url;
		protected string Email;
		protected string Logo;
		protected string Banner;
		protected string Style;
		protected string IsAdmin;

		protected string jsSortNav;
		protected System.Web.UI.WebControls.DataList NavMenuList;
		
		protected System.Web.UI.WebControls.Literal CopyRight;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!this.Page.IsPostBack)
			{  
				DataLoad();
			}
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		
		private void DataLoad()
		{
			BasicInfo();

			MenuLoad();

			strconn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+Server.MapPath(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
			myconn = new OleDbConnection(strconn);
			
			ds = new DataSet(); 
			
			// Query-string suffix appended to every paging URL; it stays empty for the unfiltered
			// list.
			string mylink="";

			// A gid of admin lists every member whose Groupid is above 0, and a positive number
			// lists that group alone. Anything else, including 0 or a negative number, lists all
			// members, while a gid that is neither admin nor a number throws in the conversion.
			// IsAdmin holds the link that toggles between the views.
			if(Request.QueryString["gid"] != null && Request.QueryString["gid"] == "admin")
			{
				strsql = "Select Memberid,MemberName,AddNum,Groupid,Email,HideEmail,AddDate,Sex,Vip,MemberLock From Member Where Groupid>0"
				+" Order By Memberid Desc";
				IsAdmin = "<a href='memberlist.aspx'><strong>所有会员</strong></a>";
				mylink = "&gid=admin";
			}
			else if(Request.QueryString["gid"] != null && Convert.ToInt32(Request.QueryString["gid"])>0)
			{
				// The gid is converted to an integer before being joined into the SQL, so only a
				// number reaches the query.
				strsql = "Select Memberid,MemberName,AddNum,Groupid,Email,HideEmail,AddDate,Sex,Vip,MemberLock From Member Where Groupid="
				+Convert.ToInt32(Request.QueryString["gid"])+" Order By Memberid Desc";
				IsAdmin = "<a href='memberlist.aspx'><strong>所有会员</strong></a>";
				mylink = "&gid="+Convert.ToInt32(Request.QueryString["gid"]);
			}
			else
			{
				strsql = "Select Memberid,MemberName,AddNum,Groupid,Email,HideEmail,AddDate,Sex,Vip,MemberLock From Member"
				+" Order By Memberid Desc";
				IsAdmin = "<a href='memberlist.aspx?gid=admin'><strong>管理员</strong></a>";
			}
			da = new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds,"Member");
			
			// GroupName is filled by matching Groupid in the nested loop below; a member with no
			// matching group gets the fixed default name.
			ds.Tables["Member"].Columns.Add("GroupName",typeof(string));

			strsql = "Select Groupid,GroupName From Groups";
			da = new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds,"Group");
	
			for(int i = 0;i<ds.Tables["Member"].Rows.Count;++i)
			{
				for(int j = 0;j<ds.Tables["Group"].Rows.Count;++j)
				{
					if(Convert.ToInt32(ds.Tables["Member"].Rows[i]["Groupid"]) == Convert.ToInt32(ds.Tables["Group"].Rows[j]["Groupid"]))
						ds.Tables["Member"].Rows[i]["GroupName"] = ds.Tables["Group"].Rows[j]["GroupName"];
				}

				if(ds.Tables["Member"].Rows[i]["GroupName"] == DBNull.Value)
					ds.Tables["Member"].Rows[i]["GroupName"] = "普通会员";

				// Each Email is replaced by Format's output with length 20, so the grid binds the
				// reformatted text rather than the stored value.
				ds.Tables["Member"].Rows[i]["Email"] = Format(ds.Tables["Member"].Rows[i]["Email"].ToString(),20);
			}

			
			PagedDataSource pds = new PagedDataSource();

			pds.DataSource = ds.Tables["Member"].DefaultView;
			pds.AllowPaging = true;
			pds.PageSize = 20;

			int CurPage;

			// A missing page converts to 0 and becomes page 1; First and Prev get URLs, with the
			// filter suffix, only past page 1.
			if(Convert.ToInt32(Request.QueryString["page"])<=1)
				CurPage = 1;
			else
			{
				CurPage = Convert.ToInt32(Request.QueryString["page"]);
				lnkFirst.NavigateUrl = "memberlist.aspx?page=1"+mylink;
				lnkPrev.NavigateUrl = "memberlist.aspx?page=" + (CurPage-1)+mylink;
			}

			// A page past the end is clamped to the last page and leaves Next and Last without
			// URLs; the index set just below is the one that applies.
			if(CurPage >= pds.PageCount)
			{
				pds.CurrentPageIndex = pds.PageCount-1;
				CurPage = pds.PageCount;
			}
			else
			{
				lnkNext.NavigateUrl = "memberlist.aspx?page=" + (CurPage+1)+mylink;
				lnkLast.NavigateUrl = "memberlist.aspx?page=" + pds.PageCount+mylink;
			}

			pds.CurrentPageIndex = CurPage-1;

			if (pds.PageCount > 1)
			{
				// The [1...] jump appears from page 10 onward, once page 1 lies outside the
				// current block of ten.
				if (CurPage > 9)
				{
					Pagination.Text += "<a href='memberlist.aspx?page=1"+mylink+"'>[1...]</a>&nbsp;";
				}
				// Integer division picks the block: page 7 covers 0 to 9, with 0 skipped and 7
				// greyed, and page 14 covers 10 to 19.
				for (int i=CurPage/10*10; i < CurPage/10*10+10; i++)
				{
					if (i==CurPage)
					{
						Pagination.Text += "<font color=gray>["+i+"]</font>&nbsp;";
					}
					else if (i>=1 && i <=pds.PageCount)
					{
						Pagination.Text += "<a href='memberlist.aspx?page="+i+mylink+"'>["+i+"]</a>&nbsp;";
					}
				}
				// The last-page jump appears only when the last page lies beyond the current
				// block: with 34 pages, page 14 gets it since 14 < 30, but page 31 does not.
				if (CurPage < pds.PageCount - pds.PageCount%10)
				{
					Pagination.Text += "<a href='memberlist.aspx?page="+pds.PageCount+mylink+"'>[..."+pds.PageCount+"]</a>&nbsp;";
				}
				Pagination.Text += "&nbsp;共"+pds.PageCount+"页";
			}

			MemberGrid.DataSource = pds;
			MemberGrid.DataBind();
			
			ds.Dispose();

			this.Dispose();
		} 
		
		private void BasicInfo()
		{
			htmlTitle = System.Configuration.ConfigurationSettings.AppSettings["NewsName"] + " - 会员列表";
			ConfInfo ConfInfo = new ConfInfo();
			ConfInfo.Info();
			
			if(ConfInfo.SysState == "close")
			{
				ConfInfo.Dispose();
				Response.Redirect("error.aspx?error=close");
			}

			Url = ConfInfo.Url;
			Email = ConfInfo.Email;
			Logo = ConfInfo.Logo;
			Banner = ConfInfo.Banner;
			Style = ConfInfo.StyleFilePath;

			ConfInfo.Dispose();
			
			CopyRight.Visible = true;
			
			CopyRightInfo ri = new CopyRightInfo();
			CopyRight.Text = ri.CopyRight();
		}
		
		#region 菜单设置
		private void MenuLoad()
		{
			if(Cache["MainMenu"]==null||Cache["PopMenu"]==null)
			{
				NavMenu NM = new NavMenu();
				NM.PopMenu();
	  
				Cache["MainMenu"] = NM.ds.Tables["MainMenu"];
				Cache["PopMenu"] = NM.ChildMenu;
				NM.ds.Dispose();
			}
 
			DataTable NmTable = (DataTable)Cache["MainMenu"];
			jsSortNav = Cache["PopMenu"].ToString();

			NavMenuList.DataSource = NmTable.DefaultView;
			NavMenuList.DataBind();
   
			NmTable.Dispose();
		}
		#endregion
  
 

		protected string Format(string instr,int x)
		{
			instr = TxtFormat.OutString(instr,x,true);
			return instr;
		}
	}
}
