/*
 * Holds one flight segment as plain strings: number, dates, times, flight number, the start and
 * end airports with their names, carrier, and booking class. Every field starts as an empty
 * string, so reading an unset property never returns null. Setters store any value as given, null
 * included, with no parsing or checks.
 */
using System;

namespace ETR
{
    public class Segment
    {

        /// <summary>
        /// Dates and times are kept only as text, so callers must do any format checks or
        /// comparisons themselves.
        /// </summary>
        private String _SegmentNo = "";
        private String _ArrivalDate = "";
        private String _DepartureDate = "";
        private String _FlightNumber = "";
        private String _StartAirport = "";
        private String _EndAirport = "";
        private String _StartAirportName = "";
        private String _EndAirportName = "";
        private String _DepartureTime = "";
        private String _ArrivalTime = "";
        private String _CarrierInfo = "";
        private String _CarrierNameInfo = "";
        private String _BookingClassCode = "";
        private String _BookingClassName = "";

        public Segment()
        { }

        /// <summary>
        /// The finalizer and Dispose have empty bodies because this class holds nothing to release.
        /// Dispose is virtual so a subclass can add its own cleanup.
        /// </summary>
        ~Segment()
        { }

        public virtual void Dispose()
        { }

        /// <summary>
        /// SegmentNo is text, so ordering segments by it compares strings, and "10" sorts before
        /// "2".
        /// </summary>
        public String SegmentNo
        {
            get { return _SegmentNo; }
            set { _SegmentNo = value; }
        }

        public String ArrivalDate
        {
            get { return _ArrivalDate; }
            set { _ArrivalDate = value; }
        }

        public String FlightNumber
        {
            get { return _FlightNumber; }
            set { _FlightNumber = value; }
        }

        public String StartAirport
        {
            get { return _StartAirport; }
            set { _StartAirport = value; }
        }

        public String EndAirport
        {
            get { return _EndAirport; }
            set { _EndAirport = value; }
        }

        public String StartAirportName
        {
            get { return _StartAirportName; }
            set { _StartAirportName = value; }
        }

        public String EndAirportName
        {
            get { return _EndAirportName; }
            set { _EndAirportName = value; }
        }

        public String DepartureTime
        {
            get { return _DepartureTime; }
            set { _DepartureTime = value; }
        }

        public String ArrivalTime
        {
            get { return _ArrivalTime; }
            set { _ArrivalTime = value; }
        }

        public String DepartureDate
        {
            get { return _DepartureDate; }
            set { _DepartureDate = value; }
        }

        /// <summary>
        /// CarrierNameInfo and CarrierInfo keep a name beside a code, as the airport and
        /// booking-class pairs do; nothing here keeps the two in step.
        /// </summary>
        public String CarrierNameInfo
        {
            get { return _CarrierNameInfo; }
            set { _CarrierNameInfo = value; }
        }

        public String CarrierInfo
        {
            get { return _CarrierInfo; }
            set { _CarrierInfo = value; }
        }

        public String BookingClassCode
        {
            get { return _BookingClassCode; }
            set { _BookingClassCode = value; }
        }

        public String BookingClassName
        {
            get { return _BookingClassName; }
            set { _BookingClassName = value; }
        }


    }
}
