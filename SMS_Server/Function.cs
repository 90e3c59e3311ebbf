/*
 * Groups a numbered, named function and its ParamFormat with an ordered list of actions of any
 * Incoming_Action class.
 */
using System;
using System.Collections.Generic;

namespace SMS_Server
{
    public partial class Function
    {
        public int FunctionID;
        public String FunctionName = "";
		public String ParamFormat = "";
        /// <summary>
        /// Starts empty, never null.
        /// </summary>
        public List<Incoming_Action> Actions = new List<Incoming_Action>();

        public override string ToString()
        {
            return FunctionName;
        }
    }
}
