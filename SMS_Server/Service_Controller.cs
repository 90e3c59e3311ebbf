/*
 * Runs a line-based control protocol over TCP port 2000, on the address from Global.GetDefaultIP,
 * so remote tools can query the GSM device and the queues and submit outgoing SMS. StartServer
 * starts a listener thread that accepts clients and hands each one to its own CommandExecutive
 * thread. Close stops the listener, which makes the blocking accept throw and ends the accept
 * loop. Each session must send the service password as its first line. After that it sends one
 * command per line and receives one reply line per command, until the connection fails or
 * Global.ShuttingDown is set.
 */
using System;
using System.Text;
using System.Threading;
using System.Net.Sockets;
using System.Net;
using System.IO;

namespace SMS_Server
{
    class Service_Controller
    {
        /// <summary>
        /// Set only by StartServer; Close returns early while it is null, so calling Close before
        /// StartServer does nothing.
        /// </summary>
        Thread th;
        TcpListener listener;
        
        public void StartServer()
        {
            th = new Thread(new ThreadStart(StartListening));
            th.Start();
        }

        public void Close()
        {
            if (th == null) return;
            try
            {
                // Stopping the listener first unblocks AcceptTcpClient, and the exception that
                // follows breaks the accept loop.
                listener.Stop();
                th.Abort();
            }
            catch { }
        }
        private void StartListening()
        {
            try
            {
                IPAddress ipAd = Global.GetDefaultIP();
                listener = new TcpListener(ipAd, 2000);
                try
                {
                    listener.Start();
                    System.Diagnostics.EventLog eventLog = new System.Diagnostics.EventLog();
                    eventLog.Log = "Application";
                    eventLog.MachineName = ".";
                    eventLog.Source = "SMS Server";
                    eventLog.WriteEntry("Listening to " + ipAd.ToString() + " on port 2000", System.Diagnostics.EventLogEntryType.Information); 
                }
                catch (Exception e)
                {
                    System.Diagnostics.EventLog eventLog = new System.Diagnostics.EventLog();
                    eventLog.Log = "Application";
                    eventLog.MachineName = ".";
                    eventLog.Source = "SMS Server";
                    eventLog.WriteEntry(e.Message, System.Diagnostics.EventLogEntryType.Error); 
                    // If the port cannot be bound, the thread ends after logging and no client is
                    // ever served.
                    return;
                }

                // ShuttingDown is checked only between accepts, so leaving a blocked accept also
                // depends on the listener being stopped.
                while (!Global.ShuttingDown)
                {
                    try
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        // Each client gets its own thread, so a slow or idle client never holds up
                        // the accept loop or other sessions.
                        Thread thCommand = new Thread(new ParameterizedThreadStart(CommandExecutive));
                        thCommand.Start(client);
                    }
                    catch
                    {
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.EventLog eventLog = new System.Diagnostics.EventLog();
                eventLog.Log = "Application";
                eventLog.MachineName = ".";
                eventLog.Source = "SMS Server";
                eventLog.WriteEntry("Error in service controller: " + e.Message, System.Diagnostics.EventLogEntryType.Error); 
            }
        }

        
        private void CommandExecutive(Object TCP)
        {
            TcpClient client = (TcpClient)TCP;
            NetworkStream clientStream = client .GetStream();
            StreamReader reader = new StreamReader(clientStream );
            StreamWriter writer = new StreamWriter(clientStream );

            // The first line must be the ServicePassword setting; with none set, every client is
            // refused.
            try
            {
                if (reader.ReadLine() != Global.ServicePassword || String.IsNullOrEmpty(Global.ServicePassword))
                {
                    writer.WriteLine("Access denied");
                    writer.Flush();
                    client.Close();
                    return;
                }
            }
            catch
            {
                // A read failure before the password line closes the connection without sending
                // any reply.
                client.Close();
                return;
            }

            while (!Global.ShuttingDown)
            {
                try
                {
                    string command = reader.ReadLine();
                    switch (command)
                    {
                        case "SQ":
                            writer.WriteLine(GetSignalStrength().ToString());
                            break;
                        case "NSQ":
                            writer.WriteLine(MessagesInSendingQue().ToString());
                            break;
                        case "NPQ":
                            writer.WriteLine(MessagesInProcessingQue().ToString());
                            break;
                        case "CD":
                            writer.WriteLine(CurrentDevice());
                            break;
                        case "DL":
                            writer.WriteLine(GetDeviceList());
                            break;
                        // SMS reads two more lines, first the recipients separated by ";" and then
                        // the message text, and replies with the result of SendMessage.
                        case "SMS":
                            string recnum = reader.ReadLine();
                            string smsg = reader.ReadLine();
                            writer.WriteLine(SendMessage(recnum, smsg));
                            break;
                        case "GF":
                            writer.WriteLine(getFunctions());
                            break;
                        default:
                            writer.WriteLine("Invalid command");
                            break;
                    }
                    // Every reply is flushed so the client receives it before it sends its next
                    // command.
                    writer.Flush();
                }
                catch
                {
                    try
                    {
                        writer.Dispose();
                        reader.Dispose();
                    }
                    catch { }
                    // Any read or write failure ends the session; the reader and writer are
                    // disposed before the client is closed.
                    break;
                }
                // The 100 ms pause after each command limits a session to about ten commands per
                // second.
                System.Threading.Thread.Sleep(100);
            }
            client.Close();
        }
        /// <summary>
        /// Each function appears as its name followed by ":" and the full type name of each of its
        /// actions, and functions are separated by "|", for example
        /// "F1:SMS_Server.Action_Forward2TCP|F2".
        /// </summary>
        private string getFunctions()
        {
            string s = "";
            foreach (Function f in Global.Tasks.Values)
            {
                if (s != "") s += "|";
                s += f.FunctionName;
                foreach (Incoming_Action ic in f.Actions)
                {
                    s += ":";
                    s += ic.GetType().ToString();
                }
            }
            return s;
        }
        private string SendMessage(string PhoneNumbers, string Message)
        {
            // Each backtick becomes a carriage return (byte 13), so a multi-line message can
            // travel on one protocol line.
            Message = Message.Replace("`", System.Text.Encoding.ASCII.GetString(new byte[] { 13 }));
            // Spaces are removed before splitting on ";", so "+1 555; +44 1" gives
            // {"+1555","+441"}; a trailing ";" yields an empty entry that is reported as invalid.
            string[] Numbers = PhoneNumbers.Replace(" ", "").Split(';');
            string errorString = "";
            // The length check runs before any number is handled, so an oversized message is sent
            // to nobody.
            if (Message.Length >= 720) return "Message is too large and can't be sent";
            for (int i = 0; i < Numbers.Length; i++)
            {

                string number = Numbers[i];
                // A "00" prefix is rewritten so "0044123" becomes "+44123"; a number that still
                // lacks a leading "+", such as "07123", produces "07123 is not a valid number."
                // and is skipped.
                if (number.StartsWith("00")) number = "+" + number.Substring(2);
                if (number.Length == 0 || number[0] != '+')
                {
                    if (errorString != "") errorString += " ";
                    errorString += number + " is not a valid number.";
                }
                else
                    Global.SendSMS(number, Message);
            }
            // An unconfigured device replaces any per-number errors with a single device message,
            // even though the valid numbers were already passed to Global.SendSMS.
            if (!Global.DeviceManager.SystemConfigured) errorString = "There is an issue with the GSM device";
            else if (errorString == "") errorString = "SUCCESS";
            return errorString;
        }
        private string GetDeviceList()
        {
            string ret = "";
            // The device list is refreshed on every request, so the reply reflects the current
            // state.
            Global.Refresh_DeviceList();
            for (int i = 0; i < Global.Devices.Count; i++)
            {
                if (ret != "") ret += "|";
                // Each device is written as "name,IMEI,phone,port", and devices are separated by
                // "|".
                ret = ret + Global.Devices[i].DeviceName + "," + Global.Devices[i].IMEINumber + "," + Global.Devices[i].PhoneNumber + "," + Global.Devices[i].PortName;
            }
            return ret;
        }

        private string CurrentDevice()
        {
            string ret;
            try
            {
                if (!Global.DeviceManager.SystemConfigured)
                {
                    ret = "";
                }
                else
                {
                    // Uses the same comma layout as the device list, with manufacturer and model
                    // joined by a space in the first field; an empty reply means there is no
                    // configured device or an error occurred.
                    ret = Global.DeviceManager.Manufacturer + " " + Global.DeviceManager.Model + "," + Global.DeviceManager.IMEI + "," + Global.DeviceManager.MyNumber + "," + Global.DeviceManager.comPort.PortName;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.EventLog eventLog = new System.Diagnostics.EventLog();
                eventLog.Log = "Application";
                eventLog.MachineName = ".";
                eventLog.Source = "SMS Server";
                eventLog.WriteEntry("Geting Device Data: " + ex.Message, System.Diagnostics.EventLogEntryType.Error); 
                ret = "";
            }
            return ret;
        }

        private int MessagesInSendingQue()
        {
            // The sending queue is reported as the Outbox count, and the processing queue below is
            // reported as the Inbox count.
            return Global.Outbox.Count;
        }

        private int MessagesInProcessingQue()
        {
            return Global.Inbox.Count;
        }

        private int GetSignalStrength()
        {
            try
            {
                // 0 is returned both when no device is configured and when reading fails, so a
                // client cannot tell these cases apart from a real zero signal.
                if (!Global.DeviceManager.SystemConfigured) return 0;
                return Global.DeviceManager.SignalStrength;
            }
            catch (Exception ex)
            {
                System.Diagnostics.EventLog eventLog = new System.Diagnostics.EventLog();
                eventLog.Log = "Application";
                eventLog.MachineName = ".";
                eventLog.Source = "SMS Server";
                eventLog.WriteEntry("Geting Signal Strength: " + ex.Message, System.Diagnostics.EventLogEntryType.Error); 
                return 0;
            }
        }
    }
}
