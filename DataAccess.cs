/*
 * Wraps one SQL Server Compact connection and one reusable command for an encrypted .sdf file in
 * the App_Data folder under the common application data directory. Callers set CommandString, add
 * parameters by name, then call ExecuteReader or ExecuteNonQuery, which open the connection if
 * needed, and finally call Close. Parameters stay on the shared command across executions until
 * they are removed or cleared.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Data.Common;
using System.IO;

public class DataAccess
{
	SqlCeConnection Connection;
	SqlCeCommand Command;
	SqlCeDataReader reader;

	public string CommandString
	{
		get
		{
			return Command.CommandText;
		}
		set
		{
			Command.CommandText = value;
		}

	}

	public ConnectionState State
	{
		get
		{
			return Connection.State;
		}
	}

	public void AddParameter(string ParamName, object value)
	{
		Command.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter(ParamName, value));
	}

	/// <summary>
	/// The name must already have been added with AddParameter.
	/// </summary>
	public void SetParameter(string ParamName, object value)
	{
		Command.Parameters[ParamName].Value = value;
	}

	public void RemoveParameter(string ParamName)
	{
		Command.Parameters.Remove(Command.Parameters[ParamName]);
	}

	public object GetParameter(string ParamName)
	{
		return Command.Parameters[ParamName].Value;
	}

	public void ClearParameters()
	{
		Command.Parameters.Clear();
	}

	public SqlCeDataReader Reader
	{
		get
		{
			return reader;
		}
	}

	public void ExecuteReader()
	{
		// The previous reader on the shared command is closed before it is replaced.
		if (reader != null)
			if (!reader.IsClosed)
				reader.Close();

		if (Connection.State != System.Data.ConnectionState.Open)
			Connection.Open();

		// The reader stays open and is read through Reader; the connection stays open until Close.
		reader = Command.ExecuteReader();
	}
	public void ExecuteNonQuery()
	{
		if (Connection.State != System.Data.ConnectionState.Open)
			Connection.Open();

		Command.ExecuteNonQuery();
	}

	public void Close()
	{
		if (Connection.State != System.Data.ConnectionState.Closed)
			Connection.Close();
	}
	public DataAccess(string DatabaseName, string Password)
	{
		string ConnectionString;
		string baseDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

		// The trailing backslash is trimmed so the joined path has single separators.
		if (baseDirectory[baseDirectory.Length - 1] == '\\')
			baseDirectory = baseDirectory.Substring(0, baseDirectory.Length - 1);

		string fileName = baseDirectory + "\\App_Data\\" + DatabaseName + ".sdf";

		// For example, DatabaseName "Usages" gives "...\App_Data\Usages.sdf".
		ConnectionString = "Data Source=" + fileName + ";Encrypt Database=True;Password=" + Password + ";File Mode=shared read;Persist Security Info=False;";

		try
		{
			SqlCeEngine engine = new SqlCeEngine(ConnectionString);
			// Any exception from Upgrade is ignored, and the connection is built anyway.
			engine.Upgrade();
		}
		catch
		{
		}

		Connection = new SqlCeConnection(ConnectionString);

		// The command starts with empty text, so CommandString must be set before executing.
		Command = new SqlCeCommand("", Connection);
	}
	~DataAccess()
	{

	}
}
