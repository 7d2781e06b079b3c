/*
 * Shows guestbook messages newest first, twenty per page, with a numbered pager in blocks of ten,
 * and deletes checked messages in bulk. Page_Load runs CheckLogin, which opens the connection and
 * checks the admin group's Maintain flag. On the first visit CheckLogin calls DataLoad to bind the
 * grid. On postback DeleteBtn_Click reuses that connection to delete the checked rows, writes a
 * log entry and reloads the page.
 */
using System;
using System.Data;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Data.OleDb;

namespace news.admin
{
	public class admin_message : System.Web.UI.Page
	{
		string strconn,strsql;
		OleDbConnection myconn;
		OleDbDataAdapter da;
		DataSet ds;
		OleDbCommand cmd;
		OleDbDataReader dr;

		protected System.Web.UI.WebControls.DataGrid MessageGrid;
		protected System.Web.UI.WebControls.HyperLink lnkFirst;
		protected System.Web.UI.WebControls.HyperLink lnkPrev;
		protected System.Web.UI.WebControls.HyperLink lnkNext;
		protected System.Web.UI.WebControls.HyperLink lnkLast;
		protected System.Web.UI.WebControls.Literal Pagination;
		protected System.Web.UI.WebControls.Button DeleteBtn;
		protected System.Web.UI.HtmlControls.HtmlForm TableForm;
		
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
			this.DeleteBtn.Click += new System.EventHandler(this.DeleteBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void CheckLogin()
		{
			// Requires an admin group id in the session and a MemberName cookie; otherwise the
			// request goes to the login page.
			if (Session["Admin"]!=null && Request.Cookies["MemberName"]!=null && Request.Cookies["MemberName"]!=null)
			{
				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+Server.MapPath("../"+System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn=new OleDbConnection(strconn);
				bool Maintain=false;
				// The Maintain flag of the admin's group decides access; a missing group row
				// leaves it false.
				strsql="Select Maintain From Groups Where Groupid="+Convert.ToInt32(Session["Admin"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if (dr.Read())
				{
					Maintain=Convert.ToBoolean(dr.GetValue(0));
				}
				myconn.Close();
				if (Maintain)
				{
					if (!this.Page.IsPostBack)
						DataLoad();
				}
				else
				{
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
					if (this.Page.IsPostBack)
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
			ds = new DataSet();
			// Every message row is loaded, and the PagedDataSource then shows only the current
			// page of them.
			strsql="Select * From GuestBook Order By id Desc";
			da=new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds,"Message");
			PagedDataSource PageDS = new PagedDataSource();
			PageDS.DataSource = ds.Tables["Message"].DefaultView;
			PageDS.AllowPaging = true;
			PageDS.PageSize = 20;
			int CurPage;
			// A missing or non-positive page value becomes page 1, and the first and previous
			// links are set only after page 1.
			if (Convert.ToInt32(Request.QueryString["page"])<=1)
			{
				CurPage=1;
			}
			else
			{
				CurPage = Convert.ToInt32(Request.QueryString["page"]);
				lnkFirst.NavigateUrl="admin_message.aspx?page=1";
				lnkPrev.NavigateUrl="admin_message.aspx?page="+(CurPage-1);
			}
			// A page at or past the end is held at the last page, and the next and last links stay
			// unset there.
			if (CurPage>=PageDS.PageCount)
			{
				PageDS.CurrentPageIndex=PageDS.PageCount-1;
				CurPage=PageDS.PageCount;
			}
			else
			{
				lnkNext.NavigateUrl="admin_message.aspx?page="+(CurPage+1);
				lnkLast.NavigateUrl="admin_message.aspx?page="+PageDS.PageCount;
			}
			PageDS.CurrentPageIndex = CurPage-1;
			if (PageDS.PageCount>1)
			{
				if (CurPage>9)
				{
					Pagination.Text += "<a href='admin_message.aspx?page=1'>[1...]</a>&nbsp;";
				}
				// Shows the block of ten around the current page: page 13 lists 10 to 19 and page
				// 5 lists 0 to 9. Numbers outside 1 to PageCount are skipped, and the current page
				// is greyed, not linked.
				for(int i=CurPage/10*10;i<CurPage/10*10+10;i++)
				{
					if (i==CurPage)
					{
						Pagination.Text += "<font color=gray>[" + i + "]</font>&nbsp;";
					}
					else if (i>=1 && i<=PageDS.PageCount)
					{
						Pagination.Text += "<a href='admin_message.aspx?page=" + i + "'>[" + i + "]</a>&nbsp;";
					}
				}
				// The jump to the last page appears only before the last block: with 23 pages the
				// threshold is 20, so pages 1 to 19 show [...23].
				if (CurPage<PageDS.PageCount-PageDS.PageCount%10)
				{
					Pagination.Text += "<a href='admin_message.aspx?page=" + PageDS.PageCount + "'>[..." + PageDS.PageCount + "]</a>&nbsp;";
				}
				Pagination.Text += "&nbsp;共" + PageDS.PageCount + "页";
			}
			MessageGrid.DataSource = PageDS;
			MessageGrid.DataBind();	
			ds.Dispose();
		}

		private void DeleteBtn_Click(object sender, System.EventArgs e) 
		{
			// The list starts with 0, so with nothing checked the SQL still reads in (0) and is
			// valid.
			string IDStr="0";
			foreach (DataGridItem item in MessageGrid.Items)
			{
				System.Web.UI.WebControls.CheckBox DelChk=(System.Web.UI.WebControls.CheckBox) item.FindControl("MessageChk");
				if (DelChk.Checked)
					IDStr+=","+MessageGrid.DataKeys[item.ItemIndex];
			}
			strsql="Delete * From GuestBook Where id in ("+IDStr+")";
			cmd=new OleDbCommand(strsql,myconn);
			myconn.Open();
			cmd.ExecuteNonQuery();
			strsql="Insert Into Logs (MemberName,LogContent) Values";
			strsql=strsql+"(?,'删除网站留言信息')";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.Add("@MemberName",OleDbType.VarWChar).Value=Request.Cookies["MemberName"].Value;
			cmd.ExecuteNonQuery();
			myconn.Close();
			// The redirect reloads the list as a fresh GET, so DataLoad rebinds it without the
			// deleted rows.
			Response.Redirect("admin_message.aspx");
		}
	}
}
