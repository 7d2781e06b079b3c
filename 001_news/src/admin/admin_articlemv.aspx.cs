/*
 * Lets an admin move every article from one category to another. Each request checks the admin
 * session, the MemberName cookie and the Article flag of the session's group in Groups. Only when
 * that flag is true does the first load fill both drop-down lists with the aClass category tree.
 * ShowList walks the tree from parent id 0, and ShowTree puts line-drawing characters before each
 * name to show its depth. On submit, ArticleMvOk_Click gives every article of the old category the
 * new Classid, writes a Logs entry and reloads the page.
 */
namespace news.admin {
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;
	
	public class admin_articlemv : System.Web.UI.Page {
		string strconn,strsql;
		OleDbConnection myconn;
		DataSet ds;
		OleDbDataAdapter da;
		OleDbCommand cmd;
		OleDbDataReader dr;
		ListItem Class;
		/// <summary>
		/// Tree keeps the prefix that ShowTree built last, and the next call reads it, so rows must
		/// be handled in display order.
		/// </summary>
		string Tree,strtree;
		/// <summary>
		/// Nesting level of the rows ShowList is adding; it is 1 for root categories.
		/// </summary>
		int depth=0;
	
		protected System.Web.UI.HtmlControls.HtmlForm ArticleMove;
		protected System.Web.UI.WebControls.DropDownList oClassddl;
		protected System.Web.UI.WebControls.DropDownList nClassddl;
		protected System.Web.UI.WebControls.Button ArticleMvOk;
		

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
			this.ArticleMvOk.Click += new System.EventHandler(this.ArticleMvOk_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void Page_Load(object sender, System.EventArgs e) {
			CheckLogin();
		}

		private void CheckLogin() {
			// Needs both an admin group id in the session and a MemberName cookie; otherwise the
			// user is sent to the login page.
			if (Session["Admin"] != null && Request.Cookies["MemberName"] != null && Request.Cookies["MemberName"] != null){
				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+Server.MapPath("../"+System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn=new OleDbConnection(strconn);
				#region 加载
				bool Grade=false;
				// If no Groups row matches, Grade stays false and access is refused.
				strsql="Select Article From Groups Where Groupid="+Convert.ToInt32(Session["Admin"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if (dr.Read()){
					Grade=Convert.ToBoolean(dr.GetValue(0));
				}
				myconn.Close();
				if (Grade){
					// The lists are filled only on first load; on postback their items come back
					// from view state, so filling them again would add duplicates.
					if (!Page.IsPostBack){
						DataLoad();
					}
				}
				else{
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
					// On a refused postback the response ends, so the click handler never runs.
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

		/// <summary>
		/// Loads all categories once, ordered by Orderid, so siblings keep that order under their
		/// parent.
		/// </summary>
		private void DataLoad() {
			ds=new DataSet();
			strsql="Select * From aClass Order By Orderid";
			da=new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds,"aClass");
			ShowList(0);
			ds.Dispose();
		}

		/// <summary>
		/// Depth-first: each row whose Parentid equals pid is added, then its children, then the
		/// next sibling. Every call scans the whole table.
		/// </summary>
		private void ShowList(int pid) {
			depth++;
			for (int i=0;i<ds.Tables["aClass"].Rows.Count;i++){
				if (Convert.ToInt32(ds.Tables["aClass"].Rows[i]["Parentid"])==pid){
					strtree=ShowTree(depth,Convert.ToBoolean(ds.Tables["aClass"].Rows[i]["LastNode"]))+ds.Tables["aClass"].Rows[i]["ClassName"].ToString();
					// The same ListItem goes into both lists; its value is the Classid the update
					// uses.
					Class=new ListItem(strtree,ds.Tables["aClass"].Rows[i]["Classid"].ToString());
					oClassddl.Items.Add(Class);
					nClassddl.Items.Add(Class);
					ShowList(Convert.ToInt32(ds.Tables["aClass"].Rows[i]["Classid"]));
				}
			}
			depth--;
		}

		/// <summary>
		/// Columns before the last are blank where the previous prefix had a blank or └, and │
		/// otherwise. The last column is ├, or └ when LastNode is true. Example: after a root
		/// prefix ├, a child that is the last node gets │└.
		/// </summary>
		private string ShowTree(int Treedepth,bool LastNode) {
			#region 生成树型图
			if (Treedepth==1){
				if(LastNode==false){
					Tree="├";
				}
				else{
					Tree="└";
				}
			}
			else{
				char[] chartree=new char[Treedepth];
				// Under a root marked └ the first column is blank, so its child gets a blank
				// followed by ├ or └.
				if (Tree=="└"){
					chartree[0]='　';
				}
				else{
					for (int k=0;k<chartree.Length-1;k++){
						if (Tree.Substring(k,1)=="　" || Tree.Substring(k,1)=="└"){
							chartree[k]='　';
						}
					}
					if (chartree[0]!='　'){
						chartree[0]='│';
					}
				}
				Tree=Convert.ToString(chartree[0]);
				for (int j=1;j<chartree.Length-1;j++){
					if (chartree[j]!='　'){
						chartree[j]='│';
					}
					Tree+=chartree[j];
				}
				if (LastNode==false){
					chartree[chartree.Length-1]='├';
					Tree+=chartree[chartree.Length-1];
				}
				else{
					chartree[chartree.Length-1]='└';
					Tree+=chartree[chartree.Length-1];
				}
			}
			#endregion
			return Tree;
		}

		/// <summary>
		/// myconn was created by CheckLogin during Load, which runs before this click event.
		/// </summary>
		private void ArticleMvOk_Click(object sender, System.EventArgs e) {
			if (nClassddl.SelectedIndex!=0 && oClassddl.SelectedIndex!=0){
				// Every article in the old category moves to the new one. The same category in
				// both lists changes nothing.
				strsql="Update Article Set Classid="+Convert.ToInt32(nClassddl.SelectedValue)+" Where Classid="+Convert.ToInt32(oClassddl.SelectedValue);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				cmd.ExecuteNonQuery();

				strsql="Insert Into Logs (MemberName,LogContent) Values";
				strsql+="(?,'转移新闻')";
				cmd=new OleDbCommand(strsql,myconn);
				cmd.Parameters.Add(new OleDbParameter("@MemberName",Request.Cookies["MemberName"].Value));
				cmd.ExecuteNonQuery();

				myconn.Close();
			}
			// The redirect makes a fresh request, so the lists are built again.
			Response.Redirect("admin_articlemv.aspx");
		}
	}
}
