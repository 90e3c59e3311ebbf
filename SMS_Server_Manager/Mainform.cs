/*
 * Main window shown after loading. It lists the functions in Global.Tasks, shows the actions of
 * the selected one, and polls the device signal strength once a second. On load it starts the
 * service, device and message workers. On close it raises Global.ShuttingDown, closes those
 * workers and ends the application.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SMS_Server_Manager.Controls;
using SMS_Server;

namespace SMS_Server_Manager
{
    /// <summary>
    /// Lists the loaded functions and the actions of the selected one, shows the modem's signal,
    /// and runs the service, device and message workers until it is closed.
    /// </summary>
    public class Mainform : Form
    {
        private IContainer components = null;
        private ListBox Functions;
        private ListBox Actions;
        private SQDisplay sqSignal;
        private Timer SignalTimer;

        Service_Controller service = new Service_Controller();
        Device_Controller device = new Device_Controller();
        Message_Processor processor = new Message_Processor();

        public Mainform()
        {
            InitializeComponent();
        }

        void Mainform_Load(object sender, EventArgs e)
        {
            foreach (Function function in Global.Tasks.Values)
                Functions.Items.Add(function);

            service.StartServer();
            device.StartController();
            processor.RunProcessor();
        }

        void Functions_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Cleared first so actions of the previous selection don't remain; SelectedItem is
            // null when nothing is selected.
            Actions.Items.Clear();
            if (Functions.SelectedItem != null)
                foreach (Incoming_Action action in ((Function)Functions.SelectedItem).Actions)
                    Actions.Items.Add(action);
        }

        void SignalTimer_Tick(object sender, EventArgs e)
        {
            // Runs on the UI thread, so the control is set directly.
            sqSignal.SignalQuality = Global.DeviceManager.SignalStrength;
        }

        void Mainform_FormClosed(object sender, FormClosedEventArgs e)
        {
            Global.ShuttingDown = true;
            service.Close();
            device.Close();
            processor.Close();
            // The hidden SplashScreen is still the form passed to Application.Run, so the message
            // loop would keep running without this.
            Application.Exit();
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
            this.components = new System.ComponentModel.Container();
            this.Functions = new System.Windows.Forms.ListBox();
            this.Actions = new System.Windows.Forms.ListBox();
            this.sqSignal = new SMS_Server_Manager.Controls.SQDisplay();
            this.SignalTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // Functions
            // 
            this.Functions.Location = new System.Drawing.Point(12, 12);
            this.Functions.Name = "Functions";
            this.Functions.Size = new System.Drawing.Size(180, 238);
            this.Functions.TabIndex = 0;
            this.Functions.SelectedIndexChanged += new System.EventHandler(this.Functions_SelectedIndexChanged);
            // 
            // Actions
            // 
            this.Actions.Location = new System.Drawing.Point(198, 12);
            this.Actions.Name = "Actions";
            this.Actions.Size = new System.Drawing.Size(180, 238);
            this.Actions.TabIndex = 1;
            // 
            // sqSignal
            // 
            this.sqSignal.Location = new System.Drawing.Point(384, 12);
            this.sqSignal.Name = "sqSignal";
            this.sqSignal.SignalQuality = 0;
            this.sqSignal.Size = new System.Drawing.Size(64, 64);
            this.sqSignal.TabIndex = 2;
            // 
            // SignalTimer
            // 
            this.SignalTimer.Enabled = true;
            this.SignalTimer.Interval = 1000;
            this.SignalTimer.Tick += new System.EventHandler(this.SignalTimer_Tick);
            // 
            // Mainform
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(460, 262);
            this.Controls.Add(this.Functions);
            this.Controls.Add(this.Actions);
            this.Controls.Add(this.sqSignal);
            this.Name = "Mainform";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SMS Server Manager";
            this.Load += new System.EventHandler(this.Mainform_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Mainform_FormClosed);
            this.ResumeLayout(false);
        }
    }
}
