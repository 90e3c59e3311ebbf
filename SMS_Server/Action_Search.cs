/*
 * Describes a Search action: the connector kind, connection string, table, the columns to search
 * and the columns and format for the reply. It reports itself as Search through Incoming_Action.
 */
using System;

namespace SMS_Server
{
    public partial class Action_Search : Incoming_Action
    {
        public int actionID;
        public String ActionName;
        public String ActionFormat;
        public Connectors Connector;
        public String ConnectionString;
        public String TableName;
        public String SearchColumns;
        public String ResponseColumns;
        public String ResponseFormat;

        public ActionTypes ActionType()
        {
            return ActionTypes.Search;
        }

        /// <summary>
        /// Returns "Search" instead of ActionName.
        /// </summary>
        public override string ToString()
        {
            return ActionType().ToString();
        }

        public long ActionID()
        {
            return actionID;
        }

        public enum Connectors
        {
            SQL,
            OleDb,
            Odbc
        }
    }
}
