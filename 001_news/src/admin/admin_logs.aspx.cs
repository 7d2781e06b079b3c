/*
 * Shows the admin log table to users whose group passes the maintenance check, twenty rows per
 * page with page links built by hand, and deletes checked entries. Page_Load runs CheckLogin on
 * every request. CheckLogin builds the shared connection and calls DataLoad only on a first load;
 * DataLoad fills the grid through a PagedDataSource. On a delete postback the click handler runs
 * after Load, so it reuses the connection CheckLogin set. It removes the rows, records the action
 * as a new log row and redirects back.
 */
namespace news.admin
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;

	public class admin_logs : System.Web.UI.Page
	{
		string strconn;     //连接字符串
		string strsql;      //SQL命令串

		OleDbConnection myconn; //定义连接
		DataSet ds;     //定义数据集
		OleDbDataAdapter da;    //定义数据适配器
		OleDbCommand cmd;       //定义SQL命令
		OleDbDataReader dr;     //定义DataReader

		protected System.Web.UI.WebControls.DataGrid LogsGrid;
		protected System.Web.UI.WebControls.HyperLink lnkFirst;
		protected System.Web.UI.WebControls.HyperLink lnkPrev;
		protected System.Web.UI.WebControls.HyperLink lnkNext;
		protected System.Web.UI.WebControls.HyperLink lnkLast;
		protected System.Web.UI.WebControls.Literal Pagination;
		protected System.Web.UI.WebControls.Button DeleteBtn;

		protected System.Web.UI.HtmlControls.HtmlForm TableForm;

		//加载页面时运行
		private void Page_Load(object sender, System.EventArgs e)
		{
			//检查管理权限
			CheckLogin();
		}
		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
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
			this.DeleteBtn.Click += new System.EventHandler(this.DeleteBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		//管理权限检查
		private void CheckLogin()
		{
			// Both the session value and the cookie must exist, or the user is sent to the login
			// page.
			if((Session["Admin"]!=null)&&(Request.Cookies["MemberName"]!=null)&&(Request.Cookies["MemberName"]!=null))
			{
				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+Server.MapPath("../"+System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn=new OleDbConnection(strconn);
				bool Right=false;    //完全权限标志
				// The session value is converted to an integer before it joins the SQL. The page
				// opens only if this group's Maintain column is true; a missing group row leaves
				// Right false.
				strsql="Select Maintain From Groups Where Groupid="+Convert.ToInt32(Session["Admin"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if(dr.Read())
				{
					Right=Convert.ToBoolean(dr.GetValue(0));    //true表示具有完全权限
				}
				myconn.Close();
				if(Right)   //如果有权限则进行数据绑定
				{
					if(!Page.IsPostBack)    //如果页面第一次加载
					{
						DataLoad();
					}
				}
				else    //权限不够
				{
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
					// Ends the response here, so nothing after the alert script runs or renders.
					Response.End();
				}
			}
			else    //用户还没登录
			{
				Response.Redirect("admin_login.aspx");
			}
		}

		//加载日志列表
		private void DataLoad()
		{
			ds=new DataSet();
			strsql="Select * From Logs Order By Logid Desc";

			da=new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds,"Logs");
			//进行数据绑定
			PagedDataSource pds=new PagedDataSource();
			pds.DataSource=ds.Tables["Logs"].DefaultView;
			pds.AllowPaging=true;
			pds.PageSize=20;
			//当前页码
			int CurPage;
			//定位当前页
			if(Convert.ToInt32(Request.QueryString["page"])<=1)
			{
				CurPage=1;
			}
			else    //否则从页面传递的page获得
			{
				CurPage=Convert.ToInt32(Request.QueryString["page"]);
				lnkFirst.NavigateUrl="admin_logs.aspx?page=1";
				lnkPrev.NavigateUrl="admin_logs.aspx?page="+(CurPage-1);
			}
			// Clamps a page past the end. With 95 rows (5 pages), a request for page 9 shows page
			// 5 and leaves the next and last links unset.
			if(CurPage>=pds.PageCount)  //如果当前页大于等于最大页
			{
				pds.CurrentPageIndex=pds.PageCount-1;   //定位到最后一页
				CurPage=pds.PageCount;
			}
			else    //控制页面下一页和末页的指针
			{
				lnkNext.NavigateUrl="admin_logs.aspx?page="+(CurPage+1);
				lnkLast.NavigateUrl="admin_logs.aspx?page="+pds.PageCount;
			}
			//设置当前页索引
			pds.CurrentPageIndex=CurPage-1;
			//页数超过1页
			if(pds.PageCount>1)
			{
				if(CurPage>9) 
					Pagination.Text+="<a href='admin_logs.aspx?page=1'>[1...]</a>&nbsp;";
				// Lists the block of ten numbers that holds the current page. Page 23 lists 20 to
				// 29; page 5 lists 1 to 9, since 0 is skipped. Numbers above PageCount are
				// dropped.
				for(int i=(CurPage/10)*10;i<(CurPage/10)*10+10;i++)
				{
					if(i==CurPage)
						Pagination.Text+="<font color=gray>["+i+"]</font>&nbsp;";
					else if((i>=1)&&(i<=pds.PageCount))
						Pagination.Text+="<a href='admin_logs.aspx?page="+i+"'>["+i+"]</a>&nbsp;";
				}
				// Adds a jump to the last page unless the current page is in the final partial
				// block. With 37 pages the link appears up to page 29.
				if(CurPage<(pds.PageCount-pds.PageCount%10))   
					Pagination.Text+="<a href='admin_logs.aspx?page="+pds.PageCount+"'>[..."+pds.PageCount+"]</a>&nbsp;";
				Pagination.Text+="&nbsp;共"+pds.PageCount+"页";
			}
			this.LogsGrid.DataSource =pds; 
			this.LogsGrid.DataBind();
			ds.Dispose();
		}

		//删除管理日志
		private void DeleteBtn_Click(object sender, System.EventArgs e)
		{
			// Starting at "0" keeps the IN list valid when nothing is checked; checking keys 7 and
			// 9 gives "0,7,9".
			string DelId="0";   //准备删除的日志编号
			CheckBox chk;
			foreach(DataGridItem dgi in this.LogsGrid.Items)    //循环检查所有选择框
			{
				chk=(CheckBox)dgi.FindControl("LogChk");
				if(chk.Checked)
					DelId+=","+this.LogsGrid.DataKeys[dgi.ItemIndex];
			}
			//删除选中且超过两天的日志
			strsql="Delete * From Logs Where Logid in ("+DelId+") And Datediff('D',DateTime,Now())>2";
			cmd=new OleDbCommand(strsql,myconn);
			myconn.Open();
			cmd.ExecuteNonQuery();

			// The ? placeholder is filled by position, and OleDb ignores the parameter name.
			strsql="Insert Into Logs (MemberName,LogContent) Values";
			strsql+="(?,'删除管理日志')";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.AddWithValue("@MemberName",Request.Cookies["MemberName"].Value);
			cmd.ExecuteNonQuery();

			myconn.Close();
			Response.Redirect("admin_logs.aspx");
		}
	}
}
