/*
 * Lists polls from aPoll in pages of 20 with each poll's total vote count and deletes the polls
 * whose boxes are checked. Access needs an admin session, a MemberName cookie and the group's
 * Bulletin right. DataLoad sums the vote counts, pages the rows with PagedDataSource and builds
 * the first, previous, next and last links plus a bar of page numbers. DeleteBtn_Click collects
 * the checked keys into one IN list, deletes them, logs the action and reloads the page.
 */
namespace news.admin
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;

	/// <summary>
	///		admin_poll 的摘要说明。
	/// </summary>
	public class admin_poll : System.Web.UI.Page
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
		protected System.Web.UI.WebControls.DataGrid PollGrid;
		protected System.Web.UI.HtmlControls.HtmlForm TableForm;
		protected System.Web.UI.WebControls.Button DeleteBtn;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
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
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.DeleteBtn.Click += new System.EventHandler(this.DeleteBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		/// <summary>
		/// 检查登录情况
		/// </summary>
		private void CheckLogin()
		{
			if(Session["Admin"]!=null && Request.Cookies["MemberName"]!=null && Request.Cookies["MemberName"]!=null)
			{
				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+Server.MapPath("../"+System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn=new OleDbConnection(strconn);
				bool rights=false;
				// This page is governed by the Bulletin column rather than Class.
				strsql="Select Bulletin From Groups Where Groupid="+System.Convert.ToInt32(Session["Admin"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if(dr.Read())
				{
					rights=System.Convert.ToBoolean(dr.GetValue(0));
				}
				myconn.Close();
				if(rights)
				{
					// The grid is bound only on the first request; on postback its rows and
					// checkboxes come from view state, which DeleteBtn_Click reads.
					if(!this.IsPostBack)
					{
						DataLoad();
					}
				}
				else
				{
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");					
					if(this.IsPostBack)
					{
						Response.End();
					}
				}
			}
			else
			{
				Response.Redirect("admin_login.aspx");
			}
		}
		/// <summary>
		/// 数据加载
		/// </summary>
		private void DataLoad()
		{
			ds=new DataSet();
			strsql="Select * From aPoll Order By Voteid";
			da=new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds,"aPoll");
			for(int i=0;i<ds.Tables["aPoll"].Rows.Count;i++)
			{
				int VoteNum=0;
				// VoteNum holds one count per line, and the counts are summed into the in-memory
				// row only: "3\n5\n0" becomes 8.
				string[] items=ds.Tables["aPoll"].Rows[i]["VoteNum"].ToString().Split('\n');
				foreach(string item in items)
				{
					VoteNum=VoteNum+System.Convert.ToInt32(item);
				}
				ds.Tables["aPoll"].Rows[i]["VoteNum"]=VoteNum;
			}

			PagedDataSource objPds=new PagedDataSource();
			objPds.DataSource=ds.Tables["aPoll"].DefaultView;
			objPds.AllowPaging=true;
			objPds.PageSize=20;

			int curpage;
			int j;
			// A missing page value converts to 0, so it is treated as page 1, and the first and
			// previous links get no URL.
			if(System.Convert.ToInt32(Request.QueryString["page"])<=1)
			{
				curpage=1;
			}
			else 
			{
				curpage=System.Convert.ToInt32(Request.QueryString["page"]);
				lnkFirst.NavigateUrl="admin_poll.aspx?page=1";
				lnkPrev.NavigateUrl="admin_poll.aspx?page="+(curpage-1);
			}
			// A request at or past the last page is clamped to the last page, and the next and
			// last links get no URL.
			if(curpage>=objPds.PageCount)
			{
				objPds.CurrentPageIndex=objPds.PageCount-1;
				curpage=objPds.PageCount;
			}
			else
			{
				lnkNext.NavigateUrl="admin_poll.aspx?page="+(curpage+1);
				lnkLast.NavigateUrl="admin_poll.aspx?page="+objPds.PageCount;
			}
			// PagedDataSource counts pages from zero.
			objPds.CurrentPageIndex=curpage-1;

			// The page-number bar is built only when there is more than one page.
			if(objPds.PageCount>1)
			{
				// From page 10 on, the bar starts with a link back to page 1.
				if(curpage>9)
				{
					Pagination.Text=Pagination.Text+"<a href='admin_poll.aspx?page=1'>[1...]</a>&nbsp;";
				}
				// Shows the block of ten numbers containing the current page: page 13 gives 10 to
				// 19, page 5 gives 0 to 9 with 0 skipped. The current page is shown gray without a
				// link, and numbers past PageCount are left out.
				for(j=(curpage/10*10);j<(curpage/10*10+10);j++)
				{
					if(j==curpage)
					{
						Pagination.Text=Pagination.Text+"<font color=gray>["+j+"]</font>&nbsp;";
					}
					else if(j>=1 && j<=objPds.PageCount)
					{
						Pagination.Text=Pagination.Text+"<a href='admin_poll.aspx?page="+j+"'>"+"["+j+"]</a>&nbsp;";
					}
				}
				// The last-page link appears while the current page is below PageCount rounded
				// down to a multiple of ten: with 27 pages it shows on page 13 (13 < 20) but not
				// on page 22.
				if(curpage<(objPds.PageCount-objPds.PageCount%10))
				{
					Pagination.Text=Pagination.Text+"<a href='admin_poll.aspx?page="+objPds.PageCount+"'>[..."+objPds.PageCount+"]</a>&nbsp;";
				}
				Pagination.Text=Pagination.Text+"&nbsp;共"+objPds.PageCount+"页";
			}

			PollGrid.DataSource=objPds;
			PollGrid.DataBind();
			ds.Dispose();
		}

		private void DeleteBtn_Click(object sender, System.EventArgs e)
		{
			// Starting with "0" keeps the IN list from ever being empty: checking Voteids 4 and 9
			// gives "0,4,9", and checking nothing gives "0".
			string id="0";
			foreach(DataGridItem item in PollGrid.Items)
			{
				CheckBox PollChk=(CheckBox)item.FindControl("PollChk");
				if(PollChk.Checked==true)
				{
					// DataKeys supplies the Voteid of each checked row.
					id=id+","+PollGrid.DataKeys[item.ItemIndex];
				}
			}
			//从数据库中删除传过来的id
			strsql="Delete * From aPoll Where Voteid in ("+id+")";
			cmd=new OleDbCommand(strsql,myconn);
			// The connection was created by CheckLogin earlier in this postback.
			myconn.Open();
			cmd.ExecuteNonQuery();
			//系统日志
			strsql="Insert Into Logs (MemberName,LogContent) Values";
			strsql=strsql+"(?,'删除调查项目')";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.AddWithValue("@MemberName",Request.Cookies["MemberName"].Value);
			cmd.ExecuteNonQuery();
			myconn.Close();
			// Redirecting rebinds the grid from the first page without the deleted polls.
			Response.Redirect("admin_poll.aspx");
		}
	}
}
