/*
 * Describes an Insert action: the connector kind, connection string, table and columns, plus
 * optional response columns and format used when HasResponse is set. It reports itself as Insert
 * through Incoming_Action.
 */
using System;

namespace SMS_Server
{
    public partial class Action_Insert : Incoming_Action
    {
        public int actionID;
        public String ActionName;
        public String ActionFormat;
        public Connectors Connector;
        public String ConnectionString;
        public String TableName;
        public String Columns;
        public bool HasResponse;
        public String ResponseColumns;
        public String ResponseFormat;

        public ActionTypes ActionType()
        {
            return ActionTypes.Insert;
        }
        public override string ToString()
        {
            return ActionType().ToString();
        }

        public long ActionID()
        {
            return actionID;
        }

        /// <summary>
        /// This enum is nested, so it is a separate type from Action_Search.Connectors even though
        /// the values match.
        /// </summary>
        public enum Connectors
        {
            SQL,
            OleDb,
            Odbc
        }
    }
}
