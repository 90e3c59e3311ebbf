/*
 * Holds process-wide state for the server: license fields, detected modems, inbox and outbox
 * queues, and named tasks, plus helpers. Refresh_DeviceList probes every serial port and rebuilds
 * Devices. SendSMS normalises and filters a number and queues the message on Outbox.
 * IncreamentUsages writes a row to the Usages database through DataAccess. SaveBack copies the
 * configuration database file out to the Config folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;

namespace SMS_Server
{
	public static class Global
	{
		public static string Licensed_to;
		public static string CompanyName;
		public static string Email;
		public static string SerialNumber;
		public static bool IsTrial;
		public static DateTime StartDate;
		public static DateTime ExpiryDate;
		public static bool IsValidSerial;
		public static string IMEI;
		public static string ServicePassword;
		public static string ProductID = "SMSSERVER2011.13";
		/// <summary>
		/// When this is null, SendSMS queues to any number; otherwise only numbers starting with
		/// one of these prefixes are queued.
		/// </summary>
		public static string[] AllowedCountryCodes = null;

		public static GSMManager DeviceManager = new GSMManager();
		
		public static List<GSMModem> Devices = new List<GSMModem>();
		public static List<SMS_Server.SMSMessage> Inbox = new List<SMS_Server.SMSMessage>();
		public static List<SMS_Server.SMSMessage> Outbox = new List<SMS_Server.SMSMessage>();
		public static Dictionary<string, Function> Tasks = new Dictionary<string, Function>();

		public static bool ShuttingDown = false;
		public static readonly string DatabasePassword = "YOUR_DATABASE_PASSWORD";
		public static void Refresh_DeviceList()
		{
			System.Diagnostics.EventLog evl;

			// One manager probes each port in turn and is closed on every path where SMSConfig
			// succeeds.
			GSMManager man = new GSMManager();

			string[] portNames = System.IO.Ports.SerialPort.GetPortNames();

			string listedIMEIs = "";

			// Devices is emptied first, so an exception leaves only the modems found before it.
			Devices.Clear();

			foreach (string portName in portNames)
			{
				try
				{
					if (man.SMSConfig(portName))
					{
						// Ports that answer without a manufacturer, model or IMEI are skipped.
						if ((man.Manufacturer == "") || (man.Model == "") || (man.IMEI == ""))
						{
							man.Close();
							continue;
						}

						// listedIMEIs holds the IMEIs seen so far, comma-separated, so a modem
						// answering on two ports is listed only once.
						if (listedIMEIs.IndexOf(man.IMEI) >= 0)
						{
							man.Close();
							continue;
						}

						GSMModem newdevice = new GSMModem(man.Manufacturer + " " + man.Model, portName, man.Model, man.IMEI);

						newdevice.PhoneNumber = man.MyNumber;

						Devices.Add(newdevice);

						if (listedIMEIs != "")
							listedIMEIs += ", ";

						listedIMEIs += man.IMEI;
						man.Close();
					}
				}
				catch (Exception ex)
				{
					// A failure on one port is logged to the Application event log and the loop
					// moves on to the next port.
					evl = new System.Diagnostics.EventLog();
					evl.Log = "Application";
					evl.MachineName = ".";
					evl.Source = "SMS Server";

					evl.WriteEntry("Error refreshing devices: " + ex.Message, System.Diagnostics.EventLogEntryType.Error);
				}
			}
		}

		public static string GetUsageDatabaseName()
		{
			return "Usages";
		}

		public static string GetConfigurationDatabaseName()
		{
			return "ManageConfig";
		}

		public static void SendSMS(string to, string data)
		{
			// The number must be at least two characters long; "0044..." becomes "+44...".
			if (to.Substring(0, 2) == "00")
				to = "+" + to.Substring(2);

			if (AllowedCountryCodes != null)
			{
				bool found = false;

				foreach (string countrycode in AllowedCountryCodes)
				{
					// This is a prefix match: with {"+44"}, "+447..." passes, and a number
					// matching no code is dropped silently.
					if (to.IndexOf(countrycode) == 0)
					{
						found = true;
						break;
					}
				}

				if (!found)
					return;
			}

			// Newlines become spaces and brackets are removed, so any unresolved placeholder is
			// sent as plain words.
			data = data.Replace("\n", " ");
			data = data.Replace("[", "").Replace("]", "");
			SMSMessage msg = new SMSMessage(to, data);
			// Outbox is locked here, so code that reads it should take the same lock.
			lock (Outbox)
				Outbox.Add(msg);
		}

		public static void SendEmail(string to, string from, string subject, string data)
		{
			from = "Example SMS Server<smsserver@mailhost.example>";
			System.Net.Mail.MailMessage message = new System.Net.Mail.MailMessage(from, to);

			message.Subject = subject;
			message.Body = data;
			// The body is sent as HTML.
			message.IsBodyHtml = true;

			System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient("smtp.mailhost.example", 587);
			client.UseDefaultCredentials = false;
			System.Net.NetworkCredential basicCredential = new System.Net.NetworkCredential("YOUR_SMTP_USER", "YOUR_SMTP_PASSWORD");
			client.Credentials = basicCredential;

			// A send failure is logged as an Information entry and not rethrown, and the message
			// and client are disposed afterwards either way.
			try
			{
				client.Send(message);
			}
			catch (Exception ex)
			{
				System.Diagnostics.EventLog evl = new System.Diagnostics.EventLog();
				evl.Log = "Application";
				evl.MachineName = ".";
				evl.Source = "SMS Server";

				evl.WriteEntry("Error while sending e-mail:" + ex.Message, System.Diagnostics.EventLogEntryType.Information);
			}
			message.Dispose();
			client.Dispose();
		}

		public static System.Net.IPAddress GetDefaultIP()
		{
			string host;
			host = System.Net.Dns.GetHostName();
			System.Net.IPAddress[] ip = System.Net.Dns.GetHostEntry(host).AddressList;



			// The first address is the fallback; the loop keeps the last address whose text
			// contains a dot, which picks an IPv4 address when one exists.
			System.Net.IPAddress result = ip[0];

			foreach (System.Net.IPAddress i in ip)
			{
				string taddr = i.ToString();
				if (taddr.IndexOf('.') >= 0)
					result = i;
			}

			return result;
		}
		public static void IncreamentUsages(string functionName)
		{
			// A failure is swallowed: a throw here would send Function.Execute into its "Unknown"
			// branch.
			DataAccess da = null;
			try
			{
				da = new DataAccess(GetUsageDatabaseName(), DatabasePassword);
				da.CommandString = "INSERT INTO Usages (FunctionName, UsageDate) VALUES (@FunctionName, @UsageDate);";
				da.AddParameter("@FunctionName", functionName);
				// DateTime.Now records local time.
				da.AddParameter("@UsageDate", DateTime.Now);
				da.ExecuteNonQuery();
				da.Close();
			}
			catch
			{
				if (da != null) da.Close();
			}
		}
		/// <summary>
		/// Copies ManageConfig.sdf to Config\config.src in 1 KB chunks. Returns false on any I/O
		/// failure.
		/// </summary>
		static bool SaveBack()
		{
			string baseDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

			// The trailing backslash is trimmed the same way as in DataAccess.
			if (baseDirectory[baseDirectory.Length - 1] == '\\')
				baseDirectory = baseDirectory.Substring(0, baseDirectory.Length - 1);

			System.IO.FileStream fs = null;
			System.IO.FileStream fs_w = null;
			try
			{
				fs = new System.IO.FileStream(baseDirectory + "\\App_Data\\ManageConfig.sdf", System.IO.FileMode.Open, System.IO.FileAccess.Read);
				// The Config folder must already exist; otherwise this throws and false is
				// returned.
				fs_w = new System.IO.FileStream(baseDirectory + "\\Config\\config.src", System.IO.FileMode.Create, System.IO.FileAccess.Write);

				int read;

				byte[] content = new byte[1024];

				while (true)
				{
					read = fs.Read(content, 0, content.Length);

					if (read == 0)
						break;

					// A full 1 KB chunk is written directly, and a short final read is copied into
					// an array of exactly that size first.
					if (read == content.Length)
						fs_w.Write(content, 0, read);
					else
					{
						byte[] last = new byte[read];

						for (int i = 0; i < read; i++)
						{
							last[i] = content[i];
						}

						fs_w.Write(last, 0, read);
					}
				}

				fs_w.Close();
				fs.Close();
			}
			catch
			{
				if (fs_w != null) fs_w.Close();
				if (fs != null) fs.Close();
				return false;
			}

			return true;
		}
	}
}
