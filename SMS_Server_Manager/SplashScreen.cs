/*
 * Prepares the local data files and loads the function and action configuration into Global before
 * the main window opens, showing progress as it works. The load runs on a worker thread that
 * reaches the form's labels and progress display only through Invoke. Its fixed order is: create
 * the Config and App_Data folders, fetch config.src over HTTPS if it is missing, copy it to a
 * fresh ManageConfig.sdf, and write Usages.sdf from resources if missing. It then reads functions,
 * their actions and general settings from the configuration database. A handled failure shows an
 * error and ends the application; success opens Mainform and hides this form.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlServerCe;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Net;
using System.IO;
using SMS_Server_Manager.Controls;
using SMS_Server;
using System.Collections.Generic;
using System.Data.Common;

namespace SMS_Server_Manager
{
    public class SplashScreen : Form
    {
        private IContainer components = null;
        /// <summary>
        /// Overall progress of the whole load, set from 10 to 100 through UpdateOverAllProgress.
        /// </summary>
        private SQDisplay sqProgress;
        /// <summary>
        /// Percentage text for the current step, set through UpdateProgress.
        /// </summary>
        private Label Progress;
        private Label Status;
        private Label label1;

        String error_reason = "";
        public SplashScreen()
        {
            InitializeComponent();
        }

        void SplashScreen_Load(object sender, EventArgs e)
        {
            // Loading off the UI thread lets the splash paint; the thread is a foreground thread,
            // so the process waits for StartLoading to return.
            Thread t = new Thread(new ThreadStart(StartLoading));
            t.Start();
        }

        /// <summary>
        /// Used with Control.Invoke, which runs the target on the thread that owns the form and
        /// blocks the loader until it returns, since controls may only be changed from that thread.
        /// </summary>
        private delegate void IntParam(int number);
        private delegate void StringParam(String str);

        private void StartLoading()
        {
            // CommonApplicationData is shared by all users of the machine, so the folders below
            // are shared too.
            string app_path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            // Drops a trailing backslash so appending a part such as \Config yields one separator,
            // not two.
            if (app_path[app_path.Length - 1] == '\\')
            {
                app_path = app_path.Substring(0, app_path.Length-1);
            }
            
            IntParam updateProgress = UpdateProgress;
            IntParam updateOverallProgress = UpdateOverAllProgress;
            StringParam updateStatus = UpdateStatus;
            StringParam showMessage = ShowMessage;
            StringParam loadForm = LoadForm;

            this.Invoke(updateStatus, new object[] { "Checking directory..." });
            
            // Config holds the downloaded source file and App_Data the databases built from it.
            if (!Directory.Exists(app_path + "\\Config"))
            {
                this.Invoke(updateStatus, new object[] { "Creating Directory..." });

                Directory.CreateDirectory(app_path + "\\Config");
            }

            this.Invoke(updateStatus, new object[] { "Checking directory..." });
            if (!Directory.Exists(app_path + "\\App_Data"))
            {
                this.Invoke(updateStatus, new object[] { "Creating Directory..." });

                Directory.CreateDirectory(app_path + "\\App_Data");
            }

            this.Invoke(updateStatus, new object[] { "Generating Identity..." });

            // This step ends with the step display at 100% and the overall display at 10.
            this.Invoke(updateProgress, new object[] { 100 });

            this.Invoke(updateOverallProgress, new object[] { 10 });

            this.Invoke(updateStatus, new object[] { "Checking file..." });

            // Check existance of config texts
            if (!File.Exists(app_path + "\\Config\\config.src"))
            {
                // Declared outside try so the catch can close whichever of them was opened; the
                // download runs only when config.src is missing, so an existing copy is kept.
                HttpWebResponse res = null;
                FileStream stream = null;
                try
                {
                    this.Invoke(updateStatus, new object[] { "Connecting to Obvevik..." });

                    // A plain GET; GetResponse throws on a failed connection or an error status,
                    // which the catch handles.
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create("https://obvevik.com/downloads/config.txt");
                    req.Method = "GET";
                    res = (HttpWebResponse)req.GetResponse();

                    Stream st = res.GetResponseStream();

                    this.Invoke(updateStatus, new object[] { "Downloading Config.src..." });

                    int cur_Size = 0;
                    long total = res.ContentLength;
                    long Total_Downloaded = 0;
                    byte[] downBuffer = new byte[1024];
                    stream = new FileStream(app_path + "\\Config\\config.src", FileMode.Create, FileAccess.Write);

                    while (true)
                       {
                        cur_Size = st.Read(downBuffer, 0, downBuffer.Length);

                        if (cur_Size == 0)
                        {
                            break;
                        }
                        // Both branches write exactly cur_Size bytes; a short read is first copied
                        // into an array of that length.
                        if (cur_Size == downBuffer.Length)
                        {
                            stream.Write(downBuffer, 0, cur_Size);
                        }
                        else
                        {
                            byte[] newDownBytes = new byte[cur_Size];
                            for (int i = 0; i < cur_Size; i++)
                            {
                                newDownBytes[i] = downBuffer[i];
                            }
                            stream.Write(newDownBytes, 0, cur_Size);
                        }
                        // Example: after 512 of 2048 bytes the update below shows 512 * 100 / 2048
                        // = 25%.
                        Total_Downloaded += cur_Size;

                        // A server that sends no length (-1) leaves the progress at 0%.
                        this.Invoke(updateProgress, new object[] { total > 0 ? (int)(Total_Downloaded * 100 / total) : 0 });
                    }
                    // A connection that drops early ends the reads as if the file were complete.
                    if (total >= 0 && Total_Downloaded != total)
                        throw new IOException("The download of config.src is incomplete.");
                    // Closed only after the length check, so a short download reaches the catch
                    // with the file still open.
                    stream.Close();
                    res.Close();
                    req.Abort();
                }
                catch
                {
                    // A partial file would be taken as the configuration at the next start.
                    if (stream != null)
                    {
                        // stream is set only once the file was created, so a failure before that
                        // deletes nothing.
                        stream.Close();
                        File.Delete(app_path + "\\Config\\config.src");
                    }
                    if (res != null) res.Close();
                    // ShowMessage ends the application, and the return stops any further loading.
                    this.Invoke(showMessage, new object[] { "Network error. Please check the internet connection and re-start the application." });
                    return;
                }
            } 

            // Overall progress goes to 20 after the source file, 30 after the cache, 30 to 80
            // across the functions and 100 at the end.
            this.Invoke(updateOverallProgress, new object[] { 20 });

            String cache_file_path = app_path + "\\App_Data\\ManageConfig.sdf";
            // The cache is rebuilt from config.src on every start; the delete fails while another
            // process holds the file open.
            if (File.Exists(cache_file_path))
            {
                this.Invoke(updateStatus, new object[] { "Clearing cache..." });

                try
                {
                    File.Delete(cache_file_path);
                }
                catch
                {
                    this.Invoke(showMessage, new object[] { "An instance of Server Manager is already runing. Please re-start the computer and try again." });
                    return;
                }
            }
            this.Invoke(updateStatus, new object[] { "Generating cache..." });
            FileStream rstream = null;
            FileStream wstream = null;
            try
            {
                // Copies config.src byte for byte into ManageConfig.sdf, with the same short-read
                // handling as the download.
                rstream = new FileStream(app_path+"\\Config\\config.src", FileMode.Open, FileAccess.Read);
                wstream = new FileStream(cache_file_path, FileMode.Create, FileAccess.Write);

                int Size = 0;
                long total = rstream.Length;
                long Total_Copied = 0;
                byte[] Buffer = new byte[1024];
                while (true)
                {
                    Size = rstream.Read(Buffer, 0, Buffer.Length);

                    if (Size == 0)
                    {
                        break;
                    }
                    if (Size == Buffer.Length)
                    {
                        wstream.Write(Buffer, 0, Size);
                    }
                    else
                    {
                        byte[] NEWBytes = new byte[Size];
                        for (int i = 0; i < Size; i++)
                        {
                            NEWBytes[i] = Buffer[i];
                        }
                        wstream.Write(NEWBytes, 0, Size);
                    }
                    Total_Copied += Size;

                    // Example: a 3000-byte file is read as 1024, 1024 and 952 bytes, showing 34%,
                    // 68% and 100%; an empty file breaks out before any division by its zero
                    // length.
                    this.Invoke(updateProgress, new object[] { (int)(Total_Copied * 100 / total) });
                }
                // Closed only after the last read; a failure part way leaves the streams to the
                // catch.
                wstream.Close();
                rstream.Close();
            }
            catch
            {
                // Whichever streams were opened are closed before the error ends the application.
                if (wstream != null) wstream.Close();
                if (rstream != null) rstream.Close();
                this.Invoke(showMessage, new object[] { "Caching error, Please re-start the computer and try again." });
                return;
            }
            String usages_file_path = app_path + "\\App_Data\\Usages.sdf";

            // Written from the embedded Usages resource only when absent, so an existing file and
            // its data are kept across starts.
            if (!File.Exists(usages_file_path))
            {
                FileStream frstream = new FileStream(usages_file_path, FileMode.Create, FileAccess.Write);
                frstream.Write(global::SMS_Server_Manager.Properties.Resources.Usages, 0, global::SMS_Server_Manager.Properties.Resources.Usages.Length);
                frstream.Close();
            }
            this.Invoke(updateOverallProgress, new object[] { 30 });
            
            this.Invoke(updateStatus, new object[] { "Loading functions..." });

            // The step percentage restarts at 0 for the loading phase.
            this.Invoke(updateProgress, new object[] { 0 });

            // One connection to the configuration database named by Global serves every query
            // below until db.Close.
            DataAccess db = new DataAccess(Global.GetConfigurationDatabaseName(), Global.DatabasePassword);

            // SELECT * is read by position: column 0 is the name, 1 the ID and 2 the parameter
            // format, so the table's column order matters.
            db.CommandString = "SELECT * FROM Functions";

            try
            {
                db.ExecuteReader();
                while (db.Reader.Read())
                {
                    String functionName = db.Reader.GetString(0);
                    long functionID = db.Reader.GetInt64(1);
                    String paramFormat = db.Reader.GetString(2);

                    SMS_Server.Function function = new SMS_Server.Function();
                    function.FunctionName = functionName;
                    function.FunctionID = (int)functionID;
                    function.ParamFormat = paramFormat;
                    // Each function from the table starts with an empty action list that the
                    // per-table queries below fill.
                    function.Actions = new List<Incoming_Action>();
                    Global.Tasks.Add(functionName, function);
                }

                // A catch-all entry named Unknown, with ID 0 and an empty format, is added after
                // the table rows, so it also goes through the action queries below.
                SMS_Server.Function unknown = new SMS_Server.Function();
                unknown.FunctionName = "Unknown";
                unknown.FunctionID = 0;
                unknown.ParamFormat = "";
                Global.Tasks.Add(unknown.FunctionName, unknown);
                // Closed before the action queries reuse the connection.
                db.Reader.Close();
            }
            catch
            {
                // Deleting config.src makes the next start download a new copy and build the cache
                // from it.
                File.Delete(app_path + "\\Config\\config.src");
                this.Invoke(showMessage, new object[] { "Cleaning up old data. Please restart the application. Your configuration data will be lost." });
                return;
            }

            // j counts finished functions and advances only after the last of the five action
            // tables, so the updates inside one function repeat the same value.
            int j = 0;
            foreach (SMS_Server.Function fun in Global.Tasks.Values)
            {
                // The command is reused, so parameters are cleared before each query or
                // @FunctionName would be added twice.
                db.ClearParameters();
                db.CommandString = "SELECT * FROM Action_Static WHERE FunctionName=@FunctionName;";
                db.AddParameter("@FunctionName", fun.FunctionName);
                db.ExecuteReader();
                while (db.Reader.Read())
                {
                    // Columns 0 and 1 of each action table are not read; values are taken by
                    // position from column 2 onward, and every action copies the owning function's
                    // name and parameter format.
                    Action_StaticResponse action = new Action_StaticResponse();
                    action.ActionFormat = fun.ParamFormat;
                    action.ActionName = fun.FunctionName;
                    action.ResponseString = db.Reader.GetString(2);
                    action.actionID = (int)db.Reader.GetInt64(3);
                    fun.Actions.Add(action);
                }
                db.Reader.Close();

                // The decimal cast avoids integer division. Example with 4 functions and j = 1:
                // 1/4 * 100 = 25% for the step, and 30 + 12.5, truncated to 42, overall.
                this.Invoke(updateProgress, new object[] { (int)(((decimal)j / Global.Tasks.Count)*100) });

                this.Invoke(updateOverallProgress, new object[] { 30+(int)(((decimal)j / Global.Tasks.Count) * 50) });

                db.ClearParameters();
                db.CommandString = "SELECT * FROM Action_SMS_Email WHERE FunctionName=@FunctionName;";
                db.AddParameter("@FunctionName", fun.FunctionName);
                db.ExecuteReader();
                while (db.Reader.Read())
                {
                    Action_SMS_Email action = new Action_SMS_Email();
                    action.ActionFormat = fun.ParamFormat;
                    action.ActionName = fun.FunctionName;
                    action.Address = db.Reader.GetString(2);
                    String mode = db.Reader.GetString(3);
                    // Compared in upper case, so "sms" also matches; any other value becomes
                    // EMAIL.
                    if (mode.ToUpper() == "SMS")
                        action.Mode = Action_SMS_Email.SendingMode.SMS;
                    else
                        action.Mode = Action_SMS_Email.SendingMode.EMAIL;
                    action.actionID = (int)db.Reader.GetInt64(4);
                    fun.Actions.Add(action);
                }
                db.Reader.Close();

                this.Invoke(updateProgress, new object[] { (int)(((decimal)j / Global.Tasks.Count) * 100) });

                this.Invoke(updateOverallProgress, new object[] { 30 + (int)(((decimal)j / Global.Tasks.Count) * 50) });

                db.ClearParameters();
                db.CommandString = "SELECT * FROM Action_ToHTTP WHERE FunctionName=@FunctionName;";
                db.AddParameter("@FunctionName", fun.FunctionName);
                db.ExecuteReader();
                while (db.Reader.Read())
                {
                    Action_Forward2HTTP action = new Action_Forward2HTTP();
                    action.ActionFormat = fun.ParamFormat;
                    action.ActionName = fun.FunctionName;
                    action.URL = db.Reader.GetString(2);
                    String metod = db.Reader.GetString(3).ToUpper();
                    // Any method other than GET, including an empty value, becomes POST.
                    if (metod == "GET")
                        action.Method = Action_Forward2HTTP.HttpMetod.GET;
                    else
                        action.Method = Action_Forward2HTTP.HttpMetod.POST;
                    action.HasResponse = db.Reader.GetBoolean(4);
                    action.actionID = (int)db.Reader.GetInt64(5);
                    fun.Actions.Add(action);
                }
                db.Reader.Close();

                this.Invoke(updateProgress, new object[] { (int)(((decimal)j / Global.Tasks.Count) * 100) });

                this.Invoke(updateOverallProgress, new object[] { 30 + (int)(((decimal)j / Global.Tasks.Count) * 50) });

                db.ClearParameters();
                db.CommandString = "SELECT * FROM Action_ToTCP WHERE FunctionName=@FunctionName;";
                db.AddParameter("@FunctionName", fun.FunctionName);
                db.ExecuteReader();
                while (db.Reader.Read())
                {
                    Action_Forward2TCP action = new Action_Forward2TCP();
                    action.ActionFormat = fun.ParamFormat;
                    action.ActionName = fun.FunctionName;
                    action.IP = db.Reader.GetString(2);
                    action.Port = db.Reader.GetInt32(3);
                    action.HasResponse = db.Reader.GetBoolean(4);
                    action.actionID = (int)db.Reader.GetInt64(5);
                    fun.Actions.Add(action);
                }
                db.Reader.Close();

                this.Invoke(updateProgress, new object[] { (int)(((decimal)j / Global.Tasks.Count) * 100) });

                this.Invoke(updateOverallProgress, new object[] { 30 + (int)(((decimal)j / Global.Tasks.Count) * 50) });
                
                db.ClearParameters();
                db.CommandString = "SELECT * FROM Action_Search WHERE FunctionName=@FunctionName;";
                db.AddParameter("@FunctionName", fun.FunctionName);
                db.ExecuteReader();
                while (db.Reader.Read())
                {
                    Action_Search action = new Action_Search();
                    action.ActionFormat = fun.ParamFormat;
                    action.ActionName = fun.FunctionName;
                    String connector = db.Reader.GetString(2).ToUpper();
                    // OLEDB and ODBC are matched case-insensitively; anything else, including an
                    // empty value, selects SQL.
                    if(connector == "OLEDB")
                        action.Connector = Action_Search.Connectors.OleDb;
                    else if(connector == "ODBC")
                        action.Connector = Action_Search.Connectors.Odbc;
                    else
                        action.Connector = Action_Search.Connectors.SQL;

                    action.ConnectionString = db.Reader.GetString(3);
                    action.TableName = db.Reader.GetString(4);
                    action.SearchColumns = db.Reader.GetString(5);
                    action.ResponseColumns = db.Reader.GetString(6);
                    action.ResponseFormat = db.Reader.GetString(7);
                    action.actionID = (int)db.Reader.GetInt64(8);
                    fun.Actions.Add(action);
                }
                db.Reader.Close();

                this.Invoke(updateProgress, new object[] { (int)(((decimal)j / Global.Tasks.Count) * 100) });

                this.Invoke(updateOverallProgress, new object[] { 30 + (int)(((decimal)j / Global.Tasks.Count) * 50) });
                
                db.ClearParameters();
                db.CommandString = "SELECT * FROM Action_Insert WHERE FunctionName=@FunctionName;";
                db.AddParameter("@FunctionName", fun.FunctionName);
                db.ExecuteReader();
                while (db.Reader.Read())
                {
                    Action_Insert action = new Action_Insert();
                    action.ActionFormat = fun.ParamFormat;
                    action.ActionName = fun.FunctionName;

                    String connector = db.Reader.GetString(2).ToUpper();
                    // Same connector mapping as for Action_Search.
                    if (connector == "OLEDB")
                        action.Connector = Action_Insert.Connectors.OleDb;
                    else if (connector == "ODBC")
                        action.Connector = Action_Insert.Connectors.Odbc;
                    else
                        action.Connector = Action_Insert.Connectors.SQL;

                    action.ConnectionString = db.Reader.GetString(3);
                    action.TableName = db.Reader.GetString(4);
                    action.Columns = db.Reader.GetString(5);

                    action.HasResponse = db.Reader.GetBoolean(6);
                    action.ResponseColumns = db.Reader.GetString(7);
                    action.ResponseFormat = db.Reader.GetString(8);

                    action.actionID = (int)db.Reader.GetInt64(9);
                    fun.Actions.Add(action);
                }
                db.Reader.Close();

                // Pre-increment: j counts this function as done before both updates, so the last
                // function yields 100% for the step and 80 overall.
                this.Invoke(updateProgress, new object[] { (int)((++j / (decimal)Global.Tasks.Count) * 100) });

                this.Invoke(updateOverallProgress, new object[] { 30 + (int)((j / (decimal)Global.Tasks.Count) * 50) });
            }

            this.Invoke(updateStatus, new object[] { "Loading configuration..." });

            this.Invoke(updateProgress, new object[] { 0 });
            //Load Confuration

            db.ClearParameters();
            db.CommandString = "SELECT ParamValue FROM General_Config WHERE ParamName=@ParamName;";
            db.AddParameter("@ParamName", "IMEI");
            db.ExecuteReader();
            // If the row exists its value goes into Global.IMEI; otherwise an empty IMEI row is
            // inserted and Global.IMEI keeps its current value.
            if (db.Reader.Read())
            {
                Global.IMEI = db.Reader.GetString(0);
                db.Reader.Close();
            }
            else
            {
                // The reader is closed before ExecuteNonQuery, as the insert runs on the same
                // connection.
                db.Reader.Close();
                db.ClearParameters();
                db.CommandString = "INSERT INTO General_Config (ParamName, ParamValue) VALUES (@ParamName, @ParamValue);";
                db.AddParameter("@ParamName", "IMEI");
                db.AddParameter("@ParamValue", "");
                db.ExecuteNonQuery();
            }

            db.ClearParameters();
            db.CommandString = "SELECT ParamValue FROM General_Config WHERE ParamName=@ParamName;";
            db.AddParameter("@ParamName", "AllowedCountryCodes");
            db.ExecuteReader();
            if (db.Reader.Read())
            {
                // A comma-separated list: "44,91" becomes { "44", "91" }; values are not trimmed,
                // so "44, 91" keeps a leading space.
                Global.AllowedCountryCodes = db.Reader.GetString(0).Split(',');
                db.Reader.Close();
            }
            else
            {
                db.Reader.Close();
                db.ClearParameters();
                db.CommandString = "INSERT INTO General_Config (ParamName, ParamValue) VALUES (@ParamName, @ParamValue);";
                db.AddParameter("@ParamName", "AllowedCountryCodes");
                db.AddParameter("@ParamValue", "");
                db.ExecuteNonQuery();
            }

            db.ClearParameters();
            db.CommandString = "SELECT ParamValue FROM General_Config WHERE ParamName=@ParamName;";
            db.AddParameter("@ParamName", "ServicePassword");
            db.ExecuteReader();
            // No row is inserted for a missing ServicePassword; Global.ServicePassword then keeps
            // its current value.
            if (db.Reader.Read())
                Global.ServicePassword = db.Reader.GetString(0);
            db.Reader.Close();

            // Closes the connection; the loaded data lives in Global from here on.
            db.Close();

            this.Invoke(updateProgress, new object[] { 45 });
            
            this.Invoke(updateStatus, new object[] { "Validating configuration..." });

            this.Invoke(updateProgress, new object[] { 100 });

            this.Invoke(updateOverallProgress, new object[] { 100 });

            // Runs on the UI thread through Invoke, so Mainform is created and owned by that
            // thread.
            this.Invoke(loadForm, new object[] { "MainForm" });
        }

        void UpdateProgress(int progress)
        {
            Progress.Text = progress + "%";
        }

        void UpdateOverAllProgress(int Progress)
        {
            // The overall value goes to the same SQDisplay control type that Mainform uses for
            // signal quality, through its SignalQuality property.
            sqProgress.SignalQuality = Progress;
        }

        void UpdateStatus(String str)
        {
            Status.Text = str;
        }
        void ShowMessage(String str)
        {
            // Modal box on the UI thread; Application.Exit then ends the message loop and closes
            // all forms.
            MessageBox.Show(str, "SMS Server Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            Application.Exit();
        }

        void LoadForm(String form_name)
        {
            // Only "MainForm" is handled; any other name does nothing.
            if (form_name == "MainForm")
            {
                new Mainform().Show();
                // Hidden rather than closed because this form was passed to Application.Run, and
                // closing it would end the message loop and Mainform with it.
                this.Hide();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashScreen));
            this.Progress = new System.Windows.Forms.Label();
            this.Status = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.sqProgress = new SMS_Server_Manager.Controls.SQDisplay();
            this.SuspendLayout();
            // 
            // Progress
            // 
            this.Progress.BackColor = System.Drawing.Color.Transparent;
            this.Progress.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.Progress.Location = new System.Drawing.Point(228, 165);
            this.Progress.Name = "Progress";
            this.Progress.Size = new System.Drawing.Size(67, 17);
            this.Progress.TabIndex = 1;
            this.Progress.Text = "0%";
            this.Progress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Status
            // 
            this.Status.BackColor = System.Drawing.Color.Transparent;
            this.Status.ForeColor = System.Drawing.Color.Blue;
            this.Status.Location = new System.Drawing.Point(29, 216);
            this.Status.Name = "Status";
            this.Status.Size = new System.Drawing.Size(109, 17);
            this.Status.TabIndex = 2;
            this.Status.Text = "Status...";
            this.Status.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(144, 216);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(175, 17);
            this.label1.TabIndex = 3;
            this.label1.Text = "Copyright © Obvevik 2011";
            // 
            // sqProgress
            // 
            this.sqProgress.BackColor = System.Drawing.Color.Transparent;
            this.sqProgress.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("sqProgress.BackgroundImage")));
            this.sqProgress.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.sqProgress.Location = new System.Drawing.Point(228, 94);
            this.sqProgress.MaximumSize = new System.Drawing.Size(64, 64);
            this.sqProgress.MinimumSize = new System.Drawing.Size(64, 64);
            this.sqProgress.Name = "sqProgress";
            this.sqProgress.SignalQuality = 0;
            this.sqProgress.Size = new System.Drawing.Size(64, 64);
            this.sqProgress.TabIndex = 0;
            // 
            // SplashScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(320, 240);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.Status);
            this.Controls.Add(this.Progress);
            this.Controls.Add(this.sqProgress);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SplashScreen";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SplashScreen";
            this.Load += new System.EventHandler(this.SplashScreen_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
