using System;

namespace SMS_Server
{
    /// <summary>
    /// One text message, queued in Global.Outbox to be sent or read from the modem into
    /// Global.Inbox; index is its place in the modem's memory.
    /// </summary>
    public class SMSMessage
    {
        public int index;
        public string PhoneNo;
        public string Message;
        public DateTime Time;
        public bool IsProcessed;

        public SMSMessage(string phoneNo, string message)
        {
            PhoneNo = phoneNo;
            Message = message;
            Time = DateTime.Now;
        }
    }
}
