/*
 * Inserts a row built from an SMS command into a configured table and optionally reads values back
 * to form a reply. Columns holds comma-separated "column=[token]" pairs, where the token is
 * [PhoneNumber], [Date] or a parameter name taken from ActionFormat, and each column gets a
 * same-named SQL parameter. Connector picks the ODBC, OLE DB or SQL data-access class. A wrong
 * word count returns a usage hint with true; errors and unknown tokens are logged and return
 * false. With HasResponse set, the inserted row is selected again by all inserted columns and
 * ResponseFormat is filled from the first match.
 */
using System;
using System.Text;

namespace SMS_Server
{
    partial class Action_Insert : Incoming_Action
    {
        /// <summary>
        /// Names parsed from ActionFormat on the first call; their positions index into the
        /// parameter array.
        /// </summary>
        public string[] ParamNames;

        public bool GetResult(string PhoneNumber, object[] Params, out string result)
        {
            // Strips brackets and splits on spaces, overwriting ActionFormat, so this runs only
            // once per instance.
            if (this.ParamNames == null)
            {
                ActionFormat = ActionFormat.Replace("[", "").Replace("]", "");
                ParamNames = ActionFormat.Split(' ');
            }

            // A count mismatch returns "Please write in the given format NAME [a] [b]" with true
            // so it is texted back.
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
                // Odbc and OleDb pick their own classes; any other Connector value uses
                // SQLDataAccess.
                if (Connector == Connectors.Odbc)
                    da = new OdbcDataAccess(ConnectionString);
                else if (Connector == Connectors.OleDb)
                    da = new OleDataAccess(ConnectionString);
                else
                    da = new SQLDataAccess(ConnectionString);

                // E.g. "Name=[Name],Phone=[PhoneNumber],Created=[Date]"; every entry must contain
                // '=', since later Split('=')[1] throws otherwise and that is caught as an error.
                string[] results = Columns.Split(',');

                // With the example above this yields "INSERT INTO T(Name,Phone,Created) VALUES
                // (@Name,@Phone,@Created);", the trailing commas trimmed.
                string cname = "INSERT INTO " + TableName + "(";
                for (int t = 0; t < results.Length; t++)
                    cname += results[t].Split('=')[0] + ",";
                if (cname[cname.Length - 1] == ',')
                    cname = cname.Substring(0, cname.Length - 1);
                cname += ") VALUES (";
                for (int t = 0; t < results.Length; t++)
                    cname += "@" + results[t].Split('=')[0] + ",";
                if (cname[cname.Length - 1] == ',')
                    cname = cname.Substring(0, cname.Length - 1);
                cname += ");";
                da.CommandString = cname;
                // Binds one value per column, decided by the token after '='.
                for (int t = 0; t < results.Length; t++)
                    if (results[t].Split('=')[1] == "[PhoneNumber]")
                    {
                        da.AddParameter("@" + results[t].Split('=')[0], PhoneNumber);
                    }
                    else if (results[t].Split('=')[1] == "[Date]")
                    {
                        // OLE DB receives the current time as an OLE Automation double; other
                        // connectors get a DateTime.
                        if (Connector == Connectors.OleDb)
                            da.AddParameter("@" + results[t].Split('=')[0], DateTime.Now.ToOADate());
                        else
                            da.AddParameter("@" + results[t].Split('=')[0], DateTime.Now);
                    }
                    else
                    {
                        // The token is compared with each parameter name in order and the first
                        // match binds the word at that position, unchanged.
                        bool fnd = false;
                        for (int r = 0; r < ParamNames.Length; r++)
                            if (results[t].Split('=')[1] == "[" + ParamNames[r] + "]")
                            {
                                da.AddParameter("@" + results[t].Split('=')[0], Params[r]);
                                fnd = true;
                                break;
                            }
                        // A token that names no parameter is logged and stops before anything is
                        // executed.
                        if (fnd == false)
                        {
                            System.Diagnostics.EventLog EventLog1 = new System.Diagnostics.EventLog();
                            EventLog1.Log = "Application";
                            EventLog1.MachineName = ".";
                            EventLog1.Source = "SMS Server";
                            EventLog1.WriteEntry("Error in Insert: Parameter name has not been defined. Please re-check using SMS server manager", System.Diagnostics.EventLogEntryType.Error);
                            result = "";
                            return false;
                        }
                    }

                // The insert runs with every bound parameter.
                da.ExecuteNonQuery();

                // Without a response, result is empty and the final return of HasResponse gives
                // false.
                if (!HasResponse)
                {
                    da.Close();
                    result = "";
                   }
                else
                {
                    // Builds "SELECT r1,r2 FROM T WHERE Name=@Name AND Phone=@Phone ...;" and adds
                    // no new parameters, relying on those bound for the insert.
                    string[] Resps = ResponseColumns.Split(',');

                    string cname2 = "SELECT ";
                    for (int p = 0; p < Resps.Length; p++)
                        cname2 += Resps[p] + ",";
                    if (cname2[cname2.Length - 1] == ',')
                        cname2 = cname2.Substring(0, cname2.Length - 1);
                    cname2 += " FROM " + TableName + " WHERE ";
                    for (int t = 0; t < results.Length; t++)
                        cname2 += results[t].Split('=')[0] + "=@" + results[t].Split('=')[0] + " AND ";
                    // Removes the last five-character " AND " joiner.
                    if (cname2.Substring(cname2.Length - 5) == " AND ")
                        cname2 = cname2.Substring(0, cname2.Length - 5);
                    cname2 += ";";

                    da.CommandString = cname2;
                    da.ExecuteReader();
                    // Each "[column]" in the template is replaced with that column's value from
                    // the first row, null giving empty, e.g. "Hi [Name]" becomes "Hi Ann".
                    string response = ResponseFormat;
                    bool first = false;
                    // Only the first matching row is read.
                    if (da.Reader.Read())
                    {
                        for (int p = 0; p < Resps.Length; p++)
                        {
                            if (da.Reader.IsDBNull(p))
                                response = response.Replace("[" + Resps[p] + "]", "");
                            else
                                response = response.Replace("[" + Resps[p] + "]", da.Reader.GetString(p));

                        }
                        first = true;
                    }
                    da.Reader.Close();
                    da.Close();
                    // If no row came back, result is empty and false is returned.
                    if (first)
                        result = response;
                    else
                    {
                        result = "";
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and the data access closed if it was created.
                System.Diagnostics.EventLog EventLog1 = new System.Diagnostics.EventLog();
                EventLog1.Log = "Application";
                EventLog1.MachineName = ".";
                EventLog1.Source = "SMS Server";
                EventLog1.WriteEntry("Error in Insert: " + ex.Message, System.Diagnostics.EventLogEntryType.Error);
                if (da != null) da.Close();
                result = "";
                return false;
            }

            // Reached only on success; true here means a filled response is returned.
            return HasResponse;
        }
    }
}
