/*
 * Runs SQL text against an OLE DB source through one connection and one reusable command. Callers
 * set CommandString, add parameters, then call ExecuteReader or ExecuteNonQuery, which open the
 * connection on first use. Parameters stay on the command until cleared, so each new statement
 * starts with ClearParameters. The provider fills placeholders in the order the parameters were
 * added, so names serve only to find a parameter again.
 */
using System.Data;
using System.Data.OleDb;

namespace SMS_Server
{
    /// <summary>
    /// iDataAccess over OLE DB, which binds parameters by position like ODBC.
    /// </summary>
    public class OleDataAccess : iDataAccess
    {
        private OleDbConnection Connection;
        private OleDbCommand Command;
        private OleDbDataReader reader;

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
            // Appends to the end of the list, so the order of calls must match the order of
            // placeholders in CommandString.
            Command.Parameters.Add(new OleDbParameter(ParamName, value));
        }

        public override void SetParameter(string ParamName, object value)
        {
            // Throws if no parameter of that name was added.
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
            // A connection allows one open reader at a time, so the previous one is closed first;
            // a Reader handed out earlier is then unusable.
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

        public override void ExecuteNonQuery()
        {
            if (Connection.State != ConnectionState.Open)
            {
                Connection.Open();
            }
            Command.ExecuteNonQuery();
        }

        public override void Close()
        {
            if (Connection.State != ConnectionState.Closed)
            {
                Connection.Close();
            }
        }

        public OleDataAccess(string ConnectionString)
            : base(ConnectionString)
        {
            Connection = new OleDbConnection(ConnectionString);
            Command = new OleDbCommand("", Connection);
        }
    }
}
