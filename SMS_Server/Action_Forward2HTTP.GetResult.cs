/*
 * Forwards an SMS command to a configured HTTP endpoint as URL-encoded form fields and hands back
 * the endpoint's reply body as the result. The parameter-array overload either joins the words
 * into one message and delegates to the string overload when ActionFormat is empty, or pairs each
 * word with a name parsed from ActionFormat. Both overloads send a GET with a query string or a
 * POST with a body, and on success return HasResponse. On any exception they return false with an
 * empty result: the first logs to the Windows event log, the second writes a row to the ErrorList
 * table.
 */
using System;
using System.Text;
using System.IO;
using System.Net;

namespace SMS_Server
{
    partial class Action_Forward2HTTP : Incoming_Action
    {
        /// <summary>
        /// Names parsed from ActionFormat on the first call, positionally matched to the incoming
        /// parameter array; null until then.
        /// </summary>
        public string[] ParamNames;

        public bool GetResult(string PhoneNumber, object[] Params, out string result)
        {
            // An empty format means free text: the words are joined with single spaces, e.g.
            // {"hello","world"} becomes "hello world" and is sent as the message field.
            if (this.ActionFormat == "")
            {
                string data = "";
                foreach (string item in Params)
                {
                    if (data != "")
                        data += " ";
                    data += item;
                }
                return GetResult(PhoneNumber, data, out result);
            }
            
            // Brackets are stripped and the format is split on spaces, e.g. "[Name] [Age]" becomes
            // {"Name","Age"}; ActionFormat itself is overwritten, and the non-null ParamNames
            // keeps this from running again.
            if (this.ParamNames == null)
            {
                ActionFormat = ActionFormat.Replace("[", "").Replace("]", "");
                ParamNames = ActionFormat.Split(' ');
            }

            // A wrong word count returns a usage hint with true so the caller texts it back, e.g.
            // action "reg" with names Name and Age gives "Please write in the given format REG
            // [Name] [Age]".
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

            // Values are escaped and null becomes empty, e.g.
            // "PhoneNumber=%2B123&Name=Ann&Age=30"; data2 already holds the phone field, so every
            // parameter gets an "&" before it.
            string data2 = "PhoneNumber=" + Uri.EscapeDataString(PhoneNumber ?? "");
            for (int p=0; p<ParamNames.Length; p++)
            {
                if (data2 != "")
                    data2 += "&";
                data2 += ParamNames[p] + "=" + Uri.EscapeDataString(Convert.ToString(Params[p]) ?? "");
            }

            try
            {
                string reqURL = URL;
                // GET carries the fields in the query string; POST writes the same string as the
                // request body.
                if (Method == HttpMetod.GET)
                {
                    reqURL += "?" + data2;
                }
                HttpWebRequest clsRequest = (HttpWebRequest)WebRequest.Create(reqURL);
                clsRequest.Method = Method.ToString();
                if (Method == HttpMetod.POST)
                {
                    StreamWriter sw = new StreamWriter(clsRequest.GetRequestStream());
                    sw.Write(data2);
                    sw.Close();
                }

                // GetResponse throws a WebException for error statuses, which lands in the catch
                // below.
                HttpWebResponse webpageResponse = (HttpWebResponse)clsRequest.GetResponse();
                using (StreamReader sr = new StreamReader(webpageResponse.GetResponseStream()))
                {
                    result = sr.ReadToEnd();
                }
                webpageResponse.Close();
                clsRequest.Abort();
            }
            catch (Exception ex)
            {
                // The error goes to the Application event log under source "SMS Server"; the empty
                // result and false mean nothing is sent to the sender.
                System.Diagnostics.EventLog EventLog1 = new System.Diagnostics.EventLog();
                EventLog1.Log = "Application";
                EventLog1.MachineName = ".";
                EventLog1.Source = "SMS Server";
                EventLog1.WriteEntry("Error in Forward2HTTP: " + ex.Message, System.Diagnostics.EventLogEntryType.Error);
                // An error status comes as a WebException whose response must still be closed.
                if (ex is WebException && ((WebException)ex).Response != null)
                    ((WebException)ex).Response.Close();
                result = "";
                return false; 
            }

            // A successful call always fills result, but the caller only sends it when HasResponse
            // is true.
            return HasResponse;
        }


        /// <summary>
        /// Free-text form: sends just PhoneNumber and message fields, both escaped with null
        /// treated as empty.
        /// </summary>
        public bool GetResult(string PhoneNumber, string data, out string result)
        {
            string data2 = "PhoneNumber=" + Uri.EscapeDataString(PhoneNumber ?? "");
            data2 = data2 + "&message=" + Uri.EscapeDataString(data ?? "");
            try
            {
                string reqURL = URL;
                if (Method == HttpMetod.GET)
                {
                    reqURL += "?" + data2;
                }
                HttpWebRequest clsRequest = (HttpWebRequest)WebRequest.Create(reqURL);
                clsRequest.Method = Method.ToString();
                if (Method == HttpMetod.POST)
                {
                    // The escaped body is plain ASCII, so its UTF-8 byte count equals its
                    // character count.
                    clsRequest.ContentLength = Encoding.UTF8.GetByteCount(data2);
                    StreamWriter sw = new StreamWriter(clsRequest.GetRequestStream());
                    sw.Write(data2);
                    sw.Close();
                }

                HttpWebResponse webpageResponse = (HttpWebResponse)clsRequest.GetResponse();
                using (StreamReader sr = new StreamReader(webpageResponse.GetResponseStream()))
                {
                    result = sr.ReadToEnd();
                }
                webpageResponse.Close();
                clsRequest.Abort();
            }
            catch (Exception ex)
            {
                // Unlike the other overload, failures are stored as a row in the usage database's
                // ErrorList table, with Args left empty.
                if (ex is WebException && ((WebException)ex).Response != null)
                    ((WebException)ex).Response.Close();
                result = "";
                DataAccess da = new DataAccess(Global.GetUsageDatabaseName(), Global.DatabasePassword);

                da.CommandString = "INSERT INTO ErrorList(ClassName, Args, Error, ErrorDate) VALUES (@ClassName, @Args, @Error, @ErrorDate)";
                da.AddParameter("@ClassName", "Forward2HTTP");
                da.AddParameter("@Args", "");
                da.AddParameter("@Error", ex.Message);
                da.AddParameter("@ErrorDate", DateTime.Now);
                da.ExecuteNonQuery();
                da.Close();
                return false; 
            }

           
            // Same contract as above: the reply body is in result, and HasResponse decides whether
            // it is sent.
            return HasResponse;
        }
    }
}
