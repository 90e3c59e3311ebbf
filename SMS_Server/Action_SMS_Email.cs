/*
 * Relays an SMS command to a fixed Address, by email or by SMS according to Mode, as text naming
 * the sender. It always returns false with an empty result, so nothing is sent back, except for
 * the usage hint, which returns true.
 */
using System;

namespace SMS_Server
{
    class Action_SMS_Email : Incoming_Action
    {
        /// <summary>
        /// Exposed through ActionID() widened to long.
        /// </summary>
        public int actionID;
        public string ActionName;
        public string ActionFormat;
        public string[] ParamNames;
        public string Address;
        public SendingMode Mode;

        public ActionTypes ActionType()
        {
            return ActionTypes.SMS_Email;
        }
        public override string ToString()
        {
            return ActionType().ToString();
        }

        public long ActionID()
        {
            return actionID;
        }

        public bool GetResult(string PhoneNumber, object[] Params, out string result)
        {
            // An empty format joins all words with spaces and uses the free-text overload.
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

            // Parses names once, stripping brackets from ActionFormat in place.
            if (this.ParamNames == null)
            {
                ActionFormat = ActionFormat.Replace("[", "").Replace("]", "");
                ParamNames = ActionFormat.Split(' ');
            }

            // A wrong word count returns the usage hint with true so the sender receives it.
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

            // Drops "+" from the number, e.g. sender "+15550100", action "note", words
            // {"buy","milk"} give "15550100 wrote NOTE buy milk".
            string data2 = PhoneNumber.Replace("+","") + " wrote " + ActionName.ToUpper();
            for (int p = 0; p < Params.Length; p++)
            {
                data2 += " ";
                data2 += Params[p];
            }
            
            // EMAIL uses a fixed sender address with the phone number as third argument; SMS texts
            // the relayed line to Address; any other Mode sends nothing.
            if (Mode == SendingMode.EMAIL)
                Global.SendEmail(Address, "noreply@mailer.example", PhoneNumber, data2);
            else if (Mode == SendingMode.SMS)
                Global.SendSMS(Address, data2);


            // False stops the dispatcher from replying to the original sender.
            result = "";
            return false;
        }


        public bool GetResult(string PhoneNumber, string data, out string result)
        {
            // Keeps the "+" and omits the action name, e.g. "+15550100 wrote hello".
            string data2 = PhoneNumber + " wrote " + data;

            if (Mode == SendingMode.EMAIL)
                Global.SendEmail(Address, "noreply@mailer.example", PhoneNumber, data2);
            else if (Mode == SendingMode.SMS)
                Global.SendSMS(Address, data2);

            result = "";
            return false;
        }


        /// <summary>
        /// Selects how the relayed text is delivered to Address.
        /// </summary>
        public enum SendingMode
        {
            SMS, EMAIL
        }
    }
}
