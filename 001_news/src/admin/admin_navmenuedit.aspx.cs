/*
 * Edits one navigation entry chosen by the id query value. The first request fills the parent
 * drop-down and the form, and saves the entry's original parent and position in view state. On
 * submit, an unchanged parent updates only the text fields. A changed parent moves the entry to
 * the end of the new parent's list and closes the gap among its old siblings. Then a log line is
 * written, the menu cache is cleared and the browser returns to the list.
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
	///		admin_navmenuedit 的摘要说明。
	/// </summary>
	public class admin_navmenuedit : System.Web.UI.Page
	{
		string strconn;
		string strsql;
		OleDbConnection myconn;
		DataSet ds;
		OleDbDataAdapter da;
		OleDbCommand cmd;
		OleDbDataReader dr;
		/// <summary>
		/// Shared by DataLoad, which uses OutString to fill the boxes, and the click handler, which
		/// uses InSingleLine on the submitted text.
		/// </summary>
		HtmlTextFormat.TextFormat TxtFormat=new HtmlTextFormat.TextFormat();

		protected System.Web.UI.WebControls.DropDownList MenuTypeDrop;
		protected System.Web.UI.WebControls.RequiredFieldValidator MenuNameValidator;
		protected System.Web.UI.WebControls.TextBox MenuNameTxt;
		protected System.Web.UI.WebControls.RequiredFieldValidator MenuUrlValidator;
		protected System.Web.UI.WebControls.TextBox MenuUrlTxt;
		protected System.Web.UI.WebControls.Button MenuEditBtn;
		protected System.Web.UI.WebControls.TextBox MenuAltTxt;
		protected System.Web.UI.HtmlControls.HtmlForm MenuEditForm;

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
			this.MenuEditBtn.Click += new System.EventHandler(this.MenuEditBtn_Click);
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
				// MenuEditBtn_Click uses this connection in the same postback.
				myconn=new OleDbConnection(strconn);
				bool rights=false;
				strsql="Select Class From Groups Where Groupid="+System.Convert.ToInt32(Session["Admin"]);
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
					// Loading only on the first request keeps the user's edits and the saved pid
					// and oid from being replaced on postback.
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
		/// 加载菜单类型
		/// </summary>
		private void DataLoad()
		{
			// A missing id converts to 0, so nothing is loaded and the form stays empty.
			if(System.Convert.ToInt32(Request.QueryString["id"])>0)
			{
				ds=new DataSet();
				// Only top-level entries are offered as parents, which keeps the menu to two
				// levels.
				strsql="Select Menuid,MenuName From PopMenu Where Parentid=0 Order By Orderid";
				da=new OleDbDataAdapter(strsql,myconn);
				da.Fill(ds,"MainMenu");
				for(int i=0;i<ds.Tables["MainMenu"].Rows.Count;i++)
				{
					ListItem item=new ListItem("→"+ds.Tables["MainMenu"].Rows[i]["MenuName"].ToString(),ds.Tables["MainMenu"].Rows[i]["Menuid"].ToString());
					MenuTypeDrop.Items.Add(item);
				}
				strsql="Select MenuName,Parentid,Orderid,MenuUrl,MenuAlt From PopMenu Where Menuid="+System.Convert.ToInt32(Request.QueryString["id"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if(dr.Read())
				{
					// Selects the drop-down item whose value equals the entry's Parentid; a
					// top-level entry, with Parentid 0, matches none of the items filled here.
					for(int i=0;i<MenuTypeDrop.Items.Count;i++)
					{
						if(System.Convert.ToInt32(MenuTypeDrop.Items[i].Value)==System.Convert.ToInt32(dr.GetValue(1)))
						{
							MenuTypeDrop.SelectedIndex=i;
						}
					}
					// Columns follow the select list: 0 MenuName, 1 Parentid, 2 Orderid, 3
					// MenuUrl, 4 MenuAlt.
					MenuNameTxt.Text=this.TxtFormat.OutString(dr.GetString(0));
					// The original parent and position are kept in view state so the postback can
					// tell whether the entry moved and which siblings to renumber.
					this.ViewState["pid"]=System.Convert.ToInt32(dr.GetValue(1));
					this.ViewState["oid"]=System.Convert.ToInt32(dr.GetValue(2));
					MenuUrlTxt.Text=this.TxtFormat.OutString(dr.GetString(3));
					// MenuAlt goes through GetValue and ToString, so a DBNull description shows as
					// an empty box.
					MenuAltTxt.Text=this.TxtFormat.OutString(dr.GetValue(4).ToString());
				}
				myconn.Close();
				ds.Dispose();
			}
		}

		private void MenuEditBtn_Click(object sender, System.EventArgs e)
		{
			//过滤页面不正常内容
			this.MenuNameTxt.Text=this.TxtFormat.InSingleLine(this.MenuNameTxt.Text);
			this.MenuUrlTxt.Text=this.TxtFormat.InSingleLine(this.MenuUrlTxt.Text);
			this.MenuAltTxt.Text=this.TxtFormat.InSingleLine(this.MenuAltTxt.Text);
			object VMenuAlt=this.MenuAltTxt.Text==""?(object)DBNull.Value:this.MenuAltTxt.Text;
			//所属菜单类型
			int VParentId=System.Convert.ToInt32(this.MenuTypeDrop.SelectedValue);
			//设置排序ID
			int VOrderId=1;
			// One open connection serves every statement below.
			myconn.Open();
			if(System.Convert.ToInt32(this.ViewState["pid"])!=VParentId)
			{
				strsql="Select Top 1 Orderid From PopMenu Where Parentid="+VParentId+" Order By Orderid Desc";
				cmd=new OleDbCommand(strsql,myconn);
				dr=cmd.ExecuteReader();
				if(dr.Read())
				{
					// Same placement rule as adding: the entry goes after the last child of the
					// new parent.
					VOrderId=VOrderId+System.Convert.ToInt32(dr.GetValue(0));
				}
				dr.Close();
				// The three ? placeholders are filled by position in the order MenuName, MenuUrl,
				// MenuAlt.
				strsql="Update PopMenu Set MenuName=?,Parentid="+VParentId+",Orderid="+VOrderId+",MenuUrl=?,MenuAlt=? Where Menuid="+System.Convert.ToInt32(Request.QueryString["id"]);
				cmd=new OleDbCommand(strsql,myconn);
				cmd.Parameters.AddWithValue("@MenuName",MenuNameTxt.Text);
				cmd.Parameters.AddWithValue("@MenuUrl",MenuUrlTxt.Text);
				cmd.Parameters.AddWithValue("@MenuAlt",VMenuAlt);
				cmd.ExecuteNonQuery();
				// This statement runs below and closes the gap under the old parent: leaving
				// Orderid 2 of 1 to 4 renumbers 3 and 4 to 2 and 3.
				strsql="Update PopMenu Set Orderid=Orderid-1 Where Parentid="+System.Convert.ToInt32(this.ViewState["pid"])+" And Orderid>"+System.Convert.ToInt32(this.ViewState["oid"]);
			}
			else
			{
				strsql="Update PopMenu Set MenuName=?,MenuUrl=?,MenuAlt=? Where Menuid="+System.Convert.ToInt32(Request.QueryString["id"]);
			}
			// The same command object runs either the renumbering statement or the text-only
			// update, depending on the branch taken above.
			cmd=new OleDbCommand(strsql,myconn);
			// Parameters are added only for the text-only update, because the renumbering
			// statement has no placeholders.
			if(System.Convert.ToInt32(this.ViewState["pid"])==VParentId)
			{
				cmd.Parameters.AddWithValue("@MenuName",MenuNameTxt.Text);
				cmd.Parameters.AddWithValue("@MenuUrl",MenuUrlTxt.Text);
				cmd.Parameters.AddWithValue("@MenuAlt",VMenuAlt);
			}
			cmd.ExecuteNonQuery();
			//系统日志
			strsql="Insert Into Logs (MemberName,LogContent) Values";
			strsql=strsql+"(?,'修改导航菜单')";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.AddWithValue("@MemberName",Request.Cookies["MemberName"].Value);
			// CheckLogin has already required the MemberName cookie.
			cmd.ExecuteNonQuery();
			myconn.Close();
			//清除缓存
			if(Cache["MainMenu"]!=null || Cache["PopMenu"]!=null)
			{
				Cache.Remove("MainMenu");
				Cache.Remove("PopMenu");
			}
			// Redirecting reloads the list with the changed menu.
			Response.Redirect("admin_navmenu.aspx");
		}
	}
}
