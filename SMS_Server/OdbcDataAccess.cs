/*
 * Wraps one ODBC connection and one reusable command so callers can set SQL text and parameters,
 * then run the command as a reader, a DataSet or a non-query. Each execute method opens the
 * connection on demand, and the connection stays open until Close is called. Parameters build up
 * on the shared command across runs until they are removed or cleared.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;

namespace SMS_Server
{
    public class OdbcDataAccess : iDataAccess
    {
        private OdbcConnection Connection;
        private OdbcCommand Command;
        private OdbcDataReader reader;

        public override string CommandString
        {
            get
            {
                return Command.CommandText;
            }
            set
            {
                // ODBC binds by position to "?" markers, so each @name marker becomes one.
                Command.CommandText = System.Text.RegularExpressions.Regex.Replace(value, @"@\w+", "?");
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
            // ODBC fills the "?" markers by position, so parameters must be added in the order
            // their markers appear in the SQL; the name serves only for lookup in the other
            // parameter methods.
            Command.Parameters.Add(new OdbcParameter(ParamName, value));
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
            // Any earlier reader is closed first, so a Reader reference taken from a previous call
            // is no longer usable.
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

        public DataSet GetDataSet()
        {
            if (Connection.State != ConnectionState.Open)
            {
                Connection.Open();
            }
            // Because the connection is already open, Fill leaves it open afterwards.
            OdbcDataAdapter Adapter = new OdbcDataAdapter(Command);
            DataSet ds = new DataSet();
            Adapter.Fill(ds);

            return ds;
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
            // The reader field is not reset here; ExecuteReader closes any stale reader before the
            // next run.
            if (Connection.State != ConnectionState.Closed)
            {
                Connection.Close();
            }
        }

        public OdbcDataAccess(string ConnectionString)
            : base(ConnectionString)
        {
            Connection = new OdbcConnection(ConnectionString);
            // The command starts with empty text, so CommandString must be set before any execute
            // call.
            Command = new OdbcCommand("", Connection);
        }

        ~OdbcDataAccess()
        {

        }
    }
}
