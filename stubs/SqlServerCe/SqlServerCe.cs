// Stand-in for SQL Server Compact (System.Data.SqlServerCe), whose engine runs on Windows only.
// It holds just the members that DataAccess calls and hands the work to SQLite through
// Mono.Data.Sqlite: the file named by Data Source ('\' turned into '/', since SQLite does not see
// MONO_IOMAP) must exist, as SQL CE requires. Encrypt and Password are ignored.
using System.Collections.Generic;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeEngine
    {
        public SqlCeEngine(string connectionString)
        {
        }

        // There is one file version, so there is nothing to upgrade.
        public void Upgrade()
        {
        }
    }

    public class SqlCeConnection
    {
        internal SqliteConnection Connection;

        public SqlCeConnection(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            string file = ((string)builder["Data Source"]).Replace('\\', '/');
            Connection = new SqliteConnection("Data Source=" + file + ";FailIfMissing=True");
        }

        public ConnectionState State
        {
            get { return Connection.State; }
        }

        public void Open()
        {
            Connection.Open();
        }

        public void Close()
        {
            Connection.Close();
        }
    }

    public class SqlCeParameter
    {
        public string ParameterName;
        public object Value;

        public SqlCeParameter(string name, object value)
        {
            ParameterName = name;
            Value = value;
        }
    }

    public class SqlCeParameterCollection : List<SqlCeParameter>
    {
        public SqlCeParameter this[string name]
        {
            get { return Find(p => p.ParameterName == name); }
        }
    }

    public class SqlCeCommand
    {
        public string CommandText;
        public SqlCeParameterCollection Parameters = new SqlCeParameterCollection();
        SqlCeConnection connection;

        public SqlCeCommand(string text, SqlCeConnection connection)
        {
            CommandText = text;
            this.connection = connection;
        }

        SqliteCommand Prepare()
        {
            SqliteCommand command = new SqliteCommand(CommandText, connection.Connection);
            foreach (SqlCeParameter p in Parameters)
                command.Parameters.Add(new SqliteParameter(p.ParameterName, p.Value));
            return command;
        }

        public SqlCeDataReader ExecuteReader()
        {
            return new SqlCeDataReader(Prepare().ExecuteReader());
        }

        public int ExecuteNonQuery()
        {
            return Prepare().ExecuteNonQuery();
        }
    }

    public class SqlCeDataReader
    {
        SqliteDataReader reader;

        internal SqlCeDataReader(SqliteDataReader reader)
        {
            this.reader = reader;
        }

        public bool IsClosed
        {
            get { return reader.IsClosed; }
        }

        public bool Read() { return reader.Read(); }
        public void Close() { reader.Close(); }
        public string GetString(int i) { return reader.GetString(i); }
        public int GetInt32(int i) { return reader.GetInt32(i); }
        public long GetInt64(int i) { return reader.GetInt64(i); }
        public bool GetBoolean(int i) { return reader.GetBoolean(i); }
        public bool IsDBNull(int i) { return reader.IsDBNull(i); }
    }
}
