// Stand-in for the JRO (Jet Replication Objects) COM library, which can't be had here.
// CompactDatabase compacts the SQLite file named by the source's "Data Source=" into the
// destination's file (VACUUM INTO), through Mono.Data.Sqlite.
namespace JRO
{
	using System;
	using Mono.Data.Sqlite;

	public interface JetEngine
	{
		void CompactDatabase(string SourceConnection, string Destconnection);
	}

	public class JetEngineClass : JetEngine
	{
		public void CompactDatabase(string SourceConnection, string Destconnection)
		{
			using (SqliteConnection conn=new SqliteConnection("Data Source="+DataSource(SourceConnection)+";FailIfMissing=True"))
			{
				conn.Open();
				SqliteCommand cmd=conn.CreateCommand();
				cmd.CommandText="VACUUM INTO @dest";
				cmd.Parameters.AddWithValue("@dest",DataSource(Destconnection));
				cmd.ExecuteNonQuery();
			}
		}

		//the file named by "Data Source=" in a Jet connection string
		static string DataSource(string connection)
		{
			foreach (string part in connection.Split(';'))
			{
				int eq=part.IndexOf('=');
				if (eq>0 && part.Substring(0,eq).Trim().Equals("Data Source",StringComparison.OrdinalIgnoreCase))
					return part.Substring(eq+1).Trim();
			}
			throw new ArgumentException("no Data Source in connection string");
		}
	}
}
