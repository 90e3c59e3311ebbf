/*
 * Builds the reply for a static response action. With no format it returns the fixed response.
 * Otherwise it substitutes the sender's parameters into the bracketed placeholders of the
 * response, or returns a usage hint when the parameter count does not match. It always returns
 * true.
 */
using System;
using System.Text;

namespace SMS_Server
{
	partial class Action_StaticResponse : Incoming_Action
	{
		public string[] ParamNames;

		public bool GetResult(string PhoneNumber, object[] Params, out string result)
		{
			if (ActionFormat == "")
			{
				result = ResponseString;
			}
			else
			{
				if (ParamNames == null)
				{
					// ActionFormat is rewritten without brackets, so after the first call
					// ParamNames is cached; "[name] [city]" gives {"name","city"}.
					ActionFormat = ActionFormat.Replace("[", "").Replace("]", "");
					ParamNames = ActionFormat.Split(' ');
				}

				if (Params.Length != ParamNames.Length)
				{
					result = "Please write in the given format" + Encoding.ASCII.GetString(new byte[] { 13, 10 }) + ActionName.ToUpper();

					// With ActionName "reg", the hint's second line reads "REG [name] [city]".
					for (int i = 0; i < ParamNames.Length; i++)
					{
						result += " ";
						result = result + "[" + ParamNames[i] + "]";
					}

					return true;
				}

				result = ResponseString;

				for (int i = 0; i < ParamNames.Length; i++)
					result = result.Replace("[" + ParamNames[i] + "]", Params[i].ToString());
			}

			return true;
		}
	}

}
