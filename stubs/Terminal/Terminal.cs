// Stand-in for the reservation terminal, which these machines lack: the two COM servers that ETR's
// Host late-binds by ProgID, as plain .NET classes that Mono's CreateObject finds beside ETR.exe.
// It is not the terminal: it answers every query and entry from a booking file (the ETR_BOOKING
// environment variable, a path or a file name beside the program; booking-a.xml when unset), read
// afresh each time, and from the screens common to all bookings in screens.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Xml;

namespace ETR.Stubs.Terminal
{
    static class Booking
    {
        static string Beside(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
        }

        public static XmlDocument Load()
        {
            string path = Environment.GetEnvironmentVariable("ETR_BOOKING");
            if (string.IsNullOrEmpty(path)) path = "booking-a.xml";
            if (!File.Exists(path)) path = Beside(path);
            XmlDocument booking = new XmlDocument();
            booking.Load(path);
            return booking;
        }

        /// <summary>
        /// The screen an entry answers: the booking's own, else a common one, matched on the whole
        /// entry or, for a screen with a prefix, on its start; else the common error screen.
        /// </summary>
        public static List<string> Screen(string entry)
        {
            XmlDocument screens = new XmlDocument();
            screens.Load(Beside("screens.xml"));
            XmlElement screen = new[] { Load(), screens }
                .SelectMany(d => d.SelectNodes("//Screen").Cast<XmlElement>())
                .FirstOrDefault(s => s.GetAttribute("entry") == entry
                    || (s.HasAttribute("prefix") && entry.StartsWith(s.GetAttribute("prefix"))))
                ?? (XmlElement)screens.SelectSingleNode("//Screen[@error]");
            return screen.InnerText.Trim('\r', '\n').Split('\n').Select(l => l.TrimEnd('\r')).ToList();
        }
    }

    /// <summary>The structured-query server: ExecuteXMLQuery answers from the booking's Query elements.</summary>
    [ProgId("Viewpoint.ViewpointSrv")]
    public class ViewpointSrv
    {
        public string ExecuteXMLQuery(string request, string application)
        {
            XmlDocument query = new XmlDocument();
            query.LoadXml(request);
            // The application and user block is XML too, read as the query service reads it.
            new XmlDocument().LoadXml("<Request>" + application + "</Request>");
            string name = query.DocumentElement.Name;
            XmlNode ticket = query.SelectSingleNode("//TktNum");
            foreach (XmlElement answer in Booking.Load().SelectNodes("//Query[@name='" + name + "']"))
            {
                if (ticket == null || answer.GetAttribute("TktNum") == ticket.InnerText)
                    return answer.InnerXml;
            }
            return "<" + name + "/>";
        }
    }

    /// <summary>
    /// The terminal emulator: MakeEntry shows the first page of the entry's screen, GetMore adds
    /// the next page while more is true, and the lines shown so far are read by number.
    /// </summary>
    [ProgId("HostAccess.TERMINALEMULATION")]
    public class TerminalEmulation
    {
        const int PageLines = 10;
        private List<string> _screen = new List<string>();
        private int _shown;

        public void MakeEntry(string entry)
        {
            XmlDocument format = new XmlDocument();
            format.LoadXml(entry);
            _screen = Booking.Screen(format.DocumentElement.InnerText);
            _shown = Math.Min(PageLines, _screen.Count);
        }

        public string ResponseXML
        {
            get { return "<RESPONSE>" + string.Concat(_screen.Take(_shown).Select(l => "<LINE>" + SecurityElement.Escape(l) + "</LINE>")) + "</RESPONSE>"; }
        }

        public bool more
        {
            get { return _shown < _screen.Count; }
        }

        public void GetMore(int a, int b)
        {
            _shown = Math.Min(_shown + PageLines, _screen.Count);
        }

        public int NumResponseLines
        {
            get { return _shown; }
        }

        [IndexerName("ResponseLine")]
        public string this[int i]
        {
            get
            {
                if (i >= _shown) throw new ArgumentOutOfRangeException("i");
                return _screen[i];
            }
        }
    }
}
