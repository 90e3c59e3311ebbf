/*
 * Runs a background loop that first configures the GSM modem whose IMEINumber equals Global.IMEI
 * and then, on each pass, sends at most one queued outbound SMS, moves unread incoming messages
 * into Global.Inbox and polls signal strength. StartController starts the loop on a new thread and
 * Close aborts it. The loop ends when Global.ShuttingDown is set or the selected modem is not
 * found. Any exception in a pass is written to the Application event log and followed by a
 * five-second pause.
 */
using System;
using System.Collections.Generic;

namespace SMS_Server
{
    class Device_Controller
    {
        private System.Threading.Thread th;
        public void StartController()
        {
            th = new System.Threading.Thread(StartControlling);
            th.Start();
        }
        public void Close()
        {
            if (th == null) return;

            try
            {
                // Any exception from Abort is swallowed, so Close does not throw, and it returns
                // at once if the controller was never started.
                th.Abort();
            }
            catch { }
        }
        private void StartControlling()
        {
            System.Diagnostics.EventLog log = new System.Diagnostics.EventLog();
            log.Log = "Application";
            log.MachineName = ".";
            log.Source = "SMS Server";
            log.WriteEntry("Starting device controller", System.Diagnostics.EventLogEntryType.Information);

            while (!Global.ShuttingDown)
            {
                try
                {
                    if (!Global.DeviceManager.SystemConfigured)
                    {

                        // The device list is re-read on each unconfigured pass before the search
                        // for the modem's port.
                        Global.Refresh_DeviceList();

                        string port_name = "";
                        foreach (GSMModem device in Global.Devices)
                        {
                            if (device.IMEINumber == Global.IMEI)
                            {
                                port_name = device.PortName;
                                break;
                            }
                        }

                        // An empty port name means no modem matched, and break ends the loop, so
                        // the thread stops for good.
                        if (port_name == "")
                        {
                            log.WriteEntry("Selected device with IMEI:" + Global.IMEI + " has not been found", System.Diagnostics.EventLogEntryType.Error);
                            break;
                        }

                        // A false result from SMSConfig waits five seconds before the next
                        // configuration attempt.
                        if(!Global.DeviceManager.SMSConfig(port_name))
                            System.Threading.Thread.Sleep(5000);
                    }
                    else
                    {
                        if (Global.Outbox.Count > 0)
                        {
                            SMSMessage msg;
                            // The message leaves the outbox before sending, so if SendSMS throws
                            // it is not retried. Other threads add to Outbox through Global.SendSMS.
                            lock (Global.Outbox)
                            {
                                msg = Global.Outbox[0];
                                Global.Outbox.RemoveAt(0);
                            }
                            Global.DeviceManager.SendSMS(msg);
                            System.Threading.Thread.Sleep(100);
                        }

                        // Each unread message is added to Inbox under its lock before it is
                        // deleted from the device by its index.
                        List<SMSMessage> messages = Global.DeviceManager.ReadIncommingSMS(GSMManager.ReadIncommingSMSType.REC_UNREAD);
                        foreach (var item in messages)
                        {
                            lock (Global.Inbox)
                                Global.Inbox.Add(item);
                            Global.DeviceManager.DeleteExistingSMS(item.index);
                        }
                        System.Threading.Thread.Sleep(100);

                        Global.DeviceManager.GetSignalStrength();
                        System.Threading.Thread.Sleep(100);
                    }
                }
                catch (Exception ex)
                {
                    // This catch covers both the configuration and the send/receive branches.
                    log.WriteEntry("Error in device controller:" + ex.Message, System.Diagnostics.EventLogEntryType.Error);
                    System.Threading.Thread.Sleep(5000);
                }
            }
        }
    }
}
