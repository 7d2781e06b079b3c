// Stand-in for the JRO (Jet Replication Objects) COM library, which can't be had here.
// CompactDatabase compacts the SQLite file named by the source's "Data Source=" into the
// destination's file (VACUUM INTO), through the OleDb stand-in's connection.
namespace JRO
{
	using System.Data.OleDb;
	using Mono.Data.Sqlite;

	public interface JetEngine
	{
		void CompactDatabase(string SourceConnection, string Destconnection);
	}

	public class JetEngineClass : JetEngine
	{
		public void CompactDatabase(string SourceConnection, string Destconnection)
		{
			OleDbConnection conn=new OleDbConnection(SourceConnection);
			using (conn.Sqlite)
			{
				conn.Open();
				SqliteCommand cmd=conn.Sqlite.CreateCommand();
				cmd.CommandText="VACUUM INTO @dest";
				cmd.Parameters.AddWithValue("@dest",OleDbConnection.DataSource(Destconnection));
				cmd.ExecuteNonQuery();
			}
		}
	}
}
