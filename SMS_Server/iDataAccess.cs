/*
 * Abstract version of DataAccess's members that returns a generic IDataReader. The constructor
 * accepts a connection string but does nothing with it, so any subclass must keep and use the
 * string itself.
 */
using System.Data;

namespace SMS_Server
{
	public abstract class iDataAccess
	{
		public abstract string CommandString
		{
			get;
			set;
		}

		public abstract ConnectionState State
		{
			get;
		}

		public abstract void AddParameter(string ParamName, object value);
		public abstract void SetParameter(string ParamName, object value);
		public abstract void RemoveParameter(string ParamName);
		public abstract object GetParameter(string ParamName);
		public abstract void ClearParameters();

		public abstract IDataReader Reader
		{
			get;
		}
		public abstract void ExecuteReader();
		public abstract void ExecuteNonQuery();
		public abstract void Close();
		public iDataAccess(string ConnectionString)
		{
		}

	}
}
