/*
 * Builds the public links page. On a first GET it fills the header fields and the navigation menu,
 * looks up the visitor's group from the member-name cookie, and reads the approved links together
 * with each owner's member id. It then binds one 20-row page of those links to the grid. The page
 * number comes from the page query string and drives the first/prev/next/last links and the
 * numbered strip. GetLogo and CanEdit are called from the grid rows as they bind; CanEdit reads
 * the Groupid that DataLoad put in ViewState before binding.
 */
namespace news
{
	using System;
	using System.Web.UI.WebControls;
	using System.Data;
	using System.Data.OleDb;
	
	public class links : System.Web.UI.Page
	{
		string strconn;
		string strsql;
		
		OleDbConnection myconn;
		DataSet ds;
		OleDbDataAdapter da;
		OleDbCommand cmd;
		OleDbDataReader dr;
		
		protected System.Web.UI.WebControls.HyperLink lnkFirst;
		protected System.Web.UI.WebControls.HyperLink lnkPrev;
		protected System.Web.UI.WebControls.HyperLink lnkNext;
		protected System.Web.UI.WebControls.HyperLink lnkLast;
		protected System.Web.UI.WebControls.Literal Pagination;
		
		protected System.Web.UI.WebControls.DataGrid LinkGrid;
		
		protected string htmlTitle;
		protected string Url;
		protected string Email;
		protected string Logo;
		protected string Banner;
		protected string Style;
		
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
			
			// Without a member-name cookie, or when the cookie's name matches no member, no
			// Groupid is stored, and CanEdit falls back to the owner check alone.
			if(Request.Cookies["MemberName"] != null)
			{
				HtmlTextFormat.TextFormat TxtFormat = new HtmlTextFormat.TextFormat();
				strsql = "Select Groupid From Member Where MemberName=?";
				
				cmd = new OleDbCommand(strsql,myconn);
				cmd.Parameters.Add(new OleDbParameter("@MemberName",TxtFormat.InSingleLine(Request.Cookies["MemberName"].Value)));
				myconn.Open();
				dr = cmd.ExecuteReader();
				if(dr.Read()) 
					ViewState["Groupid"] = dr.GetValue(0).ToString();
				myconn.Close();
			}
			
			ds = new DataSet(); 

			strsql = "Select Linkid,LinkName,LinkUrl,LinkRemark,LinkLogo,MemberName From aLink Where LinkPassed=true Order By LinkName";
			da = new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds,"aLink");
			
			strsql = "Select Memberid,MemberName,Groupid From Member";
			da = new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds,"Member");

			// Memberid is not part of the link query, so it is added here and filled by matching
			// each link's MemberName against the Member table; a link whose owner matches no
			// member keeps a null Memberid, and when names repeat the last match wins.
			ds.Tables["aLink"].Columns.Add("Memberid",typeof(int));

			for(int i = 0;i<ds.Tables["aLink"].Rows.Count;++i)
			{
				for(int j = 0;j<ds.Tables["Member"].Rows.Count;++j)
				{
					if(ds.Tables["aLink"].Rows[i]["MemberName"].ToString() == ds.Tables["Member"].Rows[j]["MemberName"].ToString())
						ds.Tables["aLink"].Rows[i]["Memberid"] = ds.Tables["Member"].Rows[j]["Memberid"];
				}
			}
 
			PagedDataSource pds = new PagedDataSource();

			pds.DataSource = ds.Tables["aLink"].DefaultView;
			pds.AllowPaging = true;
			pds.PageSize = 20;

			int CurPage;

			// A missing page parameter converts to 0 and a non-number throws, so any value up to 1
			// means page 1; First and Prev get URLs only past page 1.
			if(Convert.ToInt32(Request.QueryString["page"])<=1)
				CurPage = 1;
			else
			{
				CurPage = Convert.ToInt32(Request.QueryString["page"]);
				lnkFirst.NavigateUrl = "links.aspx?page=1";
				lnkPrev.NavigateUrl = "links.aspx?page=" + (CurPage-1);
			}

			// A page past the end is clamped to the last page and leaves Next and Last without
			// URLs; for example, page=40 with 30 pages shows page 30.
			if(CurPage >= pds.PageCount)
			{
				pds.CurrentPageIndex = pds.PageCount-1;
				CurPage = pds.PageCount;
			}
			else
			{
				lnkNext.NavigateUrl = "links.aspx?page=" + (CurPage+1);
				lnkLast.NavigateUrl = "links.aspx?page=" + pds.PageCount;
			}

			// This assignment is the one that takes effect, using the possibly clamped page
			// number.
			pds.CurrentPageIndex = CurPage-1;

			if (pds.PageCount > 1)
			{
				if (CurPage > 9)
				{
					Pagination.Text += "<a href='links.aspx?page=1'>[1...]</a>&nbsp;";
				}
				// Integer division picks the block of ten that holds the current page: for page 23
				// it covers 20 to 29, shows 23 as grey text, and skips any number outside
				// 1..PageCount, such as 0 in the first block.
				for (int i=CurPage/10*10; i < CurPage/10*10+10; i++)
				{
					if (i==CurPage)
					{
						Pagination.Text += "<font color=gray>["+i+"]</font>&nbsp;";
					}
					else if (i>=1 && i <=pds.PageCount)
					{
						Pagination.Text += "<a href='links.aspx?page="+i+"'>["+i+"]</a>&nbsp;";
					}
				}
				// The last-page jump is added only when the last page lies beyond the current
				// block: with 30 pages, page 23 gets it since 23 < 30, but with 25 pages 23 < 20
				// fails.
				if (CurPage < pds.PageCount - pds.PageCount%10)
				{
					Pagination.Text += "<a href='links.aspx?page="+pds.PageCount+"'>[..."+pds.PageCount+"]</a>&nbsp;";
				}
				Pagination.Text += "&nbsp;共"+pds.PageCount+"页";
			}
			
			LinkGrid.DataSource = pds;
			LinkGrid.DataBind();
			
			ds.Dispose();

			this.Dispose();
		} 
		
		private void BasicInfo()
		{
			htmlTitle = System.Configuration.ConfigurationSettings.AppSettings["NewsName"] + " - 友情链接";

			ConfInfo ConfInfo = new ConfInfo();
			ConfInfo.Info();
			
			// Response.Redirect ends the request here, so ConfInfo is disposed first and the
			// fields below are never set.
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
			// The menu table and the popup-menu script are cached as a pair and rebuilt from one
			// NavMenu run if either entry is missing.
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
  
		protected object GetLogo(object Logo,object Url)
		{
			// A row with a logo gets an 88×31 image linking to the site; a row without one gets
			// DBNull.Value, whose string form is empty.
			if(Logo != DBNull.Value)
				return "<a href='"+Url.ToString()+"' target='_blank'><img src='"+Logo.ToString()+"' width='88' height='31' border='0'></a>";
			else
				return DBNull.Value;
		}
		
		protected object CanEdit(object Name,object id)
		{
			// An edit link appears when the cookie's member name equals the link owner's name, or
			// when the stored Groupid is 1; otherwise DBNull.Value is returned.
			if(Request.Cookies["MemberName"] != null)
				if(Request.Cookies["MemberName"].Value == Name.ToString())
					return "<a href='linkedit.aspx?id="+id+"' target='_blank'>修改</a>";

			if(ViewState["Groupid"] != null)
				if(Convert.ToInt32(ViewState["Groupid"])==1)
					return "<a href='linkedit.aspx?id="+id+"' target='_blank'>修改</a>";

			return DBNull.Value;
		}
	}
}
