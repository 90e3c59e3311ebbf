/*
 * Runs SQL text against SQL Server through one connection and one reusable command. The connection
 * is opened on the first ExecuteReader or ExecuteNonQuery and stays open until Close. Callers set
 * CommandString and parameters, execute, then read Reader. Parameters persist on the command, so a
 * new statement needs ClearParameters first. Parameter names carry the @ used in the SQL, and the
 * order of adding does not matter.
 */
using System.Data;
using System.Data.SqlClient;

namespace SMS_Server
{
    /// <summary>
    /// iDataAccess over SQL Server, which binds parameters by their @names.
    /// </summary>
    public class SQLDataAccess : iDataAccess
    {
        private SqlConnection Connection;
        private SqlCommand Command;
        private SqlDataReader reader;

        public override string CommandString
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

        public override ConnectionState State
        {
            get
            {
                return Connection.State;
            }
        }

        public override void AddParameter(string ParamName, object value)
        {
            Command.Parameters.Add(new SqlParameter(ParamName, value));
        }

        public override void SetParameter(string ParamName, object value)
        {
            Command.Parameters[ParamName].Value = value;
        }

        public override void RemoveParameter(string ParamName)
        {
            Command.Parameters.Remove(Command.Parameters[ParamName]);
        }

        public override object GetParameter(string ParamName)
        {
            return Command.Parameters[ParamName].Value;
        }

        public override void ClearParameters()
        {
            Command.Parameters.Clear();
        }

        public override IDataReader Reader
        {
            get
            {
                return reader;
            }
        }

        public override void ExecuteReader()
        {
            // Without multiple active result sets a connection allows one open reader, so the last
            // one is closed before the next query runs.
            if (reader != null && !reader.IsClosed)
            {
                reader.Close();
            }
            if (Connection.State != ConnectionState.Open)
            {
                Connection.Open();
            }
            reader = Command.ExecuteReader();
        }

        /// <summary>
        /// An open Reader is not closed here, so it has to be closed before this runs on the same
        /// connection.
        /// </summary>
        public override void ExecuteNonQuery()
        {
            if (Connection.State != ConnectionState.Open)
            {
                Connection.Open();
            }
            Command.ExecuteNonQuery();
        }

        /// <summary>
        /// The command and its parameters stay, so a later Execute call reopens the connection and
        /// runs again.
        /// </summary>
        public override void Close()
        {
            if (Connection.State != ConnectionState.Closed)
            {
                Connection.Close();
            }
        }

        public SQLDataAccess(string ConnectionString)
            : base(ConnectionString)
        {
            Connection = new SqlConnection(ConnectionString);
            Command = new SqlCommand("", Connection);
        }
    }
}
