using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using SMS_Server;
using Xunit;

/// <summary>
/// The program as README starts it: start.sh with the stand-in modem, whose input gives SMS and
/// whose output shows the SMS sent, and the control port on Global.GetDefaultIP.
/// </summary>
public class ProgramTests
{
    /// <summary>
    /// Four levels above the test output folder is taken as the root that holds start.sh and the
    /// stubs folder.
    /// </summary>
    public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));
    const string Imei = "356938035643809";
    /// <summary>
    /// The answer expected from the CD and DL commands: the modem name, the IMEI and the number
    /// start.sh is given, and the port.
    /// </summary>
    const string Modem = "StandIn GSM Modem," + Imei + ",+15550000,/dev/ttyUSB0";
    const string ConfigFile = "/usr/share/Config/config.src";
    const string UsagesFile = "/usr/share/App_Data/Usages.sdf";
    const string Password = "s3cret";

    [Fact]
    public void AnswersAnSmsAndTheControlPort()
    {
        // The usage database is deleted and the configuration is copied fresh, then given a HELLO
        // function, its static reply, the IMEI that start.sh passes and the password that Ask
        // sends.
        File.Delete(UsagesFile);
        Directory.CreateDirectory(Path.GetDirectoryName(ConfigFile));
        File.Copy(Root + "/stubs/download/downloads/config.txt", ConfigFile, true);
        Sql(ConfigFile, "INSERT INTO Functions VALUES('HELLO',1,''); INSERT INTO Action_Static VALUES('HELLO','HELLO','Hello there',1); INSERT INTO General_Config VALUES('IMEI','" + Imei + "'); INSERT INTO General_Config VALUES('ServicePassword','" + Password + "');");
        using (Started program = new Started())
        {
            WaitFor(() => Ask("CD") == Modem);
            program.Modem.WriteLine("+15551234 HELLO");
            program.WaitForSent("SENT +15551234 Hello there");
            // The handled message must be stored in Inbox with IsProcessed set to 1.
            WaitFor(() => Sql(UsagesFile, "SELECT PhoneNumber, Message, IsProcessed FROM Inbox;") == "+15551234|HELLO|1\n");
            Assert.Equal("HELLO\n", Sql(UsagesFile, "SELECT FunctionName FROM Usages;"));

            Assert.Equal("HELLO:SMS_Server.Action_StaticResponse|Unknown", Ask("GF"));
            Assert.Equal("SUCCESS", Ask("SMS", "+15559999", "Hi there"));
            program.WaitForSent("SENT +15559999 Hi there");
            // A number without a leading + is refused with a message instead of being sent.
            Assert.Equal("5559999 is not a valid number.", Ask("SMS", "5559999", "Hi"));
            Assert.Equal("0", Ask("NSQ"));
            Assert.Equal("0", Ask("NPQ"));
            Assert.Equal("64", Ask("SQ"));
            Assert.Equal("Invalid command", Ask("HELP"));
            Assert.Equal(Modem, Ask("DL"));
        }
    }

    [Fact]
    public void FirstStartDownloadsTheConfigurationAndRefusesTheControlPort()
    {
        // Without a configuration file the program downloads config.txt unchanged; that file has
        // no ServicePassword row for s3cret, so the control port refuses Ask.
        File.Delete(ConfigFile);
        using (Started program = new Started())
        {
            WaitFor(() => Ask("GF") == "Access denied");
            Assert.Equal(File.ReadAllBytes(Root + "/stubs/download/downloads/config.txt"), File.ReadAllBytes(ConfigFile));
        }
    }

    /// <summary>
    /// Sends the password and one command with its lines to the control port and returns the
    /// answer line.
    /// </summary>
    static string Ask(params string[] lines)
    {
        using (TcpClient client = new TcpClient())
        {
            client.Connect(Global.GetDefaultIP(), 2000);
            // A 20-second read limit makes a silent program fail the test instead of hanging it.
            client.ReceiveTimeout = 20000;
            StreamWriter writer = new StreamWriter(client.GetStream());
            // The protocol is the password line, then the command and its arguments, one per line;
            // only the first answer line is read.
            writer.Write(Password + "\n" + string.Join("\n", lines) + "\n");
            writer.Flush();
            return new StreamReader(client.GetStream()).ReadLine();
        }
    }

    public static string Sql(string file, string sql)
    {
        // The SQL is passed as a single double-quoted argument, so it must contain no double
        // quotes; each result row comes back as columns joined by | and ended by a newline.
        Process sqlite = Process.Start(new ProcessStartInfo("sqlite3", file + " \"" + sql + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
        string output = sqlite.StandardOutput.ReadToEnd();
        sqlite.WaitForExit();
        return output;
    }

    static void WaitFor(Func<bool> done)
    {
        for (DateTime until = DateTime.Now.AddSeconds(90); DateTime.Now < until; Thread.Sleep(500))
        {
            try
            {
                // An exception counts as not done yet, for example a refused connection while the
                // program is still starting.
                if (done()) return;
            }
            catch { }
        }
        Assert.Fail("Timed out");
    }

    class Started : IDisposable
    {
        Process process;
        List<string> sent = new List<string>();

        public StreamWriter Modem
        {
            get { return process.StandardInput; }
        }

        public Started()
        {
            ProcessStartInfo info = new ProcessStartInfo("bash", "start.sh " + Imei + " +15550000") { WorkingDirectory = Root, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            process = Process.Start(info);
            process.StandardInput.AutoFlush = true;
            // Output lines arrive on another thread, so the list is locked both here and in
            // WaitForSent.
            process.OutputDataReceived += (sender, e) => { lock (sent) sent.Add(e.Data); };
            process.BeginOutputReadLine();
            // Standard error is read only so that a full pipe cannot block the program.
            process.BeginErrorReadLine();
        }

        public void WaitForSent(string line)
        {
            WaitFor(() => { lock (sent) return sent.Contains(line); });
        }

        public void Dispose()
        {
            // Closing the modem input ends the program; the pause afterwards leaves time before
            // the next test reuses the port and files.
            process.StandardInput.Close();
            process.WaitForExit(30000);
            Thread.Sleep(2000);
        }
    }
}
