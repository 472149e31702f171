/*
 * Runs Host over the sample bookings and over edited copies of them, asserting how the booking
 * data becomes tickets and segments. Each test edits one detail with Bookings.Variant and reads
 * the result through GetPNRData or GetTicketNumbers. A null ticket list means the whole booking
 * was refused. Some tests also write, backdate or delete the lookup files that Host keeps beside
 * the application, to check when Host rebuilds them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ETR.Tests
{
    public class HostRuleTests
    {
        public HostRuleTests() { TestEnvironment.Init(); }

        /// <summary>
        /// HostOn selects every ticket first; any dialog GetPNRData raises is answered OK. The
        /// returned list is whatever GetPNRData gives, null included.
        /// </summary>
        static ArrayList Tickets(string booking)
        {
            Host host = ReceiptTests.HostOn(booking);
            ArrayList tickets = null;
            Dialogs.Answer("OK", () => tickets = host.GetPNRData());
            return tickets;
        }

        static Segment Seg(object ticket, int i) { return (Segment)((Ticket)ticket).objSegmentsCollection[i]; }

        /// <summary>
        /// The setting holds a base name; .xml is appended before the path is resolved against the
        /// application folder.
        /// </summary>
        static string LookupFile(string key) { return Utilities.GetAppPath(ConfigurationManager.AppSettings[key] + ".xml"); }

        [Fact]
        public void TicketNumbersArePaddedToThirteenAndAConjunctiveOneIsQueriedByItsFirstPart()
        {
            // The first ticket loses its leading zero, leaving 12 digits, and must still split as
            // 012 once padded back to 13. The second ticket becomes conjunctive, 0125000000002-03,
            // both in the booking XML and in the terminal text line.
            ArrayList tickets = Tickets(Bookings.Variant("booking-a.xml", b => b.Replace("0125000000001", "125000000001")
                .Replace("<TkNum>0125000000002</TkNum><TkType>", "<TkNum>0125000000002-03</TkNum><TkType>").Replace(" 0125000000002\n", " 0125000000002-03\n")));

            Assert.Equal(new[] { "012", "012" }, tickets.Cast<Ticket>().Select(t => t.AirlineNumericCode));
            // The suffix stays on the stored number while the airline code is still split off the
            // front.
            Assert.Equal(new[] { "5000000001", "5000000002-03" }, tickets.Cast<Ticket>().Select(t => t.TicketNumber));
        }

        [Fact]
        public void ABookingWithATicketThatIsNotElectronicOrLacksMandatoryDataGivesNoTickets()
        {
            // A manual ticket, with TkType M instead of E, rejects the whole booking rather than
            // dropping just that ticket.
            Assert.Null(Tickets(Bookings.Variant("booking-a.xml", b => b.Replace("<TkNum>0125000000002</TkNum><TkType>E", "<TkNum>0125000000002</TkNum><TkType>M"))));
            // Removing the issue date from the first ticket also rejects the booking, because a
            // mandatory value is missing.
            Assert.Null(Tickets(Bookings.Variant("booking-a.xml", b => b.Replace("<TkNum>0125000000001</TkNum><VndIssueDt>01DEC26</VndIssueDt>", "<TkNum>0125000000001</TkNum>"))));
        }

        [Fact]
        public void PassengerTypesAreMappedFromTheAgentsDescription()
        {
            Assert.Equal("ADT", ((Ticket)Tickets("booking-a.xml")[0]).PsgrType);
            // Only the second passenger's description C07 is swapped: AD becomes ADT, CH becomes
            // CHD, IN becomes INF, and YTH is kept as it is.
            foreach (string[] type in new[] { new[] { "AD", "ADT" }, new[] { "CH", "CHD" }, new[] { "IN", "INF" }, new[] { "YTH", "YTH" } })
                Assert.Equal(type[1], ((Ticket)Tickets(Bookings.Variant("booking-a.xml", b => b.Replace(">C07<", ">" + type[0] + "<")))[1]).PsgrType);
        }

        [Fact]
        public void ATitleIsStrippedFromTheEndOfALongerFirstName()
        {
            // EMMAMISS normally loses MISS, but a first name that is only the title MR is no
            // longer than the title and stays.
            ArrayList tickets = Tickets(Bookings.Variant("booking-a.xml", b => b.Replace("EMMAMISS</FName>", "MR</FName>")));
            Assert.Equal(new[] { "SMITH/JOHN", "SMITH/MR" }, tickets.Cast<Ticket>().Select(t => t.LastName));
        }

        [Fact]
        public void TheFrequentFlyerAccountOnThePlatingCarrierComesBeforeAnAlliancePartnersAndNoOtherIsTaken()
        {
            // Adds an account for passenger 1 on XA, the plating carrier, and one for passenger 2
            // on XB.
            ArrayList tickets = Tickets(Bookings.Variant("booking-a.xml", b => b.Replace("</FreqCustInfo>", "</FreqCustInfo>"
                + "<FreqCustInfo><AbsNameNum>1</AbsNameNum><FreqCustV>XA</FreqCustV><FreqCustNum>XA555</FreqCustNum></FreqCustInfo>"
                + "<FreqCustInfo><AbsNameNum>2</AbsNameNum><FreqCustV>XB</FreqCustV><FreqCustNum>XB777</FreqCustNum></FreqCustInfo>")));

            // The plating carrier's account wins over the XC account that passenger 1 already had.
            Assert.Equal("XA XA555", ((Ticket)tickets[0]).FreqFlyerAirdesg + " " + ((Ticket)tickets[0]).FreqflyerNum);
            // XB is neither the plating carrier nor taken as a partner here, so passenger 2 gets
            // no number.
            Assert.Null(((Ticket)tickets[1]).FreqflyerNum);
            // Without the added accounts, the XC account is kept.
            Assert.Equal("XC123456789", ((Ticket)Tickets("booking-a.xml")[0]).FreqflyerNum);
        }

        [Fact]
        public void TheCarrierLocatorComesFromTheBookingElseThroughTheVendorLocatorCodes()
        {
            // booking-a carries the locator itself; booking-b's is found through the vendor
            // locator codes.
            Assert.Equal("XAR7T2", ((Ticket)Tickets("booking-a.xml")[0]).CarrierRecLoc);
            Assert.Equal("XVQ9P4", ((Ticket)Tickets("booking-b.xml")[0]).CarrierRecLoc);
        }

        [Fact]
        public void SegmentDatesFollowTheDayChangeAndTimesAreOnATwelveHourClock()
        {
            Ticket ticket = (Ticket)Tickets("booking-a.xml")[0];
            // Times have no leading zero, such as 9:30 AM. Both dates of a segment with no day
            // change are the same.
            Assert.Equal(new[] { "Fri 15 Jan 2027", "Fri 15 Jan 2027", "9:30 AM", "12:45 PM" },
                new[] { Seg(ticket, 0).DepartureDate, Seg(ticket, 0).ArrivalDate, Seg(ticket, 0).DepartureTime, Seg(ticket, 0).ArrivalTime });
            // The day change moves the arrival of a 9:50 PM departure to the next day: Fri 22 to
            // Sat 23 Jan, landing at 1:05 AM.
            Assert.Equal(new[] { "Fri 22 Jan 2027", "Sat 23 Jan 2027", "9:50 PM", "1:05 AM" },
                new[] { Seg(ticket, 1).DepartureDate, Seg(ticket, 1).ArrivalDate, Seg(ticket, 1).DepartureTime, Seg(ticket, 1).ArrivalTime });
        }

        [Fact]
        public void FareHistorySegmentRangesAreExpanded()
        {
            string seg = "<AirSeg><SegNum>{0}</SegNum><Dt>20270301</Dt><StartTm>800</StartTm><EndTm>900</EndTm><DayChg>0</DayChg><AirV>XB</AirV><FltNum>30{0}</FltNum><StartAirp>AMS</StartAirp><EndAirp>LHR</EndAirp><BIC>M</BIC></AirSeg>";
            // Segments 3 to 5 are added, and the fare history's range becomes S1.3-5, meaning
            // segment 1 plus 3 through 5; segment 2 is left out.
            Ticket ticket = (Ticket)Tickets(Bookings.Variant("booking-b.xml", b => b.Replace(" S1-2 ", " S1.3-5 ")
                .Replace("<VndRecLocs>", string.Format(seg, 3) + string.Format(seg, 4) + string.Format(seg, 5) + "<VndRecLocs>")))[0];

            Assert.Equal(new[] { "1", "3", "4", "5" }, ticket.objSegmentsCollection.Cast<Segment>().Select(s => s.SegmentNo));
        }

        [Fact]
        public void AFareHistoryThatEndsTheReplyIsReadAndATicketAlsoInAStoredQuoteIsTakenOnce()
        {
            // Dropping the marker after the fare history makes the history the last thing in the
            // reply; its ticket must still be read.
            Assert.Equal("5000000003", ((Ticket)Assert.Single(Tickets(Bookings.Variant("booking-b.xml", b => b.Replace("/CXB/ET\n<SOM/>\n", "/CXB/ET\n"))))).TicketNumber);

            string quote = "<DocProdDisplayStoredQuote><FareNumInfo><FareNum>1</FareNum></FareNumInfo>"
                + "<AgntEnteredPsgrDescInfo><ApplesToAry><AppliesTo><AbsNameNum>1</AbsNameNum></AppliesTo></ApplesToAry><AgntEnteredPsgrDesc>AD</AgntEnteredPsgrDesc></AgntEnteredPsgrDescInfo>"
                + "<PlatingAirVMod><AirV>XB</AirV></PlatingAirVMod><AssocSegs><SegNumAry><SegNum>1</SegNum></SegNumAry></AssocSegs>"
                + "<AdditionalPsgrFareInfo><AbsNameNum>1</AbsNameNum><TkNum>0345000000003</TkNum><TkType>E</TkType></AdditionalPsgrFareInfo></DocProdDisplayStoredQuote>";
            // The added stored quote repeats ticket 0345000000003 for passenger 1 on segment 1;
            // the result is still one ticket with one segment.
            Ticket ticket = (Ticket)Assert.Single(Tickets(Bookings.Variant("booking-b.xml", b => b.Replace("</PNRBFRetrieve>", "</PNRBFRetrieve>" + quote))));
            Assert.Equal("1", Seg(ticket, 0).SegmentNo);
            Assert.Single(ticket.objSegmentsCollection);
        }

        [Fact]
        public void AStoredQuoteWhoseSegmentsComeLastKeepsItsTicketAndSegments()
        {
            string segments = "<AssocSegs><SegNumAry><SegNum>1</SegNum></SegNumAry></AssocSegs>\n        <AssocSegs><SegNumAry><SegNum>2</SegNum></SegNumAry></AssocSegs>\n        ";
            string fare = "<AdditionalPsgrFareInfo><AbsNameNum>2</AbsNameNum><TkNum>0125000000002</TkNum><TkType>E</TkType></AdditionalPsgrFareInfo>";
            // The second passenger's fare info is moved ahead of its segment lists; the ticket
            // must still collect both segments.
            ArrayList tickets = Tickets(Bookings.Variant("booking-a.xml", b => b.Replace(segments + fare, fare + segments)));

            Assert.Equal(new[] { "5000000001", "5000000002" }, tickets.Cast<Ticket>().Select(t => t.TicketNumber));
            Assert.Equal(new[] { "1", "2" }, ((Ticket)tickets[1]).objSegmentsCollection.Cast<Segment>().Select(s => s.SegmentNo));
        }

        [Fact]
        public void TheTicketListComesFromTheListScreenOrTheSingleTicketDisplayWithItsOpenStatus()
        {
            ArrayList list = ReceiptTests.HostOn("booking-a.xml").GetTicketNumbers();
            // Each entry is number, booking name and status. The status is empty for tickets taken
            // from the list screen.
            Assert.Equal(new object[] { "0125000000001", "SMITH/JOHNMR", "" }, ((ArrayList)list[0]).ToArray());
            Assert.Equal(2, list.Count);

            ArrayList open = ReceiptTests.HostOn("booking-b.xml").GetTicketNumbers();
            // booking-b has a single ticket shown on its own, whose OPEN coupon gives the
            // OpenStatus value.
            Assert.Equal(new object[] { "0345000000003", "DOE/JANEMS", "OpenStatus" }, ((ArrayList)Assert.Single(open)).ToArray());

            List<string> texts;
            // With the coupon marked USED, the form's grid must still list the ticket, with its
            // check cell set to true.
            frmETicket form = TicketListTests.Start(Bookings.Variant("booking-b.xml", b => b.Replace("OPEN XB", "USED XB")), out texts);
            DataGridView grid = (DataGridView)Dialogs.Field(form, "dgTicketDetails");
            Assert.Equal("0345000000003", grid.Rows.Cast<DataGridViewRow>().Single().Cells[1].Value);
            Assert.Equal(true, grid.Rows[0].Cells[0].Value);
            form.Dispose();
        }

        [Fact]
        public void LookupFilesAreRebuiltOnlyWhenMissingOrOlderThanTheirFrequency()
        {
            string vndLoc = LookupFile("VndLocDetailsFileName"), freqFlyer = LookupFile("FFDetailsFileName");
            Host host = ReceiptTests.HostOn("booking-a.xml");
            // Fresh, nearly empty files are within their refresh period, so GetTicketNumbers must
            // leave them as written.
            File.WriteAllText(vndLoc, "<VndLocInfo><VndAirlineAry /></VndLocInfo>");
            File.WriteAllText(freqFlyer, "<FreqFlyerInfo />");
            host.GetTicketNumbers();
            Assert.DoesNotContain("XV", File.ReadAllText(vndLoc));
            Assert.DoesNotContain("XC", File.ReadAllText(freqFlyer));

            // Eight days back is past the refresh period here, and a missing file is always
            // rebuilt; both must now hold the looked-up airlines.
            File.SetLastWriteTime(vndLoc, DateTime.Now.AddDays(-8));
            File.Delete(freqFlyer);
            host.GetTicketNumbers();
            Assert.Contains("<VndAirlineCode>XV</VndAirlineCode>", File.ReadAllText(vndLoc));
            Assert.Contains("<AirlineCode>XC</AirlineCode>", File.ReadAllText(freqFlyer));
        }

        [Fact]
        public void BookingClassNamesComeFromTheServicesFileElseTheTerminalElseTheClassCode()
        {
            string cabin = LookupFile("CabinClassDetailsFileName");
            // A fresh cabin file gives Y on XA a name used as it stands. J has no entry there, so
            // BUSINESS CLASS comes from the terminal.
            File.WriteAllText(cabin, "<GetAllByCategoryResult><GetAllByCategory><CabinClass BookingClass=\"Y\" Carrier=\"XA\">KEPT ECONOMY</CabinClass></GetAllByCategory></GetAllByCategoryResult>");
            Ticket ticket = (Ticket)Tickets("booking-a.xml")[0];
            Assert.Equal(new[] { "KEPT ECONOMY", "BUSINESS CLASS" }, new[] { Seg(ticket, 0).BookingClassName, Seg(ticket, 1).BookingClassName });

            // Backdating forces a rebuild from the cabin-class service. Q has no name anywhere, so
            // the class code itself is shown.
            File.SetLastWriteTime(cabin, DateTime.Now.AddDays(-8));
            ticket = (Ticket)Tickets(Bookings.Variant("booking-a.xml", b => b.Replace("<BIC>J</BIC>", "<BIC>Q</BIC>")))[0];
            Assert.Equal(new[] { "ECONOMY CLASSIC", "Q" }, new[] { Seg(ticket, 0).BookingClassName, Seg(ticket, 1).BookingClassName });
        }
    }
}
