/*
 * Adds a news class, either under a parent picked from a tree-indented drop-down or at top level.
 * CheckLogin repeats the session, cookie and group Class checks of the class list page, and on a
 * first request that passes them DataLoad and ShowList fill aClassddl with ShowTree's text
 * prefixes and the class names. ClassAddBtn_Click reads the chosen parent, inserts the new row
 * after its last child with inherited banner and header and footer code, and updates LastNode and
 * Child. It then logs the action, drops the cached Map and redirects to admin_class.aspx.
 */
namespace news.admin
{
	using System;
	using System.Data;
	using System.Data.OleDb;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using FreeTextBoxControls;
	using HtmlTextFormat;

	public class admin_classadd : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm classaddform;
		protected System.Web.UI.WebControls.DropDownList aClassddl;
		protected System.Web.UI.WebControls.TextBox ClassNameTxt;
		protected System.Web.UI.WebControls.RequiredFieldValidator ClassNameValidator;
		protected System.Web.UI.WebControls.TextBox BannerTxt;
		protected System.Web.UI.WebControls.CheckBox AddNews;
		protected System.Web.UI.WebControls.CheckBox PicClass;
		protected FreeTextBoxControls.FreeTextBox FootCodeTxt;
		protected FreeTextBoxControls.FreeTextBox HeadCodeTxt;
		protected System.Web.UI.WebControls.Button ClassAddBtn;
		string strconn,strsql;
		OleDbConnection myconn;
		DataSet ds;
		OleDbCommand cmd;
		OleDbDataReader dr;
		int depth=0;
		string Tree;
		string strtree;
		/// <summary>
		/// Scratch item that ShowList reuses for each drop-down entry.
		/// </summary>
		ListItem Class;

		private void Page_Load(object sender, System.EventArgs e)
		{
			CheckLogin();	
		}

		#region Web Form 设计器生成的代码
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
			this.ClassAddBtn.Click+=new EventHandler(ClassAddBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void CheckLogin()
		{
			if(Session["Admin"]==null || Request.Cookies["MemberName"]==null || Request.Cookies["MemberName"]==null)
				Response.Redirect("admin_login.aspx");
			else
			{
				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+
					Server.MapPath("../"+System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
				// ClassAddBtn_Click reuses the myconn built here, since it runs after Page_Load.
				myconn=new OleDbConnection(strconn);

				bool Modify=false;
				strsql="Select Class From Groups Where Groupid="+Convert.ToInt32(Session["Admin"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if(dr.Read())
				{
					Modify=Convert.ToBoolean(dr.GetValue(0));
				}
				myconn.Close();
				if(!Modify)
				{
					// Without permission a script alerts and moves the browser away; on a postback
					// Response.End stops the click handler from running.
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
					if(this.Page.IsPostBack)
						Response.End();
				}
				else if(!this.Page.IsPostBack)
					DataLoad();
			}
		}

		private void DataLoad()
		{
			ds=new DataSet();
			strsql="Select Classid,ClassName,Parentid,LastNode From aClass Order By Orderid";
			OleDbDataAdapter da=new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds,"aClass");

			ShowList(0);

			ds.Dispose();
		}

		/// <summary>
		/// Same depth-first walk as on the class list, but each entry becomes a drop-down item
		/// whose value is the Classid.
		/// </summary>
		private void ShowList(int pid)
		{
			depth++;
			for(int i=0;i<ds.Tables["aClass"].Rows.Count;i++)
			{
				if(Convert.ToInt32(ds.Tables["aClass"].Rows[i]["Parentid"])==pid)
				{
					strtree=ShowTree(depth,Convert.ToBoolean(ds.Tables["aClass"].Rows[i]["LastNode"]))+
						ds.Tables["aClass"].Rows[i]["ClassName"];

					Class=new ListItem(strtree,ds.Tables["aClass"].Rows[i]["Classid"].ToString());					
					aClassddl.Items.Add(Class);

					ShowList(Convert.ToInt32(ds.Tables["aClass"].Rows[i]["Classid"]));
				}
			}
			depth--;
		}

		/// <summary>
		/// Text-only ShowTree: Tree holds the previous entry's prefix and is overwritten with this
		/// one, so calls must follow the drop-down order. A column is blank below a full-width
		/// space or └, has a vertical line otherwise, and the last column is ├ or └ according to
		/// LastNode.
		/// </summary>
		private string ShowTree(int Treedepth,bool LastNode)
		{
			if(Treedepth==1)
			{
				if(LastNode==false)
					Tree="├";
				else
					Tree="└";		
			}
			else
			{
				char[] Tress=new char[Treedepth];
				if(Tree=="└")
				{
					Tress[0]='　';
				}
				else
				{
					for(int i=0;i<Tress.Length-1;i++)
					{
						if(Tree.Substring(i,1)=="　" || Tree.Substring(i,1)=="└")
							Tress[i]='　';			
					}
					if(Tress[0]!='　')
						Tress[0]='│';
				}

				Tree=Convert.ToString(Tress[0]);
				for(int i=1;i<Tress.Length-1;i++)
				{
					if(Tress[i]!='　')
						Tress[i]='│';
					Tree=Tree+Tress[i];
				}

				if(LastNode==false)
				{
					Tress[Tress.Length-1]='├';
					Tree=Tree+Tress[Tress.Length-1];					
				}
				else
				{
					Tress[Tress.Length-1]='└';
					Tree=Tree+Tress[Tress.Length-1];
				}
			}

			return Tree;
		}

		/// <summary>
		/// OleDb binds ? placeholders by position, so these must be added in the order ClassName,
		/// BannerUrl, HeadCode, FootCode to match the inserts; a null value is stored as DBNull.
		/// </summary>
		private void AddClassParams(string classname,string banner,string HeadCode,string FootCode)
		{
			cmd.Parameters.AddWithValue("@ClassName",(object)classname ?? DBNull.Value);
			cmd.Parameters.AddWithValue("@BannerUrl",(object)banner ?? DBNull.Value);
			cmd.Parameters.AddWithValue("@HeadCode",(object)HeadCode ?? DBNull.Value);
			cmd.Parameters.AddWithValue("@FootCode",(object)FootCode ?? DBNull.Value);
		}

		private void ClassAddBtn_Click(object sender, System.EventArgs e)
		{
			TextFormat tf=new TextFormat();

			string classname;
			string banner=null;
			string HeadCode=null;
			string FootCode=null;

			classname=tf.InSingleLine(ClassNameTxt.Text);

			// A selected value that matches no aClass row sends the new class to top level in the
			// else branch.
			strsql="Select * From aClass Where Classid="+Convert.ToInt32(aClassddl.SelectedValue);
			cmd=new OleDbCommand(strsql,myconn);
			myconn.Open();
			dr=cmd.ExecuteReader();

			if(dr.Read())
			{
				// Empty fields inherit the parent's BannerUrl, HeadCode and FootCode (reader
				// columns 7, 8, 9); header and footer code that is typed in has its single quotes
				// removed.
				if(BannerTxt.Text!="")
					banner=tf.InSingleLine(BannerTxt.Text);
				else if(dr.GetValue(7)!=System.DBNull.Value)
					banner=dr.GetString(7);
				if(HeadCodeTxt.Text!="")
					HeadCode=HeadCodeTxt.Text.Replace("'","");
				else if(dr.GetValue(8)!=System.DBNull.Value)
					HeadCode=dr.GetString(8);
				if(FootCodeTxt.Text!="")
					FootCode=FootCodeTxt.Text.Replace("'","");
				else if(dr.GetValue(9)!=System.DBNull.Value)
					FootCode=dr.GetString(9);

				// Under a parent, Parentid is the parent's Classid, Orderid is the parent's column
				// 5 (the count that Child is set from below) plus 1, and Depth is the parent's
				// column 4 plus 1. CanAdd is the inverse of AddNews and ImgClass follows PicClass;
				// both are written as bool text.
				strsql="Insert Into aClass (ClassName,Parentid,Orderid,Depth,BannerUrl,HeadCode,FootCode,CanAdd,ImgClass) Values";
				strsql=strsql+"(?,"+dr.GetValue(0)+","+(Convert.ToInt32(dr.GetValue(5))+1)+","+
					(Convert.ToInt32(dr.GetValue(4))+1);
				strsql=strsql+",?,?,?,"+(!AddNews.Checked)+","+PicClass.Checked+")";
				// The parent's id and column 5 are copied out because the reader closes before the
				// updates.
				int tmpid=Convert.ToInt32(dr.GetValue(0));
				int orderid=Convert.ToInt32(dr.GetValue(5));
				dr.Close();

				cmd=new OleDbCommand(strsql,myconn);
				AddClassParams(classname,banner,HeadCode,FootCode);
				cmd.ExecuteNonQuery();
				// The previous last child, whose Orderid equals the old count, loses LastNode, and
				// the parent's Child becomes count+1. Example: a parent with 2 children: the new
				// row gets Orderid 3, the child at 2 loses LastNode, and Child becomes 3.
				strsql="Update aClass Set LastNode=0 Where Parentid="+tmpid+" And Orderid="+orderid;
				cmd=new OleDbCommand(strsql,myconn);
				cmd.ExecuteNonQuery();

				strsql="Update aClass Set Child="+(orderid+1)+" Where Classid="+tmpid;
				cmd=new OleDbCommand(strsql,myconn);
				cmd.ExecuteNonQuery();
			}
			else
			{
				dr.Close();
				
				if(BannerTxt.Text!="")
					banner=tf.InSingleLine(BannerTxt.Text);
				if(HeadCodeTxt.Text!="")
					HeadCode=HeadCodeTxt.Text.Replace("'","");
				if(FootCodeTxt.Text!="")
					FootCode=FootCodeTxt.Text.Replace("'","");
				
				// At top level the new row goes after the highest top-level Orderid, with Parentid
				// 0 and Depth 0.
				strsql="Select Top 1 Classid,Orderid From aClass Where Parentid=0 Order By Orderid Desc";
				cmd=new OleDbCommand(strsql,myconn);
				dr=cmd.ExecuteReader();

				if(dr.Read())
				{
					int tmpid=Convert.ToInt32(dr.GetValue(0));
					
					strsql="Insert Into aClass (ClassName,Parentid,Orderid,Depth,BannerUrl,HeadCode,FootCode,CanAdd,ImgClass) Values";
					strsql=strsql+"(?,0,"+(Convert.ToInt32(dr.GetValue(1))+1)+",0";
					strsql=strsql+",?,?,?,"+(!AddNews.Checked)+","+PicClass.Checked+")";
					dr.Close();
					cmd=new OleDbCommand(strsql,myconn);
					AddClassParams(classname,banner,HeadCode,FootCode);
					cmd.ExecuteNonQuery();
					// That previous top-level row is no longer last.
					strsql="Update aClass Set LastNode=0 Where Classid="+tmpid;
					cmd=new OleDbCommand(strsql,myconn);
					cmd.ExecuteNonQuery();
				}
				else
				{
					// With no top-level rows yet, the new one gets Orderid 1.
					dr.Close();
					
					strsql="Insert Into aClass (ClassName,Parentid,Orderid,Depth,BannerUrl,HeadCode,FootCode,CanAdd,ImgClass) Values";
					strsql=strsql+"(?,0,1,0,?,?,?,"+(!AddNews.Checked)+","+PicClass.Checked+")";
					cmd=new OleDbCommand(strsql,myconn);
					AddClassParams(classname,banner,HeadCode,FootCode);
					cmd.ExecuteNonQuery();
				}
			}

			// Both branches log the action with the MemberName cookie value.
			strsql="Insert Into Logs (MemberName,LogContent) Values";
			strsql=strsql+"(?,'添加新闻分类')";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.AddWithValue("@MemberName",(object)Request.Cookies["MemberName"].Value ?? DBNull.Value);
			cmd.ExecuteNonQuery();

			myconn.Close();

			// The cached Map is dropped so it reflects the new class.
			if(Cache["Map"]!=null)
				Cache.Remove("Map");
			
			Response.Redirect("admin_class.aspx");		
		}
	}
}
