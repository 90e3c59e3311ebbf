/*
 * Tests each action type by installing a single function keyed DO in Global.Tasks, running an SMS
 * from +15551234 through Function.Execute and comparing the Outbox as "number text" strings. The
 * ODBC tests build throw-away SQLite files with the sqlite3 tool through ProgramTests.Sql, and
 * afterwards check through /proc that no handle to the file stays open. Every test works on the
 * shared static Global state, which is why each run clears it first and why the assembly-wide
 * setting in ValidatorsTests that turns off parallel test runs matters here.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SMS_Server;
using Xunit;

/// <summary>
/// Each action run through Function.Execute, set up as SplashScreen loads it into Global.Tasks;
/// the replies are read from Global.Outbox.
/// </summary>
public class ActionTests
{
    /// <summary>
    /// Clears Tasks and Outbox first so that earlier tests leave no functions or replies behind,
    /// and asserts that Function.Execute reports the message as handled before it returns the
    /// replies.
    /// </summary>
    static string[] Execute(string text, string paramFormat, Incoming_Action action)
    {
        Global.Tasks.Clear();
        Global.Outbox.Clear();
        // With a list set, numbers outside it are dropped, as SendSmsNormalisesAndFiltersNumbers
        // shows, so it is cleared here to let replies reach the +1 sender.
        Global.AllowedCountryCodes = null;
        Function function = new Function();
        function.FunctionName = "DO";
        function.ParamFormat = paramFormat;
        function.Actions.Add(action);
        Global.Tasks.Add(function.FunctionName, function);
        Assert.True(Function.Execute(new SMSMessage("+15551234", text)));
        return Global.Outbox.Select(m => m.PhoneNo + " " + m.Message).ToArray();
    }

    static string Database(string sql)
    {
        // GetTempFileName creates an empty file, which the sqlite3 call then fills with the given
        // tables and rows.
        string file = Path.GetTempFileName();
        ProgramTests.Sql(file, sql);
        return file;
    }

    /// <summary>
    /// How many of this process's open files are the database file.
    /// </summary>
    static int OpenHandles(string file)
    {
        // Lists the entries under /proc/<pid>/fd whose link points at the file, one output line
        // per open descriptor, so this only works on Linux.
        Process find = Process.Start(new ProcessStartInfo("find", "/proc/" + Process.GetCurrentProcess().Id + "/fd -lname " + file) { UseShellExecute = false, RedirectStandardOutput = true });
        string output = find.StandardOutput.ReadToEnd();
        find.WaitForExit();
        return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Length;
    }

    [Fact]
    public void StaticResponseFillsPlaceholdersOrGivesTheFormat()
    {
        Action_StaticResponse action = new Action_StaticResponse { ActionName = "DO", ActionFormat = "[name] [city]", ResponseString = "Hi [name] from [city]" };
        // "do" in lower case still selects the DO function, and each word fills its placeholder in
        // order.
        Assert.Equal(new[] { "+15551234 Hi Ann from Oslo" }, Execute("do Ann Oslo", "[name] [city]", action));
        // One word for two placeholders gives the format message instead, with the brackets
        // removed from the placeholders.
        Assert.Equal(new[] { "+15551234 Please write in the given format\r DO name city" }, Execute("DO Ann", "[name] [city]", action));
    }

    [Fact]
    public void SmsModeForwardsTheWordsToItsAddress()
    {
        Action_SMS_Email action = new Action_SMS_Email { ActionName = "DO", ActionFormat = "[item] [qty]", Address = "+15559999", Mode = Action_SMS_Email.SendingMode.SMS };
        // The forwarded text starts with the sender's number without its plus sign, then "wrote",
        // then the whole message including the keyword.
        Assert.Equal(new[] { "+15559999 15551234 wrote DO pen 2" }, Execute("DO pen 2", "[item] [qty]", action));
    }

    [Fact]
    public void SearchThroughOdbcListsMatchingRows()
    {
        string file = Database("CREATE TABLE Items(Name TEXT, Price TEXT); INSERT INTO Items VALUES('red pen','2'); INSERT INTO Items VALUES('cup','5'); INSERT INTO Items VALUES('blue pen','3');");
        Action_Search action = new Action_Search { ActionName = "DO", ActionFormat = "[item]", Connector = Action_Search.Connectors.Odbc, ConnectionString = "Driver=SQLite3;Database=" + file, TableName = "Items", SearchColumns = "Name=[item]", ResponseColumns = "Name,Price", ResponseFormat = "[Name] at [Price]" };
        // Both rows containing "pen" match in table order and are numbered and joined with ". ",
        // while "cup" is left out.
        Assert.Equal(new[] { "+15551234 1. red pen at 2. 2. blue pen at 3" }, Execute("DO pen", "[item]", action));
        Assert.Equal(new[] { "+15551234 No result found" }, Execute("DO tea", "[item]", action));
        action.TableName = "Missing";
        // A table that does not exist gives no reply at all, and the handle check after it covers
        // the connection used by that failing query.
        Assert.Empty(Execute("DO pen", "[item]", action));
        Assert.Equal(0, OpenHandles(file));
    }

    [Fact]
    public void InsertThroughOdbcWritesTheRowAndReadsItBack()
    {
        string file = Database("CREATE TABLE Orders(Item TEXT, Phone TEXT, Added TEXT);");
        // [PhoneNumber] and [Date] are not message placeholders, so the action fills them itself;
        // the reply is built from the row that was read back.
        Action_Insert action = new Action_Insert { ActionName = "DO", ActionFormat = "[item]", Connector = Action_Insert.Connectors.Odbc, ConnectionString = "Driver=SQLite3;Database=" + file, TableName = "Orders", Columns = "Item=[item],Phone=[PhoneNumber],Added=[Date]", HasResponse = true, ResponseColumns = "Item,Phone", ResponseFormat = "Saved [Item] for [Phone]" };
        Assert.Equal(new[] { "+15551234 Saved pen for +15551234" }, Execute("DO pen", "[item]", action));
        // Only the first four characters of Added are compared with the current year, so the test
        // does not depend on the exact date format.
        Assert.Equal("pen|+15551234|" + DateTime.Now.Year, ProgramTests.Sql(file, "SELECT Item, Phone, substr(Added, 1, 4) FROM Orders;").Trim());
        action.TableName = "Missing";
        Assert.Empty(Execute("DO cup", "[item]", action));
        Assert.Equal(0, OpenHandles(file));
    }

    [Fact]
    public void Forward2HttpSendsTheFieldsByGetAndPost()
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:8123/");
        listener.Start();
        string received = "";
        // Serves exactly two requests and records each as method, query string and body; the
        // "Thanks" body becomes the SMS reply when HasResponse is set.
        new Thread(() =>
        {
            for (int i = 0; i < 2; i++)
            {
                HttpListenerContext context = listener.GetContext();
                received += context.Request.HttpMethod + " " + context.Request.Url.Query + new StreamReader(context.Request.InputStream).ReadToEnd() + ";";
                StreamWriter writer = new StreamWriter(context.Response.OutputStream);
                writer.Write("Thanks");
                writer.Close();
            }
        }).Start();
        Action_Forward2HTTP action = new Action_Forward2HTTP { ActionName = "DO", ActionFormat = "[item] [qty]", URL = "http://127.0.0.1:8123/order", Method = Action_Forward2HTTP.HttpMetod.GET, HasResponse = true };
        Assert.Equal(new[] { "+15551234 Thanks" }, Execute("DO pen 2", "[item] [qty]", action));
        action.Method = Action_Forward2HTTP.HttpMetod.POST;
        action.HasResponse = false;
        Assert.Empty(Execute("DO cup 1", "[item] [qty]", action));
        listener.Stop();
        // GET carries the fields in the query string and POST carries them in the body, in the
        // same order, with the plus of the number encoded as %2B.
        Assert.Equal("GET ?PhoneNumber=%2B15551234&item=pen&qty=2;POST PhoneNumber=%2B15551234&item=cup&qty=1;", received);
    }

    [Fact]
    public void Forward2TcpSendsALineAndRepliesWithTheAnswer()
    {
        // Port 0 lets the system choose a free port, which is read back from LocalEndpoint for the
        // action.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        new Thread(() =>
        {
            TcpClient client = listener.AcceptTcpClient();
            StreamWriter writer = new StreamWriter(client.GetStream());
            writer.WriteLine("Got " + new StreamReader(client.GetStream()).ReadLine());
            writer.Flush();
            client.Close();
        }).Start();
        Action_Forward2TCP action = new Action_Forward2TCP { ActionName = "DO", ActionFormat = "", IP = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port, HasResponse = true };
        // With an empty format, the rest of the text is sent as "message" with & and = encoded but
        // the space kept, and the line the server sends back becomes the reply.
        Assert.Equal(new[] { "+15551234 Got PhoneNumber=+15551234&message=pen%26x%3D1 2" }, Execute("DO pen&x=1 2", "", action));
        listener.Stop();
    }

    [Fact]
    public void UnknownWordGoesToUnknownWithEveryWord()
    {
        // Only resets Global and installs DO, so that "where" matches no function and the message
        // falls through to Unknown.
        Execute("DO", "", new Action_StaticResponse { ActionName = "DO", ActionFormat = "", ResponseString = "" });
        Function unknown = new Function();
        unknown.FunctionName = "Unknown";
        unknown.Actions.Add(new Action_SMS_Email { ActionName = "Unknown", ActionFormat = "", Address = "+15559999", Mode = Action_SMS_Email.SendingMode.SMS });
        Global.Tasks.Add("Unknown", unknown);
        Global.Outbox.Clear();
        Assert.True(Function.Execute(new SMSMessage("+15551234", "where is it")));
        // Unknown receives every word, including the first one that matched nothing.
        Assert.Equal("+15551234 wrote where is it", Global.Outbox.Single().Message);

        Global.Tasks.Remove("Unknown");
        // With no Unknown function, an unmatched message is reported as not handled.
        Assert.False(Function.Execute(new SMSMessage("+15551234", "where is it")));
    }

    [Fact]
    public void SendSmsNormalisesAndFiltersNumbers()
    {
        Global.Outbox.Clear();
        Global.AllowedCountryCodes = new[] { "+44" };
        // The leading 00 becomes +, and the brackets are removed from the text.
        Global.SendSMS("00447700900123", "Your [code]");
        Global.SendSMS("+15551234", "Dropped");
        // Reset before the assertion so that a failing check cannot leave the filter set for the
        // tests that follow.
        Global.AllowedCountryCodes = null;
        Assert.Equal("+447700900123 Your code", string.Join(";", Global.Outbox.Select(m => m.PhoneNo + " " + m.Message)));
    }
}
