/*
 * Turns a list of ticket records into a single request to a remote document-generation SOAP
 * service, sends it, and saves the returned PDF to disk before opening it and closing the
 * application. CallWebService drives the flow: it sets the proxy timeout, asks
 * CallSendDetailRequest for the request, optionally dumps request and response as XML through
 * SerializeObject, checks the response's Success flag, and hands a successful response to
 * WritePDFFile. The request builder stores its result in the objSendDetailRequest field, and
 * SerializeObject compares against that field to choose the serializer type, so the build must
 * come first. The record locator for the file name is also left in a field by the builder and read
 * later by WritePDFFile.
 */
using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Data;
using System.Windows.Forms;
using System.Text;
using System.Net;

namespace ETR
{
    /// <summary>
    /// Derives from DPDSCaller and uses instance fields to carry state between its methods, so one
    /// instance should run one CallWebService at a time.
    /// </summary>
    public class DPDS_WS : DPDSCaller
    {
        /// <summary>
        /// Holds the ticket currently being converted inside the CallSendDetailRequest loop; after
        /// the loop it refers to the last ticket in the list.
        /// </summary>
        private ETR.Ticket objTicket;
        private DPDSWebService.Details objDetails;
        private DPDSWebService.Template objTemplate;
        /// <summary>
        /// Typed as the generated ServiceClass proxy but assigned a DPDSCaller in CallWebService,
        /// so Send goes through that subclass.
        /// </summary>
        private DPDSWebService.ServiceClass objDPDSWebService;
        private DPDSWebService.Notification objNotification;
        private DPDSWebService.SendDetailRequest objSendDetailRequest;
        /// <summary>
        /// Set by Send in CallWebService; SerializeObject treats any object that is not the stored
        /// request as this response type.
        /// </summary>
        private DPDSWebService.SendDetailResponse objSendDetailResponse;
        private DPDSWebService.Notification[] objNotificationCollection;
        private DPDSCaller objAuthenticationHeader;
        private WebRequest objWebRequest;
        /// <summary>
        /// Untrimmed record locator, overwritten for each ticket, so after a multi-ticket build it
        /// holds the last ticket's locator; WritePDFFile puts it in the PDF file name and it stays
        /// unset when the list is empty.
        /// </summary>
        string _strRecLoc;

        /// <summary>
        /// Constructor for DPDS Web Service Class
        /// </summary>
        public DPDS_WS()
        {
        }

        /// <summary>
        /// Destructor for DPDS Web Service Class
        /// </summary>
        ~DPDS_WS()
        {
        }

        /// <summary>
        /// Dispose DPDS Web Service Class
        /// </summary>
        public  virtual void Dispose()
        {
        }

        /// <summary>
        /// This function calls the DPDS Web Service (Which generates the PDF document of the ticket)
        /// </summary>
        /// <param name="arrPnrData">It contains the collection of the ticket data</param>
        public void CallWebService(ArrayList arrPnrData)
        {
            // Any exception here, including a failed Send or a response with no bytes, goes to the
            // shared handler with the message from the MsgDPDSError setting.
            try
            {
                // A new proxy is created on every call, so the timeout below applies only to this
                // request.
                objDPDSWebService = new DPDSCaller();
                // The setting is in minutes and may be fractional; for example "1.5" gives 1.5 ×
                // 60 × 1000 = 90000 milliseconds, the unit the proxy Timeout expects.
                objDPDSWebService.Timeout = Convert.ToInt32(Convert.ToDouble(ConfigurationManager.AppSettings["DPDS_WS_TimeOut"]) * 60 * 1000);
                
                //Calling the Request Method
                objSendDetailRequest = CallSendDetailRequest(arrPnrData);
                // A request that could not be built has already been reported.
                if (objSendDetailRequest == null) return;

                //To serialize the Sendrequest Object
                if (Convert.ToString(ConfigurationManager.AppSettings["Debug"]).ToUpper() == "TRUE")
                {
                    // Must run after the request has been stored in objSendDetailRequest, because
                    // SerializeObject identifies the request by comparing against that field.
                    SerializeObject(objSendDetailRequest, "DPDSWebRequest");
                }
                //Calling WebService Method
                objSendDetailResponse = objDPDSWebService.Send(objSendDetailRequest);

                //To serialize the Sendresponse Object
                if (Convert.ToString(ConfigurationManager.AppSettings["Debug"]).ToUpper() == "TRUE")
                {
                    // The response is not the stored request object, so SerializeObject falls
                    // through to the response serializer for it.
                    SerializeObject(objSendDetailResponse, "DPDSWebResponse");
                }
                
                //To check the error from webservice response
                if (objSendDetailResponse.Success == false)
                {                    
                    // The service reports failure through Success and ErrorMessage rather than a
                    // SOAP fault, so without this check a failed response would reach
                    // WritePDFFile.
                    MessageBox.Show(objSendDetailResponse.ErrorMessage, "ETR Scripts");
                    // Application.Exit only asks the message loops to close and returns, so the
                    // return below is what stops the PDF step from running.
                    Application.Exit();
                    return;
                }

                //Write PDF file in physical location
                WritePDFFile(objSendDetailResponse);
            }
            catch (Exception oException)
            {
                // The two true flags and the configured message are passed through unchanged; what
                // they do is decided by ExceptionHandler.
                ExceptionHandler.HandleException(oException, "DPDS_WS", "CallWebService", true, true,ConfigurationManager.AppSettings["MsgDPDSError"].ToString());
            }
        }

        /// <summary>
        /// This procedure Serializes the DPDSRequest and DPDSResponse objects
        /// </summary>
        /// <param name="requestObject">An object that represents DPDSRequest and DPDSResponse objects</param>
        /// <param name="fileName">Name of the file to be serialized</param>
        public void SerializeObject(Object requestObject, string fileName)
        {
            // Failures only go to the exception handler, so a broken debug dump does not stop
            // CallWebService from sending or saving.
            try
            {
                // Left null until the serialized bytes are decoded, and passed on to
                // Utilities.WriteXMLFile together with the file name.
                string strDPDScallxmlstr = null;
                XmlSerializer xmlSerializer;
                MemoryStream xmlMemoryStream = new MemoryStream();

                // Reference comparison, not type check: only the exact object held in
                // objSendDetailRequest is serialized as a request, and every other object is
                // treated as a SendDetailResponse.
                if (requestObject == objSendDetailRequest)
                {
                    xmlSerializer = new XmlSerializer(typeof(ETR.DPDSWebService.SendDetailRequest));
                }
                else
                {
                    xmlSerializer = new XmlSerializer(typeof(ETR.DPDSWebService.SendDetailResponse));
                }


                // The writer encodes into the memory stream as UTF-8, which matches the decoder
                // used to turn the bytes back into text.
                XmlTextWriter xmlWriteStream = new XmlTextWriter(xmlMemoryStream, Encoding.UTF8);
                xmlSerializer.Serialize(xmlWriteStream, requestObject);
                // ToArray copies only the bytes written so far, not the stream's whole internal
                // buffer.
                strDPDScallxmlstr = UTF8ByteArrayToString(xmlMemoryStream.ToArray());

                // The XML text and the given name go to the shared utility, which decides where
                // the file is written.
                Utilities.WriteXMLFile(strDPDScallxmlstr, fileName, "SerializeObject");

            }
            catch (Exception oException)
            {
                ExceptionHandler.HandleException(oException, "DPDS_WS", "SerializeObject", true, true,"");

            }
        }

        // This function UTF8ByteArrayToString used only for
        //seriazible purpose (To convert serialized stream into string format)
        private string UTF8ByteArrayToString(byte[] characters)
        {
            // Decodes with the same UTF-8 encoding the XmlTextWriter used, so characters outside
            // ASCII survive the round trip.
            UTF8Encoding encoding = new UTF8Encoding();
            string constructedString = encoding.GetString(characters);
            return (constructedString);
        }


        /// <summary>
        /// This function CallSendDetailRequest Created and Set all
        /// Record property to DPDSRequest Objects.
        /// </summary>
        /// <param name="arrPnrData">It contains the collection of the ticket data</param>
        /// <returns>
        /// An object that contains DPDS Request for Web Service
        /// </returns>
        public DPDSWebService.SendDetailRequest CallSendDetailRequest(ArrayList arrPnrData)
        {
            // A null or missing field on any ticket or segment makes its Trim throw; the handler
            // below then reports it and the method returns null, which CallWebService checks
            // before sending.
            try
            {
                objSendDetailRequest = new DPDSWebService.SendDetailRequest();
                // One template per ticket, in list order; an empty list gives an empty template
                // array and a notification with no templates.
                DPDSWebService.Template[] objTemplateCollection = new DPDSWebService.Template[arrPnrData.Count];

                //Preparing DPDS Request object
                for (int intTickets = 0; intTickets < arrPnrData.Count; intTickets++)
                {
                
                    // A fresh template is made for each ticket because each array slot must hold
                    // its own object.
                    objTemplate = new DPDSWebService.Template();
                    objTicket = (Ticket)arrPnrData[intTickets];
                    // Every ticket template carries exactly 15 tokens; indexes 12 to 14 are filled
                    // by the frequent-flyer branch below, so both branches must set all three.
                    DPDSWebService.ReplacementToken[] objReplacementToken = new DPDSWebService.ReplacementToken[15];

                    objReplacementToken[0] = new DPDSWebService.ReplacementToken();
                    objReplacementToken[0].Key = "Module";
                    objReplacementToken[0].Value = "ETR";

                    objReplacementToken[1] = new DPDSWebService.ReplacementToken();
                    objReplacementToken[1].Key = "PseudoCityCode";
                    objReplacementToken[1].Value = objTicket.OwningAgncyPCC.Trim();

                    objReplacementToken[2] = new DPDSWebService.ReplacementToken();
                    objReplacementToken[2].Key = "IssuingAgentInfo";
                    objReplacementToken[2].Value =objTicket.OwningAgncyName.Trim();

                    objReplacementToken[3] = new DPDSWebService.ReplacementToken();
                    objReplacementToken[3].Key = "PassengerName";
                    objReplacementToken[3].Value = objTicket.LastName.Trim();

                    objReplacementToken[4] = new DPDSWebService.ReplacementToken();
                    objReplacementToken[4].Key = "PassengerType";
                    objReplacementToken[4].Value = objTicket.PsgrType.Trim();

                    objReplacementToken[5] = new DPDSWebService.ReplacementToken();
                    objReplacementToken[5].Key = "AirReservation";
                    objReplacementToken[5].Value = objTicket.PNRRecLoc.Trim();
                    // Kept untrimmed for the file name, while the token above gets the trimmed
                    // value.
                    _strRecLoc = objTicket.PNRRecLoc;

                    objReplacementToken[6] = new DPDSWebService.ReplacementToken();
                    objReplacementToken[6].Key = "BookingReferenceID";
                    objReplacementToken[6].Value = objTicket.CarrierRecLoc.Trim();

                    objReplacementToken[7] = new DPDSWebService.ReplacementToken();
                    objReplacementToken[7].Key = "AirlineNumericCode";
                    objReplacementToken[7].Value = objTicket.AirlineNumericCode.Trim();

                    objReplacementToken[8] = new DPDSWebService.ReplacementToken();
                    objReplacementToken[8].Key = "DocumentNumber";
                    objReplacementToken[8].Value = objTicket.TicketNumber.Trim();

                    objReplacementToken[9] = new DPDSWebService.ReplacementToken();
                    objReplacementToken[9].Key = "DateOfIssue";
                    objReplacementToken[9].Value = objTicket.TicketIssueDate.Trim();

                    objReplacementToken[10] = new DPDSWebService.ReplacementToken();
                    objReplacementToken[10].Key = "PlatingCarrier";
                    objReplacementToken[10].Value = objTicket.PlatingCarrier.Trim();

                    objReplacementToken[11] = new DPDSWebService.ReplacementToken();
                    objReplacementToken[11].Key = "AgencyName";
                    objReplacementToken[11].Value = objTicket.OwningAgncyName.Trim();


                    // Null and empty are treated the same; only then does the caption use fixed
                    // wording and the loyalty tokens stay empty, so the template always gets the
                    // same three keys.
                    if ((objTicket.FreqflyerNum == null) || (objTicket.FreqflyerNum == "")) 
                    {
                        objReplacementToken[12] = new DPDSWebService.ReplacementToken();
                        objReplacementToken[12].Key = "FrequentFlyerCaption";
                        objReplacementToken[12].Value = "Frequent Flyer details have not been provided";

                        objReplacementToken[13] = new DPDSWebService.ReplacementToken();
                        objReplacementToken[13].Key = "CustomerLoyaltyGroup";
                        objReplacementToken[13].Value = "";

                        objReplacementToken[14] = new DPDSWebService.ReplacementToken();
                        objReplacementToken[14].Key = "FrequentTravelerInfo";
                        objReplacementToken[14].Value = "";
                    }
                    else
                    {
                        objReplacementToken[12] = new DPDSWebService.ReplacementToken();
                        objReplacementToken[12].Key = "FrequentFlyerCaption";
                        // The caption is built from the airline designator and the number with two
                        // spaces after the colon, so designator "BA" and number "123" give
                        // "Frequent Flyer Number:  BA 123".
                        objReplacementToken[12].Value = "Frequent Flyer Number:  " + objTicket.FreqFlyerAirdesg.Trim() + " "+ objTicket.FreqflyerNum.Trim();

                        objReplacementToken[13] = new DPDSWebService.ReplacementToken();
                        objReplacementToken[13].Key = "CustomerLoyaltyGroup";
                        objReplacementToken[13].Value = objTicket.FreqFlyerAirdesg.Trim();

                        objReplacementToken[14] = new DPDSWebService.ReplacementToken();
                        objReplacementToken[14].Key = "FrequentTravelerInfo";
                        objReplacementToken[14].Value = objTicket.FreqflyerNum.Trim();
                    }

                    // Sequence numbers start at 1, so the third ticket in the list gets "3".
                    objTemplate.SequenceNo = Convert.ToString(intTickets + 1);
                    // The template is chosen by the owning agency's PCC, passed here without
                    // trimming, unlike the PseudoCityCode token.
                    objTemplate.TemplateID = objTicket.OwningAgncyPCC;
                    objTemplate.ReplacementTokens = objReplacementToken;
                    objTemplate.TemplateText = "";
                    objTemplate.SubTemplateName = "";
                    objTemplateCollection[intTickets] = objTemplate;

                    
                    // One sub-template per flight segment; a ticket with no segments gets an empty
                    // array.
                    DPDSWebService.Template[] objSubTemplateCollection = new DPDSWebService.Template[objTicket.objSegmentsCollection.Count];
                    DPDSWebService.Template objSubTemplate;

                    for (int intSegmentsNo = 0; intSegmentsNo < objTicket.objSegmentsCollection.Count; intSegmentsNo++)
                    {
                        objSubTemplate = new DPDSWebService.Template();
                        // Segment templates use a separate 13-token array, replacing the ticket's
                        // array reference, which the ticket template already holds.
                        objReplacementToken = new DPDSWebService.ReplacementToken[13];
                        Segment objSegment;
                        objSegment = (Segment)objTicket.objSegmentsCollection[intSegmentsNo];

                        objReplacementToken[0] = new DPDSWebService.ReplacementToken();
                        objReplacementToken[0].Key = "SegmentNo";
                        objReplacementToken[0].Value = objSegment.SegmentNo.Trim();
                                                                  
                        objReplacementToken[1] = new DPDSWebService.ReplacementToken();
                        objReplacementToken[1].Key = "DateOfDeparture";
                        objReplacementToken[1].Value = objSegment.DepartureDate.Trim();
                                                                  
                        objReplacementToken[2] = new DPDSWebService.ReplacementToken();
                        objReplacementToken[2].Key = "DateOfArrival";
                        objReplacementToken[2].Value = objSegment.ArrivalDate.Trim();
                                                                  
                        objReplacementToken[3] = new DPDSWebService.ReplacementToken();
                        objReplacementToken[3].Key = "CarrierInfo";
                        objReplacementToken[3].Value = objSegment.CarrierInfo.Trim();
                                                                  
                        objReplacementToken[4] = new DPDSWebService.ReplacementToken();
                        objReplacementToken[4].Key = "CarrierName";
                        objReplacementToken[4].Value = objSegment.CarrierNameInfo.Trim();
                                                                  
                        objReplacementToken[5] = new DPDSWebService.ReplacementToken();
                        objReplacementToken[5].Key = "FlightNumber";
                        objReplacementToken[5].Value = objSegment.FlightNumber.Trim();
                                                                  
                        objReplacementToken[6] = new DPDSWebService.ReplacementToken();
                        objReplacementToken[6].Key = "BookingClassName";
                        objReplacementToken[6].Value = objSegment.BookingClassName.Trim();
                                                                  
                        objReplacementToken[7] = new DPDSWebService.ReplacementToken();
                        objReplacementToken[7].Key = "DepartureAirport";
                        objReplacementToken[7].Value = objSegment.StartAirport.Trim();
                                                                  
                        objReplacementToken[8] = new DPDSWebService.ReplacementToken();
                        objReplacementToken[8].Key = "DepartureAirportName";
                        objReplacementToken[8].Value = objSegment.StartAirportName.Trim();
                                                                  
                        objReplacementToken[9] = new DPDSWebService.ReplacementToken();
                        objReplacementToken[9].Key = "ArrivalAirport";
                        objReplacementToken[9].Value = objSegment.EndAirport.Trim();
                                                                  
                        objReplacementToken[10] = new DPDSWebService.ReplacementToken();
                        objReplacementToken[10].Key = "ArrivalAirportName";
                        objReplacementToken[10].Value = objSegment.EndAirportName.Trim();
                                                                  
                        objReplacementToken[11] = new DPDSWebService.ReplacementToken();
                        objReplacementToken[11].Key = "ScheduledDepartureTime";
                        objReplacementToken[11].Value = objSegment.DepartureTime.Trim();
                                                                  
                        objReplacementToken[12] = new DPDSWebService.ReplacementToken();
                        objReplacementToken[12].Key = "ScheduledArrivalTime";
                        objReplacementToken[12].Value = objSegment.ArrivalTime.Trim();
                                                                  
                        // The sub-template is stored in its slot before its remaining properties
                        // are set; this works because the slot holds a reference to the same
                        // object.
                        objSubTemplate.ReplacementTokens = objReplacementToken;
                        objSubTemplateCollection[intSegmentsNo] = objSubTemplate;
                        objSubTemplate.SequenceNo = Convert.ToString(intSegmentsNo + 1);
                        // Segment sub-templates are marked by this name and an empty TemplateID,
                        // while ticket templates have an empty name and carry the PCC as their ID.
                        objSubTemplate.SubTemplateName = "Segment";
                        objSubTemplate.TemplateID = "";
                        objSubTemplate.TemplateText = "";
                        objSubTemplateCollection[intSegmentsNo] = objSubTemplate;
                    }

                    // The segment list is attached to the ticket's template by index, which points
                    // at the same object as objTemplate.
                    objTemplateCollection[intTickets].SubTemplates = objSubTemplateCollection;
                }

                //Set  the Details Object value to SendDetailRequest
                objDetails = new DPDSWebService.Details();
                // All addressing fields are empty strings rather than null, so they are still sent
                // as elements.
                objDetails.From = "";
                objDetails.To = "";
                objDetails.CC = "";
                objDetails.BCC = "";
                objDetails.Subject = "";
                objDetails.Body = "";

                //Set  the Notification Object value to SendDetailRequest
                objNotification = new DPDSWebService.Notification();
                
                
                // A single notification carries every ticket's template.
                objNotification.Details = objDetails;
                // Asks the service for a PDF, which WritePDFFile then expects to find in
                // ByteStream.
                objNotification.DocConversionType = "PDF";
                objNotification.Merge = "true";
                // XmlSerializer writes NotificationType only when this flag is true, so without it
                // the Client value would be left out of the request.
                objNotification.NotificationTypeSpecified = true;
                objNotification.NotificationType = DPDSWebService.NotificationType.Client;

                //Create the length of the Notification Object
                objNotificationCollection = new ETR.DPDSWebService.Notification[1];
                // The notification array always holds exactly one entry.
                objNotificationCollection[0] = objNotification;
                // Attaching the templates after placing the notification in the array is fine,
                // because the array holds a reference.
                objNotification.Templates = objTemplateCollection;

                //Set  the Notification Object value to SendDetailRequest
                objSendDetailRequest.Notifications = objNotificationCollection;

                // The same object is also left in objSendDetailRequest, which SerializeObject
                // relies on.
                return objSendDetailRequest;
            }
            catch (Exception oException)
            {
                // Returning null after reporting is the signal CallWebService checks to skip the
                // send.
                ExceptionHandler.HandleException(oException,"DPDS_WS","CallSendDetailRequest", true, true,"");
                return null;
            }
        }

        /// <summary>
        /// Writes the PDF file in given path
        /// </summary>
        /// <param name="objDPDSResponse">An object that contains the Response from Web Service</param>
        public void WritePDFFile(DPDSWebService.SendDetailResponse objDPDSResponse)
        {
           // Errors such as a null ByteStream, a missing PDFDirPath setting, or a file that cannot
           // be written go to the handler, and in those cases the application is not exited here.
           try
            {
                // The raw PDF bytes from the response, written to disk unchanged.
                byte[] readByteStream;
                Stream objStream;
                string strFilepath;
                FileStream pdfStream;
                
                readByteStream = objDPDSResponse.ByteStream;
                // The MemoryStream wraps the response bytes and is used only for its Length below;
                // a null ByteStream makes this constructor throw.
                objStream = new MemoryStream(readByteStream, true);
                // The file name is the PDFDirPath setting, followed by the record locator, " - ",
                // day, month and year, then a 24-hour time to the second, then ".Pdf". The setting
                // must end with a path separator, because nothing is inserted between it and the
                // locator.
                strFilepath =  ConfigurationManager.AppSettings["PDFDirPath"].ToString() +  _strRecLoc +" - " + System.DateTime.Now.ToString("ddMMyyyy-HHmmss") + ".Pdf";

                // A file with the same name, created within the same second, is removed before the
                // new one is made.
                if (System.IO.File.Exists(strFilepath) == true)
                {
                    // If the old file is locked, for example open in a viewer, the delete throws
                    // and the handler is called.
                    System.IO.File.Delete(strFilepath);
                }

                //Create new file stream
                pdfStream = System.IO.File.Create(strFilepath);

                //Convert the bytearray into the PDF Format
                byte[] data = new Byte[objStream.Length];
                // data.Length equals the length of the returned byte stream, so the whole response
                // is written.
                // The file is closed before the viewer opens it, and also when writing fails.
                try { pdfStream.Write(readByteStream, 0, data.Length); }
                finally { pdfStream.Close(); }



                //Start- View  the PDF File
                try
                {
                    // A failure to leave debug mode is ignored so that it cannot stop the PDF from
                    // being shown.
                    System.Diagnostics.Process.LeaveDebugMode();
                }
                catch (Exception)
                {
                }
                // The PDF opens in the program associated with the file type, through xdg-open
                // where Mono cannot hand a document over.
                if (Environment.OSVersion.Platform == PlatformID.Unix) System.Diagnostics.Process.Start("xdg-open", "\"" + strFilepath + "\"");
                else System.Diagnostics.Process.Start(strFilepath);
                // The application is closed as soon as the viewer has been started, so the PDF
                // stays open in a separate process.
                Application.Exit();
                //End
            }
            catch (Exception oException)
            {              
                // The two true flags and the empty message are passed through; their effect is
                // decided by ExceptionHandler.
                ExceptionHandler.HandleException(oException,"DPDS_WS","WritePDFFile", true, true,"");
            }
        }
    }
}
