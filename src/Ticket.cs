/*
 * Holds one ticket's values as plain string properties, each a getter and setter over its own
 * private field, with the frequent-flyer pair inherited. Host.GetPNRData returns a list of these,
 * and DPDS_WS.CallSendDetailRequest turns each into one document template, with one segment
 * sub-template per entry in objSegmentsCollection. That list is an untyped ArrayList created per
 * instance. Readers cast its items to Segment, so any other item put there fails only when it is
 * read.
 */
using System.Collections;

namespace ETR
{
    /// <summary>
    /// One e-ticket of the booking as it goes into the receipt. The frequent-flyer pair comes from
    /// FreqFlyerInfo; every other value starts null and is stored unchecked, as read by Host.
    /// </summary>
    public class Ticket : FreqFlyerInfo
    {
        private string _AirlineNumericCode;
        private string _TicketNumber;
        private string _TicketType;
        private string _AbsNameNum;
        private string _PlatingCarrier;
        private string _CarrierRecLoc;
        private string _FirstName;
        private string _LastName;
        private string _TicketIssueDate;
        private string _OwningAgncyPCC;
        private string _OwningAgncyName;
        private string _PNRRecLoc;
        private string _PsgrType;

        /// <summary>
        /// The ticket's flight segments, each a Segment.
        /// </summary>
        public ArrayList objSegmentsCollection = new ArrayList();

        public Ticket()
        {
        }

        /// <summary>
        /// Host takes this from the ticket number padded to 13 digits: its first three digits, such
        /// as 012 for 0125000000001.
        /// </summary>
        public string AirlineNumericCode
        {
            get { return _AirlineNumericCode; }
            set { _AirlineNumericCode = value; }
        }

        /// <summary>
        /// The rest of the number, such as 5000000001; a conjunctive suffix stays on, as in
        /// 5000000002-03.
        /// </summary>
        public string TicketNumber
        {
            get { return _TicketNumber; }
            set { _TicketNumber = value; }
        }

        public string TicketType
        {
            get { return _TicketType; }
            set { _TicketType = value; }
        }

        public string AbsNameNum
        {
            get { return _AbsNameNum; }
            set { _AbsNameNum = value; }
        }

        public string PlatingCarrier
        {
            get { return _PlatingCarrier; }
            set { _PlatingCarrier = value; }
        }

        public string CarrierRecLoc
        {
            get { return _CarrierRecLoc; }
            set { _CarrierRecLoc = value; }
        }

        public string FirstName
        {
            get { return _FirstName; }
            set { _FirstName = value; }
        }

        /// <summary>
        /// Host puts surname and first name together here, such as SMITH/JOHN from a booking name
        /// that ends in the title MR.
        /// </summary>
        public string LastName
        {
            get { return _LastName; }
            set { _LastName = value; }
        }

        public string TicketIssueDate
        {
            get { return _TicketIssueDate; }
            set { _TicketIssueDate = value; }
        }

        public string OwningAgncyPCC
        {
            get { return _OwningAgncyPCC; }
            set { _OwningAgncyPCC = value; }
        }

        public string OwningAgncyName
        {
            get { return _OwningAgncyName; }
            set { _OwningAgncyName = value; }
        }

        public string PNRRecLoc
        {
            get { return _PNRRecLoc; }
            set { _PNRRecLoc = value; }
        }

        /// <summary>
        /// Host maps the agent's passenger description to ADT, CHD, INF or YTH.
        /// </summary>
        public string PsgrType
        {
            get { return _PsgrType; }
            set { _PsgrType = value; }
        }
    }
}
