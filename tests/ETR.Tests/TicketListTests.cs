/*
 * xUnit tests that open frmETicket on sample booking files picked through the ETR_BOOKING
 * environment variable, capturing every message box text shown during Show and answering each with
 * Yes. Expected texts come from app settings, private controls are read by field name, and private
 * event handlers are invoked through reflection. Each start installs a new Host as
 * TestEnvironment.ProgramHost, and the tickets chosen are read back from its arrTktSelected.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ETR.Tests
{
    public class TicketListTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the environment is initialised before
        /// every one.
        /// </summary>
        public TicketListTests() { TestEnvironment.Init(); }

        /// <summary>
        /// Expected messages follow the configured wording; a missing key gives null.
        /// </summary>
        static string Msg(string key) { return ConfigurationManager.AppSettings[key]; }

        /// <summary>Opens frmETicket as Program does, on a sample booking, answering its boxes.</summary>
        internal static frmETicket Start(string booking, out List<string> texts)
        {
            Environment.SetEnvironmentVariable("ETR_BOOKING", booking);
            // A fresh Host per start keeps selections from an earlier test out of this one.
            TestEnvironment.ProgramHost = new Host();
            frmETicket form = new frmETicket();
            texts = Dialogs.Answer("Yes", form.Show);
            return form;
        }

        [Fact]
        public void StartStopsWhenTheTerminalIsNotSignedOnOrNoBookingIsOpen()
        {
            List<string> texts;
            // booking-c yields exactly one message, while booking-d first asks to save current
            // data and later reports the booking not found.
            Start("booking-c.xml", out texts).Dispose();
            Assert.Equal(new[] { Msg("MsgGalileoNotRunning") }, texts);

            Start("booking-d.xml", out texts).Dispose();
            Assert.Equal(Msg("MsgInitialSaveCurrData"), texts[0]);
            Assert.Contains(Msg("MsgPNRNotFound"), texts);
        }

        [Fact]
        public void GridListsTheBookingsTicketsAllTicked()
        {
            List<string> texts;
            frmETicket form = Start("booking-a.xml", out texts);
            DataGridView grid = (DataGridView)Dialogs.Field(form, "dgTicketDetails");

            Assert.Equal(new[] { Msg("MsgInitialSaveCurrData") }, texts);
            Assert.Equal(2, grid.Rows.Count);
            Assert.Equal("0125000000001", grid.Rows[0].Cells[1].Value);
            Assert.Equal("SMITH/EMMAMISS", grid.Rows[1].Cells[2].Value);
            // Column 0 holds the tick, and every row starts ticked.
            Assert.All(new[] { 0, 1 }, i => Assert.Equal(true, grid.Rows[i].Cells[0].Value));
            form.Dispose();
        }
    
        static void Click(frmETicket form, DataGridView grid, int row)
        {
            // The handler sees the tick value before this helper flips it, as it would mid-click.
            typeof(frmETicket).GetMethod("dgTicketDetails_CellContentClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form, new object[] { grid, new DataGridViewCellEventArgs(0, row) });
            grid.Rows[row].Cells[0].Value = !(bool)grid.Rows[row].Cells[0].Value;
        }

        [Fact]
        public void GenerateIsEnabledWhileATicketIsTickedAndTakesTheTickedOnes()
        {
            List<string> texts;
            frmETicket form = Start("booking-a.xml", out texts);
            DataGridView grid = (DataGridView)Dialogs.Field(form, "dgTicketDetails");
            Button generate = (Button)Dialogs.Field(form, "btnGenerateETR");

            // From both ticked: row 0 off leaves row 1 ticked, row 1 off leaves none, and row 1 on
            // again leaves only row 1.
            Click(form, grid, 0);
            Assert.True(generate.Enabled);
            Click(form, grid, 1);
            Assert.False(generate.Enabled);
            Click(form, grid, 1);
            Assert.True(generate.Enabled);

            Host host = TestEnvironment.ProgramHost;
            Dialogs.Answer("OK", () => typeof(frmETicket).GetMethod("btnGenerateETR_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty }));
            Assert.Equal(new object[] { "0125000000002" }, host.arrTktSelected.ToArray());
        }

        [Fact]
        public void ASingleOpenTicketSkipsTheGrid()
        {
            List<string> texts;
            frmETicket form = Start("booking-b.xml", out texts);
            Host host = TestEnvironment.ProgramHost;

            Assert.Equal(new object[] { "0345000000003" }, host.arrTktSelected.ToArray());
            // With one ticket, it goes straight to the host and the form stays invisible with an
            // empty grid.
            Assert.Equal(0, form.Opacity);
            Assert.Equal(0, ((DataGridView)Dialogs.Field(form, "dgTicketDetails")).Rows.Count);
        }
    }
}
