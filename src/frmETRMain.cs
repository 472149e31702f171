using System;
using System.Collections;
using System.Configuration;
using System.Windows.Forms;

namespace ETR
{
    /// <summary>
    /// Produces the receipt for the tickets in Program.objHost.arrTktSelected: reads their data
    /// from the booking and hands it to the document service, which saves and opens the PDF and
    /// ends the application.
    /// </summary>
    public partial class frmETRMain : Form
    {
        public frmETRMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs once the form is shown: it is painted and its pending messages handled first, so the
        /// agent sees the loading picture while the booking and the document service are read.
        /// </summary>
        private void frmETRMain_Shown(object sender, EventArgs e)
        {
            try
            {
                this.Refresh();
                Application.DoEvents();
                ArrayList arrPnrData = Program.objHost.GetPNRData();

                if (arrPnrData == null || arrPnrData.Count == 0)
                {
                    MessageBox.Show(ConfigurationManager.AppSettings["MsgETRDataNotFound"].ToString(), "ETR Scripts");
                    this.Close();
                    Application.Exit();
                    return;
                }

                new DPDS_WS().CallWebService(arrPnrData);
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, "frmETRMain", "frmETRMain_Shown", true, true, "");
            }
        }
    }
}
