/*
 * Dispatches an incoming SMS to the Function registered under its first word, uppercased, in
 * Global.Tasks. Remaining words go to each of its actions; any action returning true has its
 * result texted back, and the keyword's usage count is incremented. If anything outside the
 * per-action try throws, including the lookup, the message goes to the "Unknown" function instead.
 * False is returned only when that fallback also fails.
 */
using System;
using System.Collections.Generic;

namespace SMS_Server
{
    public partial class Function
    {
        public static bool Execute(SMSMessage sms)
        {
            string phoneno = sms.PhoneNo;
            string text2 = sms.Message;

            // Newlines become spaces and the ends are trimmed, e.g. "reg Ann\n30" gives keyword
            // "reg".
            text2 = text2.Replace("\n", " ");
            text2 = text2.Trim();
            string fnc = text2.Split(' ')[0];
            Function f = null;
            try
            {
                // A lookup that throws sends control to the Unknown fallback below.
                f = Global.Tasks[fnc.ToUpper()];

                // After Trim the text cannot end in a space, so the else branch means a lone
                // keyword; splitting the resulting "" still yields one empty word.
                if (text2.IndexOf(' ') >= 0 && text2.IndexOf(' ')<text2.Length-1)
                    text2 = text2.Substring(text2.IndexOf(' ') + 1);
                else text2 = "";
                string[] parms = text2.Split(' ');
                // Each action's exception is logged here so the remaining actions still run.
                foreach (Incoming_Action ac in f.Actions)
                {
                    string result = "";
                    try
                    {
                        if (ac.GetResult(phoneno, parms, out result))
                            Global.SendSMS(phoneno, result);
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.EventLog EventLog1 = new System.Diagnostics.EventLog();
                        EventLog1.Log = "Application";
                        EventLog1.MachineName = ".";
                        EventLog1.Source = "SMS Server";
                        EventLog1.WriteEntry("Error executing action: " + ex.Message, System.Diagnostics.EventLogEntryType.Error);
                    }
                }
                // Counted under the keyword as typed, not uppercased.
                Global.IncreamentUsages(fnc);
                return true;
            }
            catch
            {
                try
                {
                    // When the lookup failed, text2 still holds the whole message, so these
                    // actions also receive the keyword as their first word.
                    f = Global.Tasks["Unknown"];
                    string[] parms = text2.Split(' ');
                    foreach (Incoming_Action ac in f.Actions)
                    {
                        string result = "";
                        try
                        {
                            if (ac.GetResult(phoneno, parms, out result))
                                Global.SendSMS(phoneno, result);
                        }
                        catch (Exception ex)
                        {
                            System.Diagnostics.EventLog EventLog1 = new System.Diagnostics.EventLog();
                            EventLog1.Log = "Application";
                            EventLog1.MachineName = ".";
                            EventLog1.Source = "SMS Server";
                            EventLog1.WriteEntry("Error executing action: " + ex.Message, System.Diagnostics.EventLogEntryType.Error);
                        }
                    }
                    Global.IncreamentUsages("Unknown");
                    return true;
                }
                catch
                {
                    // Neither the keyword nor "Unknown" could be handled; this is logged and false
                    // returned.
                    f = null;
                    System.Diagnostics.EventLog EventLog1 = new System.Diagnostics.EventLog();
                    EventLog1.Log = "Application";
                    EventLog1.MachineName = ".";
                    EventLog1.Source = "SMS Server";
                    EventLog1.WriteEntry("Even Unknown function could not be found", System.Diagnostics.EventLogEntryType.Error);
                    return false;
                }
            }
        }
    }
}
