/*
 * Lists keywords and deletes selected ones, after checking that the session's group has the
 * Article right. The first request loads every aKey row sorted by name, reformats each KeyUrl, and
 * binds one page of 20 to the grid. It also sets first/previous/next/last links and builds a
 * numbered page strip. The delete button's postback collects the ids of ticked rows from the
 * grid's DataKeys, removes them in one statement, logs it, and reloads the list. DataLoad and the
 * delete handler both use the connection built in CheckLogin.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web.UI.WebControls;
using HtmlTextFormat;

namespace news.admin
{
	/// <summary>
	/// admin_key 的摘要说明。
	/// </summary>
	public class admin_key : System.Web.UI.Page
	{
		private string strconn,strsql;
		private OleDbConnection myconn;
		private DataSet ds;
		private OleDbDataAdapter da;
		private OleDbCommand cmd;
		private OleDbDataReader dr;
		private TextFormat TxtFormat = new TextFormat();

        // controls
		protected System.Web.UI.WebControls.DataGrid KeyGrid;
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
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.DeleteBtn.Click += new System.EventHandler(this.DeleteBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void CheckLogin()
		{
			if((Session["Admin"]!=null) && (Request.Cookies["MemberName"]!=null) && (Request.Cookies["MemberName"]!=null))
			{
				// connect to the database
				strconn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Server.MapPath("../" + System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn = new OleDbConnection(strconn);
				// load the data
				bool rights=false;
				// if the user has the permission
				strsql = "Select Article From Groups Where Groupid=" + Convert.ToInt32(Session["Admin"]);
				cmd = new OleDbCommand(strsql , myconn);
				myconn.Open();
				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					rights = Convert.ToBoolean(dr.GetValue(0));
				}
				myconn.Close();
				if(!rights)
				{
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
					Response.End();
				}
				else if(!Page.IsPostBack)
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
			// load the keys into the grid
			strsql = "Select * From aKey Order By KeyName";
			da = new OleDbDataAdapter(strsql, myconn);
			da.Fill(ds,"aKey");
			
			// KeyUrl is replaced inside the DataTable itself, so the grid binds the formatted text
			// rather than the stored value.
			for(int i=0;i<ds.Tables["aKey"].Rows.Count;i++)
				ds.Tables["aKey"].Rows[i]["KeyUrl"] = Format(ds.Tables["aKey"].Rows[i]["KeyUrl"].ToString(),26);

			// define the pagination
			PagedDataSource PagedDataSource1 = new PagedDataSource();
			PagedDataSource1.DataSource = ds.Tables["aKey"].DefaultView;
			PagedDataSource1.AllowPaging = true;
			PagedDataSource1.PageSize = 20;
			int CurrentPage;
			// The current page
			if ( Convert.ToInt32(Request.QueryString["page"]) <= 1 ) 
			{
				CurrentPage = 1;
			}
			else
			{
				CurrentPage = Convert.ToInt32(Request.QueryString["page"]);
				// the hyperlink
				lnkFirst.NavigateUrl = "admin_key.aspx?page=1"; 
				lnkPrev.NavigateUrl = "admin_key.aspx?page=" + (CurrentPage-1);
			} 
			// A page past the end is clamped to the last page, and the next/last links are left
			// unset. For example, 45 keys at 20 per page give PageCount 3, so ?page=7 shows page
			// 3.
			if ( CurrentPage >= PagedDataSource1.PageCount ) 
			{
				PagedDataSource1.CurrentPageIndex = PagedDataSource1.PageCount-1;
				CurrentPage = PagedDataSource1.PageCount;
			}					
			else
			{
				lnkNext.NavigateUrl = "admin_key.aspx?page=" + (CurrentPage+1);
				lnkLast.NavigateUrl = "admin_key.aspx?page=" + PagedDataSource1.PageCount;
			} 
			// This final assignment sets the zero-based index used for binding; page 3 gives index
			// 2.
			PagedDataSource1.CurrentPageIndex = CurrentPage-1;
			
			// draw the pagination links
			if(PagedDataSource1.PageCount>1)
			{
				// Prev
				if(CurrentPage>9)
					Pagination.Text += "<a href='admin_key.aspx?page=1'>[1...]</a>&nbsp;";
				// The strip shows the block of ten holding the current page, starting at
				// CurrentPage/10*10. Page 23 lists 20 through 29, while page 5 lists 0 through 9
				// and the range test skips 0. Numbers past PageCount are skipped too, and the
				// current page is gray text rather than a link.
				for(int i= CurrentPage/10*10; i<CurrentPage/10*10+10; i++)
				{
					if(i==CurrentPage)
					{
						Pagination.Text += "<font color=gray>[" + i + "]</font>&nbsp;";
					}
					else if( (i>=1) && (i<=PagedDataSource1.PageCount) )
					{
						Pagination.Text += "<a href='admin_key.aspx?page=" + i + "'>[" + i + "]</a>&nbsp;";
					}
				}
				// Next
				if(CurrentPage<(PagedDataSource1.PageCount-PagedDataSource1.PageCount%10))
					Pagination.Text += "<a href='admin_key.aspx?page=" + PagedDataSource1.PageCount + "'>[..." + PagedDataSource1.PageCount + "]</a>&nbsp;";
				Pagination.Text += "&nbsp;共" + PagedDataSource1.PageCount + "页";
			}

			KeyGrid.DataSource = PagedDataSource1;
			KeyGrid.DataBind();
			ds.Dispose();
		}

		private void DeleteBtn_Click(object sender, System.EventArgs e)
		{
			// Starting the list with 0 keeps the In list non-empty, so the statement stays valid
			// when no box is ticked. Ticking ids 4 and 9 gives "0,4,9".
			string KeyID="0";
			// determine which one has been checked
			foreach(DataGridItem d in KeyGrid.Items)
			{
				CheckBox Checkbox = (CheckBox) d.FindControl("KeyChk");
				if (Checkbox.Checked)
				{
					// delete the key
					KeyID = KeyID + "," + KeyGrid.DataKeys[d.ItemIndex];
				}
			}
			// delete the key in the database
			strsql = "Delete * From aKey Where Keyid in (" + KeyID + ")";
			cmd = new OleDbCommand(strsql, myconn);
			myconn.Open();
			cmd.ExecuteNonQuery(); 
			// add the log
			strsql = "Insert Into Logs (MemberName,LogContent) Values";
			strsql = strsql + "(?,'删除关键字')";
			cmd = new OleDbCommand(strsql, myconn);
			cmd.Parameters.Add(new OleDbParameter("@MemberName", Request.Cookies["MemberName"].Value));
			cmd.ExecuteNonQuery();
			myconn.Close();
			Response.Redirect("admin_key.aspx");
		}

		// drew the html string
		protected string Format(string instr, int x)
		{
			// Hands the value and x to TxtFormat.OutString with its third argument set to true.
			// DataLoad calls this with x = 26 for every KeyUrl before binding.
			instr = TxtFormat.OutString(instr,x,true);
			return instr;
		}
    
    }
}
