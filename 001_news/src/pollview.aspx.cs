/*
 * Runs a site poll. A visitor without the poll's cookie sees a radio or checkbox form built from
 * the poll row, a posted ballot increments the stored counts, and a visitor holding the cookie
 * sees a bar chart of the results. CheckLoad routes each request: a form post carrying id goes to
 * DataWrite or back to the results address, and a query string id goes to GoVote or DataLoad
 * depending on the cookie. GoVote, DataLoad and DataWrite share the aPoll row layout: column 1 is
 * the title, column 2 the newline-separated option texts, column 3 the newline-separated counts in
 * the same order, and column 4 the multi-select flag. The cookie "Vote" plus the poll id is set
 * for one day after voting and gates both repeat voting and the results view.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace news
{
	public class pollview : System.Web.UI.Page
	{
		string strconn;
		string strsql;
		System.Data.OleDb.OleDbConnection myconn;
		System.Data.OleDb.OleDbCommand cmd;
		System.Data.OleDb.OleDbDataReader dr;
		/// <summary>
		/// Poll id taken from the posted form; DataWrite uses it in its SQL and in the redirect
		/// back.
		/// </summary>
		int Voteid;

		protected string htmlTitle;
		protected string Url;
		protected string Email;
		protected string Logo;
		protected string Banner;
		protected string Style;
		protected string PollTitle;
		protected string VoteTitle;
		protected string VoteSum;
		protected string Thanks;
		protected string ShowVote;
		protected System.Web.UI.WebControls.Literal CopyRight;

		private void Page_Load(object sender, System.EventArgs e)
		{
			CheckLoad();
		}

		#region Web Form Designer generated code

		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion

		private void CheckLoad()
		{
			BasicInfo();
			
			strconn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Server.MapPath(ConfigurationSettings.AppSettings["ConnectionString"]);
			myconn = new System.Data.OleDb.OleDbConnection(strconn);
			
			// Every branch of a posted ballot ends in Response.Redirect, which by default ends the
			// response, so the query string block below does not run in the same request.
			if(!this.Page.IsPostBack && Request.Form["id"]!=null)
			{
				Voteid = Convert.ToInt32(Request.Form["id"]);

				// A visitor who already voted is sent to the results without the ballot being
				// counted again.
				if(Request.Cookies["Vote" + Request.Form["id"]]!=null)
				{
					Response.Redirect("pollview.aspx?id=" + Voteid);
				}
				else
				{
					if(Request.Form["item"]!=null)
					{
						Voteid = Convert.ToInt32(Request.Form["id"]);
						DataWrite();
					}
					else
					{
						// Posting without choosing any option just shows the poll again.
						Response.Redirect("pollview.aspx?id=" + Voteid);
					}
				}
			}
			
			// Convert.ToInt32 returns 0 for a missing id, so a visit without id renders neither
			// the form nor the results.
			if(!this.Page.IsPostBack && Convert.ToInt32(Request.QueryString["id"]) > 0)
			{
				if(Request.Cookies["Vote" + Request.QueryString["id"]]!=null)
				{
					DataLoad();
				}
				else
				{
					GoVote();
				}
			}
		}

		private void BasicInfo()
		{
			htmlTitle = ConfigurationSettings.AppSettings["NewsName"] + " - 网站调查";

			ConfInfo newinfo = new ConfInfo();
			newinfo.Info();
			// When the site is marked closed, the redirect ends the request before any page fields
			// are filled.
			if(newinfo.SysState == "close")
			{
				newinfo.Dispose();
				Response.Redirect("error.aspx?error=close");
			}
			Url = newinfo.Url;
			Email = newinfo.Email;
			Logo = newinfo.Logo;
			Banner = newinfo.Banner;
			Style = newinfo.StyleFilePath;
			newinfo.Dispose();
			
			CopyRight.Visible = true;
			CopyRightInfo CR = new CopyRightInfo();
			CopyRight.Text = CR.CopyRight();
		}

		private void GoVote()
		{
			PollTitle = "参与投票";

			strsql = "Select * From aPoll Where Voteid=" + Convert.ToInt32(Request.QueryString["id"]);
			cmd = new OleDbCommand(strsql,myconn);
			myconn.Open();
			dr = cmd.ExecuteReader();
			if(dr.Read())
			{
				VoteTitle = dr.GetString(1);
				string[] StrItem = dr.GetString(2).Split('\n');
				int i = 0;
				// This hidden id field is what CheckLoad later reads from Request.Form to
				// recognise a ballot.
				ShowVote = "<input type='hidden' name='id' value='" + dr.GetValue(0).ToString() + "'>";
				foreach(string a in StrItem)
				{
					// Column 4 picks the input type; each input's value is the zero-based option
					// index, which DataWrite uses to address the matching count in column 3.
					if(Convert.ToBoolean(dr.GetValue(4)) == false)							//单选
					{
						ShowVote = ShowVote + "<input type='radio' value='" + i + "' name='item'/>" + a + "<br/>";
					}
					else																	//多选
					{
						ShowVote = ShowVote + "<input type='checkbox' value='" + i + "' name='item'/>" + a + "<br/>";
					}
					i++;
				}
				VoteSum = "<input type='submit' value='投票' />&nbsp;&nbsp;<input type='button' value='查看' onclick=\"window.location='pollview.aspx?id=" + dr.GetValue(0).ToString() + "'\"/>";
			}
			myconn.Close();
			Thanks = "投票后可查看结果";
		}

		private void DataLoad()
		{
			PollTitle = "投票结果";

			strsql = "Select * From aPoll Where Voteid=" + Convert.ToInt32(Request.QueryString["id"]);
			cmd = new OleDbCommand(strsql,myconn);
			myconn.Open();
			dr = cmd.ExecuteReader();
			if(dr.Read())
			{
				VoteTitle = dr.GetString(1);
				string[] StrItem = dr.GetString(2).Split('\n');
				// Counts are split the same way as the options, so StrNum[i] is the count for
				// StrItem[i].
				string[] StrNum = dr.GetString(3).Split('\n');
				dr.Close();
				
				int i = 0;
				int sum = 0;

				ShowVote = "<table align=center width=98%>";
				foreach(string a in StrNum)					//统计总投票数
				{
					sum = sum + Convert.ToInt32(a);
				}
				VoteSum = "总投票数：" + sum.ToString();
				foreach(string b in StrItem)
				{
					ShowVote = ShowVote + "<tr><td width=100 height=30>" + b + "</td><td align=left><table cellpadding=0 cellspacing=0 border=0><tr>";
					ShowVote = ShowVote + "<td width=10 height=20><img src='images/voteBar_l.gif' align='absmiddle' border='0'></td>";
					// Bar width scales the option's share to at most 300 pixels with integer
					// arithmetic: 3 of 8 votes gives 3*100/8 = 37, times 3 = 111. A zero total
					// gives an empty bar instead of a division by zero.
					ShowVote = ShowVote + "<td><img src='images/voteBar_m.gif' height=20 width=" + ((sum==0)?0:(Convert.ToInt32(StrNum.GetValue(i)) * 100 / sum * 3)) + " align='absmiddle' border='0'></td>";
					ShowVote = ShowVote + "<td width=10><img src='images/voteBar_r.gif' align='absmiddle' border='0'></td>";
					// The percentage uses float division rounded to two places, so 3 of 8 shows
					// 37.5.
					ShowVote = ShowVote + "<td>&nbsp;" + (sum==0?0.00:(Math.Round(Convert.ToSingle(StrNum.GetValue(i)) * 100 / sum,2))) + "%&nbsp;&nbsp;Ballot:" + StrNum.GetValue(i) + "</td></tr>";					
					ShowVote = ShowVote + "</table></td></tr>";
					
					i++;
				}
				ShowVote = ShowVote + "</table>";
			}
			myconn.Close();
			Thanks = "感谢您参与本次调查";
		}
		
		private void DataWrite()
		{
			// Checkbox answers arrive comma-joined, for example "0,2"; a radio answer yields a
			// single index.
			string strItem = Request.Form["item"];
			string[] StrItem = strItem.Split(',');
			
			string strNum = "";
			strsql = "Select VoteNum From aPoll Where Voteid=" + Voteid;
			cmd = new OleDbCommand(strsql,myconn);
			myconn.Open();
			dr = cmd.ExecuteReader();
			if(dr.Read())
			{
				// Each count except the last keeps a trailing carriage return from the rewrite
				// below; Convert.ToInt32 accepts surrounding white space, so the values still
				// parse.
				string[] StrNum = dr.GetValue(0).ToString().Split('\n');
				dr.Close();
				foreach(string b in StrItem)
				{
					StrNum[Convert.ToInt32(b)] = Convert.ToString(Convert.ToInt32(StrNum.GetValue(Convert.ToInt32(b))) + 1);
				}
				foreach(string c in StrNum)
				{
					// Counts are rejoined with Environment.NewLine and the final one trimmed,
					// keeping the newline-separated format that GoVote and DataLoad split.
					strNum = strNum + c + Environment.NewLine;
				}	
				strsql = "Update aPoll Set VoteNum='" + strNum.Trim() + "' Where Voteid=" + Voteid;
				cmd = new OleDbCommand(strsql,myconn);
				cmd.ExecuteNonQuery();
			}
			myconn.Close();

			// The cookie is set even when no poll row was found, marking this poll as voted for
			// one day.
			Response.Cookies["Vote" + Request.Form["id"]].Expires = System.DateTime.Now.AddDays(1);
			Response.Cookies["Vote" + Request.Form["id"]].Value = "true";
			Response.Redirect("pollview.aspx?id=" + Voteid);
		}

	}
}
