/*
 * Describes an action of type Forward2HTTP: a target URL, a GET or POST method and a HasResponse
 * flag, exposed to Function through the Incoming_Action interface.
 */
using System;

namespace SMS_Server
{
    public partial class Action_Forward2HTTP : Incoming_Action
    {
        public int actionID;
        public String ActionName;
        public String ActionFormat;
        public String URL = "";
        public HttpMetod Method;
        public bool HasResponse;


        public ActionTypes ActionType()
        {
            return ActionTypes.Forward2HTTP;
        }
        /// <summary>
        /// Returns the enum name "Forward2HTTP", so lists show the action's type rather than its
        /// name.
        /// </summary>
        public override string ToString()
        {
            return ActionType().ToString();
        }

        /// <summary>
        /// Widens the int field to the long the interface requires.
        /// </summary>
        public long ActionID()
        {
            return actionID;
        }

        public enum HttpMetod
        {
            GET,POST
        }
    }
}
