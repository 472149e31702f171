/*
 * Creates one shared Host, reachable everywhere as Program.objHost, then runs the message loop on
 * the ticket selection form.
 */
using System;
using System.Windows.Forms;

namespace ETR
{
    static class Program
    {
        public static Host objHost = new Host();

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);                
            Application.Run(new frmETicket());
        }
    }
}
