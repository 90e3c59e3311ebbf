/*
 * Answers an SMS search by querying a configured table and replying with up to five formatted
 * matches. SearchColumns holds "column=[token]" pairs turned into WHERE conditions,
 * ResponseColumns lists the selected columns, and ResponseFormat is the per-row template. Words
 * from the message fill the conditions as substring LIKE patterns. Success returns true even with
 * no match, replying "No result found"; errors and unknown tokens are logged and return false.
 */
using System;
using System.Text;

namespace SMS_Server
{
    partial class Action_Search : Incoming_Action
    {
        /// <summary>
        /// Names parsed from ActionFormat on the first call, matched to words by position.
        /// </summary>
        public string[] ParamNames;

        public bool GetResult(string PhoneNumber, object[] Params, out string result)
        {
            if (this.ParamNames == null)
            {
                ActionFormat = ActionFormat.Replace("[", "").Replace("]", "");
                ParamNames = ActionFormat.Split(' ');
            }

            // A wrong word count returns the usage hint with true so it is texted back.
            if (Params.Length != ParamNames.Length)
            {
                string format = "Please write in the given format " + ActionName.ToUpper();
                for (int p = 0; p < ParamNames.Length; p++)
                {
                    format += " ";
                    format = format + "[" + ParamNames[p] + "]";
                }
                result = format;
                return true;
            }

            iDataAccess da = null;
            try
            {
                if (Connector == Connectors.Odbc)
                    da = new OdbcDataAccess(ConnectionString);
                else if (Connector == Connectors.OleDb)
                    da = new OleDataAccess(ConnectionString);
                else
                    da = new SQLDataAccess(ConnectionString);
                // Every condition entry needs an '='; one without makes Split('=')[1] throw, which
                // the catch logs.
                string[] conditions = SearchColumns.Split(',');
                string[] results = ResponseColumns.Split(',');
                string cname = "SELECT ";

                for (int t = 0; t < results.Length; t++)
                    cname += results[t] + ",";
                if (cname[cname.Length - 1] == ',')
                    cname = cname.Substring(0, cname.Length - 1);
                cname += " FROM " + TableName + " WHERE ";
                // [Date] conditions compare with "=", all others with LIKE, e.g. "SELECT Name FROM
                // T WHERE Name LIKE @Name AND Phone LIKE @Phone;".
                for (int t = 0; t < conditions.Length; t++)
                    if (conditions[t].Split('=')[1] == "[Date]")
                        cname += conditions[t].Split('=')[0] + " = @" + conditions[t].Split('=')[0] + " AND ";
                    else
                        cname += conditions[t].Split('=')[0] + " LIKE @" + conditions[t].Split('=')[0] + " AND ";
                // Trims the trailing five-character " AND ".
                if (cname.Substring(cname.Length - 5) == " AND ")
                    cname = cname.Substring(0, cname.Length - 5);
                cname += ";";

                da.CommandString = cname;
                for (int t = 0; t < conditions.Length; t++)
                    if (conditions[t].Split('=')[1] == "[PhoneNumber]")
                    {
                        // Wrapping in % makes a substring match, e.g. "555" matches "+1555010".
                        da.AddParameter("@" + conditions[t].Split('=')[0], "%" + PhoneNumber + "%");
                    }
                    else if (conditions[t].Split('=')[1] == "[Date]")
                    {
                        // Bound to the current time, as an OLE Automation double for OLE DB.
                        if (Connector == Connectors.OleDb)
                            da.AddParameter("@" + conditions[t].Split('=')[0], DateTime.Now.ToOADate());
                        else
                            da.AddParameter("@" + conditions[t].Split('=')[0],DateTime.Now);
                    }
                    else
                    {
                        // The first parameter name equal to the token supplies its word, also
                        // wrapped in %.
                        bool fnd = false;
                        for (int r = 0; r < ParamNames.Length; r++)
                            if (conditions[t].Split('=')[1] == "[" + ParamNames[r] + "]")
                            {
                                da.AddParameter("@" + conditions[t].Split('=')[0], "%" + Params[r] + "%");
                                fnd = true;
                                break;
                            }
                        // An unmatched token is logged and the search is not run.
                        if (fnd == false)
                        {
                            System.Diagnostics.EventLog EventLog1 = new System.Diagnostics.EventLog();
                            EventLog1.Log = "Application";
                            EventLog1.MachineName = ".";
                            EventLog1.Source = "SMS Server";
                            EventLog1.WriteEntry("Error in Search: Parameter name has not been defined. Please re-check using SMS server manager.", System.Diagnostics.EventLogEntryType.Error);
                            result = "";
                            return false;
                        }
                    }

                da.ExecuteReader();
                result = "";

                bool first = false;
                // ix numbers rows from 1; reading a sixth row triggers the break, so at most five
                // are listed.
                int ix = 1;
                while (da.Reader.Read())
                {
                    if (ix > 5)
                        break;
                    // The template is filled afresh per row, nulls becoming empty text.
                    string resp = ResponseFormat;
                    for (int p = 0; p < results.Length; p++)
                    {
                        if (da.Reader.IsDBNull(p))
                            resp = resp.Replace("[" + results[p] + "]", "");
                        else
                            resp = resp.Replace("[" + results[p] + "]", da.Reader.GetString(p));

                    }
                    first = true;
                    // Entries are joined with ". ", e.g. "1. Ann. 2. Bob".
                    if (result != "")
                        result += ". ";
                    result += ix.ToString() + ". " + resp;
                    ix++;
                }
                da.Reader.Close();
                da.Close();

                // No rows still returns true, so the sender is told "No result found".
                if (!first)
                {
                    result = "No result found";
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and the data access closed if it was opened.
                System.Diagnostics.EventLog EventLog1 = new System.Diagnostics.EventLog();
                EventLog1.Log = "Application";
                EventLog1.MachineName = ".";
                EventLog1.Source = "SMS Server";
                EventLog1.WriteEntry("Error in Search: " + ex.Message, System.Diagnostics.EventLogEntryType.Error);
                if (da != null) da.Close();
                result = "";
                return false;
            }

            // Returning true sends the numbered list back to the sender.
            return true;
        }
    }
}
