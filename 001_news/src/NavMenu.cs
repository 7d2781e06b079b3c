/*
 * Builds the site's two-level navigation menu from the PopMenu table. Top-level rows (Parentid 0)
 * are loaded into a MainMenu table, and child rows into a PopMenu table. Each child is matched to
 * its parent by Parentid against Menuid. Child entries are emitted as JavaScript linkset array
 * assignments in ChildMenu, and each top-level MenuName is rewritten in place as an HTML anchor.
 * Callers call PopMenu first, then read ds and ChildMenu.
 */
namespace news
{
	using System;
	using System.Data;
	using System.Data.OleDb;
	using System.Configuration;
	using System.Web.UI;

	public class NavMenu : System.Web.UI.Page
	{
		/// <summary>
		/// Accumulates script text across the whole loop; it starts empty so a menu without
		/// children produces an empty string.
		/// </summary>
		public string ChildMenu = "";
		public DataSet ds;

		public void PopMenu()
		{
			string strConn , strSql;
			strConn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Server.MapPath(ConfigurationSettings.AppSettings["ConnectionString"]);
			OleDbConnection objConn = new OleDbConnection(strConn);

			ds = new DataSet();
			strSql = "Select * From PopMenu Where Parentid=0 Order By Orderid";
			OleDbDataAdapter da = new OleDbDataAdapter(strSql, objConn);
			da.Fill(ds, "MainMenu");

			strSql = "Select * From PopMenu Where Parentid>0 Order By Parentid,Orderid";
			da = new OleDbDataAdapter(strSql, objConn);
			da.Fill(ds, "PopMenu");

			// j counts the children emitted for the current top-level item. It is reset only when
			// that item had children, so it is back to 0 at the start of each item.
			int j = 0;
			for (int i = 0; i < ds.Tables["MainMenu"].Rows.Count; i++)
			{
				for (int k = 0; k < ds.Tables["PopMenu"].Rows.Count; k++)
				{
					if (Convert.ToInt32(ds.Tables["PopMenu"].Rows[k]["Parentid"]) == Convert.ToInt32(ds.Tables["MainMenu"].Rows[i]["Menuid"]))
					{						                         
						// The first matching child declares the array. For Menuid 3 with two
						// children the output is linkset[3]=new Array(), then linkset[3][0]=...
						// and linkset[3][1]=...
						if (j == 0)
						{
							ChildMenu = ChildMenu + "linkset[" + ds.Tables["MainMenu"].Rows[i]["Menuid"] + "]=new Array()" + Environment.NewLine;
						}
						ChildMenu = ChildMenu + "linkset[" + ds.Tables["MainMenu"].Rows[i]["Menuid"] + "][" + j + "]=\"<div class='menuitems'><a href='" + ds.Tables["PopMenu"].Rows[k]["MenuUrl"] + "' title='" + ds.Tables["PopMenu"].Rows[k]["MenuAlt"] +"'>" + ds.Tables["PopMenu"].Rows[k]["MenuName"] + "</a></div>\"" + Environment.NewLine;
						j++;
					}					
                }
				// Items with children get hover handlers that pass their Menuid to showmenu, so it
				// can find the linkset entry built above.
				if (j > 0)
				{
					ds.Tables["MainMenu"].Rows[i]["MenuName"] = "<A onmouseover='showmenu(event," + ds.Tables["MainMenu"].Rows[i]["Menuid"] + ",1,false)' onmouseout='delayhidemenu()' href='" + ds.Tables["MainMenu"].Rows[i]["MenuUrl"] + "' title='" + ds.Tables["MainMenu"].Rows[i]["MenuAlt"] + "'>" + ds.Tables["MainMenu"].Rows[i]["MenuName"] + "</A>";
					j=0;	
				}
				else
				{
					ds.Tables["MainMenu"].Rows[i]["MenuName"] = "<A href='" + ds.Tables["MainMenu"].Rows[i]["MenuUrl"] + "' title='" + ds.Tables["MainMenu"].Rows[i]["MenuAlt"] + "'>" + ds.Tables["MainMenu"].Rows[i]["MenuName"] + "</A>";
				}
            }			
		}
	}
}
