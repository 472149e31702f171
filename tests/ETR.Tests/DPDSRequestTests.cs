/*
 * Builds tickets in memory and checks the request that DPDS_WS.CallSendDetailRequest makes from
 * them. The expected shape is one Client notification, one template per ticket, one Segment
 * sub-template per segment, and named replacement tokens carrying the ticket's values.
 */
using System.Collections;
using System.Linq;
using ETR;
using ETR.DPDSWebService;
using Xunit;

namespace ETR.Tests
{
    public class DPDSRequestTests
    {
        public DPDSRequestTests() { TestEnvironment.Init(); }

        /// <summary>
        /// Fixed agency, locator and ticket values with segments numbered from 1, each with flight
        /// number XA10 plus its number, so segment 2 is XA102. ReceiptTests reuses this builder.
        /// </summary>
        internal static Ticket NewTicket(string lastName, string ffNum, int segments)
        {
            Ticket t = new Ticket
            {
                OwningAgncyPCC = "7AB1", OwningAgncyName = "SAMPLE TRAVEL", LastName = lastName, PsgrType = "ADT",
                PNRRecLoc = "ABC123", CarrierRecLoc = "XAREC1", AirlineNumericCode = "012", TicketNumber = "5000000001",
                TicketIssueDate = "20261201", PlatingCarrier = "XA", FreqFlyerAirdesg = "XC", FreqflyerNum = ffNum
            };
            for (int i = 1; i <= segments; i++)
                t.objSegmentsCollection.Add(new Segment { SegmentNo = i.ToString(), FlightNumber = "XA10" + i });
            return t;
        }

        /// <summary>
        /// Single throws unless exactly one token has the key, so every lookup also asserts that
        /// the key appears once.
        /// </summary>
        static string Token(Template t, string key) => t.ReplacementTokens.Single(r => r.Key == key).Value;

        [Fact]
        public void RequestHoldsOneTemplatePerTicketAndOneSegmentSubTemplatePerSegment()
        {
            // The second ticket has no frequent-flyer number, which drives the not-provided
            // caption checked below.
            SendDetailRequest request = new DPDS_WS().CallSendDetailRequest(new ArrayList { NewTicket("SMITH/JOHN", "123456", 2), NewTicket("SMITH/ANNA", null, 1) });

            Notification n = Assert.Single(request.Notifications);
            Assert.Equal(NotificationType.Client, n.NotificationType);
            Assert.Equal(2, n.Templates.Length);
            Template adult = n.Templates[0], child = n.Templates[1];
            // Sequence numbers are 1-based strings in the order of the ticket list.
            Assert.Equal(new[] { "1", "2" }, n.Templates.Select(t => t.SequenceNo));
            // The template id is the owning agency's PCC, taken from the ticket.
            Assert.Equal("7AB1", adult.TemplateID);
            Assert.Equal(15, adult.ReplacementTokens.Length);
            Assert.Equal("SMITH/JOHN", Token(adult, "PassengerName"));
            Assert.Equal("5000000001", Token(adult, "DocumentNumber"));
            // Designator XC and number 123456 are joined after the caption with two spaces.
            Assert.Equal("Frequent Flyer Number:  XC 123456", Token(adult, "FrequentFlyerCaption"));
            Assert.Equal("Frequent Flyer details have not been provided", Token(child, "FrequentFlyerCaption"));

            Assert.Equal(2, adult.SubTemplates.Length);
            Assert.Single(child.SubTemplates);
            Assert.All(adult.SubTemplates, s => Assert.Equal("Segment", s.SubTemplateName));
            // Index 1 is the second segment, so its flight is XA10 plus 2 and its sequence number
            // is 2.
            Assert.Equal("XA102", Token(adult.SubTemplates[1], "FlightNumber"));
            Assert.Equal("2", adult.SubTemplates[1].SequenceNo);
        }
    }
}
