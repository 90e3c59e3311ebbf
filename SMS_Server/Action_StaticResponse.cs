/*
 * Describes an action whose reply is the fixed ResponseString, reporting itself as StaticResponse
 * through Incoming_Action.
 */
using System;

namespace SMS_Server
{
    public partial class Action_StaticResponse : Incoming_Action
    {
        public int actionID;
        public String ActionName;
        public String ActionFormat;
        public String ResponseString;

        public ActionTypes ActionType()
        {
            return ActionTypes.StaticResponse;
        }
        /// <summary>
        /// Yields "StaticResponse", not ActionName.
        /// </summary>
        public override string ToString()
        {
            return ActionType().ToString();
        }

        public long ActionID()
        {
            return actionID;
        }
    }
}
