/*
 * Admin list of news topics, twenty per page, with a numbered page bar and a delete command per
 * row. CheckLogin requires an Admin session and a MemberName cookie, and a true Class flag for the
 * admin's group. Only then, and only on a first request, does DataLoad fill the grid. Deleting a
 * topic also clears Topicid in Article and Article_nc, then logs the action.
 */
namespace news.admin
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;
	using HtmlTextFormat;
	
	public class admin_topic : System.Web.UI.Page
	{
		private string strconn,strsql;
		private OleDbConnection myconn;
		private OleDbDataAdapter da;
		private DataSet ds;
		private OleDbCommand cmd;
		private OleDbDataReader dr;
		protected System.Web.UI.WebControls.HyperLink lnkFirst;
		protected System.Web.UI.WebControls.HyperLink lnkPrev;
		protected System.Web.UI.WebControls.HyperLink lnkNext;
		protected System.Web.UI.WebControls.HyperLink lnkLast;
		protected System.Web.UI.WebControls.Literal Pagination;
		protected System.Web.UI.HtmlControls.HtmlForm TableForm;
		protected System.Web.UI.WebControls.DataGrid TopicGrid;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			this.CheckLogin();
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
			this.TopicGrid.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.TopicGrid_ItemCommand);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void CheckLogin()
		{
			if( Session["Admin"]!=null && Request.Cookies["MemberName"]!=null && Request.Cookies["MemberName"]!=null )
			{
				// This runs on postbacks too, and TopicGrid_ItemCommand, which fires after
				// Page_Load, relies on the myconn built here.
				strconn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Server.MapPath("../" + System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn = new OleDbConnection(strconn);
				bool viewflag=false;
				strsql = "Select Class From Groups Where Groupid=" + Convert.ToInt32(Session["Admin"]) + "";
				cmd = new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					// The Class column becomes the permission; with no matching group row,
					// viewflag stays false and Response.End stops the page before DataLoad.
					viewflag = Convert.ToBoolean(dr.GetValue(0));
				}
				myconn.Close();
				if (viewflag==false)
				{
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
					Response.End();
				}
				if (!Page.IsPostBack)
				{
					DataLoad();
				}
			}
			else
			{
				Response.Redirect("admin_login.aspx");
			}
		}
		private void DataLoad()
		{
			ds = new DataSet();
			strsql = "Select * From aTopic Order By Topicid Desc";
			da = new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds,"aTopic");
			PagedDataSource objPds = new PagedDataSource();
			objPds.DataSource = ds.Tables["aTopic"].DefaultView;
			objPds.AllowPaging = true;
			objPds.PageSize = 20;
			int pageindex;
			// A missing page value converts to 0, and any value of 1 or less falls back to page 1;
			// a non-numeric value makes Convert.ToInt32 throw.
			if(Convert.ToInt32(Request.QueryString["page"])>1)
			{
				pageindex = Convert.ToInt32(Request.QueryString["page"]);
				lnkFirst.NavigateUrl = "admin_topic.aspx?page=1";
				lnkPrev.NavigateUrl = "admin_topic.aspx?page=" + (pageindex - 1);
			}
			else
			{
				pageindex = 1;
			}
			// A requested page at or past the last one is clamped to PageCount, e.g. page 9 of 5
			// shows page 5 with no Next or Last links.
			if(pageindex < objPds.PageCount)
			{
				lnkNext.NavigateUrl = "admin_topic.aspx?page=" + (pageindex + 1);
				lnkLast.NavigateUrl = "admin_topic.aspx?page=" + objPds.PageCount;
			}
			else
			{
				objPds.CurrentPageIndex = objPds.PageCount-1;
				pageindex = objPds.PageCount;
			}
			objPds.CurrentPageIndex = pageindex-1;
			if(objPds.PageCount > 1)
			{
				if(pageindex > 9)
				{
					Pagination.Text += "<a href='admin_topic.aspx?page=1'>[1...]</a>&nbsp;";
				}
				// Numbers cover one block of ten starting at (pageindex/10)*10, e.g. page 23 gives
				// 20 to 29; numbers outside 1..PageCount are skipped, and the current page is grey
				// and unlinked.
				for(int i = (pageindex / 10) * 10; i < (pageindex / 10) * 10 + 10; i++)
				{
					if(i == pageindex)
					{
						Pagination.Text += "<font color=gray>[" + i + "]</font>&nbsp;" ;
					}
					else if(i >= 1 && i <= objPds.PageCount)
					{
						Pagination.Text += "<a href='admin_topic.aspx?page=" + i + "'>[" + i + "]</a>&nbsp;" ;
					}
				}
				// The [...N] link shows while the current page is below PageCount rounded down to
				// a multiple of ten, e.g. with 37 pages it shows through page 29.
				if(pageindex < objPds.PageCount - objPds.PageCount % 10)
				{
					Pagination.Text += "<a href='admin_topic.aspx?page=" + objPds.PageCount + "'>[..." + objPds.PageCount + "]</a>&nbsp;";
				}
				Pagination.Text += "&nbsp;共" + objPds.PageCount + "页";
			}
			TopicGrid.DataSource = objPds;
			TopicGrid.DataBind();
			ds.Dispose();
		}

		private void TopicGrid_ItemCommand(Object source, DataGridCommandEventArgs e) 
		{
			if( e.CommandName == "Delete" )
			{
				strsql  = "Delete * From aTopic Where Topicid=" + Convert.ToInt32(TopicGrid.DataKeys[e.Item.ItemIndex]) + "";
				cmd = new OleDbCommand(strsql,myconn);
				// strsql is replaced here, but cmd already holds the delete text, so the delete
				// runs first and this Article update second.
				strsql  = "Update Article Set Topicid=null Where Topicid=" + Convert.ToInt32(TopicGrid.DataKeys[e.Item.ItemIndex]) + "";
				myconn.Open();
				cmd.ExecuteNonQuery();
				cmd = new OleDbCommand(strsql,myconn);
				cmd.ExecuteNonQuery();
				strsql  = "Update Article_nc Set Topicid=null Where Topicid=" + Convert.ToInt32(TopicGrid.DataKeys[e.Item.ItemIndex]) + "";
				cmd = new OleDbCommand(strsql,myconn);
				cmd.ExecuteNonQuery();
				strsql  = "Insert Into Logs (MemberName,LogContent) Values";
				strsql += "(?,'删除新闻专题')";
				cmd = new OleDbCommand(strsql,myconn);
				// The cookie's member name fills the ? placeholder as a positional OleDb
				// parameter.
				cmd.Parameters.Add(new OleDbParameter("MemberName", Request.Cookies["MemberName"].Value));
				cmd.ExecuteNonQuery();
				myconn.Close();
			}
			// Any command ends in a redirect to the list without a page value, so DataLoad runs
			// again from page 1.
			Response.Redirect("admin_topic.aspx");
		}

	}
}
