// Stand-in for the SQLite plug-in's statement (SQLiteQuery): `?` values bound in order, rows read by exact column
// name with the value's storage class checked, as the plug-in does; the work is done by Microsoft.Data.Sqlite.
using System;
using System.Text;
using Microsoft.Data.Sqlite;

public class SQLiteQuery
{
	SQLiteDB db;
	SqliteCommand command;
	SqliteDataReader reader;

	public SQLiteQuery(SQLiteDB db, string query)
	{
		// Each `?` outside quotes becomes a named parameter @1, @2, ... so values bind by position.
		StringBuilder sql = new StringBuilder();
		char quote = '\0';
		int n = 0;
		foreach (char c in query)
		{
			if (quote == '\0' && c == '?')
			{
				sql.Append("@").Append(++n);
				continue;
			}
			if (c == '\'' || c == '"')
				quote = quote == '\0' ? c : (quote == c ? '\0' : quote);
			sql.Append(c);
		}
		command = db.connection.CreateCommand();
		command.CommandText = sql.ToString();
		command.Prepare();
		this.db = db;
		db.queries.Add(this);
	}

	public void Bind(int value)
	{
		Add(value);
	}

	public void Bind(string value)
	{
		Add(value == null ? (object)DBNull.Value : value);
	}

	void Add(object value)
	{
		command.Parameters.AddWithValue("@" + (command.Parameters.Count + 1), value);
	}

	// Runs the statement on the first call; true while there is a row to read.
	public bool Step()
	{
		if (reader == null)
			reader = command.ExecuteReader();
		return reader.Read();
	}

	public int GetInteger(string field)
	{
		return (int)(long)Get(field, typeof(long));
	}

	public string GetString(string field)
	{
		return (string)Get(field, typeof(string));
	}

	public double GetDouble(string field)
	{
		return (double)Get(field, typeof(double));
	}

	object Get(string field, Type type)
	{
		for (int i = 0; i < reader.FieldCount; i++)
		{
			if (reader.GetName(i) != field)
				continue;
			object value = reader.GetValue(i);
			if (value.GetType() != type)
				throw new Exception("SQLite column " + field + " holds " + value.GetType().Name + ", not " + type.Name);
			return value;
		}
		throw new Exception("SQLite column " + field + " not found");
	}

	public void Release()
	{
		if (reader != null)
			reader.Dispose();
		command.Dispose();
		db.queries.Remove(this);
	}
}
