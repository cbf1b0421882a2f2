/*
 * Entry point that runs frmHome as the main window on an STA thread until it closes.
 */
using System;
using System.Windows.Forms;

namespace Z_SYNC
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new frmHome());
        }
    }
}
