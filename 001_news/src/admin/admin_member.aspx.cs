/*
 * Lists site members for administrators, twenty per page, and lets them toggle a member's lock or
 * VIP flag or delete the member. The list can be filtered by a group id or a name fragment taken
 * from the query string. Page_Load calls CheckLogin, which builds the shared connection and checks
 * the admin group's Member permission before anything else runs. DataLoad fills the grid on the
 * first request only, and MemberGrid_ItemCommand handles postbacks from the grid's buttons. Every
 * change writes a Logs row under the admin's MemberName cookie and then redirects to the
 * unfiltered list.
 */
namespace news.admin
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;
	using System.Configuration;

	public class admin_member : System.Web.UI.Page
	{
		private HtmlTextFormat.TextFormat TxtFormat = new HtmlTextFormat.TextFormat();

		protected System.Web.UI.WebControls.DataGrid MemberGrid;
		protected System.Web.UI.WebControls.HyperLink lnkFirst;
		protected System.Web.UI.WebControls.HyperLink lnkPrev;
		protected System.Web.UI.WebControls.HyperLink lnkNext;
		protected System.Web.UI.WebControls.HyperLink lnkLast;
		protected System.Web.UI.WebControls.Literal Pagination;
		protected System.Web.UI.HtmlControls.HtmlForm TableForm;

		private void Page_Load(object sender, System.EventArgs e)
		{
			CheckLogin();
		}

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
			this.MemberGrid.ItemCommand += new DataGridCommandEventHandler(MemberGrid_ItemCommand);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		/// <summary>
		/// These fields carry state between methods within one request. myconn is assigned only in
		/// CheckLogin, so DataLoad and the command handler work only after it has run during Load.
		/// </summary>
		private string strconn, strsql;
		private OleDbConnection myconn;
		private DataSet ds;
		private OleDbDataAdapter da;
		private OleDbCommand cmd;
		private OleDbDataReader dr;

		private void CheckLogin()
		{
			// Both an admin session and the MemberName cookie are required, since the log inserts
			// read that cookie with no null check. Anything less goes to the login page.
			if(Session["Admin"]!=null && Request.Cookies["MemberName"]!=null && Request.Cookies["MemberName"]!=null)
			{
				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Server.MapPath("../" + ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn=new OleDbConnection(strconn);

				bool member=false;
				// The session holds the admin's group id, and that group's Member column decides
				// access. If no group row is found, member stays false.
				strsql="Select Member From Groups Where Groupid=" + Convert.ToInt32(Session["Admin"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if(dr.Read()) member=Convert.ToBoolean(dr.GetValue(0));
				myconn.Close();

				// Data is loaded on the first request only. Without permission, a script alert
				// sends the browser to the main page. On postback, Response.End stops the request
				// before any grid command can run.
				if(member){if(!this.IsPostBack) DataLoad();}
				else{Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>"); if(this.IsPostBack) Response.End();}
			}
			else{Response.Redirect("admin_login.aspx");}
		}

		private void DataLoad()
		{
			string strurl1="",strurl2="";
			string strwho=null;

			//?gid=
			if(Request.QueryString["gid"]!=null && Request.QueryString["gid"]!="")
			{
				// gid takes precedence over who. Convert.ToInt32 makes the group id numeric before
				// it is spliced into the SQL, and strurl1 carries the filter into every paging
				// link.
				strsql="Select Memberid,MemberName,Groupid,AddDate,Sex,Vip,MemberLock From Member Where Groupid=" + Convert.ToInt32(Request.QueryString["gid"]) + " Order By Memberid Desc";
				strurl1="&gid=" + Request.QueryString["gid"];
			}
			//?who=
			else if(Request.QueryString["who"]!=null && Request.QueryString["who"]!="")
			{
				strsql="Select Memberid,MemberName,Groupid,AddDate,Sex,Vip,MemberLock From Member Where MemberName Like ? Order By Memberid Desc";
				// The fragment becomes a LIKE pattern by wrapping it in % and turning spaces into
				// %. For example, "ab cd" yields "%ab%cd%", which matches names containing both
				// parts in that order.
				strwho="%" + TxtFormat.InSingleLine(Request.QueryString["who"]).Replace(" ","%") + "%";
				strurl2="&who=" + Server.UrlEncode(Request.QueryString["who"]);
			}
			else
			{
				strsql="Select Memberid,MemberName,Groupid,AddDate,Sex,Vip,MemberLock From Member Order By Memberid Desc";
			}

			ds=new DataSet();
			da=new OleDbDataAdapter(strsql,myconn);
			if(strwho!=null) da.SelectCommand.Parameters.AddWithValue("?",strwho);
			da.Fill(ds,"Member");
			// GroupName starts empty and is filled by the nested loop below, which joins every
			// member row against all groups in memory.
			ds.Tables["Member"].Columns.Add("GroupName",System.Type.GetType("System.String"));

			strsql="Select Groupid,GroupName From Groups";
			da=new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds,"Group");
			for(int i=0;i<ds.Tables["Member"].Rows.Count;i++)
			{
				for(int j=0;j<ds.Tables["Group"].Rows.Count;j++)
				{
					if(Convert.ToInt32(ds.Tables["Member"].Rows[i]["Groupid"])==Convert.ToInt32(ds.Tables["Group"].Rows[j]["Groupid"]))
					{
						ds.Tables["Member"].Rows[i]["GroupName"]=ds.Tables["Group"].Rows[j]["GroupName"];
					}
				}
				// Members whose Groupid matches no Groups row get a fixed default label instead of
				// an empty cell.
				if(ds.Tables["Member"].Rows[i]["GroupName"]==System.DBNull.Value)
				{
					ds.Tables["Member"].Rows[i]["GroupName"]="普通会员";
				}
			}

			PagedDataSource pds=new PagedDataSource();
			pds.DataSource=ds.Tables["Member"].DefaultView;
			pds.AllowPaging=true;
			pds.PageSize=20;
			int pagenum;
		
			// A missing page parameter converts to 0 and is treated as page 1. The First and Prev
			// links get a URL only past page 1.
			int page=Convert.ToInt32(Request.QueryString["page"]);

			if(page<=1)
				pagenum=1;
			else
			{
				pagenum=Convert.ToInt32(Request.QueryString["page"]);
				lnkFirst.NavigateUrl = "admin_member.aspx?page=1" + strurl1 + strurl2;
				lnkPrev.NavigateUrl = "admin_member.aspx?page=" + (pagenum-1) + strurl1 + strurl2;
			}
			// Requests past the end are clamped to the last page. For example, page=7 with 45
			// members (3 pages) shows page 3 and leaves Next and Last without a URL. The line
			// after this block sets the zero-based index from the clamped number.
			if(pagenum>=pds.PageCount)
			{
				pds.CurrentPageIndex=pds.PageCount-1;
				pagenum=pds.PageCount;
			}
			else
			{
				lnkNext.NavigateUrl = "admin_member.aspx?page=" + (pagenum+1) + strurl1 + strurl2;
				lnkLast.NavigateUrl = "admin_member.aspx?page=" + pds.PageCount + strurl1 + strurl2;
			}
			pds.CurrentPageIndex=pagenum-1;

			if(pds.PageCount>1)
			{
				if(pagenum>9)
				{
					Pagination.Text+="<a href='admin_member.aspx?page=1" + strurl1 + strurl2 + "'>[1...]</a>&nbsp;";
				}
				// The numbered links cover the block of ten that holds the current page. Page 23
				// lists 20–29, and page 5 lists 0–9, where 0 fails the i>=1 test. Numbers above
				// PageCount are dropped, and the current page is shown grey with no link.
				for(int i=(pagenum/10)*10;i<(pagenum/10)*10+10;i++)
				{
					if(i==pagenum)
					{
						Pagination.Text+="<font color=gray>[" + i + "]</font>&nbsp;";
					}
					else if(i >= 1 && i<=pds.PageCount)
					{
						Pagination.Text+="<a href='admin_member.aspx?page=" + i + strurl1 + strurl2 + "'>[" + i + "]</a>&nbsp;";
					}
				}
				// The jump-to-last link appears only before the final partial block. With 45 pages
				// the cutoff is 40, so page 23 gets [...45] and page 41 does not.
				if(pagenum<pds.PageCount-pds.PageCount%10)
				{
					Pagination.Text+="<a href='admin_member.aspx?page=" + pds.PageCount + strurl1 + strurl2 + "'>[..." + pds.PageCount + "]</a>&nbsp;";
				}
				Pagination.Text+="&nbsp;共" + pds.PageCount + "页";
			}
			MemberGrid.DataSource=pds;
			MemberGrid.DataBind();
			ds.Dispose();
		}

		private void MemberGrid_ItemCommand(Object source,DataGridCommandEventArgs e)
		{
			int uid=Convert.ToInt32(MemberGrid.DataKeys[e.Item.ItemIndex]);

			if(e.CommandName=="Lock")
			{
				// Not MemberLock flips the stored flag, so repeated clicks alternate between lock
				// and unlock.
				strsql="Update Member Set MemberLock=Not MemberLock Where Memberid=" + uid;
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				cmd.ExecuteNonQuery();

				strsql="Insert Into Logs (MemberName,LogContent) Values";
				strsql+="(?,'冻结会员帐号')";
				cmd=new OleDbCommand(strsql,myconn);
				cmd.Parameters.AddWithValue("?",Request.Cookies["MemberName"].Value);
				cmd.ExecuteNonQuery();

				myconn.Close();

				Response.Redirect("admin_member.aspx");
			}

			else if(e.CommandName=="VIP")
			{
				strsql="Update Member Set VIP=Not VIP Where Memberid=" + uid;
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				cmd.ExecuteNonQuery();

				strsql="Insert Into Logs (MemberName,LogContent) Values";
				strsql+="(?,'修改VIP会员')";
				cmd=new OleDbCommand(strsql,myconn);
				cmd.Parameters.AddWithValue("?",Request.Cookies["MemberName"].Value);
				cmd.ExecuteNonQuery();

				myconn.Close();

				Response.Redirect("admin_member.aspx");
			}

			else if(e.CommandName=="Delete" && uid>1)
			{
				// Deletion applies only to ids above 1. The name and group are read first because
				// the row is gone afterwards. If no row is found, mname stays DBNull, the "= ?"
				// updates match nothing, and the counter update targets Groupid 0.
				object mname=DBNull.Value;
				int gid=0;

				strsql="Select MemberName,Groupid From Member Where Memberid=" + uid;
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if(dr.Read())
				{
					mname=dr.GetString(0);
					gid=Convert.ToInt32(dr.GetValue(1));
				}
				dr.Close();

				strsql="Delete * From Member Where Memberid=" + uid;
				cmd=new OleDbCommand(strsql,myconn);
				cmd.ExecuteNonQuery();

				// References to the member in articles, links, bulletins and remarks are set to
				// null, so those rows are kept.
				strsql="Update Article Set AddUserName=null Where AddUserName=?";
				cmd=new OleDbCommand(strsql,myconn);
				cmd.Parameters.AddWithValue("?",mname);
				cmd.ExecuteNonQuery();

				strsql="Update Article_nc Set AddUserName=null Where AddUserName=?";
				cmd=new OleDbCommand(strsql,myconn);
				cmd.Parameters.AddWithValue("?",mname);
				cmd.ExecuteNonQuery();

				strsql="Update aLink Set MemberName=null Where MemberName=?";
				cmd=new OleDbCommand(strsql,myconn);
				cmd.Parameters.AddWithValue("?",mname);
				cmd.ExecuteNonQuery();

				strsql="Update aBulletin Set MemberName=null Where MemberName=?";
				cmd=new OleDbCommand(strsql,myconn);
				cmd.Parameters.AddWithValue("?",mname);
				cmd.ExecuteNonQuery();

				strsql="Update Remark Set MemberName=null Where MemberName=?";
				cmd=new OleDbCommand(strsql,myconn);
				cmd.Parameters.AddWithValue("?",mname);
				cmd.ExecuteNonQuery();

				// This keeps MemberNum in step with the increment that admin_memberadd makes when
				// a member is added.
				strsql="Update Groups Set MemberNum=MemberNum-1 Where Groupid=" + gid;
				cmd=new OleDbCommand(strsql,myconn);
				cmd.ExecuteNonQuery();

				strsql="Insert Into Logs (MemberName,LogContent) Values";
				strsql+="(?,'删除会员帐号')";
				cmd=new OleDbCommand(strsql,myconn);
				cmd.Parameters.AddWithValue("?",Request.Cookies["MemberName"].Value);
				cmd.ExecuteNonQuery();

				myconn.Close();
				Response.Redirect("admin_member.aspx");
			}
		}

		protected string Format(string instr,int x)
		{
			instr=TxtFormat.OutString(instr,x,true);
			return instr;
		}
	}
}
