// Stand-in for ETR's two web services, which these machines cannot reach, served on 127.0.0.1:
// /DPDSService, the document production service, on the port of the first argument (8731 when
// none), a plain stand-in for a renderer that lays each template of a request out as the text of
// a PDF, knowing the template ids listed in templates.txt; and /TravelCodesTranslator, the
// cabin-class codes service, on the port of the second argument (8732 when none), a small working
// replacement that answers from cabinclass.xml. A port of 0 leaves that service out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace ETR.Stubs.Services
{
    public static class Program
    {
        static void Main(string[] args)
        {
            Start(args.Length > 0 ? int.Parse(args[0]) : 8731, args.Length > 1 ? int.Parse(args[1]) : 8732);
            Console.WriteLine("Serving the document and cabin-class stand-ins; Ctrl+C stops.");
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(int documentPort, int cabinClassPort)
        {
            HttpListener listener = new HttpListener();
            foreach (int port in new[] { documentPort, cabinClassPort }.Where(p => p != 0))
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext call;
                    try { call = listener.GetContext(); }
                    catch (Exception) { return; }
                    Answer(call);
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static string Beside(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
        }

        static void Answer(HttpListenerContext call)
        {
            XmlDocument soap = new XmlDocument();
            soap.Load(call.Request.InputStream);
            XmlElement operation = (XmlElement)soap.SelectSingleNode("/*[local-name()='Envelope']/*[local-name()='Body']/*");
            string result, service = call.Request.Url.AbsolutePath + " " + operation.LocalName;
            if (service == "/DPDSService Send") result = Send(operation);
            else if (service == "/TravelCodesTranslator GetAllByCategory") result = GetAllByCategory(operation);
            else
            {
                call.Response.StatusCode = 404;
                call.Response.Close();
                return;
            }
            byte[] body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + result + "</soap:Body></soap:Envelope>");
            call.Response.ContentType = "text/xml; charset=utf-8";
            call.Response.OutputStream.Write(body, 0, body.Length);
            call.Response.Close();
        }

        static IEnumerable<XmlElement> Children(XmlNode parent, string name)
        {
            return parent == null ? Enumerable.Empty<XmlElement>() : parent.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == name);
        }

        static string Child(XmlNode parent, string name)
        {
            XmlElement child = Children(parent, name).FirstOrDefault();
            return child == null ? "" : child.InnerText;
        }

        /// <summary>
        /// Send: every template of every notification, with its sub-templates, laid out as lines
        /// of text (sequence number, template id or sub-template name, then each token's key and
        /// value) in a PDF; Success false, naming the id, for a template id it does not know.
        /// </summary>
        static string Send(XmlElement operation)
        {
            string[] known = File.ReadAllLines(Beside("templates.txt")).Select(l => l.Trim()).ToArray();
            XmlElement request = Children(operation, "request").Single();
            XmlElement notifications = Children(request, "Notifications").Single();
            string data = notifications.NamespaceURI;
            List<string> lines = new List<string>();
            string error = null;
            foreach (XmlElement notification in Children(notifications, "Notification"))
            {
                foreach (XmlElement template in Children(Children(notification, "Templates").FirstOrDefault(), "Template"))
                {
                    string id = Child(template, "TemplateID");
                    if (error == null && !known.Contains(id.Trim())) error = "No document template '" + id + "' is set up at the document service.";
                    Lay(template, "Template " + Child(template, "SequenceNo") + ": " + id, "", lines);
                }
            }
            return "<SendResponse xmlns=\"" + operation.NamespaceURI + "\"><SendResult>"
                + "<Success xmlns=\"" + data + "\">" + (error == null ? "true" : "false") + "</Success>"
                + (error == null
                    ? "<ByteStream xmlns=\"" + data + "\">" + Convert.ToBase64String(Pdf(lines)) + "</ByteStream>"
                    : "<ErrorMessage xmlns=\"" + data + "\">" + Escape(error) + "</ErrorMessage>")
                + "</SendResult></SendResponse>";
        }

        static void Lay(XmlElement template, string heading, string indent, List<string> lines)
        {
            lines.Add(indent + heading);
            foreach (XmlElement token in Children(Children(template, "ReplacementTokens").FirstOrDefault(), "ReplacementToken"))
                lines.Add(indent + "  " + Child(token, "Key") + ": " + Child(token, "Value"));
            foreach (XmlElement sub in Children(Children(template, "SubTemplates").FirstOrDefault(), "Template"))
                Lay(sub, Child(sub, "SubTemplateName") + " " + Child(sub, "SequenceNo"), indent + "  ", lines);
        }

        static string Escape(string text)
        {
            return System.Security.SecurityElement.Escape(text);
        }

        /// <summary>A PDF of the lines in Helvetica, 60 lines a page.</summary>
        static byte[] Pdf(List<string> lines)
        {
            List<string> objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", null, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>" };
            List<string> kids = new List<string>();
            for (int first = 0; first == 0 || first < lines.Count; first += 60)
            {
                StringBuilder text = new StringBuilder("BT /F1 10 Tf 12 TL 40 800 Td\n");
                foreach (string line in lines.Skip(first).Take(60))
                {
                    string ascii = new string(line.Select(c => c < 32 || c > 126 ? '?' : c).ToArray());
                    text.Append("(" + ascii.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj T*\n");
                }
                text.Append("ET");
                objects.Add("<< /Length " + text.Length + " >>\nstream\n" + text + "\nendstream");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + objects.Count + " 0 R >>");
                kids.Add(objects.Count + " 0 R");
            }
            objects[1] = "<< /Type /Pages /Kids [" + string.Join(" ", kids) + "] /Count " + kids.Count + " >>";

            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
            foreach (int offset in offsets) pdf.Append(offset.ToString("D10") + " 00000 n \n");
            pdf.Append("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        /// <summary>GetAllByCategory: the category's entries from cabinclass.xml; credentials are not checked.</summary>
        static string GetAllByCategory(XmlElement operation)
        {
            XmlDocument data = new XmlDocument();
            data.Load(Beside("cabinclass.xml"));
            string entries = string.Concat(data.SelectNodes("/Categories/Category").OfType<XmlElement>()
                .Where(c => c.GetAttribute("name") == Child(operation, "category"))
                .SelectMany(c => c.ChildNodes.OfType<XmlElement>()).Select(e => e.OuterXml));
            return "<GetAllByCategoryResponse xmlns=\"" + operation.NamespaceURI + "\"><GetAllByCategoryResult><GetAllByCategory>"
                + entries + "</GetAllByCategory></GetAllByCategoryResult></GetAllByCategoryResponse>";
        }
    }
}
