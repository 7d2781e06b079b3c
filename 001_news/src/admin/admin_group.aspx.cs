/*
 * Lists member groups twenty per page with a numbered page bar, and lets a permitted admin delete
 * a group. CheckLogin grants access on the Member column of the caller's group and creates the
 * connection that both the listing and the delete handler use. A deleted group's members move to
 * group 0, a log row is written, and the page redirects to itself so the list is rebuilt.
 */
using System;
using System.Data.OleDb;
using System.Configuration;

namespace news.admin
{
	/// <summary>
	/// admin_group 的摘要说明。
	/// </summary>
	public class admin_group : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.HyperLink lnkFirst;
		protected System.Web.UI.WebControls.HyperLink lnkPrev;
		protected System.Web.UI.WebControls.HyperLink lnkNext;
		protected System.Web.UI.WebControls.HyperLink lnkLast;
		protected System.Web.UI.WebControls.Literal Pagination;
		protected System.Web.UI.WebControls.DataGrid GroupGrid;
		protected System.Web.UI.HtmlControls.HtmlForm TableForm;

		private string strconn;
		private string strsql;
		private OleDbConnection myconn;
		private OleDbDataAdapter da;
		private System.Data.DataSet ds;
		private OleDbCommand cmd;
		private OleDbDataReader dr;

		private void Page_Load(object sender, System.EventArgs e)
		{
			this.CheckLogin();
		}

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的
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
			this.GroupGrid.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.GroupGrid_ItemCommand);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		//检查登陆
		private void CheckLogin()
		{
			if (Session["Admin"]!=null &&Request.Cookies["MemberName"]!=null && Request.Cookies["MemberName"]!=null)
			{
				//Access
				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+ Server.MapPath("../"+ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn=new OleDbConnection(strconn);

				#region 检查权限
				bool rights=false;

				// The Member column of the caller's group decides access; if no row matches,
				// rights stays false.
				strsql="Select Member From Groups Where Groupid="+Convert.ToInt32(Session["Admin"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if (dr.Read())
				{
					rights=Convert.ToBoolean(dr.GetValue(0));
				}
				myconn.Close();
				
				if (rights)
				{
					if (!this.Page.IsPostBack)
						this.DataLoad();
				}
				else
				{
					//没有权限，跳转到主页
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
					// Ending the postback response here keeps GroupGrid_ItemCommand from running
					// for a group without the right.
					if (this.Page.IsPostBack)
						Response.End();
				}
				
				#endregion
			}
			else
			{
				//未登录
				Response.Redirect("admin_login.aspx");
			}
		}

		//数据载入
		private void DataLoad()
		{
			ds=new System.Data.DataSet();
			
			strsql="Select Groupid,GroupName,MemberNum From Groups Order By Groupid";
			
			da=new OleDbDataAdapter(strsql,myconn);
			
			// Loads every group and pages in memory, so only the current page's rows are bound to
			// the grid.
			da.Fill(ds,"Group");

			System.Web.UI.WebControls.PagedDataSource TablePageList=new System.Web.UI.WebControls.PagedDataSource();
			TablePageList.DataSource=ds.Tables["Group"].DefaultView;
			TablePageList.AllowPaging=true;
			TablePageList.PageSize=20;

			int page;
			// A missing or non-positive page value counts as page 1; the first and previous links
			// are set only after page 1.
			if (Convert.ToInt32(Request.QueryString["page"])<=1)
			{
				page=1;
			}
			else
			{
				//取得当前页码
				page=Convert.ToInt32(Request.QueryString["page"]);

				//如果不是首页，显示首页链接
				lnkFirst.NavigateUrl="admin_group.aspx?page=1";

				//上一页链接
				lnkPrev.NavigateUrl="admin_group.aspx?page="+(page-1);
			}

			// A page at or past the last is clamped to the last page; only earlier pages get next
			// and last links.
			if (page>=TablePageList.PageCount)
			{
				TablePageList.CurrentPageIndex=TablePageList.PageCount-1;
				page=TablePageList.PageCount;
			}
			else
			{
				//取得当前页码的下一页链接
				lnkNext.NavigateUrl="admin_group.aspx?page="+(page+1);

				//取得当前分类的最后页码
				lnkLast.NavigateUrl="admin_group.aspx?page="+TablePageList.PageCount;
			}
			// PagedDataSource counts pages from 0, while the query value counts from 1.
			TablePageList.CurrentPageIndex=page-1;

			#region 显示页码列表
			if (TablePageList.PageCount>1)
			{
				//显示首页链接
				if (page>9)
				{
					Pagination.Text+="<a href='admin_group.aspx?page=1'>[1...]</a>&nbsp;";
				}

				//10页为一套
				for (int i=(page/10)*10;i<(page/10)*10+10;i++)
				{
					// The bar shows the block of ten numbers from (page/10)*10: page 7 gives 0 to
					// 9 with 0 skipped and 7 in grey, page 15 gives 10 to 19, and numbers past the
					// last page are skipped.
					if (i==page)
					{
						Pagination.Text+="<font color=gray>["+i+"]</font>&nbsp;";
					}
					else if (i>=1 && i<=TablePageList.PageCount)
					{
						Pagination.Text+="<a href='admin_group.aspx?page="+i+"'>["+i+"]</a>&nbsp;";
					}
				}

				//不在最后一套页码时，显示最后一页链接
				if (page<TablePageList.PageCount-TablePageList.PageCount%10)
				{
					// The jump to the last page shows only before the final block: with 25 pages
					// it appears on pages below 20 and not on 20 to 25, whose window already
					// includes 25.
					Pagination.Text+="<a href='admin_group.aspx?page="+TablePageList.PageCount+"'>[..."+TablePageList.PageCount+"]</a>&nbsp;";
				}

				Pagination.Text+="&nbsp;共"+TablePageList.PageCount+"页";
			}
			#endregion

			GroupGrid.DataSource=TablePageList;
			GroupGrid.DataBind();

			//关闭数据集，释放系统资源
			ds.Dispose();
		}

		//数据处理事件
		private void GroupGrid_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			//取得操作的分组编号
			int Groupid=Convert.ToInt32(GroupGrid.DataKeys[e.Item.ItemIndex]);

			//会员分组的删除
			if (e.CommandName=="Delete" && Groupid>1)
			{
				//从数据库中删除数据行
				strsql="Delete * From Groups Where Groupid="+Groupid;
				// Groupid comes from the grid's DataKeys for the clicked row, and groups numbered
				// 1 or lower never reach this branch. The command captures the delete text now;
				// strsql is then reassigned to the member update, which gets its own command
				// below.
				cmd=new OleDbCommand(strsql,myconn);

				//将删除的分组下的会员自动分组转入注册会员
				strsql="Update Member Set Groupid=0 Where Groupid="+Groupid;
				
				//在删除中一起打开连接数据库，因此不用执行Page_Load事件
				myconn.Open();
				// The connection was created in CheckLogin, which runs in Load before postback
				// events, so it already exists when this handler runs.
				cmd.ExecuteNonQuery();

				cmd=new OleDbCommand(strsql,myconn);
				cmd.ExecuteNonQuery();

				// 记录日志
				strsql="Insert Into Logs (MemberName,LogContent) Values";
				strsql+="(?,'删除会员分组')";
				cmd=new OleDbCommand(strsql,myconn);
				// The log row takes the member name from the cookie checked in CheckLogin.
				cmd.Parameters.Add("@MemberName",OleDbType.VarWChar).Value=Request.Cookies["MemberName"].Value;
				cmd.ExecuteNonQuery();

				myconn.Close();

				//转向选择编辑的数据页面
				Response.Redirect("admin_group.aspx");
			}
		}
	}
}
