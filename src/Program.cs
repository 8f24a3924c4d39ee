/*
 * Starts the WinForms application on a single-threaded apartment thread with visual styles and
 * shows MainForm.
 */
using System;
using System.Windows.Forms;
using pdb2mobiGUI.Properties;

namespace pdb2mobiGUI
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
