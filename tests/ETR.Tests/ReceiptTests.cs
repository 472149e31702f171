/*
 * Drives the whole receipt run. HostOn builds a Host on a named sample booking, passes the startup
 * checks and selects every ticket. Receipt then shows frmETRMain with every dialog answered OK and
 * collects the dialog texts. It waits for the file that records the path handed to the document
 * opener and reads the document behind it, so each call starts by deleting that marker.
 */
using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace ETR.Tests
{
    public class ReceiptTests
    {
        public ReceiptTests() { TestEnvironment.Init(); }

        /// <summary>A Host on a sample booking, taken as far as frmETicket takes it.</summary>
        public static Host HostOn(string booking)
        {
            // Set before the Host is built so the Host reads this booking.
            Environment.SetEnvironmentVariable("ETR_BOOKING", booking);
            Host host = new Host();
            Dialogs.Answer("OK", () => { Assert.True(host.checkViewPointRunning()); Assert.True(host.checkPNR()); });
            // Spaces are removed so the selected numbers match the plain 13-digit form.
            foreach (ArrayList ticket in host.GetTicketNumbers()) host.arrTktSelected.Add(ticket[0].ToString().Replace(" ", ""));
            return host;
        }

        /// <summary>Runs the receipt screen as frmETicket opens it; gives the boxes' texts and the opened PDF's text.</summary>
        public static string Receipt(Host host, out string pdf)
        {
            TestEnvironment.ProgramHost = host;
            // Removes the last run's marker so an old path cannot pass as this run's document.
            File.Delete(TestEnvironment.Opened);
            // Dialogs.Answer returns the texts of the dialogs it closed, so an empty join means no
            // message was shown.
            string texts = string.Join("|", Dialogs.Answer("OK", new frmETRMain().Show));
            string opened = OpenedDocument();
            pdf = opened == null ? null : File.ReadAllText(opened);
            return texts;
        }

        /// <summary>The path that xdg-open was handed, waiting a little for it; null when none.</summary>
        static string OpenedDocument()
        {
            // Polls up to 50 times at 100 ms, about five seconds, because the path is written
            // after the form returns.
            for (int i = 0; i < 50 && !File.Exists(TestEnvironment.Opened); i++) Thread.Sleep(100);
            return File.Exists(TestEnvironment.Opened) ? File.ReadAllText(TestEnvironment.Opened).Trim() : null;
        }

        [Fact]
        public void ReceiptOfBothTicketsIsSavedAsPdfAndOpened()
        {
            string pdf;
            Assert.Equal("", Receipt(HostOn("booking-a.xml"), out pdf));

            // A trailing ) is the end of the PDF text string, so SMITH/JOHN) proves the name ends
            // there.
            foreach (string text in new[] {
                "PassengerName: SMITH/JOHN)", "PassengerName: SMITH/EMMA)", "PassengerType: ADT", "PassengerType: CHD",
                "DocumentNumber: 5000000001", "DocumentNumber: 5000000002", "BookingReferenceID: XAR7T2",
                "FrequentFlyerCaption: Frequent Flyer Number:  XC XC123456789", "CarrierName: CHARLIE AIRWAYS",
                "DepartureAirportName: LONDON HEATHROW", "ArrivalAirportName: FRANKFURT MAIN",
                "BookingClassName: ECONOMY CLASSIC", "BookingClassName: BUSINESS CLASS)" })
                Assert.Contains(text, pdf);
            // Splitting on Segment 2 gives one more piece than there are matches, so 2 means each
            // of the two tickets has a second segment.
            Assert.Equal(2, pdf.Split(new[] { "Segment 2" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void AFailedResponseShowsTheServicesTextAndWritesNoFile()
        {
            string pdf;
            // One second earlier, so a file written in the same second still counts as new.
            DateTime start = DateTime.Now.AddSeconds(-1);
            // 9ZZ9 is an agency id the document service does not know, so it answers with a
            // failure message.
            string texts = Receipt(HostOn(Bookings.Variant("booking-b.xml", b => b.Replace("7AB1", "9ZZ9"))), out pdf);

            Assert.Equal("No document template '9ZZ9' is set up at the document service.", texts);
            Assert.Null(pdf);
            // Files for the record locator DEF456 are named with it first; none may have been
            // written since the start.
            Assert.DoesNotContain(new DirectoryInfo(ConfigurationManager.AppSettings["PDFDirPath"]).GetFiles("DEF456 - *"), f => f.LastWriteTime >= start);
        }

        [Fact]
        public void ThePdfIsSavedUnderPDFDirPathAndTheRecordLocator()
        {
            DPDS_WS dpds = new DPDS_WS();
            Ticket ticket = DPDSRequestTests.NewTicket("SMITH/JOHN", null, 1);
            ticket.PNRRecLoc = "XYZ789";
            // Called first so this DPDS_WS instance holds the locator XYZ789 that WritePDFFile
            // uses in the file name.
            dpds.CallSendDetailRequest(new ArrayList { ticket });
            // Any bytes serve; the test only checks that they are written to disk unchanged.
            byte[] document = { 37, 80, 68, 70 };
            File.Delete(TestEnvironment.Opened);

            Dialogs.Answer("OK", () => dpds.WritePDFFile(new DPDSWebService.SendDetailResponse { Success = true, ByteStream = document }));
            string path = OpenedDocument();

            // PDFDirPath, then the locator, then an eight-digit and a six-digit number, and a .Pdf
            // extension.
            Assert.Matches("^" + ConfigurationManager.AppSettings["PDFDirPath"] + @"XYZ789 - \d{8}-\d{6}\.Pdf$", path);
            Assert.Equal(document, File.ReadAllBytes(path));
        }
    }
}
