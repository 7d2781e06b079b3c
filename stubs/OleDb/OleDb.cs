// Stand-in for the Jet OLE DB provider (Microsoft.Jet.OLEDB.4.0), which can't be had here: Mono's
// System.Data.OleDb throws NotImplementedException. It declares only the System.Data.OleDb members
// the pages call and hands their SQL on to SQLite (Mono.Data.Sqlite), opening the file that the
// connection string's "Data Source=" names. The Jet forms the pages' SQL uses are turned into
// SQLite's (JetSql.ToSqlite) and values come back typed as Jet's provider returns them.
namespace System.Data.OleDb
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Globalization;
	using System.Text.RegularExpressions;
	using Mono.Data.Sqlite;

	public enum OleDbType { Boolean, Date, Integer, LongVarWChar, VarWChar }

	public class OleDbConnection
	{
		internal SqliteConnection Sqlite;

		public OleDbConnection(string connectionString)
		{
			// Jet opens an existing database file only
			Sqlite=new SqliteConnection("Data Source="+DataSource(connectionString)+";FailIfMissing=True");
		}

		// the file named by "Data Source=" in a Jet connection string
		internal static string DataSource(string connectionString)
		{
			return Regex.Match(connectionString,@"Data Source\s*=\s*([^;]*)",RegexOptions.IgnoreCase).Groups[1].Value.Trim();
		}

		public void Open() { Sqlite.Open(); }

		public void Close() { Sqlite.Close(); }
	}

	public class OleDbParameter
	{
		public object Value { get; set; }

		// Jet binds ? parameters in their order: the name is not used
		public OleDbParameter(string name, object value) { Value=value; }
	}

	public class OleDbParameterCollection
	{
		internal List<OleDbParameter> List=new List<OleDbParameter>();

		public OleDbParameter Add(OleDbParameter value) { List.Add(value); return value; }

		public OleDbParameter Add(string name, OleDbType type) { return Add(new OleDbParameter(name,null)); }

		public OleDbParameter AddWithValue(string name, object value) { return Add(new OleDbParameter(name,value)); }
	}

	public class OleDbCommand
	{
		string text;
		internal OleDbConnection Connection;
		OleDbParameterCollection parameters=new OleDbParameterCollection();

		public OleDbCommand(string cmdText, OleDbConnection connection) { text=cmdText; Connection=connection; }

		public OleDbParameterCollection Parameters { get { return parameters; } }

		public int ExecuteNonQuery()
		{
			using (SqliteCommand cmd=ToSqlite()) return cmd.ExecuteNonQuery();
		}

		public OleDbDataReader ExecuteReader() { return new OleDbDataReader(ToSqlite()); }

		public object ExecuteScalar()
		{
			OleDbDataReader dr=ExecuteReader();
			return dr.Read() ? dr.GetValue(0) : null;
		}

		SqliteCommand ToSqlite()
		{
			string table;
			List<string> targets=new List<string>();
			SqliteCommand cmd=Connection.Sqlite.CreateCommand();
			cmd.CommandText=JetSql.ToSqlite(text,out table,targets);
			List<string> dates=table!="" && parameters.List.Exists(p => p.Value is string) ? Columns(table,"DATETIME") : new List<string>();
			// Jet fills an Insert's Select list into the table's columns by position, past its AutoNumber key
			Match select=Regex.Match(cmd.CommandText,@"^\s*Insert\s+Into\s+\w+\s+(Select\s+(.*?)\s+From\s)",RegexOptions.IgnoreCase|RegexOptions.Singleline);
			if (select.Success)
				cmd.CommandText=cmd.CommandText.Insert(select.Groups[1].Index,"("+string.Join(",",Columns(table,null).GetRange(0,select.Groups[2].Value.Split(',').Length))+") ");
			// Jet's Yes is -1, so ordering by a Yes/No column puts its Yes rows first
			cmd.CommandText=Regex.Replace(cmd.CommandText,@"\bFrom\s+(\w+)\b.*?\bOrder\s+By\s+(?=(\w+))",
				m => Columns(m.Groups[1].Value,"BIT").Contains(m.Groups[2].Value.ToLower()) ? m.Value+"-" : m.Value,RegexOptions.IgnoreCase|RegexOptions.Singleline);
			for (int i=0;i<parameters.List.Count;i++)
			{
				object v=parameters.List[i].Value ?? DBNull.Value;
				// Jet turns text given for a Date/Time column into a date
				if (v is string && i<targets.Count && dates.Contains(targets[i]))
					v=DateTime.Parse((string)v,CultureInfo.CurrentCulture);
				if (v is DateTime) v=((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss",CultureInfo.InvariantCulture);
				else if (v is bool) v=(bool)v ? 1 : 0;
				cmd.Parameters.AddWithValue(null,v);
			}
			return cmd;
		}

		// the names of the table's columns but its AutoNumber key, lower case; those of the type given, if any
		List<string> Columns(string table, string type)
		{
			List<string> columns=new List<string>();
			SqliteCommand cmd=Connection.Sqlite.CreateCommand();
			cmd.CommandText="PRAGMA table_info("+table+")";
			using (cmd) using (SqliteDataReader dr=cmd.ExecuteReader())
				while (dr.Read())
					if (Convert.ToInt32(dr.GetValue(5))==0 && (type==null || dr.GetString(2).ToUpper()==type)) columns.Add(dr.GetString(1).ToLower());
			return columns;
		}
	}

	public class OleDbDataReader
	{
		internal string[] Names;
		internal Type[] Types;
		internal List<object[]> Rows=new List<object[]>();
		int row=-1;

		// reads all rows at once, so that no SQLite statement stays open after the page is done
		internal OleDbDataReader(SqliteCommand cmd)
		{
			using (cmd) using (SqliteDataReader dr=cmd.ExecuteReader())
			{
				Names=new string[dr.FieldCount];
				Types=new Type[dr.FieldCount];
				for (int i=0;i<dr.FieldCount;i++)
				{
					Names[i]=dr.GetName(i);
					// Jet has no 64-bit integers: AutoNumber, Long and Count() are Int32
					Types[i]=dr.GetFieldType(i)==typeof(long) ? typeof(int) : dr.GetFieldType(i);
				}
				while (dr.Read())
				{
					object[] values=new object[dr.FieldCount];
					for (int i=0;i<values.Length;i++)
					{
						values[i]=dr.GetValue(i);
						if (values[i] is long) values[i]=Convert.ToInt32(values[i]);
					}
					Rows.Add(values);
				}
			}
		}

		public bool Read() { return ++row<Rows.Count; }

		public object GetValue(int ordinal) { return Rows[row][ordinal]; }

		// fails with InvalidCastException on a null or a column that isn't text, as OleDb's does
		public string GetString(int ordinal) { return (string)GetValue(ordinal); }

		public bool IsDBNull(int ordinal) { return GetValue(ordinal) is DBNull; }

		public void Close() { Rows.Clear(); }
	}

	public class OleDbDataAdapter
	{
		OleDbCommand selectCommand;

		public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
		{
			selectCommand=new OleDbCommand(selectCommandText,selectConnection);
		}

		public OleDbCommand SelectCommand { get { return selectCommand; } }

		// adds the rows to the named table, made or widened as needed; a closed connection is
		// opened for the while and closed again
		public int Fill(DataSet dataSet, string srcTable)
		{
			SqliteConnection conn=selectCommand.Connection.Sqlite;
			bool closed=conn.State==ConnectionState.Closed;
			if (closed) conn.Open();
			try
			{
				OleDbDataReader dr=selectCommand.ExecuteReader();
				DataTable table=dataSet.Tables.Contains(srcTable) ? dataSet.Tables[srcTable] : dataSet.Tables.Add(srcTable);
				for (int i=0;i<dr.Names.Length;i++)
					if (!table.Columns.Contains(dr.Names[i])) table.Columns.Add(dr.Names[i],dr.Types[i]);
				foreach (object[] values in dr.Rows)
				{
					DataRow row=table.NewRow();
					for (int i=0;i<values.Length;i++) row[dr.Names[i]]=values[i];
					table.Rows.Add(row);
				}
				return dr.Rows.Count;
			}
			finally
			{
				if (closed) conn.Close();
			}
		}
	}

	// Turns the Jet forms that the pages' SQL uses into SQLite's; the rest is left as written.
	static class JetSql
	{
		const RegexOptions I=RegexOptions.IgnoreCase;

		// table is the one an Insert or Update writes, else ""; targets gets, for each ? in order,
		// the column it is given to in an Insert's column list or a "Column=?" (lower case), else ""
		internal static string ToSqlite(string sql, out string table, List<string> targets)
		{
			// DateDiff('D',a,b): days from a's date to b's (before its 'D' is set aside below)
			sql=Regex.Replace(sql,@"DateDiff\(\s*'d'\s*,\s*(\w+(?:\(\))?)\s*,\s*(\w+(?:\(\))?)\s*\)",
				"(julianday(date($2))-julianday(date($1)))",I);
			// string literals are set aside, so that nothing in them is rewritten
			List<string> literals=new List<string>();
			sql=Regex.Replace(sql,"'(?:[^']|'')*'",m => { literals.Add(m.Value); return "\u0001"+(literals.Count-1)+"\u0002"; });

			table=Regex.Match(sql,@"^\s*(?:Insert\s+Into|Update)\s+(\w+)",I).Groups[1].Value;
			Match insert=Regex.Match(sql,@"^\s*Insert\s+Into\s+\w+\s*\(([^)]*)\)\s*Values\s*\((.*)\)\s*$",I|RegexOptions.Singleline);
			if (insert.Success)
			{
				string[] columns=insert.Groups[1].Value.Split(','), values=insert.Groups[2].Value.Split(',');
				for (int i=0;i<values.Length;i++)
					if (values[i].Trim()=="?") targets.Add(i<columns.Length ? columns[i].Trim().ToLower() : "");
			}
			else
				foreach (Match m in Regex.Matches(sql,@"(?:(\w+)\s*=\s*)?\?"))
					targets.Add(m.Groups[1].Value.ToLower());

			sql=Regex.Replace(sql,@"\bNow\(\)","datetime('now','localtime')",I);
			sql=Regex.Replace(sql,@"\bDate\(\)","date('now','localtime')",I);
			sql=Regex.Replace(sql,@"\bDelete\s+\*\s+From\b","Delete From",I);

			// "Select Top N ... [Union All (Select Top N ... Order By ...)]...": each member gets its
			// own LIMIT and, in a union, is read from a subquery so its Order By applies to it alone
			string[] members=Regex.Split(sql,@"\s+Union\s+All\s+",I);
			for (int i=0;i<members.Length;i++)
			{
				string member=Regex.Replace(members[i],@"^\s*\(\s*(Select\b.*)\)\s*$","$1",I|RegexOptions.Singleline);
				Match top=Regex.Match(member,@"^\s*Select\s+Top\s+(\d+)\s+",I);
				if (top.Success) member="Select "+member.Substring(top.Length)+" LIMIT "+top.Groups[1].Value;
				members[i]=members.Length>1 ? "SELECT * FROM ("+member+")" : member;
			}
			sql=string.Join(" UNION ALL ",members);

			return Regex.Replace(sql,"\u0001(\\d+)\u0002",m => literals[int.Parse(m.Groups[1].Value)]);
		}
	}
}
