/*
 * Starts the Windows Forms message loop with the splash screen, which loads settings and opens the
 * main window.
 */
using System;
using System.Windows.Forms;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("tests")]

namespace SMS_Server_Manager
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new SplashScreen());
        }
    }
}
