/*
 * Drains Global.Inbox on a background thread started by RunProcessor, one message at a time. Each
 * message is passed to Function.Execute and then recorded, along with that result, in the Inbox
 * table of the usage database. Close aborts the thread. The loop waits five seconds while the
 * inbox is empty and 100 ms after each message, and stops once Global.ShuttingDown is set.
 */
namespace SMS_Server
{
    class Message_Processor
    {
        private System.Threading.Thread th;
        public void RunProcessor()
        {
            th = new System.Threading.Thread(StartProcessing);
            th.Start();
        }
        public void Close()
        {
            if (th == null) return;

            try
            {
                th.Abort();
            }
            catch { }
        }
        private void StartProcessing()
        {
            System.Diagnostics.EventLog log = new System.Diagnostics.EventLog();
            log.Log = "Application";
            log.MachineName = ".";
            log.Source = "SMS Server";
            log.WriteEntry("Message processor has started", System.Diagnostics.EventLogEntryType.Information);


            while (!Global.ShuttingDown)
            {
                // With an empty inbox, a newly added message can wait up to five seconds before it
                // is handled.
                if (Global.Inbox.Count == 0)
                {
                    System.Threading.Thread.Sleep(5000);
                    continue;
                }

                SMSMessage msg;
                // Removed before processing, so a message that fails in Execute or the insert is
                // not picked up again. The device controller adds to Inbox on its own thread.
                lock (Global.Inbox)
                {
                    msg = Global.Inbox[0];
                    Global.Inbox.RemoveAt(0);
                }

                // The result of Execute is stored as IsProcessed, and the row is written whether
                // it is true or false.
                msg.IsProcessed = Function.Execute(msg);

                DataAccess da = null;
                // A database failure is logged with the sender and text, and the message is then
                // dropped. Close runs in the catch only if the DataAccess object was created.
                try
                {
                    da = new DataAccess(Global.GetUsageDatabaseName(), Global.DatabasePassword);
                    da.CommandString = "INSERT INTO Inbox (PhoneNumber, Message, IsProcessed, DateReceived) VALUES (@PhoneNumber, @Message, @IsProcessed, @DateReceived);";
                    da.AddParameter("@PhoneNumber", msg.PhoneNo);
                    da.AddParameter("@Message", msg.Message);
                    da.AddParameter("@IsProcessed", msg.IsProcessed);
                    da.AddParameter("@DateReceived", msg.Time);

                    da.ExecuteNonQuery();
                    da.Close();
                }
                catch (System.Exception ex)
                {
                    if (da != null) da.Close();
                    log.WriteEntry("Error storing the message from " + msg.PhoneNo + ": " + msg.Message + ": " + ex.Message, System.Diagnostics.EventLogEntryType.Error);
                }


                System.Threading.Thread.Sleep(100);
            }
        }
    }
}
