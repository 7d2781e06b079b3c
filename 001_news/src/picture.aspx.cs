/*
 * Lists image news grouped by class. Every class with ImgClass=1 is loaded, then one combined
 * query fetches up to four of the newest image articles for each. A relation ties the articles to
 * their class so ClassList can show them class by class. Page_Load loads only on the first
 * request, after BasicInfo and MenuLoad fill the shared header fields.
 */
namespace news {
	using System;
	using System.Configuration;
	using System.Data;
	using System.Data.OleDb;
	using System.Drawing;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using HtmlTextFormat;

	/// <summary>
	///		Summary description for picture.
	/// </summary>
	public class picture : System.Web.UI.Page {
		private string strsql,strconn;
		private OleDbConnection myconn;
		private OleDbDataAdapter da;
		private DataSet ds;
		private HtmlTextFormat.TextFormat TxtFormat = new HtmlTextFormat.TextFormat();
		
		protected string htmlTitle,Url,Email,Logo,Banner,Style,jsSortNav;
		protected DataList ClassList,NavMenuList;
		protected Literal CopyRight;

		private void Page_Load(object sender, System.EventArgs e) {
			// Put user code to initialize the page here
			if(!Page.IsPostBack){
				DataLoad();
			}
		}
		
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e) {
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		void DataLoad(){
			BasicInfo();
			MenuLoad();
			strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+Server.MapPath(ConfigurationSettings.AppSettings["ConnectionString"]);
			myconn=new OleDbConnection(strconn);
			ds=new DataSet();

			strsql="Select Classid,ClassName From aClass Where ImgClass=1 Order By Classid";
			da=new OleDbDataAdapter (strsql, myconn);
			da.Fill(ds,"Class");	
			// cid starts as row index 0 for the first class and is later reused to hold each
			// further Classid.
			int cid=0;
			if(ds.Tables["Class"].Rows.Count > 0){
				// One Top 4 query per class, joined by Union All, so each class gets its own
				// limit. For classes 3 and 7 the text is the class 3 query followed by Union All
				// (the class 7 query). With no image classes, nothing is queried or bound.
				strsql="Select Top 4 Articleid,Classid,Title,DateTime,HighLight,TitleImg From Article Where Classid="+Convert.ToInt32(ds.Tables["Class"].Rows[cid]["Classid"])+" And ImgNews=1 Order By Articleid Desc";
				if(ds.Tables["Class"].Rows.Count > 1){
					for(int i=1;i<ds.Tables["Class"].Rows.Count;i++){
						// The direct cast needs Classid to arrive as an Int32 column, or it throws
						// InvalidCastException.
						cid=(int)ds.Tables["Class"].Rows[i]["Classid"];
						strsql=strsql+" Union All (Select Top 4 Articleid,Classid,Title,DateTime,HighLight,TitleImg From Article Where Classid="+cid+" And ImgNews=1 Order By Articleid Desc)";
					}
				}
				da=new OleDbDataAdapter (strsql, myconn);
				da.Fill(ds,"Article");	
				DataColumn parent = ds.Tables["Class"].Columns["Classid"];
				DataColumn child = ds.Tables["Article"].Columns["Classid"];
				// Every fetched article carries one of the loaded Classid values, so the
				// foreign-key constraint that Add creates holds. ClassList items reach their
				// articles through this relation name.
				ds.Relations.Add("Relation_Article", parent, child);
				ClassList.DataSource=ds.Tables["Class"].DefaultView;
				ClassList.DataBind();
			}
			ds.Dispose();
			Dispose();
		}

		void BasicInfo(){
			htmlTitle = ConfigurationSettings.AppSettings["NewsName"] + " - 图片新闻";
			ConfInfo ci = new ConfInfo();
			ci.Info();
			if(ci.SysState == "close"){
				ci.Dispose();
				// The redirect ends the request, so ci is disposed before it.
				Response.Redirect("error.aspx?error=close");
			}
			Url = ci.Url;
			Email = ci.Email;
			Logo = ci.Logo;
			Banner = ci.Banner;
			Style = ci.StyleFilePath;
			ci.Dispose();
			CopyRight.Visible = true;
			CopyRightInfo cr=new CopyRightInfo();
			CopyRight.Text=cr.CopyRight();
		}

		void MenuLoad(){		
			// Uses the same MainMenu and PopMenu cache entries as the article list, and rebuilds
			// both when either is missing.
			if(Cache["MainMenu"]==null||Cache["PopMenu"]==null){
				NavMenu nm=new NavMenu();
				nm.PopMenu();
				Cache["MainMenu"]=nm.ds.Tables["MainMenu"];
				Cache["PopMenu"]=nm.ChildMenu;
				nm.ds.Dispose();
			}
			DataTable dt=(DataTable)Cache["MainMenu"];	
			jsSortNav=Cache["PopMenu"].ToString();	
			NavMenuList.DataSource=dt.DefaultView;
			NavMenuList.DataBind();
			dt.Dispose();			
		}

		protected string Format(string instr,int x,bool hl){
			instr = TxtFormat.OutString(instr,x,true);
			if(hl == true){
				instr = "<FONT Color=red>" + instr + "</FONT>";
			}
			return (instr);
		}
	}
}
