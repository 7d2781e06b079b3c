/*
 * Lists bulletins for an admin whose group has the Bulletin flag in Groups, after the same session
 * and cookie check used by the other admin pages. The first load reads all aBulletin rows and
 * shows one 20-row page in BulletinGrid. The page query value drives the first, previous, next and
 * last links and a list of page numbers. GetEnd marks whether a bulletin's end date has passed.
 * DeleteBtn_Click deletes the checked rows by their grid keys, logs the action and reloads the
 * list.
 */
namespace news.admin {
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;

	public class admin_bulletin : System.Web.UI.Page {
		string strconn,strsql;
		OleDbConnection myconn;
		DataSet ds;
		OleDbDataAdapter da;
		OleDbCommand cmd;
		OleDbDataReader dr;

		protected System.Web.UI.WebControls.DataGrid BulletinGrid;
		protected System.Web.UI.WebControls.HyperLink lnkFirst;
		protected System.Web.UI.WebControls.HyperLink lnkPrev;
		protected System.Web.UI.WebControls.HyperLink lnkNext;
		protected System.Web.UI.WebControls.HyperLink lnkLast;
		protected System.Web.UI.WebControls.Literal Pagination;
		protected System.Web.UI.WebControls.Button DeleteBtn;
		protected System.Web.UI.HtmlControls.HtmlForm TableForm;

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e) {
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
		private void InitializeComponent() {    
			this.DeleteBtn.Click += new System.EventHandler(this.DeleteBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void Page_Load(object sender, System.EventArgs e) {
			CheckLogin();
		}

		private void CheckLogin() {
			if (Session["Admin"] != null && Request.Cookies["MemberName"] != null && Request.Cookies["MemberName"] != null){
				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+Server.MapPath("../"+System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn=new OleDbConnection(strconn);
				#region 加载
				bool Grade=false;
				strsql="Select Bulletin From Groups Where Groupid="+Convert.ToInt32(Session["Admin"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if (dr.Read()){
					Grade=Convert.ToBoolean(dr.GetValue(0));
				}
				myconn.Close();
				if (Grade){
					if (!Page.IsPostBack){
						DataLoad();
					}
				}
				else{
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
					if (Page.IsPostBack){
						Response.End();
					}
				}
				#endregion
			}
			else{
				Response.Redirect("admin_login.aspx");
			}
		}

		private void DataLoad() {
			ds=new DataSet();
			strsql="Select * From aBulletin Order By Bulletinid";
			da=new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds,"Bulletin");
			PagedDataSource pds=new PagedDataSource();
			pds.DataSource=ds.Tables["Bulletin"].DefaultView;
			pds.AllowPaging=true;
			pds.PageSize=20; //每页显示条数
			int CurPage;
			// A missing, zero or negative page value means page 1, and then the first and previous
			// links get no URL.
			if (Convert.ToInt32(Request.QueryString["page"])<=1){
				CurPage=1;
			}
			else{
				CurPage=Convert.ToInt32(Request.QueryString["page"]);
				lnkFirst.NavigateUrl="admin_bulletin.aspx?page=1";
				lnkPrev.NavigateUrl="admin_bulletin.aspx?page="+(CurPage-1);
			}
			// A page past the end is clamped to the last page, and the next and last links get no
			// URL.
			if (CurPage>=pds.PageCount){
				pds.CurrentPageIndex=pds.PageCount-1;
				CurPage=pds.PageCount;
			}
			else{
				lnkNext.NavigateUrl="admin_bulletin.aspx?page="+(CurPage+1);
				lnkLast.NavigateUrl="admin_bulletin.aspx?page="+pds.PageCount;
			}
			// CurrentPageIndex counts from zero.
			pds.CurrentPageIndex=CurPage-1;
			#region 生成页数列表
			if (pds.PageCount>1){
				// From page 10 on, a jump link to page 1 comes first.
				if (CurPage>9){
					Pagination.Text+="<a href='admin_bulletin.aspx?page=1'>[1...]</a>&nbsp;";
				}
				// Shows the block of ten numbers from (CurPage/10)*10, skipping 0 and numbers past
				// PageCount, with the current page in gray. Example: page 23 of 41 lists 20 to 29;
				// page 3 lists 1 to 9.
				for(int i=(CurPage/10)*10;i<(CurPage/10)*10+10;i++){
					if (i==CurPage){
						Pagination.Text+="<font color=gray>["+i+"]</font>&nbsp;";
					}
					else if (i>=1 && i<=pds.PageCount){
						Pagination.Text+="<a href='admin_bulletin.aspx?page="+i+"'>["+i+"]</a>&nbsp;";
					}
				}
				// The jump to the last page appears only before the final block. Example: 41 pages
				// gives 41-1=40, so page 23 shows [...41] but page 40 does not.
				if (CurPage<pds.PageCount-pds.PageCount%10){
					Pagination.Text+="<a href='admin_bulletin.aspx?page="+pds.PageCount+"'>[..."+pds.PageCount+"]</a>&nbsp;";
				}
				Pagination.Text+="&nbsp;共"+pds.PageCount+"页";
			}
			#endregion
			BulletinGrid.DataSource=pds;
			BulletinGrid.DataBind();
			ds.Dispose();
		}

		/// <summary>
		/// Yes in red once the end date is before today, otherwise No in green. TimeSpan.Days
		/// truncates toward zero, so a time earlier today still counts as No.
		/// </summary>
		protected string GetEnd(object EndDate) {
			if ((Convert.ToDateTime(EndDate)-DateTime.Today).Days<0){
				return "<font color='red' face='Arial'>Yes</font>";
			}
			else{
				return "<font color='green' face='Arial'>No</font>";
			}
		}

		private void DeleteBtn_Click(object sender, System.EventArgs e) {
			// Starts the id list with 0 so the IN list is never empty. Example: checked rows keyed
			// 5 and 9 give 0,5,9. With nothing checked the list is just 0.
			string keyid="0";
			CheckBox cb;
			foreach (DataGridItem di in BulletinGrid.Items){
				// Each grid row must hold a checkbox with id BulletinChk.
				cb=(CheckBox)di.FindControl("BulletinChk");
				if (cb.Checked==true){
					keyid+=","+BulletinGrid.DataKeys[di.ItemIndex];
				}
			}
			strsql="Delete * From aBulletin Where Bulletinid in ("+keyid+")";
			cmd=new OleDbCommand(strsql,myconn);
			myconn.Open();
			cmd.ExecuteNonQuery();

			strsql="Insert Into Logs (MemberName,LogContent) Values";
			strsql+="(?,'删除公告')";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.Add(new OleDbParameter("@MemberName",Request.Cookies["MemberName"].Value));
			cmd.ExecuteNonQuery();

			myconn.Close();
			// The redirect has no page value, so the list reopens at page 1.
			Response.Redirect("admin_bulletin.aspx");
		}
	}
}
