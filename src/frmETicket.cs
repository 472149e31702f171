/*
 * Lets the user pick which tickets of the current booking get a receipt, then opens frmETRMain. On
 * load it asks Yes/No before killing another copy of this program, and it needs
 * Program.objHost.checkViewPointRunning to pass. It then fetches ticket rows from the host; each
 * row is an ArrayList holding the ticket number, passenger name and status. A single "OpenStatus"
 * ticket skips the grid; otherwise the grid shows each ticket with a ticked checkbox. The checkbox
 * handlers switch the Generate button on and off. Generate puts the ticked ticket numbers into
 * Program.objHost.arrTktSelected before showing the main form.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using System.Collections;
using System.Data;
using System.Configuration;

namespace ETR
{
    public partial class frmETicket : Form
    {
        /// <summary>
        /// Both flags hold results of Host checks made during load and are read only there.
        /// </summary>
        private bool blnIgnoreRetrievePNR;
        private bool blnCheckPNRStatus;
        /// <summary>
        /// Both lists refer to the one list from GetTicketNumbers; each element is read at index 0
        /// (ticket number), 1 (passenger name) and 2 (status).
        /// </summary>
        private ArrayList objTickets;
        private ArrayList AllTicketColl;

        #region ConstructorsAndDispose

        public frmETicket()
        {
            InitializeComponent();
        }

        #endregion

        #region Events

        private void frmETicket_Load(object sender, EventArgs e)
        {
            try
            {
                // If another copy of this executable is running, answering No closes this form and
                // stops load; Yes kills that copy and carries on.
                Process current = getRunningInstance();
                if (current != null)
                {
                    if (MessageBox.Show(ConfigurationManager.AppSettings["MsgETRInstanceRunning"].ToString(), "ETR Scripts", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        this.Close();
                        return;
                    }
                    current.Kill();
                }
                // When checkViewPointRunning is false, the else branch at the end closes the form
                // and exits the application.
                if (Program.objHost.checkViewPointRunning())
                {
                    if (MessageBox.Show(ConfigurationManager.AppSettings["MsgInitialSaveCurrData"].ToString(), "ETR Scripts", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        this.Close();
                        return;
                    }

                    // Tickets are loaded only when IgnoreRetrievePNR returns true; when it returns
                    // false, the form stays open with an empty grid.
                    blnIgnoreRetrievePNR = Program.objHost.IgnoreRetrievePNR();

                    if (blnIgnoreRetrievePNR)
                    {
                        blnCheckPNRStatus = Program.objHost.checkPNR();
                   
                        // A failed checkPNR shows a message and closes the form; nothing follows
                        // in this branch, so no return is needed.
                        if (blnCheckPNRStatus == false)
                        {
                            MessageBox.Show(ConfigurationManager.AppSettings["MsgPNRNotFound"].ToString(), "ETR Scripts");
                            this.Close();
                        }
                        else
                        {
                           objTickets = Program.objHost.GetTicketNumbers();
                           
                            AllTicketColl = objTickets;

                            // A null or empty ticket list ends load here, after the message.
                            if (AllTicketColl == null || AllTicketColl.Count == 0)
                            {
                                MessageBox.Show(ConfigurationManager.AppSettings["MsgETRDataNotFound"].ToString(), "ETR Scripts");
                                this.Close();
                                return;
                            }

                            // With exactly one ticket, an "OpenStatus" ticket goes straight to
                            // frmETRMain; any other status shows a one-row grid.
                            if (AllTicketColl.Count == 1)
                            {
                                foreach (ArrayList objTic in AllTicketColl)
                                {
                                    // A null status goes to the grid.
                                    if (Convert.ToString(objTic[2]) == "OpenStatus")
                                    {
                                        Program.objHost.arrTktSelected.Add(objTic[0].ToString().Replace(" ", ""));
                                        // Opacity 0 leaves this form open but unseen, while
                                        // frmETRMain is shown as a separate window.
                                        this.Opacity = 0;
                                        frmETRMain objFrmMain = new frmETRMain();
                                        objFrmMain.Show();
                                    }
                                    else
                                    {
                                        DataTable dt = new DataTable();
                                        DataRow newRow = null;
                                        // Binding this table after the designer's Select column
                                        // gives three grid columns: 0 is the checkbox, 1 is
                                        // TicketNo and 2 is PaxName. The widths, ReadOnly flags
                                        // and cell indexes used later all rely on that order.
                                        dt.Columns.Add("TicketNo");
                                        dt.Columns.Add("PaxName");
                                        if (AllTicketColl != null)
                                        {
                                            newRow = dt.NewRow();
                                            newRow[0] = objTic[0];
                                            newRow[1] = objTic[1];
                                            dt.Rows.Add(newRow);
                                            dgTicketDetails.DataSource = dt;
                                            // The widths 25 + 120 + 200 add up to 345 pixels,
                                            // which fits the grid's 376-pixel width. Making
                                            // columns 1 and 2 read-only leaves only the checkbox
                                            // editable.
                                            dgTicketDetails.Columns[0].Width = 25;
                                            dgTicketDetails.Columns[1].Width = 120;
                                            dgTicketDetails.Columns[2].Width = 200;
                                            dgTicketDetails.Columns[1].ReadOnly = true;
                                            dgTicketDetails.Columns[2].ReadOnly = true;
                                        }
                                        for (int i = 0; i < dgTicketDetails.Rows.Count; i++)
                                        {
                                            // Every row starts ticked. A bool true paints ticked
                                            // (the string "True" does not, under Mono), and its
                                            // ToString "True" matches the test in
                                            // btnGenerateETR_Click.
                                            dgTicketDetails.Rows[i].Cells[0].Value = true;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With several tickets, each gets one grid row in list order,
                                // whatever its status.
                                DataTable dt = new DataTable();
                                DataRow newRow = null;
                                dt.Columns.Add("TicketNo");
                                dt.Columns.Add("PaxName");
                                if (AllTicketColl != null)
                                {
                                  
                                    foreach (ArrayList objTic1 in AllTicketColl)
                                    {
                                        newRow = dt.NewRow();
                                        
                                        newRow[0] = objTic1[0];
                                        newRow[1] = objTic1[1];
                                        dt.Rows.Add(newRow);
                                   
                                        
                                    }
                                    dgTicketDetails.DataSource = dt;
                                    dgTicketDetails.Columns[0].Width = 25;
                                    dgTicketDetails.Columns[1].Width = 120;
                                    dgTicketDetails.Columns[2].Width = 200;
                                    dgTicketDetails.Columns[1].ReadOnly = true;
                                    dgTicketDetails.Columns[2].ReadOnly = true;
                                   
                                }
                                // Ticks every row, as the single-ticket branch does, so Generate
                                // takes all tickets unless the user unticks some.
                                for (int i = 0; i < dgTicketDetails.Rows.Count; i++)
                                {
                                    dgTicketDetails.Rows[i].Cells[0].Value = true;
                                }
                            }
                        }

                    }
                }
                else
                {
                    this.Close();
                    Application.Exit();
                }
            }
            catch (Exception ex)
            {
                // Any failure during load goes to ExceptionHandler, and the form stays open in
                // whatever state it had reached.
                ExceptionHandler.HandleException(ex, "frmETicket", "frmETicket_Load", true, true, "");
            }
        }

        /// <summary>
        /// Returns the first other process with the same process name and executable file, or null
        /// when there is none or the lookup fails.
        /// </summary>
        public static Process getRunningInstance()
        {
            try
            {
                Process current = Process.GetCurrentProcess();
                Process[] processes = Process.GetProcessesByName(current.ProcessName);

                foreach (Process process in processes)
                {
                    // Skips this process itself, which always has the same name.
                    if (process.Id != current.Id)
                    {
                        // Forward slashes in the assembly path become backslashes before an exact,
                        // case-sensitive comparison with the other process's main module path;
                        // paths that differ only in case do not match.
                        if (Assembly.GetExecutingAssembly().Location.Replace("/", "\\") == process.MainModule.FileName)
                        {
                            return process;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reading MainModule can throw, for instance when a process has exited or cannot
                // be accessed. The loop then stops at that process, the exception goes to
                // ExceptionHandler, and null is returned, so load carries on as if no other copy
                // ran.
                ExceptionHandler.HandleException(ex, "frmETRMain", "getRunningInstance", true, true, "");
            }
            return null;
        }

        /// <summary>
        /// Pressing Escape also lands here, because the designer makes this button the form's
        /// CancelButton. Application.Exit ends every open form, not just this one.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                this.Close();
                Application.Exit();
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, "frmETicket", "btnCancel_Click", true, true, "");
            }
        }

        /// <summary>
        /// Rows are read in grid order, and a row counts when its checkbox value's string is
        /// exactly "True". A null value makes ToString throw, which jumps to the catch, so
        /// frmETRMain is not shown. Spaces are removed from the ticket number, so "12 34" becomes
        /// "1234".
        /// </summary>
        private void btnGenerateETR_Click(object sender, EventArgs e)
        {
            try
            {
                int j =0;
                
                for (j = 0; j < dgTicketDetails.RowCount; j++)
                {
                    if (dgTicketDetails.Rows[j].Cells[0].Value.ToString() == "True")
                    {
                        Program.objHost.arrTktSelected.Add(dgTicketDetails.Rows[j].Cells[1].Value.ToString().Replace(" ", ""));
                    }
                }

                frmETRMain objFrmMain = new frmETRMain();
                // This form is hidden rather than closed because it is the form passed to
                // Application.Run, and closing it would end the message loop.
                this.Hide();
                objFrmMain.Show();
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, "frmETicket", "btnGenerateETR_Click", true, true, "");
            }
        }
        #endregion

        /// <summary>
        /// Switches the Generate button from the checkbox values stored when the click arrives,
        /// using a running count compared with the row count.
        /// </summary>
        private void dgTicketDetails_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                int count1 = 0;
                // Clicks outside the checkbox column do nothing.
                if (e.ColumnIndex != 0)
                {
                }
                else
                {
                    for (int i = 0; i < dgTicketDetails.Rows.Count; i++)
                    {
                        // This test holds for every row, because a null value converts to false,
                        // so each row other than the clicked one adds one.
                        if (dgTicketDetails.Rows[i].Cells[0].Value != null || Convert.ToBoolean(dgTicketDetails.Rows[i].Cells[0].Value) == false)
                        {
                            if (e.RowIndex != dgTicketDetails.Rows[i].Index)
                            {
                                count1 = count1 + 1;
                            }
                        }
                        // The clicked row and every row whose value is true each add one, but
                        // nothing is added while the button is disabled.
                        if (e.RowIndex == dgTicketDetails.Rows[i].Index || Convert.ToBoolean(dgTicketDetails.Rows[i].Cells[0].Value) == true)
                        {
                            count1 = count1 + 1;
                            if (btnGenerateETR.Enabled == false)
                                count1 = count1 - 1;
                        }
                    }
                    // Worked case: two rows, row 1 unticked, button enabled, click row 0. Row 1
                    // adds 1 and row 0 adds 1, giving 2, which equals RowCount, so the button is
                    // disabled. Clicking again while it is disabled gives 1 and enables it.
                    if (count1 < 0)
                    {
                        btnGenerateETR.Enabled = true;
                    }
                    else if (count1 == dgTicketDetails.RowCount)
                    {
                        btnGenerateETR.Enabled = false;
                    }
                    else
                    {
                        btnGenerateETR.Enabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, "frmETicket", "dgTicketDetails_CellContentClick", true, true, "");
            }
        }

        /// <summary>
        /// Runs the same count as dgTicketDetails_CellContentClick, so a double-click on a checkbox
        /// repeats the button test with the values stored at that moment.
        /// </summary>
        private void dgTicketDetails_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                int count1 = 0;
                // Only checkbox-column double-clicks are counted.
                if (e.ColumnIndex != 0)
                {
                }
                else
                {

                    for (int i = 0; i < dgTicketDetails.Rows.Count; i++)
                    {
                        if (dgTicketDetails.Rows[i].Cells[0].Value != null || Convert.ToBoolean(dgTicketDetails.Rows[i].Cells[0].Value) == false)
                        {
                            if (e.RowIndex != dgTicketDetails.Rows[i].Index)
                            {
                                count1 = count1 + 1;
                            }
                        }
                        if (e.RowIndex == dgTicketDetails.Rows[i].Index || Convert.ToBoolean(dgTicketDetails.Rows[i].Cells[0].Value) == true)
                        {
                            count1 = count1 + 1;
                            if (btnGenerateETR.Enabled == false)
                                count1 = count1 - 1;
                        }
                    }
                    // As in the single-click handler, the button is disabled only when the count
                    // equals RowCount.
                    if (count1 < 0)
                    {
                        btnGenerateETR.Enabled = true;
                    }
                    else if (count1 == dgTicketDetails.RowCount)
                    {
                        btnGenerateETR.Enabled = false;
                    }
                    else
                    {
                        btnGenerateETR.Enabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors go to ExceptionHandler, and the button keeps its last state.
                ExceptionHandler.HandleException(ex, "frmETicket", "dgTicketDetails_CellContentDoubleClick", true, true, "");
            }
        }
    }
}
