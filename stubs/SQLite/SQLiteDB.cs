// Stand-in for the SQLite plug-in's database handle (SQLiteDB); the work is done by Microsoft.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;

public class SQLiteDB
{
	internal SqliteConnection connection;
	internal List<SQLiteQuery> queries = new List<SQLiteQuery>();

	public void Open(string filename)
	{
		Connect("Data Source=" + filename + ";Pooling=False");
	}

	// Opens the database held in the stream as an in-memory copy (the name only labels it).
	public void OpenStream(string name, Stream io)
	{
		Connect("Data Source=:memory:");
		string temp = Path.GetTempFileName();
		try
		{
			using (FileStream f = File.Create(temp))
			{
				if (io.CanSeek)
					io.Position = 0;
				io.CopyTo(f);
			}
			using (SqliteConnection source = new SqliteConnection("Data Source=" + temp + ";Mode=ReadOnly;Pooling=False"))
			{
				source.Open();
				source.BackupDatabase(connection);
			}
		}
		finally
		{
			File.Delete(temp);
		}
	}

	void Connect(string source)
	{
		if (connection != null)
			throw new Exception("Error database already open!");
		connection = new SqliteConnection(source);
		connection.Open();
	}

	public void Close()
	{
		while (queries.Count > 0)
			queries[0].Release();
		if (connection != null)
			connection.Dispose();
		connection = null;
	}
}
