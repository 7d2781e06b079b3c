/*
 * Lists news remarks twenty per page and deletes the ones the admin ticks. CheckLogin redirects
 * visitors without an Admin session or MemberName cookie, builds the connection and reads the
 * group's Article flag. With that right, a first request runs DataLoad, which fills a DataSet,
 * pages it with PagedDataSource, sets the first/previous/next/last links and writes a page-number
 * strip into Pagination. DeleteBtn_Click collects the ticked rows' keys, deletes them in one
 * statement, logs the action and reloads the page.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using HtmlTextFormat;

namespace news.admin
{
	/// <summary>
	/// 针对 web 应用程序的综合类信息
	/// </summary>
	public class admin_remark : System.Web.UI.Page
	{
		//私有变量
		/// <summary>
		/// 数据连接
		/// </summary>
		private string strconn;
		/// <summary>
		/// SQL语句
		/// </summary>
		private string strsql;
		/// <summary>
		/// 数据连接
		/// </summary>
		private OleDbConnection myconn;
		/// <summary>
		/// OleDbDataAdapter
		/// </summary>
		private OleDbDataAdapter da;
		/// <summary>
		/// DataSet
		/// </summary>
		private DataSet ds;
		/// <summary>
		/// OleDbCommand
		/// </summary>
		private OleDbCommand cmd;
		/// <summary>
		/// OleDbDataReader
		/// </summary>
		private OleDbDataReader dr;

		//控件
		protected System.Web.UI.WebControls.DataGrid RemarkGrid;
		protected System.Web.UI.WebControls.HyperLink lnkFirst;
		protected System.Web.UI.WebControls.HyperLink lnkPrev;
		protected System.Web.UI.WebControls.HyperLink lnkNext;
		protected System.Web.UI.WebControls.HyperLink lnkLast;
		protected System.Web.UI.WebControls.Literal Pagination;
		protected System.Web.UI.WebControls.Button DeleteBtn;
		protected System.Web.UI.HtmlControls.HtmlForm TableForm;
	
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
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
		/// Page_Load 事件,代码执行结构
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			CheckLogin();
		}

		private void CheckLogin()
		{
			if (Session["Admin"] == null || Request.Cookies["MemberName"]==null || Request.Cookies["MemberName"]==null)
			{
				//没有登陆的用户，跳转到登陆页面
				Response.Redirect("admin_login.aspx");
			}
			else
			{
				//建立数据连接
				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + 
					Server.MapPath("../" + System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn=new OleDbConnection(strconn);
				//判断是否有管理此页面的权限
				bool rights=false;
				strsql="Select Article From Groups Where Groupid=" + Convert.ToInt32(Session["Admin"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if (dr.Read()) {rights=Convert.ToBoolean(dr.GetValue(0));}
				myconn.Close();
				if (rights==true)
				{
					if (Page.IsPostBack==false)
						DataLoad();
				}
				else
				{
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
					if (Page.IsPostBack)
						Response.End();
				}
			}
		}

		/// <summary>
		/// 数据装载
		/// </summary>
		private void DataLoad()
		{
			ds=new DataSet();
			//加载数据集
			strsql="Select * From Remark Order By Remarkid Desc";
			da=new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds,"Remark");
			//分页条件
			PagedDataSource pds=new PagedDataSource();
			pds.DataSource=ds.Tables["Remark"].DefaultView;
			pds.AllowPaging=true;
			// PageCount below is derived from this size, so 45 remarks make 3 pages.
			pds.PageSize=20;
			int CurPage;
			// A missing page value converts to 0, so anything up to 1 means page 1, and in that
			// case the First and Previous links get no target.
			if (Convert.ToInt32(Request.QueryString["page"])<=1)
			{
				CurPage=1;
			}
			else
			{
				CurPage=Convert.ToInt32(Request.QueryString["page"]);
				lnkFirst.NavigateUrl="admin_remark.aspx?page=1";
				lnkPrev.NavigateUrl="admin_remark.aspx?page=" + (CurPage-1);
			}
			// Requests past the end are clamped to the last page, and Next and Last then get no
			// target; for example, with 25 pages, page=30 becomes 25.
			if (CurPage>=pds.PageCount)
			{
				pds.CurrentPageIndex=pds.PageCount-1;
				CurPage=pds.PageCount;
			}
			else
			{
				lnkNext.NavigateUrl="admin_remark.aspx?page=" + (CurPage+1);
				lnkLast.NavigateUrl="admin_remark.aspx?page=" + pds.PageCount;
			}
			pds.CurrentPageIndex=CurPage-1;
			if (pds.PageCount>1)
			{
				//页码超过10页时的跳转
				if (CurPage>9)
				{
					Pagination.Text += "<a href='admin_remark.aspx?page=1'>[1...]</a>&nbsp;";
				}
				//分页列表
				for (int i=CurPage/10*10;i<CurPage/10*10+10;i++)
				{
					if (i==CurPage)
					{
						Pagination.Text += "<font color=gray>[" + i + "]</font>&nbsp;"; //当前页
					}
					else if (i>=1 && i<=pds.PageCount)
					{
						Pagination.Text += "<a href='admin_remark.aspx?page=" + i + "'>[" + i + "]</a>&nbsp;"; //循环页
					}
				}
				//页码超过10页时的跳转
				if (CurPage<pds.PageCount-pds.PageCount%10) 
				{
					Pagination.Text += "<a href='admin_remark.aspx?page=" + pds.PageCount + "'>[..." + pds.PageCount + "]</a>&nbsp;";
				}
				//总页数
				Pagination.Text += "&nbsp;共" + pds.PageCount + "页";
			}
			//读取数据
			RemarkGrid.DataSource=pds;
			RemarkGrid.DataBind();
			ds.Dispose();
		}

		/// <summary>
		/// DeleteBtn 点击事件,删除评论
		/// </summary>
		private void DeleteBtn_Click(object sender, System.EventArgs e)
		{
			// Starting with "0" keeps the IN list valid when nothing is ticked; ticking rows with
			// keys 7 and 9 gives "0,7,9".
			string Remarks="0";
			CheckBox RemarkChk;
			// On a postback DataLoad does not run, so these rows and DataKeys are the ones the
			// grid restored from view state for the page being shown.
			foreach (DataGridItem item in RemarkGrid.Items)
			{
				RemarkChk = (CheckBox)item.FindControl("RemarkChk");
				if (RemarkChk.Checked==true)
				{
					Remarks=Remarks + "," + RemarkGrid.DataKeys[item.ItemIndex];
				}
			}
			//删除新闻评论
			strsql="Delete * From Remark Where Remarkid in (" + Remarks + ")";
			cmd=new OleDbCommand(strsql,myconn);
			myconn.Open();
			cmd.ExecuteNonQuery();
			//添加日志
			strsql="Insert Into Logs (MemberName,LogContent) Values";
			strsql = strsql + "(?,'删除新闻评论')";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.Add(new OleDbParameter("@MemberName",Request.Cookies["MemberName"].Value));
			cmd.ExecuteNonQuery();
			myconn.Close();
			Response.Redirect("admin_remark.aspx");
		}
	}
}
