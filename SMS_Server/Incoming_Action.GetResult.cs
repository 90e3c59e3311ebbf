namespace SMS_Server
{
    /// <summary>
    /// Handler for a command sent by text message; returns whether it succeeded and sets the reply
    /// text in result.
    /// </summary>
    public partial interface Incoming_Action
    {
        /// <summary>
        /// Processes messages like: 
        /// [+cns:username,password]!get.name
        /// or
        /// [+cns:token]!get.sms
        /// </summary>
        /// <param name="PhoneNumber">Senders Phone number</param>
        /// <param name="Params">Parameters specified between the brackets in the message</param>
        /// <param name="result">Result to send to the sender</param>
        bool GetResult(string PhoneNumber, object[] Params, out string result);
    }
}
