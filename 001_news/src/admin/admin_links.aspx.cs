/*
 * Lists all links in name order, 20 per page, and lets an admin approve or delete the rows whose
 * checkboxes are ticked. After the permission check, DataLoad runs only on a first GET. It fills
 * aLink and Member into one DataSet, adds each link's Memberid by matching names, then binds one
 * page through a PagedDataSource and builds the numbered pager links. Both buttons read the
 * checked rows from the grid state kept across the postback, build an id list, run a single
 * statement, log it and redirect back to the list.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using HtmlTextFormat;

namespace news.admin
{
	public class admin_links : System.Web.UI.Page
	{
		private string strconn,strsql;

		private OleDbConnection myconn;
		/// <summary>
		/// The DataSet is used only inside DataLoad and is disposed once the grid is bound.
		/// </summary>
		private DataSet ds;
		private OleDbDataAdapter da;
		private OleDbCommand cmd;
		private OleDbDataReader dr;

		private HtmlTextFormat.TextFormat TxtFormat=new HtmlTextFormat.TextFormat();

		protected System.Web.UI.WebControls.HyperLink lnkFirst;
		protected System.Web.UI.WebControls.HyperLink lnkPrev;
		protected System.Web.UI.WebControls.HyperLink lnkNext;
		protected System.Web.UI.WebControls.HyperLink lnkLast;
		protected System.Web.UI.WebControls.Literal Pagination;
		protected System.Web.UI.WebControls.DataGrid LinkGrid;
		protected System.Web.UI.WebControls.Button LinkChkBtn;
		protected System.Web.UI.WebControls.Button DeleteBtn;
		protected System.Web.UI.HtmlControls.HtmlForm TableForm;
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置初始化页的用户代码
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
			this.LinkChkBtn.Click += new System.EventHandler(this.LinkChkBtn_Click);
			this.DeleteBtn.Click += new System.EventHandler(this.DeleteBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}

		//判断是否有权限查看此页面
		private void CheckLogin()
		{
			if(Session["Admin"]!=null && Request.Cookies["MemberName"]!=null && Request.Cookies["MemberName"]!=null)
			{
				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+Server.MapPath("../"+System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn=new OleDbConnection(strconn);
				bool passed=false;
				strsql ="Select Link From Groups Where Groupid="+Convert.ToInt32(Session["Admin"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if(dr.Read())
				{
					passed=Convert.ToBoolean(dr.GetValue(0));
				}
				myconn.Close();

				if(passed==true)
				{
					if(!this.Page.IsPostBack)
					{
						DataLoad();
					}
				}
				else
				{
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
					// Ending the response stops the page, so no data is loaded and no button
					// handler runs.
					Response.End();
				}
			}
			else
			{
				Response.Redirect("admin_login.aspx");
			}
		}

		//绑定内容
		private void DataLoad()
		{
			ds = new DataSet();
			strsql="Select Linkid,LinkName,LinkUrl,LinkRemark,LinkLogo,MemberName,LinkPassed From aLink Order By LinkName";
			da = new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds,"aLink");
			strsql="Select Memberid,MemberName,Groupid From Member";
			da=new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds,"Member");
			// Memberid is not stored in aLink, so it is added here and filled by name. Links whose
			// MemberName matches no member keep DBNull.
			ds.Tables["aLink"].Columns.Add("Memberid",typeof(System.Int32));
			for(int i=0;i<ds.Tables["aLink"].Rows.Count;i++)
			{
				// Every member is scanned for every link, so the cost is links times members.
				for(int n=0;n<ds.Tables["Member"].Rows.Count;n++)
				{
					if(ds.Tables["aLink"].Rows[i]["MemberName"].ToString()==ds.Tables["Member"].Rows[n]["MemberName"].ToString())
					{
						ds.Tables["aLink"].Rows[i]["Memberid"]=ds.Tables["Member"].Rows[n]["Memberid"];
					}
				}
			}

			PagedDataSource pagedDS=new PagedDataSource();
			pagedDS.DataSource=ds.Tables["aLink"].DefaultView;
			pagedDS.AllowPaging=true;
			pagedDS.PageSize=20;
			int ipage=0;
			// A missing page converts to 0, so page 1 is used and the first and previous links get
			// no URL.
			if(Convert.ToInt32(Request.QueryString["page"])<=1)
			{
				ipage=1;
			}
			else
			{
				ipage=Convert.ToInt32(Request.QueryString["page"]);
				lnkFirst.NavigateUrl="admin_links.aspx?page=1";
				lnkPrev.NavigateUrl="admin_links.aspx?page="+(ipage-1);
			}
			// Any page past the end is clamped to the last one; for example, with 45 rows there
			// are 3 pages, so page=5 shows page 3 and the next and last links stay empty.
			if(ipage>=pagedDS.PageCount)
			{
				pagedDS.CurrentPageIndex=pagedDS.PageCount-1;
				ipage=pagedDS.PageCount;
			}
			else
			{
				lnkNext.NavigateUrl="admin_links.aspx?page="+(ipage+1);
				lnkLast.NavigateUrl="admin_links.aspx?page="+pagedDS.PageCount;
			}
			pagedDS.CurrentPageIndex=ipage-1;
			if(pagedDS.PageCount>1)
			{
				if(ipage>9)
				{
					Pagination.Text+="<a href='admin_links.aspx?page=1'>[1...]</a>&nbsp;";
				}
				// The pager shows a block of ten numbers starting at ipage/10*10; for example,
				// ipage 13 lists pages 10 to 19 that exist, with 13 in gray, and ipage 5 lists 1
				// to 9, because 0 is skipped.
				for(int j=ipage/10*10;j<(ipage/10*10+10);j++)
				{
					if(j==ipage)
					{
						Pagination.Text=Pagination.Text+"<font color=gray>["+j+"]</font>&nbsp;";
					}
					else
						if(j>=1 && j<=pagedDS.PageCount)
					{
						Pagination.Text=Pagination.Text+"<a href='admin_links.aspx?page="+j+"'>["+j+"]</a>&nbsp;";
					}
				}
				// The jump to the last page appears before the final block of ten; for example,
				// with 23 pages it shows for ipage below 20.
				if(ipage<pagedDS.PageCount-pagedDS.PageCount%10)
				{
					Pagination.Text+="<a href='admin_links.aspx?page="+pagedDS.PageCount+"'>[..."+pagedDS.PageCount+"]</a>&nbsp;";
				}
				Pagination.Text=Pagination.Text+"&nbsp;共"+pagedDS.PageCount+"页";
			}
			LinkGrid.DataSource=pagedDS;
			LinkGrid.DataBind();

			ds.Dispose(); //清除DataSet的缓存对象
		}

		//取链接的LOGO
		protected object GetLogo(object Logo,object Url)
		{
			if(Logo!=System.DBNull.Value)
			{
				return "<a href='"+Url.ToString()+"' target='_blank'><img src='../"+Logo.ToString()+"' width='88' height='31' border='0'></a>";
			}
			else
			{
				return System.DBNull.Value;
			}
		}

		//审核链接
		private void LinkChkBtn_Click(object sender, System.EventArgs e)
		{
			// Starting the list with 0 keeps the IN clause valid when nothing is ticked; for
			// example, ticked keys 7 and 12 give "0,7,12".
			string LinkChk="0";

			CheckBox chkBox;
			foreach (DataGridItem dg in LinkGrid.Items)
			{
				chkBox=(CheckBox)dg.FindControl("LinkChk");
				if(chkBox.Checked)
				{
					// The grid's data keys are read back without rebinding, because DataLoad does
					// not run on postback.
					LinkChk+=","+LinkGrid.DataKeys[dg.ItemIndex];
				}
			}
			strsql="Update aLink Set LinkPassed=true Where Linkid in ("+LinkChk+")";
			cmd = new OleDbCommand(strsql,myconn);
			myconn.Open();
			// Only LinkPassed changes; rows that are already approved stay approved. The log is
			// written even if nothing was ticked.
			cmd.ExecuteNonQuery();

			strsql="Insert Into Logs (MemberName,LogContent) Values";
			strsql+="(?,\'审核友情链接\')";
			cmd = new OleDbCommand(strsql,myconn);
			cmd.Parameters.AddWithValue("@MemberName",Request.Cookies["MemberName"].Value);
			cmd.ExecuteNonQuery();

			myconn.Close();
			Response.Redirect("admin_links.aspx");
		}

		//删除链接
		private void DeleteBtn_Click(object sender, System.EventArgs e)
		{
			// Same id-list building as the approve button, seeded with 0 for the same reason.
			string LinkDelete="0";

			CheckBox chkBox;
			foreach (DataGridItem dg in LinkGrid.Items)
			{
				chkBox=(CheckBox)dg.FindControl("LinkChk");
				if(chkBox.Checked)
				{
					LinkDelete+=","+LinkGrid.DataKeys[dg.ItemIndex];
				}
			}
			// Delete * From is the Jet form of the delete statement; the ids come from the grid's
			// data keys.
			strsql="Delete * From aLink Where Linkid in ("+LinkDelete+")";
			cmd = new OleDbCommand(strsql,myconn);
			myconn.Open();
			cmd.ExecuteNonQuery();

			strsql="Insert Into Logs (MemberName,LogContent) Values";
			strsql+="(?,\'删除友情链接\')";
			cmd = new OleDbCommand(strsql,myconn);
			cmd.Parameters.AddWithValue("@MemberName",Request.Cookies["MemberName"].Value);
			cmd.ExecuteNonQuery();

			myconn.Close();
			Response.Redirect("admin_links.aspx");
		}
	}
}
