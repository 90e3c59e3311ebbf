using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;

namespace SMS_Server
{
    /// <summary>
    /// Drives a GSM modem on a serial port with AT commands in text mode. Each command is written,
    /// then the answer is read until OK or ERROR, since DataReceived is not raised everywhere.
    /// </summary>
    public class GSMManager
    {
        public SerialPort comPort;
        public bool SystemConfigured;
        public string Manufacturer = "";
        public string Model = "";
        public string IMEI = "";
        public string MyNumber = "";
        public string DeviceIdentity = "";
        public int SignalStrength;

        public enum ReadIncommingSMSType
        {
            REC_UNREAD
        }

        /// <summary>
        /// Opens portName at 9600 8N1 and reads the modem's identity. Any failure or time-out
        /// closes the port and returns false.
        /// </summary>
        public bool SMSConfig(string portName)
        {
            Close();
            try
            {
                comPort = new SerialPort(portName, 9600, Parity.None, 8, StopBits.One);
                comPort.ReadTimeout = 3000;
                comPort.WriteTimeout = 3000;
                comPort.Open();

                Execute("AT\r", "OK\r\n");
                Execute("ATE0\r", "OK\r\n");
                Execute("AT+CMGF=1\r", "OK\r\n");
                Manufacturer = Answer("AT+CGMI");
                Model = Answer("AT+CGMM");
                IMEI = Answer("AT+CGSN");
                DeviceIdentity = Answer("ATI");

                // "+CNUM: "","+15550000",145" gives +15550000; a modem that knows no number of its
                // own may answer ERROR.
                MyNumber = "";
                try
                {
                    string[] cnum = Answer("AT+CNUM").Split('"');
                    if (cnum.Length > 3)
                        MyNumber = cnum[3];
                }
                catch { }

                SystemConfigured = true;
                return true;
            }
            catch
            {
                Close();
                return false;
            }
        }

        public void Close()
        {
            SystemConfigured = false;
            try
            {
                if (comPort != null && comPort.IsOpen)
                    comPort.Close();
            }
            catch { }
        }

        public void SendSMS(SMSMessage msg)
        {
            Execute("AT+CMGS=\"" + msg.PhoneNo + "\"\r", "> ");
            Execute(msg.Message + (char)26, "OK\r\n");
        }

        /// <summary>
        /// Each "+CMGL: index,stat,number,,time" header and the text lines under it give one
        /// message.
        /// </summary>
        public List<SMSMessage> ReadIncommingSMS(ReadIncommingSMSType type)
        {
            List<SMSMessage> messages = new List<SMSMessage>();
            string answer = Execute("AT+CMGL=\"" + type.ToString().Replace('_', ' ') + "\"\r", "OK\r\n");
            SMSMessage msg = null;
            foreach (string line in answer.Substring(0, answer.LastIndexOf("OK")).Split(new string[] { "\r\n" }, StringSplitOptions.None))
            {
                if (line.StartsWith("+CMGL:"))
                {
                    string[] fields = line.Split('"');
                    msg = new SMSMessage(fields[3], "");
                    msg.index = int.Parse(fields[0].Substring(6).Trim(' ', ','));
                    DateTime.TryParseExact(fields[fields.Length - 2].Substring(0, 17), "yy/MM/dd,HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out msg.Time);
                    messages.Add(msg);
                }
                else if (msg != null && line != "")
                {
                    if (msg.Message != "")
                        msg.Message += "\n";
                    msg.Message += line;
                }
            }
            return messages;
        }

        public void DeleteExistingSMS(int index)
        {
            Execute("AT+CMGD=" + index + "\r", "OK\r\n");
        }

        /// <summary>
        /// "+CSQ: rssi,ber" gives rssi*100/31, the 0-100 figure shown to the user; 99 (unknown)
        /// gives 0.
        /// </summary>
        public void GetSignalStrength()
        {
            string answer = Answer("AT+CSQ");
            int rssi = int.Parse(answer.Substring(answer.IndexOf(':') + 1).Split(',')[0].Trim());
            SignalStrength = (rssi == 99) ? 0 : rssi * 100 / 31;
        }

        private string Answer(string command)
        {
            string answer = Execute(command + "\r", "OK\r\n");
            return answer.Substring(0, answer.LastIndexOf("OK")).Trim();
        }

        /// <summary>
        /// Writes command and reads until the answer ends with expected; ERROR or a time-out
        /// throws.
        /// </summary>
        private string Execute(string command, string expected)
        {
            comPort.DiscardInBuffer();
            comPort.Write(command);
            string answer = "";
            byte[] buffer = new byte[256];
            while (!answer.EndsWith(expected))
            {
                if (answer.EndsWith("ERROR\r\n"))
                    throw new Exception("The modem answered ERROR to " + command.Trim());
                answer += comPort.Encoding.GetString(buffer, 0, comPort.Read(buffer, 0, buffer.Length));
            }
            return answer;
        }
    }
}
