/*
 * Forwards an incoming SMS to a TCP endpoint as one line of "key=value" pairs joined by "&", and
 * returns the single line the endpoint sends back. When ActionFormat is empty, the string overload
 * joins the words with spaces and sends them under one "message" key. Otherwise the array overload
 * matches the words by position to names parsed from ActionFormat. Both overloads use one-second
 * send and receive timeouts and return false with an empty result on any connection or I/O
 * failure. On success they return HasResponse, which tells the caller whether the reply should be
 * used.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Net;

namespace SMS_Server
{
    class Action_Forward2TCP : Incoming_Action
    {
        public int actionID;
        public string ActionName;
        public string ActionFormat;
        /// <summary>
        /// Parsed from ActionFormat on the first call of the array overload and cached here; only a
        /// null value triggers the parse.
        /// </summary>
        public string[] ParamNames;
        public string IP;
        public int Port;
        /// <summary>
        /// Returned after a successful exchange, so the reply read from the endpoint is reported as
        /// usable only when this is true.
        /// </summary>
        public bool HasResponse;

        public ActionTypes ActionType()
        {
            return ActionTypes.Forword2TCP;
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
        /// "%", "&", "=" and line breaks in the sender's words are percent-escaped, so they cannot
        /// add fields or lines to the message.
        /// </summary>
        static string Escape(object value)
        {
            // "%" is replaced first so the "%" added by the later replacements is not escaped
            // again; for example "a=b&c" becomes "a%3Db%26c".
            return Convert.ToString(value).Replace("%", "%25").Replace("&", "%26").Replace("=", "%3D").Replace("\r", "%0D").Replace("\n", "%0A");
        }
        public bool GetResult(string PhoneNumber, object[] Params, out string result)
        {
            if (ActionFormat == "")
            {
                string s = "";
                // The words are joined with single spaces, so {"hi","there"} is sent as "hi
                // there".
                foreach (string ss in Params)
                {
                    if (s != "") s += " ";
                    s += ss;
                }
                return GetResult(PhoneNumber, s, out result);
            }

            if (ParamNames == null)
            {
                // ActionFormat itself is overwritten with the brackets removed, so "[name] [age]"
                // becomes "name age" and ParamNames becomes {"name","age"}; later calls reuse
                // these cached names.
                ActionFormat = ActionFormat.Replace("[", "").Replace("]", "");
                ParamNames = ActionFormat.Split(' ');
            }

            // A count mismatch returns a usage hint with true, so the hint goes back as a reply
            // and the endpoint is never contacted; an action "reg" with names name and age gives
            // "Please write in the given format REG [name] [age]".
            if (Params.Length != ParamNames.Length)
            {
                string s = "Please write in the given format " + this.ActionName.ToUpper();
                for (int i = 0; i < ParamNames.Length; i++)
                {
                    s += " ";
                    s += "[" + ParamNames[i] + "]";
                }
                result = s;
                return true;
            }

            string message = "PhoneNumber=" + PhoneNumber;
            for (int i = 0; i < ParamNames.Length; i++)
            {
                // message always starts with the PhoneNumber pair, so every parameter is preceded
                // by "&".
                if (message != "") message += "&";
                message += ParamNames[i] + "=" + Escape(Params[i]);
            }
            TcpClient client = new TcpClient();
            try
            {
                // IP must be a literal address because Parse does not resolve host names; a parse
                // failure is handled by the catch below.
                client.Connect(System.Net.IPAddress.Parse(IP), Port);
                client.SendTimeout = 1000;
                client.ReceiveTimeout = 1000;

                StreamWriter wr = new StreamWriter(client.GetStream());
                wr.WriteLine(message);
                wr.Flush();

                result = "";
                StreamReader re = new StreamReader(client.GetStream());
                // Only the first line of the reply is kept, and a null from a stream the endpoint
                // has closed concatenates as an empty string.
                result = result + re.ReadLine();

                client.Close();
            }
            catch (Exception ex)
            {
                System.Diagnostics.EventLog eventLog = new System.Diagnostics.EventLog();
                eventLog.Log = "Application";
                eventLog.MachineName = ".";
                eventLog.Source = "SMS Server";
                eventLog.WriteEntry("Error in Forward2TCP: " + ex.Message, System.Diagnostics.EventLogEntryType.Error);
                client.Close();

                result = "";
                return false;
            }
            return HasResponse;
        }
        public bool GetResult(string PhoneNumber, string data, out string result)
        {
            string message = "PhoneNumber=" + PhoneNumber;
            // The whole text is escaped and sent as the value of a single "message" key.
            message = message + "&message=" + Escape(data);

            TcpClient client = new TcpClient();
            try
            {
                client.Connect(System.Net.IPAddress.Parse(IP), Port);
                client.SendTimeout = 1000;
                client.ReceiveTimeout = 1000;
                StreamWriter wr = new StreamWriter(client.GetStream());
                wr.WriteLine(message);
                wr.Flush();

                result = "";
                StreamReader re = new StreamReader(client.GetStream());
                result = result + re.ReadLine();

                client.Close();
            }
            catch (Exception ex)
            {
                client.Close();
                result = "";
                // This overload records failures in the ErrorList table of the usage database
                // rather than in the event log.
                DataAccess db = new DataAccess(Global.GetUsageDatabaseName(), Global.DatabasePassword);
                db.CommandString = "INSERT INTO ErrorList(ClassName, Args, Error, ErrorDate) VALUES (@ClassName, @Args, @Error, @ErrorDate)";
                db.AddParameter("@ClassName", "Forward2TCP");
                db.AddParameter("@Args", "");
                db.AddParameter("@Error", ex.Message);
                db.AddParameter("@ErrorDate", DateTime.Now);
                db.ExecuteNonQuery();
                db.Close();
                return false;
            }
            return HasResponse;
        }
    }
}
