/*
 * Reads the booking record currently open in a reservation terminal session, the tickets issued
 * against it and their flight segments, and returns them as Ticket objects with airline, airport
 * and booking-class names filled in. It talks to two late-bound COM objects: a query service that
 * takes XML requests through ExecuteXMLQuery, and a terminal emulator that takes format entries
 * through MakeEntry and returns its reply line by line. checkPNR must run before GetPNRData,
 * because every ticket method reads the record XML and locator that checkPNR stores, and the
 * caller fills arrTktSelected first. GetCarrierRecLoc and FFDetails read cache files that
 * GetTicketNumbers refreshes. Many fields are scratch buffers built up in one method and cleared
 * in another, so calls on one instance run one at a time.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml;
using System.Threading;
using System.IO;
using System.Configuration;
using System.Windows.Forms;
using System.Collections;
using ETR.DRALAVO;

namespace ETR
{
    /// <summary>
    /// Every terminal entry goes through objTE except the nested alliance lookups in
    /// CreateFFDetailsXMLFile, which use objTERefFF. Failures are passed to
    /// ExceptionHandler.HandleException, and the public methods then report them as false or null
    /// rather than throwing.
    /// </summary>
    public class Host
    {
        #region Private class variables
        /// <summary>
        /// Raw text of the most recent ExecuteXMLQuery reply. checkPNR, GetPNRData and
        /// TicketDetailsFFHistory each overwrite it before parsing.
        /// </summary>
        private string _strQueryResponse;
        /// <summary>
        /// Record locator read by checkPNR. It is copied into every ticket's PNRRecLoc and prefixes
        /// the debug file names, so it must be set before GetPNRData runs.
        /// </summary>
        private string _strRecLoc;
        private string _strTicketResponse;

        /// <summary>
        /// Argument array for ExecuteXMLQuery, reused by every query: slot 0 holds the request XML
        /// and slot 1 the application and user block from _strAppVndSourceDet.
        /// </summary>
        private string[] _strPassingArguments = new string[2];
        /// <summary>
        /// One-slot argument array for MakeEntry. It is shared by several entry methods, and each
        /// one overwrites slot 0 before its call.
        /// </summary>
        private string[] _strMakeEntryArguments = new string[1];
        /// <summary>
        /// The three arrays below are split from the comma lists tempTktNum, tempTktType and
        /// tempPaxAbsNameNum. Those lists are appended in step, so one index refers to the same
        /// fare line in all three.
        /// </summary>
        private string[] tempTktNumArr;
        /// <summary>
        /// Holds the parts of a ticket number written as "first-rest". Only part 0 is sent in the
        /// e-ticket query, and the field is cleared before each ticket.
        /// </summary>
        private string[] tempTktNumArrConj;
        private string[] tempTktTypeArr;
        private string[] tempPaxAbsNameNumArr;
        
        private ArrayList arrPaxArr = new ArrayList();        
        /// <summary>
        /// Ticket numbers the caller wants, compared as strings against the numbers read from the
        /// record. Both ticket paths build only tickets whose numbers appear here.
        /// TicketDetailsFFHistory returns null unless the number of tickets built equals this
        /// list's count.
        /// </summary>
        public ArrayList arrTktSelected = new ArrayList();

        /// <summary>
        /// Comma-terminated accumulators. Each ticket line appends a value and a comma, for example
        /// "1251234567890,1251234567891,". The trailing comma is cut off before the list is split.
        /// </summary>
        private string tempTktNum = "";
        private string tempTktType = "";
        /// <summary>
        /// Carrier of the fare being read. It is set from the PlatingAirVMod node in the
        /// stored-quote path and from a "/C" history entry in the fare-history path, and is copied
        /// into each ticket built under that fare.
        /// </summary>
        private string tempPlatingCarrier = "";
        private string tempPaxAbsNameNum = "";
        
        /// <summary>
        /// Comma list from the InitialTitleOfName setting. GetPaxName strips these titles from the
        /// end of first names.
        /// </summary>
        private string tempInitialTitle = "";
        private string[] tempInitialTitleArr;
        
        /// <summary>
        /// XPath union of the segments tied to the current stored fare. Each AssocSegs node adds
        /// "//AirSeg[SegNum=n] |", and the trailing bar is removed before the union is evaluated.
        /// </summary>
        private string strSegXPath = "";
        /// <summary>
        /// In the stored-quote path this concatenates the OuterXml of every AgntEnteredPsgrDescInfo
        /// node in the fare. In the history path it holds one field from a passenger line.
        /// </summary>
        private string tempAgntEnteredPsgrDescInfo = "";
        /// <summary>
        /// Slash-separated carrier codes of every segment added to a ticket, for example "XY/ZW/".
        /// The last slash is cut before the list is passed to GetTicketAirlineName.
        /// </summary>
        private string tempTicketAirlineCode = "";
        /// <summary>
        /// Slash-separated start and end airports of every segment, in pairs, for example
        /// "AAA/BBB/BBB/CCC/". GetAirportCityName sends the list as one entry.
        /// </summary>
        private string tempOriginDestCityName = "";

        /// <summary>
        /// True when an inner loop in GetPNRData has already moved xnTemp past the nodes it
        /// consumed. The outer walk must then examine xnTemp as it is instead of stepping to the
        /// next sibling.
        /// </summary>
        private bool bRespectiveNodeFound = false;

        /// <summary>
        /// The ticket being filled. It is a field because FFDetails and GetPaxName write into the
        /// instance passed to them, and both ticket paths reuse the field.
        /// </summary>
        private Ticket objTicket;
        private Segment objSegmentInfo;
        /// <summary>
        /// Tickets built so far in one GetPNRData call. It is recreated there, and
        /// TicketDetailsFFHistory appends to it and may replace it with null.
        /// </summary>
        private ArrayList objListofTickets;        
                        
        /// <summary>
        /// Fixed request that retrieves the record open in the terminal session along with the fare
        /// redisplay modifiers. checkPNR sends it. Its reply holds both the GenPNRInfo and the
        /// DocProdDisplayStoredQuote nodes that later methods read.
        /// </summary>
        private string _strPNRBFMan11AndETicketRet =
        "<PNRBFManagement_11><PNRBFRetrieveMods><CurrentPNR></CurrentPNR></PNRBFRetrieveMods><FareRedisplayMods><DisplayAction><Action>I</Action></DisplayAction></FareRedisplayMods></PNRBFManagement_11>";

        /// <summary>
        /// Application block built from four appSettings keys when the object is created. Field
        /// initialisers run before the constructor body, so a missing key throws
        /// NullReferenceException out of the constructor rather than into its catch.
        /// </summary>
        private string _strAppVndSourceDet = "<Application><VendorId>" +
                                       ConfigurationManager.AppSettings["XMLAPI_VendorId"].ToString() +
                                       "</VendorId><VendorType>" +
                                       ConfigurationManager.AppSettings["XMLAPI_VendorType"].ToString() +
                                       "</VendorType><SourceId>" +
                                       ConfigurationManager.AppSettings["XMLAPI_SourceId"].ToString() +
                                       "</SourceId><SourceType>" +
                                       ConfigurationManager.AppSettings["XMLAPI_SourceType"].ToString() +
                                       "</SourceType></Application><User><UserId></UserId><Pseudo></Pseudo></User>";

        /// <summary>
        /// Set by CheckMandatoryData whenever a required value is blank. Both ticket paths test it
        /// once per ticket and then clear it, so one blank value drops only the ticket being built.
        /// </summary>
        private bool _blnMandatoryDataFail = false;
        
        /// <summary>
        /// Record XML loaded by checkPNR. All lookups for locators, agency, names, frequent-flyer
        /// accounts and segments read this document.
        /// </summary>
        private XmlDocument _objXMLPNR = new XmlDocument();
        /// <summary>
        /// Reply to the entry sent by IgnoreRetrievePNR, kept after parsing.
        /// </summary>
        private XmlDocument _objXMLIRPNR = new XmlDocument();
        private XmlDocument _objXMLTicket = new XmlDocument();
        #endregion

        #region Public Class Variables
        /// <summary>
        /// Cleared by CreateBookingClassFile when the web service call fails. GetBookingClassName
        /// then reads class names from the terminal. Nothing shown sets it back to true.
        /// </summary>
        public bool blnDRALAVOSuccess = true;
        #endregion

        #region Class Variables
        /// <summary>
        /// Instance of the query service used by every ExecuteXMLQuery call.
        /// </summary>
        private object objViewPointDLL = null;
        /// <summary>
        /// Main terminal emulator instance. Each MakeEntry on it replaces the reply that
        /// ResponseLine and NumResponseLines read, so one listing has to be read completely before
        /// the next entry is sent.
        /// </summary>
        private object objTE = null;
        /// <summary>
        /// Second emulator instance from the same type. CreateFFDetailsXMLFile sends its
        /// per-alliance entries here, so the outer listing held by objTE stays readable while it is
        /// being looped over.
        /// </summary>
        private object objTERefFF = null;

        /// <summary>
        /// Types resolved from ProgIDs. Every COM call goes through InvokeMember on these, because
        /// there are no compile-time interfaces.
        /// </summary>
        private Type oVPType;
        private Type oTEType;
        #endregion

        #region Constructors
        //Constructor which creates object reference for XMLAPI Viewpoint Service
        //and Terminal Emulator objects
        public Host()
        {
            // If any step fails, the error handler is called and the object stays partly built.
            // oTEType or the instances remain null, and later InvokeMember calls fail inside their
            // own try blocks.
            try
            {
                // The query service is resolved first. Without it, no emulator is created at all.
                oVPType = GetTypeFromProgID("Viewpoint.ViewpointSrv");
                if (oVPType != null)
                {
                    objViewPointDLL = Activator.CreateInstance(oVPType);
                    // Two emulator ProgIDs are tried in turn, and the second is used only when the
                    // first does not resolve.
                    oTEType = GetTypeFromProgID("HostAccess.TERMINALEMULATION");
                    if (oTEType == null) oTEType = GetTypeFromProgID("DAT32COM.TERMINALEMULATION");

                    if (oTEType != null)
                    {
                        // Two separate emulator instances are needed. See objTERefFF for why.
                        objTE = Activator.CreateInstance(oTEType);
                        objTERefFF = Activator.CreateInstance(oTEType);
                    }
                    else
                    {
                        // No exception exists on this path, so null is passed together with the
                        // configured not-running message.
                        ExceptionHandler.HandleException(null, "Host", "Host", true, true, ConfigurationManager.AppSettings["MsgGalileoNotRunning"].ToString());
                    }
                }
                else
                {
                    ExceptionHandler.HandleException(null, "Host", "Host", true, true, ConfigurationManager.AppSettings["MsgGalileoNotRunning"].ToString());
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, "Host", "Host", true, true, ConfigurationManager.AppSettings["MsgGalileoNotRunning"].ToString());
            }
        }

        // Where the runtime has no COM (Mono), CreateObject finds a class marked with the ProgID
        // among the DLLs beside the program; null when there is none, as for an unregistered ProgID.
        private static Type GetTypeFromProgID(string strProgID)
        {
            // Type.GetTypeFromProgID returns null for an unregistered ProgID, so only the
            // NotImplementedException case reaches the fallback.
            try { return Type.GetTypeFromProgID(strProgID); }
            catch (NotImplementedException)
            {
                // CreateObject builds a throwaway instance just to obtain its Type. The
                // constructor then creates its own instances from that Type with Activator.
                try { return Microsoft.VisualBasic.Interaction.CreateObject(strProgID, "").GetType(); }
                catch (Exception) { return null; }
            }
        }
        #endregion

        #region Check Viewpoint Running
        // Method to check if the XML API Viewpoint is running
        public bool checkViewPointRunning()
        {
            string[] strPassingArguments; Exception ex;
            XmlDocument xmldoc = new XmlDocument();
            XmlNodeList xnl;
            XmlNode xn;
            string strResponse;
            try
            {
                // Sends a fixed display entry and judges the session by the first LINE element of
                // its XML reply. Any failure to send the entry or parse the reply returns false.
                strPassingArguments = new string[] { "<FORMAT>OP/W*</FORMAT>" };
                oTEType.InvokeMember("MakeEntry",System.Reflection.BindingFlags.InvokeMethod,null,objTE,strPassingArguments);
            }
            catch (Exception ex1)
            {
                ex = ex1;
                ExceptionHandler.HandleException(ex, "Host", "checkViewPointRunning", true, true, ConfigurationManager.AppSettings["MsgGalileoNotRunning"].ToString());
                return false;
            }
            
            try
            {
                // ResponseXML is read as a property, converted to a string and parsed. A reply
                // that is not well-formed XML lands in the catch below.
                xmldoc.LoadXml(Convert.ToString(oTEType.InvokeMember("ResponseXML", System.Reflection.BindingFlags.GetProperty, null, objTE, null)));
            }
            catch (Exception ex1)
            {
                ex = ex1;
                ExceptionHandler.HandleException(ex, "Host", "checkViewPointRunning", true, true, ConfigurationManager.AppSettings["MsgGalileoNotRunning"].ToString());
                return false;
            }

            try
            {
                // If the reply has no LINE element, Item(0) is null and reading InnerText throws.
                // The catch turns that into false.
                xnl = xmldoc.GetElementsByTagName("LINE");
                xn = xnl.Item(0);
                strResponse = xn.InnerText;

                // Either banner prefix means a signed-in session. The second one is matched with
                // its leading space.
                if (strResponse.StartsWith(@"*APOLLO*")) return true;
                if (strResponse.StartsWith(@" *GALILEO*")) return true;
                // A sign-in prompt means the emulator answered but no agent is signed in, so the
                // user is told, just as when the emulator is missing.
                if (strResponse.StartsWith(@"SIGN IN")) { ExceptionHandler.HandleException(null, "Host", "checkViewPointRunning", true, true, ConfigurationManager.AppSettings["MsgGalileoNotRunning"].ToString()); return false; }
            }
            catch (Exception ex1)
            {
                ex = ex1;
                ExceptionHandler.HandleException(ex, "Host", "checkViewPointRunning", true, true, ConfigurationManager.AppSettings["MsgGalileoNotRunning"].ToString());
                return false;
            }

            // Any other first line is treated as a running session.
            return true;
        }
        #endregion

        #region Check Valid PNR
        // Method to check if a valid PNR exists in the system
        public bool checkPNR()
        {
            try
            {
                // Sends the fixed retrieve request together with the application block and parses
                // the reply into _objXMLPNR. Everything read later from the record depends on this
                // load.
                _strPassingArguments[0] = _strPNRBFMan11AndETicketRet;
                _strPassingArguments[1] = _strAppVndSourceDet;
                _strQueryResponse = Convert.ToString(oVPType.InvokeMember("ExecuteXMLQuery", System.Reflection.BindingFlags.InvokeMethod, null, objViewPointDLL, _strPassingArguments));
                _objXMLPNR.LoadXml(_strQueryResponse);

                // Getting an error when PNR, in some cases, is without a name. 
                // Added the condition to handle kind of PNRs.
                if (_objXMLPNR.SelectSingleNode("//PNRBFRetrieve/GenPNRInfo/RecLoc") == null)
                {
                    // A reply without GenPNRInfo/RecLoc is reported as no record found, and
                    // _strRecLoc keeps its earlier value.
                    ExceptionHandler.HandleException(null, "Host", "checkPNR", true, true, ConfigurationManager.AppSettings["MsgPNRNotFound"].ToString());
                    return false;
                }

                // RecLoc is known to exist here, so the second lookup cannot return null.
                _strRecLoc = Convert.ToString(_objXMLPNR.SelectSingleNode("//PNRBFRetrieve/GenPNRInfo/RecLoc").InnerText);

                // With the Debug setting equal to "true" in any letter case, the request and reply
                // are written to files named after the locator, for example "ABC123Request".
                if (Convert.ToString(ConfigurationManager.AppSettings["Debug"]).ToUpper() == "TRUE")
                {
                    Utilities.WriteXMLFile(_strPNRBFMan11AndETicketRet, _strRecLoc + "Request", "checkPNR");
                    Utilities.WriteXMLFile(_strQueryResponse, _strRecLoc + "Response", "checkPNR");
                }

                // A present but blank locator fails quietly, without a message.
                if (_strRecLoc.Trim().Length == 0) return false;

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, "Host", "checkPNR", true, true, "");
                return false;
            }
        }
        #endregion

        #region Ignore Retrieve PNR
        // Method to Ignore the Retrieved PNR
        public bool IgnoreRetrievePNR()
        {
            try
            {
                // Sends a fixed entry on the main emulator and keeps its parsed reply. Returns
                // true once the reply parses as XML; the reply's content is not checked.
                _strMakeEntryArguments[0] = "<FORMAT>IR</FORMAT>";
                oTEType.InvokeMember("MakeEntry",System.Reflection.BindingFlags.InvokeMethod, null, objTE, _strMakeEntryArguments);

                _objXMLIRPNR.LoadXml(Convert.ToString(oTEType.InvokeMember("ResponseXML", System.Reflection.BindingFlags.GetProperty, null, objTE, null)));

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, "Host", "IgnoreRetrievePNR", true, true, "");
                return false;
            }
        }
        #endregion

        #region Get PNR Data
        // Method to get all the PNR details from the given PNR
        public ArrayList GetPNRData()
        {
            try
            {
                ArrayList arrResult = new ArrayList();
                XmlNode xnTemp;
                XmlDocument xmlDocTicket = new XmlDocument();
                XmlDocument xmlAgntEnteredPsgrDescDoc = new XmlDocument();

                //Split the Initial Title of the Name in a String Array
                tempInitialTitle = ConfigurationManager.AppSettings["InitialTitleOfName"].ToString();
                // Split once per call and passed to GetPaxName for every ticket. A setting without
                // commas gives a single title.
                tempInitialTitleArr = tempInitialTitle.Split(',');

                // A fresh list for each call. TicketDetailsFFHistory later appends to this same
                // instance.
                objListofTickets = new ArrayList();

                // Get the Ticket Numbers of Airlines And GDS
                if (_objXMLPNR.SelectSingleNode("//DocProdDisplayStoredQuote/FareNumInfo") != null)
                {
                    // Walks the siblings that follow the first FareNumInfo of the stored quotes.
                    // Each stored fare is a FareNumInfo followed by its detail nodes, and the next
                    // FareNumInfo or the end of the siblings closes that fare and triggers ticket
                    // building.
                    xnTemp = _objXMLPNR.SelectSingleNode("//DocProdDisplayStoredQuote/FareNumInfo").NextSibling;

                    // Each pass examines xnTemp. Either an inner run loop advances it, or the step
                    // at the bottom moves to the next sibling.
                    while (xnTemp != null)
                    {
                        // Reset on every pass, so only a run consumed in this pass stops the step
                        // at the bottom.
                        bRespectiveNodeFound = false;

                        // Descriptions accumulate across the whole fare and are wrapped in one
                        // root element later, so the passenger-type lookup can pick one by
                        // AbsNameNum.
                        if (xnTemp.Name == "AgntEnteredPsgrDescInfo") tempAgntEnteredPsgrDescInfo += xnTemp.OuterXml;
                        
                        if (xnTemp.Name == "PlatingAirVMod")
                        {
                            // The last PlatingAirVMod seen in a fare applies to all of its
                            // tickets.
                            tempPlatingCarrier = xnTemp.SelectSingleNode("AirV").InnerText;
                        }
                                                                        
                        if (xnTemp.Name == "AssocSegs")
                        {
                            // Consumes consecutive AssocSegs nodes. For segments 1 and 3 the union
                            // becomes "//AirSeg[SegNum=1] |//AirSeg[SegNum=3] |". The loop leaves
                            // xnTemp on the first node after the run, or null at the end.
                            do
                            {
                                strSegXPath = strSegXPath + "//AirSeg[SegNum=" + xnTemp.SelectSingleNode("SegNumAry/SegNum").InnerText + "] |";
                                xnTemp = xnTemp.NextSibling;
                                bRespectiveNodeFound = true;
                                if (xnTemp == null) break;
                            } while (xnTemp.Name == "AssocSegs");                            
                        }

                        // Consumes consecutive passenger fare lines. Lines with a blank TkNum are
                        // skipped, and the three lists are appended together so that their indexes
                        // stay aligned.
                        if (xnTemp != null && xnTemp.Name == "AdditionalPsgrFareInfo")
                        {
                            do
                            {
                                if (xnTemp.SelectSingleNode("TkNum").InnerText.Trim() != "")
                                {   
                                    tempTktNum = tempTktNum + xnTemp.SelectSingleNode("TkNum").InnerText + ",";
                                    tempTktType = tempTktType + xnTemp.SelectSingleNode("TkType").InnerText + ",";
                                    tempPaxAbsNameNum = tempPaxAbsNameNum + xnTemp.SelectSingleNode("AbsNameNum").InnerText + ",";
                                }
                                
                                xnTemp = xnTemp.NextSibling;
                                bRespectiveNodeFound = true;
                                if (xnTemp == null) break;
                            } while (xnTemp.Name == "AdditionalPsgrFareInfo");

                        }
                                                   
                        // A FareNumInfo node or the end of the siblings closes the fare. Tickets
                        // are built only when at least one ticket number was collected, and all
                        // accumulators are then cleared for the next fare.
                        if (xnTemp == null || xnTemp.Name == "FareNumInfo")
                            {
                                // Ticket Number
                                if (tempTktNum != "")
                                {
                                    // Cutting the trailing comma before splitting keeps the arrays
                                    // free of an empty last entry. The same cut is applied to the
                                    // type and passenger lists.
                                    tempTktNum = tempTktNum.Substring(0, tempTktNum.Length - 1);
                                    tempTktNumArr = tempTktNum.Split(',');

                                    // Ticket Type
                                    tempTktType = tempTktType.Substring(0, tempTktType.Length - 1);
                                    tempTktTypeArr = tempTktType.Split(',');

                                    // PNR Number
                                    tempPaxAbsNameNum = tempPaxAbsNameNum.Substring(0, tempPaxAbsNameNum.Length - 1);
                                    tempPaxAbsNameNumArr = tempPaxAbsNameNum.Split(',');
                                    
                                    // Get the Selected Segment for the given Ticket from the Selection Screen
                                    strSegXPath = strSegXPath.Substring(0, strSegXPath.Length - 1);

                                    // Check if the given Ticket Numbers has been selected for adding to DB                                    
                                    int intArrSelected = 0, intArrTickSec = 0;
                                    // intArrSelected is not reset by the ticket loop. Each pass
                                    // resumes the scan of arrTktSelected just after the previous
                                    // match. With selected ["A","B"] and fare numbers ["B","A"],
                                    // pass 0 matches "A" at index 1 and pass 1 matches "B" at
                                    // index 0, so each selected number is built at most once per
                                    // fare.
                                    bool blnTicketSelected = false;

                                    // The loop runs once per ticket number in the fare, but it
                                    // builds a ticket only when the resumed scan finds another
                                    // selected number.
                                    for (int intTicketLoop = 0; intTicketLoop < tempTktNumArr.Length; intTicketLoop++)
                                    {
                                    blnTicketSelected = false;

                                    // After a match the loop still increments intArrSelected once
                                    // before the flag check breaks it. That increment is what
                                    // moves the next pass past the matched entry.
                                    for (; intArrSelected < arrTktSelected.Count; intArrSelected++)
                                    {
                                        if (blnTicketSelected) break;

                                        // intArrTickSec records the position of the matched
                                        // number, so the number, type and passenger are all read
                                        // from the same index.
                                        for (int intTicketSecLoop = 0; intTicketSecLoop < tempTktNumArr.Length; intTicketSecLoop++)
                                        {
                                            if (arrTktSelected[intArrSelected].ToString() == tempTktNumArr[intTicketSecLoop])
                                            {
                                                intArrTickSec = intTicketSecLoop;
                                                blnTicketSelected = true;
                                                break;
                                            }
                                        }
                                    }
                                    
                                    if (blnTicketSelected == true)
                                    {
                                        // Assign ticket information to ticket object                                        
                                        objTicket = new Ticket();                                        
                                        // Cleared for each ticket so that a number without a
                                        // hyphen does not reuse the parts of an earlier one.
                                        tempTktNumArrConj = null;

                                        // For a number such as "1251234567890-91", only the part
                                        // before the hyphen is sent in the e-ticket query. The
                                        // full string is still used below for the ticket fields.
                                        if (tempTktNumArr[intArrTickSec].IndexOf("-") != -1)
                                        {
                                            tempTktNumArrConj = tempTktNumArr[intArrTickSec].Split('-');
                                            _strPassingArguments[0] = "<ETicketRetrieval_1_0><EticketRetrievalMods><TicketNumber><TktNum>" + tempTktNumArrConj[0].Trim() + "</TktNum></TicketNumber></EticketRetrievalMods></ETicketRetrieval_1_0>";
                                        }
                                        else
                                        {
                                            _strPassingArguments[0] = "<ETicketRetrieval_1_0><EticketRetrievalMods><TicketNumber><TktNum>" + tempTktNumArr[intArrTickSec].Trim() + "</TktNum></TicketNumber></EticketRetrievalMods></ETicketRetrieval_1_0>";
                                        }

                                        // The application block has to be put back into slot 1
                                        // because the array is shared with the other queries.
                                        _strPassingArguments[1] = _strAppVndSourceDet;
                                        // Waits one second before each e-ticket query, so a fare
                                        // with many selected tickets takes at least that many
                                        // seconds.
                                        Thread.Sleep(1000);
                                        // The reply is used only for the issue date, which is
                                        // missing when the reply has no VndIssueDt.
                                        _strQueryResponse = Convert.ToString(oVPType.InvokeMember("ExecuteXMLQuery", System.Reflection.BindingFlags.InvokeMethod, null, objViewPointDLL, _strPassingArguments));
                                        xmlDocTicket.LoadXml(_strQueryResponse);

                                        // Debug files are named by locator plus ticket number, so
                                        // each ticket's request and reply are kept separately.
                                        if (Convert.ToString(ConfigurationManager.AppSettings["Debug"]).ToUpper() == "TRUE")
                                        {
                                            Utilities.WriteXMLFile(_strPassingArguments[0], _strRecLoc + tempTktNumArr[intArrTickSec].Trim() + "Request", "GetPNRData");
                                            Utilities.WriteXMLFile(_strQueryResponse, _strRecLoc + tempTktNumArr[intArrTickSec].Trim() + "Response", "GetPNRData");
                                        }

                                        // Numbers shorter than 13 characters are left-padded with
                                        // zeros. "1234567890" becomes "0001234567890", which
                                        // yields airline code "000" and ticket number
                                        // "1234567890". A longer number, such as a hyphenated one,
                                        // is not padded.
                                        if (tempTktNumArr[intArrTickSec].Length < 13)
                                        {
                                            int intTicketPad;
                                            int intPadCount = 13 - tempTktNumArr[intArrTickSec].Length;
                                            for (intTicketPad = 0; intTicketPad < intPadCount; intTicketPad++)
                                            {
                                                tempTktNumArr[intArrTickSec] = "0" + tempTktNumArr[intArrTickSec];
                                            }
                                        }

                                        // The first three characters are the airline numeric code
                                        // and the remainder is the ticket number. For
                                        // "1251234567890-91" that gives "125" and "1234567890-91".
                                        objTicket.AirlineNumericCode = tempTktNumArr[intArrTickSec].Trim().Substring(0, 3);                                        
                                        CheckMandatoryData(objTicket.AirlineNumericCode);

                                        // TicketNumber keeps any hyphen suffix because it is cut
                                        // from the full string, not from the queried part.
                                        objTicket.TicketNumber = tempTktNumArr[intArrTickSec].Trim().Substring(3);
                                        CheckMandatoryData(objTicket.TicketNumber);

                                        // Any type other than "E" is blanked, and
                                        // CheckMandatoryData flags the blank, so only tickets of
                                        // type "E" reach the output.
                                        objTicket.TicketType = tempTktTypeArr[intArrTickSec];
                                        if (objTicket.TicketType.Trim() != "E") objTicket.TicketType = "";
                                        CheckMandatoryData(objTicket.TicketType);

                                        // The passenger number read from the same fare line links
                                        // the ticket to its name, frequent-flyer and
                                        // passenger-description nodes.
                                        objTicket.AbsNameNum = tempPaxAbsNameNumArr[intArrTickSec];
                                        CheckMandatoryData(objTicket.AbsNameNum);
                                        objTicket.PlatingCarrier = tempPlatingCarrier;
                                        CheckMandatoryData(objTicket.PlatingCarrier);
                                        // GetCarrierRecLoc looks up the carrier's own locator in
                                        // the record, translating the carrier code through the
                                        // vendor cache file when needed. An empty result is
                                        // flagged as missing data.
                                        objTicket.CarrierRecLoc = GetCarrierRecLoc(objTicket.PlatingCarrier);
                                        CheckMandatoryData(objTicket.CarrierRecLoc);
                                        // Frequent-flyer fields are optional. FFDetails leaves
                                        // them unset when no account matches, and they are not
                                        // checked.
                                        FFDetails(objTicket, objTicket.AbsNameNum.Trim(), objTicket.PlatingCarrier.Trim());
                                        // GetPaxName writes both name fields, which are then
                                        // checked. They are blank when the name lookup fails
                                        // before assignment.
                                        GetPaxName(objTicket, objTicket.AbsNameNum.Trim(), tempInitialTitleArr);
                                        CheckMandatoryData(objTicket.FirstName);
                                        CheckMandatoryData(objTicket.LastName);

                                        // The issue date comes from the e-ticket reply. When it is
                                        // absent, an empty string is stored so that the mandatory
                                        // check drops the ticket.
                                        if (xmlDocTicket.SelectSingleNode("//EticketRetrieval/ETicketNum/VndIssueDt") == null) objTicket.TicketIssueDate = "";
                                        else objTicket.TicketIssueDate = xmlDocTicket.SelectSingleNode("//EticketRetrieval/ETicketNum/VndIssueDt").InnerText;
                                        
                                        CheckMandatoryData(objTicket.TicketIssueDate);
                                        // Agency code and name come from the record's general
                                        // information and are the same for every ticket.
                                        objTicket.OwningAgncyPCC = _objXMLPNR.SelectSingleNode("//PNRBFRetrieve/GenPNRInfo/OwningAgncyPCC").InnerText;
                                        CheckMandatoryData(objTicket.OwningAgncyPCC);
                                        objTicket.OwningAgncyName = _objXMLPNR.SelectSingleNode("//PNRBFRetrieve/GenPNRInfo/OwningAgncyName").InnerText;
                                        CheckMandatoryData(objTicket.OwningAgncyName);
                                        // All tickets in one call share the locator stored by
                                        // checkPNR.
                                        objTicket.PNRRecLoc = _strRecLoc;
                                        CheckMandatoryData(objTicket.PNRRecLoc);

                                        // The collected fragments are wrapped in one root so that
                                        // XPath can select the description whose AppliesTo entry
                                        // names this passenger.
                                        xmlAgntEnteredPsgrDescDoc.LoadXml("<rootNode>" + tempAgntEnteredPsgrDescInfo + "</rootNode>");
                                        // The ApplesToAry element name in the path must match the
                                        // record XML exactly as written.
                                        objTicket.PsgrType = xmlAgntEnteredPsgrDescDoc.SelectSingleNode("//AgntEnteredPsgrDescInfo[ApplesToAry/AppliesTo[AbsNameNum=" + objTicket.AbsNameNum.Trim() + "]]/AgntEnteredPsgrDesc").InnerText;
                                        // Passenger codes are normalised. Blank or "AD" becomes
                                        // "ADT". "CH" or any value holding a C followed by a
                                        // digit, such as "C05" or "C5", becomes "CHD", since the
                                        // patterns are not anchored. "IN" becomes "INF". Any other
                                        // value is kept as it is.
                                        if (objTicket.PsgrType == "" || objTicket.PsgrType.Trim() == "AD")
                                        {
                                            objTicket.PsgrType = "ADT";
                                        }
                                        else
                                        {
                                            if (Regex.IsMatch(objTicket.PsgrType, @"C[0-9]{2}") || Regex.IsMatch(objTicket.PsgrType, @"C[0-9]{1}") || (objTicket.PsgrType.Trim() == "CH"))
                                            {
                                                objTicket.PsgrType = "CHD";
                                            }
                                            else
                                            {
                                                if (objTicket.PsgrType.Trim() == "IN")
                                                    objTicket.PsgrType = "INF";
                                            }
                                        }
                                        // Only an all-blank type can fail here, because blank
                                        // descriptions are already turned into "ADT".
                                        CheckMandatoryData(objTicket.PsgrType);

                                        // Check for Segments
                                        if (strSegXPath != "")
                                        {
                                            // The union returns the fare's AirSeg nodes in
                                            // document order, and every ticket of the fare gets
                                            // its own Segment objects for them.
                                            XmlNodeList xmlSegments = _objXMLPNR.SelectNodes(strSegXPath);

                                            // A union that matches no AirSeg adds no segments, and
                                            // that alone does not flag the ticket.
                                            for (int loopAirSeg = 0; loopAirSeg < xmlSegments.Count; loopAirSeg++)
                                            {
                                                objSegmentInfo = new Segment();
                                                // Every Segment field is checked, so one blank
                                                // element drops the whole ticket.
                                                objSegmentInfo.SegmentNo = xmlSegments[loopAirSeg].SelectSingleNode("SegNum").InnerText;
                                                CheckMandatoryData(objSegmentInfo.SegmentNo);
                                                // Dt is read as yyyymmdd digits and returned as
                                                // abbreviated weekday, day, abbreviated month and
                                                // year, for example "Mon 05 Feb ..." style text in
                                                // the current culture.
                                                objSegmentInfo.DepartureDate = ConversionDate(xmlSegments[loopAirSeg].SelectSingleNode("Dt").InnerText, 0);
                                                CheckMandatoryData(objSegmentInfo.DepartureDate);
                                                // Times such as "930" or "1415" are turned into
                                                // 12-hour text by ConversionTime.
                                                objSegmentInfo.DepartureTime = ConversionTime(xmlSegments[loopAirSeg].SelectSingleNode("StartTm").InnerText);
                                                CheckMandatoryData(objSegmentInfo.DepartureTime);
                                                // The arrival date is the departure date moved by
                                                // DayChg days, so a DayChg of 1 gives the day after
                                                // departure. A non-numeric DayChg throws into the
                                                // method's catch.
                                                objSegmentInfo.ArrivalDate = ConversionDate(xmlSegments[loopAirSeg].SelectSingleNode("Dt").InnerText.Trim(), Convert.ToInt32(xmlSegments[loopAirSeg].SelectSingleNode("DayChg").InnerText));
                                                CheckMandatoryData(objSegmentInfo.ArrivalDate);
                                                objSegmentInfo.ArrivalTime = ConversionTime(xmlSegments[loopAirSeg].SelectSingleNode("EndTm").InnerText);
                                                CheckMandatoryData(objSegmentInfo.ArrivalTime);
                                                // Carrier code and flight number are joined without
                                                // a separator, so "XY" and "123" give "XY123". The
                                                // translation methods later read the first two
                                                // characters as the carrier code.
                                                objSegmentInfo.FlightNumber = xmlSegments[loopAirSeg].SelectSingleNode("AirV").InnerText + xmlSegments[loopAirSeg].SelectSingleNode("FltNum").InnerText;
                                                CheckMandatoryData(objSegmentInfo.FlightNumber);
                                                objSegmentInfo.StartAirport = xmlSegments[loopAirSeg].SelectSingleNode("StartAirp").InnerText;
                                                CheckMandatoryData(objSegmentInfo.StartAirport);
                                                objSegmentInfo.EndAirport = xmlSegments[loopAirSeg].SelectSingleNode("EndAirp").InnerText;
                                                CheckMandatoryData(objSegmentInfo.EndAirport);
                                                objSegmentInfo.BookingClassCode = xmlSegments[loopAirSeg].SelectSingleNode("BIC").InnerText;
                                                CheckMandatoryData(objSegmentInfo.BookingClassCode);
                                                
                                                // Start and end airports are appended as a pair for
                                                // each segment, so airports can repeat in the list
                                                // sent for translation.
                                                tempOriginDestCityName =
                                                    tempOriginDestCityName +
                                                    xmlSegments[loopAirSeg].SelectSingleNode("StartAirp").InnerText.Trim() + "/" +
                                                    xmlSegments[loopAirSeg].SelectSingleNode("EndAirp").InnerText.Trim() + "/";
                                                
                                                // Carrier codes are collected across all tickets for
                                                // the one airline translation entry made after both
                                                // paths finish.
                                                tempTicketAirlineCode = tempTicketAirlineCode + xmlSegments[loopAirSeg].SelectSingleNode("AirV").InnerText + "/";
                                                // The name fields are blanked now and filled by the
                                                // translation methods. GetBookingClassNameUseGC
                                                // relies on an empty BookingClassName to know that
                                                // no cached name was found.
                                                objSegmentInfo.CarrierNameInfo = "";
                                                objSegmentInfo.StartAirportName = "";
                                                objSegmentInfo.EndAirportName = "";
                                                objSegmentInfo.BookingClassName = "";
                                                objTicket.objSegmentsCollection.Add(objSegmentInfo);
                                            }
                                        }

                                        //Only when all mandatory data is filled, the ticket is added to the output.
                                        if (_blnMandatoryDataFail == false)
                                            objListofTickets.Add(objTicket);

                                        // Cleared after every built ticket so that the next
                                        // selected ticket starts unflagged.
                                        _blnMandatoryDataFail = false;
                                    }
                                    }
                                }

                                // All per-fare accumulators are cleared at the fare boundary,
                                // including the carrier, so a fare without PlatingAirVMod gets a
                                // blank carrier.
                                strSegXPath = "";
                                tempTktNum = "";
                                tempTktType = "";
                                tempPaxAbsNameNum = "";
                                tempPlatingCarrier = "";
                                tempAgntEnteredPsgrDescInfo = "";

                                // The flag is cleared again even when no ticket was built for this
                                // fare.
                                _blnMandatoryDataFail = false;
                            }
                        // When an inner loop has already advanced xnTemp, it stays put so that the
                        // node it stopped on, usually the next FareNumInfo, is examined in the
                        // next pass.
                        if(!bRespectiveNodeFound)
                            if(xnTemp != null)                            
                                xnTemp = xnTemp.NextSibling;
                    }
                }

                //Get the Ticket Details from F*txt
                objListofTickets = TicketDetailsFFHistory();

                // TicketDetailsFFHistory adds the tickets from the fare-history display to the
                // same list and returns it, or returns null. Translation runs only when a list
                // comes back.
                if (objListofTickets != null)
                {
                    //Airline Translation Service
                    if (tempTicketAirlineCode != "")
                    {
                        // The trailing slash is cut before the carrier list is sent. "XY/ZW/"
                        // becomes "XY/ZW".
                        tempTicketAirlineCode = tempTicketAirlineCode.Substring(0, tempTicketAirlineCode.Length - 1);
                        GetTicketAirlineName(tempTicketAirlineCode, objListofTickets);
                    }

                    //City/Airport Translation Service
                    if (tempOriginDestCityName != "")
                    {
                        // The same trailing-slash cut applies to the airport list before it is
                        // sent as one entry.
                        tempOriginDestCityName = tempOriginDestCityName.Substring(0, tempOriginDestCityName.Length - 1);
                        GetAirportCityName(tempOriginDestCityName, objListofTickets);
                    }

                    //Booking Class Translation Service
                    GetBookingClassName(objListofTickets);
                }

                // Returns the translated list, or null when the fare-history step rejected the
                // result.
                return objListofTickets;
            }
            catch (Exception ex)
            {
                // Any exception in the walk, the queries or the lookups discards the whole result,
                // and null is returned.
                ExceptionHandler.HandleException(ex, "Host", "GetPNRData", true, true, "");
                return null;
            }
        }
        #endregion

        #region Create VND LOC XML File
        /// <summary>
        /// Rebuilds the vendor-locator cache file from a terminal listing unless the file is
        /// younger than the configured number of days. The file pairs each AirlineCode with the
        /// VndAirlineCode that follows it, and GetCarrierRecLoc depends on that sibling order.
        /// </summary>
        private void CreateVLOCXMLFile() 
        {
            // Line count and line text of the listing, read after all pages are pulled.
            int intLineNoCount = 0;
            string strLineNo = "";
            string strXMLString = "";
            object[] oPassingArguments_1_0;

            //Check whether "VndLoc.xml" exist
            object[] oPassingArguments_0_Int;
            bool blnFlag = false;
            bool blnFlagMore = false;
                        
            // Argument arrays for the emulator: a one-element line index for ResponseLine and the
            // two values passed to GetMore.
            oPassingArguments_0_Int = new object[1] { 0 };
            oPassingArguments_1_0 = new object[2] { 1, 0 };
            blnFlag = false;
            blnFlagMore = false;
            
            // The cache file name comes from the VndLocDetailsFileName setting with ".xml" added,
            // resolved through Utilities.GetAppPath.
            FileInfo fileVndLocInfo = new FileInfo(Utilities.GetAppPath(ConfigurationManager.AppSettings["VndLocDetailsFileName"].ToString() + ".xml"));

            try
            {
                if (fileVndLocInfo.Exists)
                {
                    // Age is measured from the file's last write time in whole days. With a
                    // setting of 7, a file written three days ago is kept and the terminal is not
                    // queried.
                    DateTime dtLastModifiedDate = fileVndLocInfo.LastWriteTime;

                    TimeSpan tsModificationDateDiff = DateTime.Now.Subtract(dtLastModifiedDate);

                    // TimeSpan.Days truncates, so a file 6 days and 23 hours old still counts as 6
                    // days.
                    if (tsModificationDateDiff.Days < Convert.ToInt32(ConfigurationManager.AppSettings["Frequency_Days_FF_VndLoc"].ToString()))
                        blnFlag = true;
                }

                // The file is rebuilt when it is missing or too old.
                if (!blnFlag)
                {
                    strXMLString = "<VndLocInfo><VndAirlineAry>";

                    //Obtain the travel agency code with the company code
                    _strMakeEntryArguments[0] = "<FORMAT>RPTD/GB/288</FORMAT>";
                    // Sends a fixed listing entry on the main emulator.
                    oTEType.InvokeMember("MakeEntry", System.Reflection.BindingFlags.InvokeMethod, null, objTE, _strMakeEntryArguments);

                    // Continuation pages are pulled with GetMore while the 'more' property is
                    // true, and only then is the total line count read.
                    blnFlagMore = Convert.ToBoolean(oTEType.InvokeMember("more", System.Reflection.BindingFlags.GetProperty, null, objTE, null));
                    while (blnFlagMore)
                    {
                        oTEType.InvokeMember("GetMore", System.Reflection.BindingFlags.InvokeMethod, null, objTE, oPassingArguments_1_0);
                        blnFlagMore = Convert.ToBoolean(oTEType.InvokeMember("more", System.Reflection.BindingFlags.GetProperty, null, objTE, null));
                    }

                    // Every reply line is read by index from zero up to this count.
                    intLineNoCount = Convert.ToInt32(oTEType.InvokeMember("NumResponseLines", System.Reflection.BindingFlags.GetProperty, null, objTE, null));

                    for (int intCount = 0; intCount < intLineNoCount; intCount++)
                    {
                        oPassingArguments_0_Int[0] = intCount;
                        // A line end is appended before matching. The pattern below does not
                        // depend on it.
                        strLineNo = Convert.ToString(oTEType.InvokeMember("ResponseLine", System.Reflection.BindingFlags.GetProperty, null, objTE, oPassingArguments_0_Int)) + "\r\n";

                        // Each match is five groups: three digits, one digit, two letters or
                        // digits, two digits, then two letters or digits, each followed by
                        // optional spaces. In "123 4 AB 56 CD", group 3 "AB" is written as the
                        // AirlineCode and group 5 "CD" as the VndAirlineCode.
                        foreach (Match objCompanyCodes in Regex.Matches(strLineNo, @"([0-9]{3}[ ]*)([0-9]{1}[ ]*)([0-9A-Z]{2}[ ]*)([0-9]{2}[ ]*)([0-9A-Z]{2}[ ]*)"))
                        {
                            GroupCollection objCodeGroups = objCompanyCodes.Groups;

                            // The two codes are always written as an adjacent pair, which is what
                            // lets GetCarrierRecLoc read the vendor code through NextSibling.
                            strXMLString = strXMLString + "<AirlineCode>" + (objCodeGroups[3].ToString().Trim()) + "</AirlineCode>";
                            strXMLString = strXMLString + "<VndAirlineCode>" + (objCodeGroups[5].ToString().Trim()) + "</VndAirlineCode>";
                        }
                    }

                    // The root is closed and the file is written even when nothing matched, giving
                    // an empty array.
                    strXMLString += "</VndAirlineAry></VndLocInfo>";
                    Utilities.WriteXMLFile(strXMLString, ConfigurationManager.AppSettings["VndLocDetailsFileName"].ToString(), "CreateVLOCXMLFile");
                }
            }
            catch (Exception ex)
            {
                // On failure the older file, if one exists, stays in place, and later lookups read
                // it.
                ExceptionHandler.HandleException(ex, "Host", "CreateVLOCXMLFile", true, true, "");
            }
        }
        #endregion

        #region Get Carrier Rec Loc
        // Getting Carrier Rec Loc
        private string GetCarrierRecLoc(string strPlatingCarrier)
        {
            // Finds the plating carrier's own locator in the record's VndRecLocs, translating the
            // carrier code through the vendor cache file when the record does not list it
            // directly. Returns "" when no translation applies, and null on error.
            XmlDocument xmlDocVendorLoc = new XmlDocument();

            try
            {
                string strCarrierRecLoc = "";
                XmlNodeList xl;

                // The direct case comes first: a RecLocInfo whose Vnd equals the plating carrier.
                if (_objXMLPNR.SelectSingleNode("//PNRBFRetrieve/VndRecLocs/RecLocInfoAry/RecLocInfo[Vnd='" + strPlatingCarrier.Trim() + "']/RecLoc") == null)
                {
                    // The cache file is loaded only when the direct lookup fails, and a missing
                    // file throws into the catch.
                    xmlDocVendorLoc.Load(Utilities.GetAppPath(ConfigurationManager.AppSettings["VndLocDetailsFileName"].ToString() + ".xml"));

                    if (xmlDocVendorLoc != null)
                    {
                        // Each AirlineCode is compared exactly, without trimming, with the plating
                        // carrier as it was passed in.
                        xl = xmlDocVendorLoc.SelectNodes("/VndLocInfo/VndAirlineAry/AirlineCode");

                        foreach (XmlNode CarrierNode in xl)
                        {
                            if (strPlatingCarrier == CarrierNode.InnerText)
                            {
                                // The sibling that follows holds the vendor code. With plating
                                // "AB" mapped to "CD", the record is searched for Vnd='CD'.
                                strPlatingCarrier = CarrierNode.NextSibling.InnerText;                                
                                // If the record has no entry for the translated code either,
                                // reading InnerText throws and the method returns null.
                                strCarrierRecLoc = _objXMLPNR.SelectSingleNode("//PNRBFRetrieve/VndRecLocs/RecLocInfoAry/RecLocInfo[Vnd='" + strPlatingCarrier.Trim() + "']/RecLoc").InnerText;
                                break;
                            }
                        }
                    }

                    // An empty string here means the carrier was not in the cache file. The caller
                    // treats that as missing data.
                    return strCarrierRecLoc;
                }
                else
                {
                    // The direct lookup is repeated to read the text, since the earlier check only
                    // tested for presence.
                    strCarrierRecLoc = _objXMLPNR.SelectSingleNode("//PNRBFRetrieve/VndRecLocs/RecLocInfoAry/RecLocInfo[Vnd='" + strPlatingCarrier.Trim() + "']/RecLoc").InnerText;
                    return strCarrierRecLoc;
                }
            }
            catch (Exception ex)
            {
                // On error null is returned instead of an empty string.
                ExceptionHandler.HandleException(ex, "Host", "GetCarrierRecLoc", true, true, "");
                return null;
            }
        }

        #region Conversion Functions
        // Conversion Functions
        private string ConversionDate(string strInputDate, int intAddDays)
        {
            try
            {
                // Reads the first eight characters as year, month and day. Shorter or non-numeric
                // input, or an impossible date, throws and makes the method return null.
                DateTime dtResult = new DateTime(Convert.ToInt32(strInputDate.Substring(0, 4)), Convert.ToInt32(strInputDate.Substring(4, 2)), Convert.ToInt32(strInputDate.Substring(6, 2)));
                // Adding days rolls over month and year ends, so the last day of a month plus one
                // gives the first of the next.
                dtResult = dtResult.AddDays(intAddDays);
                // The format gives weekday and month abbreviations from the current culture, with
                // a zero-padded day and a four-digit year.
                return dtResult.ToString("ddd dd MMM yyyy");
            }
            catch (Exception ex)
            {
                // Null is returned after the error is reported.
                ExceptionHandler.HandleException(ex, "Host", "ConversionDate", true, true, "");
                return null;
            }
        }

        /// <summary>
        /// Turns an hhmm value of up to four digits into 12-hour text with AM or PM. Empty input
        /// returns "" and bad input returns null.
        /// </summary>
        private string ConversionTime(string strInputTime)
        {
            try
            {
                // Empty input returns "", which the caller flags as missing.
                if (strInputTime != "")
                {
                    // Shorter values are left-padded to four digits: "930" becomes "0930", "45"
                    // becomes "0045" and "5" becomes "0005".
                    if (strInputTime.Length == 3) strInputTime = "0" + strInputTime;
                    else if (strInputTime.Length == 2) strInputTime = "00" + strInputTime;
                    else if (strInputTime.Length == 1) strInputTime = "000" + strInputTime;

                    // The hours and minutes are added to today's midnight. "2400" therefore rolls
                    // into the next day at hour 0 and prints as "12:00 AM".
                    DateTime dtResult = DateTime.Now.Date;
                    dtResult = dtResult.AddHours(Convert.ToInt32(strInputTime.Substring(0, 2)));
                    dtResult = dtResult.AddMinutes(Convert.ToInt32(strInputTime.Substring(2, 2)));

                    // Hours 1 to 9 and 13 to 21 use "h" and all others use "hh". Either way, no
                    // leading zero appears: "0930" gives "9:30 AM", "1415" gives "2:15 PM", "2215"
                    // gives "10:15 PM" and "0005" gives "12:05 AM".
                    if ((dtResult.Hour >= 1 && dtResult.Hour <= 9) || (dtResult.Hour >= 13 && dtResult.Hour <= 21)) return dtResult.ToString("h:mm tt");
                    else return dtResult.ToString("hh:mm tt");
                }
                // Reached only for empty input.
                return "";
            }
            catch (Exception ex)
            {
                // Errors come back as null instead of "".
                ExceptionHandler.HandleException(ex, "Host", "ConversionTime", true, true, "");
                return null;
            }
        }
        #endregion

        // Method to check mandatory data while processing to send data to DB
        private void CheckMandatoryData(string strMandatoryData)
        {
            // Only raises the flag and never clears it. Callers clear it after each ticket. A null
            // argument throws a NullReferenceException from Trim, and the caller's catch receives
            // it.
            if (strMandatoryData.Trim() == "") _blnMandatoryDataFail = true;
        }
        #endregion

        #region Ticket Details From FF*Text
        // Getting ticket details from FF*TXT region
        private ArrayList TicketDetailsFFHistory()
        {            
            // Builds more tickets from the fare-history lines that FareQuoteHistoryData returns.
            // Those lines are "FQ" quote lines naming segments, "/C" carrier entries and "P"
            // passenger lines split on single spaces. New tickets go into objListofTickets, and
            // the result is null when any ticket fails its checks or when the final count differs
            // from arrTktSelected.
            ArrayList arrFQHistory = FareQuoteHistoryData();
            string[] strTempArr = null;
            string[] strTempPNum = null;
            string strTempFareQuoteLines = "";
            XmlDocument xmlDocTicket = new XmlDocument();
            ArrayList arrSegments = new ArrayList();

            // Set for each passenger line: true only when its ticket number is selected and not
            // already built by GetPNRData.
            bool blnRespectiveTicket = false;


            try
            {
                // An empty history skips straight to the final count check, so the stored-quote
                // tickets still have to cover every selection.
                if (arrFQHistory.Count > 0)
                {
                    // Lines are copied to a string array and handled in order. A quote line sets
                    // the segments and carrier that the following passenger lines use.
                    Array arrResponse = arrFQHistory.ToArray(typeof(string));

                    if (arrResponse.Length > 0)
                    {
                        for (int i = 0; i < arrResponse.Length; i++)
                        {
                            // A line whose first two characters, trimmed, are "FQ" starts a new
                            // quote. Its segments replace those of the previous quote.
                            if (arrResponse.GetValue(i).ToString().Substring(0, 2).Trim() == "FQ")
                            {
                                // The fourth space-separated field, minus its first character, is
                                // the segment list. "X1-3.5" becomes "1-3.5".
                                strTempFareQuoteLines = arrResponse.GetValue(i).ToString();
                                strTempFareQuoteLines = strTempFareQuoteLines.Split(' ')[3].Substring(1);

                                int j = 0;
                                // A new segment list is started for every quote, so passenger
                                // lines attach only to the most recent one.
                                arrSegments = new ArrayList();
                                
                                if (strTempFareQuoteLines.Length > 0)
                                {
                                    // Dot-separated items are either single numbers or ranges.
                                    // "1-3.5" expands to segments 1, 2, 3 and 5.
                                    strTempArr = strTempFareQuoteLines.Split('.');

                                    for (j = 0; j < strTempArr.Length; j++)
                                    {
                                        // A range such as "2-4" adds every number from start to
                                        // end inclusive. A non-numeric bound throws into the
                                        // catch.
                                        if (strTempArr[j].Contains("-"))
                                        {
                                            int intLoopStart = Convert.ToInt32(strTempArr[j].Split('-')[0]);
                                            int intLoopEnd = Convert.ToInt32(strTempArr[j].Split('-')[1]);

                                            // If the start is greater than the end, nothing is
                                            // added for that item.
                                            for (int x = intLoopStart; x <= intLoopEnd; x++)
                                            {
                                                arrSegments.Add(x.ToString());
                                            }
                                        }
                                        else
                                        {
                                            // Single items are kept as text exactly as they appear
                                            // between the dots.
                                            arrSegments.Add(strTempArr[j]);
                                        }
                                    }
                                }

                                // Scans forward from the quote line for the first entry beginning
                                // "/C" followed by a capital letter. The text after "/C" becomes
                                // the carrier, so "/CAB" gives "AB".
                                for (int y = i; y < arrResponse.Length; y++)
                                {
                                    string strTempPlatingCarrier = arrResponse.GetValue(y).ToString().Trim();

                                    // These "/C" entries are the four-character strings that
                                    // FareQuoteHistoryData cuts from ticketing lines.
                                    if (Regex.IsMatch(strTempPlatingCarrier, @"^/C[A-Z]"))
                                    {
                                        tempPlatingCarrier = strTempPlatingCarrier.Substring(2, strTempPlatingCarrier.Length - 2);
                                        break;
                                    }
                                }                                                            
                            }

                            // A line whose first two characters, trimmed, are exactly "P" is split
                            // on single spaces. Repeated spaces give empty entries, so the fields
                            // below sit at fixed positions counted space by space.
                            if (arrResponse.GetValue(i).ToString().Substring(0, 2).Trim() == "P")
                            {
                                // The split is kept only for this iteration, because strTempPNum
                                // is cleared at the end of every pass.
                                strTempPNum = arrResponse.GetValue(i).ToString().Split(' ');
                            }
                            
                            // Position 16 holds the ticket number, 13 the ticket type, 7 the
                            // passenger description and 1 the passenger number. A line with fewer
                            // than 17 fields throws into the catch.
                            if (strTempPNum != null)
                            {
                                //Ticket Number
                                tempTktNum = strTempPNum[16];
                                
                                //Passenger Type
                                tempTktType = strTempPNum[13];
                                
                                //AgntEnteredPsgrDescInfo
                                tempAgntEnteredPsgrDescInfo = strTempPNum[7];
                                
                                //Pax Number
                                tempPaxAbsNameNum = strTempPNum[1];
                                
                                // TktPaxBrd
                                string strTktAbsNameNumBoard = strTempPNum[3];

                                //Check whether Ticket Number Selected
                                blnRespectiveTicket = false;

                                // The ticket number is trimmed before being compared with each
                                // selected number.
                                for (int z = 0; z < arrTktSelected.Count; z++)
                                {
                                    if (arrTktSelected[z].ToString() == tempTktNum.Trim())
                                    {
                                        blnRespectiveTicket = true;
                                        break;
                                    }
                                }

                                // A ticket already read from the stored fare quotes is not taken
                                // again.
                                for (int z = 0; objListofTickets != null && z < objListofTickets.Count; z++)
                                {
                                    // Stored tickets keep their padded code and number split in
                                    // two, so the raw history number is compared with the end of
                                    // their concatenation. "125" + "1234567890" ends with
                                    // "1251234567890" and also with "1234567890".
                                    Ticket objQuotedTicket = (Ticket)objListofTickets[z];
                                    if ((objQuotedTicket.AirlineNumericCode + objQuotedTicket.TicketNumber).EndsWith(tempTktNum.Trim()))
                                        blnRespectiveTicket = false;
                                }

                                // Only a selected, not yet built ticket is queried and filled.
                                if (blnRespectiveTicket == true)
                                {
                                    // Assign ticket information to ticket object
                                    objTicket = new Ticket();
                                    // The ticket is filled as in GetPNRData: e-ticket query on the
                                    // part before any hyphen, zero padding to 13, code and number
                                    // split, type "E" only, and the same record fields.
                                    tempTktNumArrConj = null;

                                    if (tempTktNum.Contains("-"))
                                    {
                                        tempTktNumArrConj = tempTktNum.Split('-');
                                        _strPassingArguments[0] = "<ETicketRetrieval_1_0><EticketRetrievalMods><TicketNumber><TktNum>" + tempTktNumArrConj[0].Trim() + "</TktNum></TicketNumber></EticketRetrievalMods></ETicketRetrieval_1_0>";
                                    }
                                    else
                                    {
                                        _strPassingArguments[0] = "<ETicketRetrieval_1_0><EticketRetrievalMods><TicketNumber><TktNum>" + tempTktNum.Trim() + "</TktNum></TicketNumber></EticketRetrievalMods></ETicketRetrieval_1_0>";
                                    }

                                    _strPassingArguments[1] = _strAppVndSourceDet;
                                    // Unlike the stored-quote path, there is no pause before this
                                    // query.
                                    _strQueryResponse = Convert.ToString(oVPType.InvokeMember("ExecuteXMLQuery", System.Reflection.BindingFlags.InvokeMethod, null, objViewPointDLL, _strPassingArguments));
                                    xmlDocTicket.LoadXml(_strQueryResponse);

                                    // The padding changes tempTktNum itself. It is cleared at the
                                    // end of the pass, so the change does not carry over.
                                    if (tempTktNum.Length < 13)
                                    {
                                        int intTicketPad;
                                        int intPadCount = 13 - tempTktNum.Length;
                                        for (intTicketPad = 0; intTicketPad < intPadCount; intTicketPad++)
                                        {
                                            tempTktNum = "0" + tempTktNum;
                                        }
                                    }

                                    // The first three characters after padding give the airline
                                    // code and the rest the ticket number, the same split as the
                                    // stored path.
                                    objTicket.AirlineNumericCode = tempTktNum.Trim().Substring(0, 3);
                                    CheckMandatoryData(objTicket.AirlineNumericCode);                                 
                                    objTicket.TicketNumber = tempTktNum.Trim().Substring(3);
                                    CheckMandatoryData(objTicket.TicketNumber);
                                    objTicket.TicketType = tempTktType;
                                    // Non-"E" types are blanked so the mandatory check rejects
                                    // them.
                                    if (objTicket.TicketType.Trim() != "E") objTicket.TicketType = "";
                                    CheckMandatoryData(objTicket.TicketType);
                                    // The first character of the passenger field is dropped, so
                                    // "X2" becomes passenger "2". A field of one character gives
                                    // "", which is flagged.
                                    objTicket.AbsNameNum = tempPaxAbsNameNum.Substring(1);
                                    CheckMandatoryData(objTicket.AbsNameNum);
                                    objTicket.PlatingCarrier = tempPlatingCarrier;
                                    CheckMandatoryData(objTicket.PlatingCarrier);
                                    // The carrier here is whichever "/C" entry followed the latest
                                    // quote line. It stays set across passenger lines because only
                                    // the final fallback clears it.
                                    objTicket.CarrierRecLoc = GetCarrierRecLoc(objTicket.PlatingCarrier);
                                    CheckMandatoryData(objTicket.CarrierRecLoc);
                                    FFDetails(objTicket, objTicket.AbsNameNum.Trim(), objTicket.PlatingCarrier.Trim());
                                    GetPaxName(objTicket, objTicket.AbsNameNum.Trim(), tempInitialTitleArr);
                                    CheckMandatoryData(objTicket.FirstName);
                                    CheckMandatoryData(objTicket.LastName);

                                    if (xmlDocTicket.SelectSingleNode("//EticketRetrieval/ETicketNum/VndIssueDt") == null) objTicket.TicketIssueDate = "";
                                    else objTicket.TicketIssueDate = xmlDocTicket.SelectSingleNode("//EticketRetrieval/ETicketNum/VndIssueDt").InnerText;

                                    CheckMandatoryData(objTicket.TicketIssueDate);
                                    objTicket.OwningAgncyPCC = _objXMLPNR.SelectSingleNode("//PNRBFRetrieve/GenPNRInfo/OwningAgncyPCC").InnerText;
                                    CheckMandatoryData(objTicket.OwningAgncyPCC);
                                    objTicket.OwningAgncyName = _objXMLPNR.SelectSingleNode("//PNRBFRetrieve/GenPNRInfo/OwningAgncyName").InnerText;
                                    CheckMandatoryData(objTicket.OwningAgncyName);
                                    objTicket.PNRRecLoc = _strRecLoc;
                                    CheckMandatoryData(objTicket.PNRRecLoc);
                                    // The description field is mapped to ADT, CHD or INF by the
                                    // same rules as the stored-quote path.
                                    objTicket.PsgrType = tempAgntEnteredPsgrDescInfo;

                                    // Blank or "AD" means adult.
                                    if (objTicket.PsgrType == "" || objTicket.PsgrType.Trim() == "AD")
                                    {
                                        objTicket.PsgrType = "ADT";
                                    }
                                    else
                                    {
                                        // The child patterns are unanchored, so any C followed by
                                        // a digit anywhere in the field counts.
                                        if (Regex.IsMatch(objTicket.PsgrType, @"C[0-9]{2}") || Regex.IsMatch(objTicket.PsgrType, @"C[0-9]{1}") || (objTicket.PsgrType.Trim() == "CH"))
                                        {
                                            objTicket.PsgrType = "CHD";
                                        }
                                        else
                                        {
                                            if (objTicket.PsgrType.Trim() == "IN")
                                                objTicket.PsgrType = "INF";
                                        }
                                    }

                                    // Only a blank type can fail, and blank was already turned
                                    // into "ADT".
                                    CheckMandatoryData(objTicket.PsgrType);
                                                                       
                                    // Check for Segments
                                    for (int intLoopSegment = 0; intLoopSegment < arrSegments.Count; intLoopSegment++)
                                    {
                                        // One lookup per segment number taken from the quote, in
                                        // the order the quote lists them.
                                        strSegXPath="//AirSeg[SegNum=" + arrSegments[intLoopSegment] + "]";
                                        
                                        if (strSegXPath != "")
                                        {
                                            // Each number selects the AirSeg nodes with that
                                            // SegNum. Usually that is one node.
                                            XmlNodeList xmlSegments = _objXMLPNR.SelectNodes(strSegXPath);

                                            // A quoted segment that is missing from the record
                                            // marks the ticket as failed.
                                            if (xmlSegments.Count == 0)
                                            {
                                                // This makes the whole result null further down, not
                                                // just this ticket.
                                                _blnMandatoryDataFail = true;
                                            }
                                            else
                                            {
                                                // The Segment fields and translation lists are built
                                                // as in the stored-quote path.
                                                for (int loopAirSeg = 0; loopAirSeg < xmlSegments.Count; loopAirSeg++)
                                                {
                                                    objSegmentInfo = new Segment();
                                                    objSegmentInfo.SegmentNo = xmlSegments[loopAirSeg].SelectSingleNode("SegNum").InnerText;
                                                    CheckMandatoryData(objSegmentInfo.SegmentNo);
                                                    objSegmentInfo.DepartureDate = ConversionDate(xmlSegments[loopAirSeg].SelectSingleNode("Dt").InnerText, 0);
                                                    CheckMandatoryData(objSegmentInfo.DepartureDate);
                                                    objSegmentInfo.DepartureTime = ConversionTime(xmlSegments[loopAirSeg].SelectSingleNode("StartTm").InnerText);
                                                    CheckMandatoryData(objSegmentInfo.DepartureTime);
                                                    objSegmentInfo.ArrivalDate = ConversionDate(xmlSegments[loopAirSeg].SelectSingleNode("Dt").InnerText.Trim(), Convert.ToInt32(xmlSegments[loopAirSeg].SelectSingleNode("DayChg").InnerText));
                                                    CheckMandatoryData(objSegmentInfo.ArrivalDate);
                                                    objSegmentInfo.ArrivalTime = ConversionTime(xmlSegments[loopAirSeg].SelectSingleNode("EndTm").InnerText);
                                                    CheckMandatoryData(objSegmentInfo.ArrivalTime);
                                                    objSegmentInfo.FlightNumber = xmlSegments[loopAirSeg].SelectSingleNode("AirV").InnerText + xmlSegments[loopAirSeg].SelectSingleNode("FltNum").InnerText;
                                                    CheckMandatoryData(objSegmentInfo.FlightNumber);
                                                    objSegmentInfo.StartAirport = xmlSegments[loopAirSeg].SelectSingleNode("StartAirp").InnerText;
                                                    CheckMandatoryData(objSegmentInfo.StartAirport);
                                                    objSegmentInfo.EndAirport = xmlSegments[loopAirSeg].SelectSingleNode("EndAirp").InnerText;
                                                    CheckMandatoryData(objSegmentInfo.EndAirport);
                                                    objSegmentInfo.BookingClassCode = xmlSegments[loopAirSeg].SelectSingleNode("BIC").InnerText;
                                                    CheckMandatoryData(objSegmentInfo.BookingClassCode);

                                                    tempOriginDestCityName =
                                                        tempOriginDestCityName +
                                                        xmlSegments[loopAirSeg].SelectSingleNode("StartAirp").InnerText.Trim() + "/" +
                                                        xmlSegments[loopAirSeg].SelectSingleNode("EndAirp").InnerText.Trim() + "/";

                                                    // Carriers go into the shared list used for the one
                                                    // airline translation entry.
                                                    tempTicketAirlineCode = tempTicketAirlineCode + xmlSegments[loopAirSeg].SelectSingleNode("AirV").InnerText + "/";
                                                    objSegmentInfo.CarrierNameInfo = "";
                                                    objSegmentInfo.StartAirportName = "";
                                                    objSegmentInfo.EndAirportName = "";
                                                    objSegmentInfo.BookingClassName = "";
                                                    objTicket.objSegmentsCollection.Add(objSegmentInfo);
                                                }
                                            }
                                        }
                                    }

                                    // One failed history ticket discards every ticket, including
                                    // those from the stored quotes, by replacing the list with
                                    // null. A later selected line then fails on the null list, and
                                    // the catch returns null as well.
                                    if (_blnMandatoryDataFail == false)
                                        objListofTickets.Add(objTicket);
                                    else
                                        objListofTickets = null;

                                    // The flag is cleared so that the next line's checks start
                                    // fresh.
                                    _blnMandatoryDataFail = false;
                                    // End: Check for Segments
                                }
                            }
                            
                            // The passenger split and per-ticket values are cleared after every
                            // history line. The segment list and carrier stay in place so they
                            // apply to later passenger lines of the same quote.
                            strTempPNum = null;
                            strSegXPath = "";
                            tempTktNum = "";
                            tempTktType = "";
                            tempPaxAbsNameNum = "";
                            tempAgntEnteredPsgrDescInfo = "";
                            _blnMandatoryDataFail = false;
                        }
                    }
                    else
                    {
                        // Reached only when the copied array is empty while the list is not, and
                        // then it clears the same accumulators.
                        strSegXPath = "";
                        tempTktNum = "";
                        tempTktType = "";
                        tempPaxAbsNameNum = "";
                        tempPlatingCarrier = "";
                        tempAgntEnteredPsgrDescInfo = "";
                        _blnMandatoryDataFail = false;
                    }
                }                
                
                // The final rule: the result must contain exactly one ticket for each selected
                // number. Three selections with two built tickets give null.
                if (objListofTickets != null)
                {
                    // Both paths together must reach the selected count, and extra or missing
                    // tickets fail the same way.
                    if (arrTktSelected.Count != objListofTickets.Count)
                    {
                        objListofTickets = null;
                    }
                }
                // Returns the shared list itself, so the caller's assignment keeps the same
                // instance.
                return objListofTickets;
            }
            catch (Exception ex)
            {
                // Any exception from parsing, the queries or a missing record node gives null for
                // the whole result.
                ExceptionHandler.HandleException(ex, "Host", "TicketDetailsFFHistory", true, true, "");
                return null;
            }
        }
        #endregion

        #region Fare Quote History Data
        // Fare Quote History Data
        private ArrayList FareQuoteHistoryData()
        {
            // Reads the fare-history display and keeps only the lines of its ticketed-fare block
            // that later parsing uses: quote lines, passenger lines and "/C" carrier entries cut
            // from ticketing lines. Returns the lines in reply order, or null on error.
            int noOFLines = 0;
            // Counts quote lines as they are added. The count is not used after that.
            int intFQCount = 1;
            bool blnFlagMore = false;
            string oTempXMLResponse = "";                       
            ArrayList arrResult = new ArrayList();
            
            object[] oPNRReadCidIdx;
            object[] oPassingArguments_LINE;
            
            string[] oPassingLargeArguments;           

            // GetMore arguments and the one-element line index passed to ResponseLine.
            oPNRReadCidIdx = new object[2] { 1, 0 };
            oPassingArguments_LINE = new object[1] { 0 };
            
            try
            {
                // Waits one second before sending the history entry.
                Thread.Sleep(1000);
                // Sends a fixed history entry on the main emulator.
                oPassingLargeArguments = new string[1] { "<FORMAT>*HFF</FORMAT>" };
                oTEType.InvokeMember("MakeEntry", System.Reflection.BindingFlags.InvokeMethod, null, objTE, oPassingLargeArguments);

                // All continuation pages are pulled before the line count is read, so indexes run
                // over the whole reply.
                blnFlagMore = Convert.ToBoolean(oTEType.InvokeMember("more", System.Reflection.BindingFlags.GetProperty, null, objTE, null));
                while (blnFlagMore)
                {
                    oTEType.InvokeMember("GetMore", System.Reflection.BindingFlags.InvokeMethod, null, objTE, oPNRReadCidIdx);
                    blnFlagMore = Convert.ToBoolean(oTEType.InvokeMember("more", System.Reflection.BindingFlags.GetProperty, null, objTE, null));
                }

                // An empty reply gives an empty list, not null.
                noOFLines = Convert.ToInt32(oTEType.InvokeMember("NumResponseLines", System.Reflection.BindingFlags.GetProperty, null, objTE, null));

                // Searches for the ticketed-fare banner. Only the first such block is read,
                // because the loop stops after it.
                for (int i = 0; i < noOFLines; i++)
                {
                    oPassingArguments_LINE[0] = i;
                    oTempXMLResponse = Convert.ToString(oTEType.InvokeMember("ResponseLine", System.Reflection.BindingFlags.GetProperty, null, objTE, oPassingArguments_LINE)) + "\r\n";
                    // The banner is matched as exact text, including the spacing between its star
                    // groups.
                    if (oTempXMLResponse.Contains("*****  TICKETED FARE DETAILS                     *****"))
                    {
                        // Moves past the banner before reading the block.
                        i++;

                        // Reads to the end-of-message marker, or to the last line where the block
                        // ends the reply.
                        while (oTempXMLResponse != "<SOM/>" && i < noOFLines)
                        {
                            oPassingArguments_LINE[0] = i;
                            // Carriage-return tags are removed, so a line holding only such a tag
                            // becomes blank and is skipped.
                            oTempXMLResponse =
                                Convert.ToString(oTEType.InvokeMember("ResponseLine", System.Reflection.BindingFlags.GetProperty, null, objTE, oPassingArguments_LINE)).
                                Replace("<CARRIAGE_RETURN/>", "");

                            // Blank lines and the ")<SOM/>" marker line are ignored.
                            if (oTempXMLResponse.Trim() != "" && oTempXMLResponse != ")<SOM/>")
                            {
                                // The first four characters are upper-cased, trimmed and must be
                                // FQ followed by one digit from 1 to 9. "FQ1 ..." is kept and
                                // "FQ12" is not. A line shorter than four characters throws into
                                // the catch.
                                if (System.Text.RegularExpressions.Regex.IsMatch(oTempXMLResponse.Substring(0, 4).ToUpper().Trim(), @"^FQ[1-99]$"))
                                {
                                    arrResult.Add(oTempXMLResponse);
                                    intFQCount++;
                                }

                                // Passenger lines are kept on the same one-digit rule, so "P1 ..."
                                // is kept whole.
                                if (System.Text.RegularExpressions.Regex.IsMatch(oTempXMLResponse.Substring(0, 4).ToUpper().Trim(), @"^P[1-99]$"))
                                {
                                    arrResult.Add(oTempXMLResponse);
                                }

                                // A line whose first two characters, trimmed, are "T" and that
                                // contains "/C" may hold a carrier entry.
                                if (oTempXMLResponse.Substring(0, 2).Trim().ToUpper() == "T"
                                        && oTempXMLResponse.Contains("/C") == true)
                                {
                                    // The four characters from the first "/C" must read "/C" and a
                                    // capital letter, such as "/CAB". A "/C" closer than four
                                    // characters to the line end throws.
                                    if (System.Text.RegularExpressions.Regex.IsMatch(oTempXMLResponse.Substring(oTempXMLResponse.IndexOf("/C"), 4).ToUpper().Trim(), @"^/C[A-Z]"))
                                    {
                                        // Only the four-character entry is stored.
                                        // TicketDetailsFFHistory reads the carrier from it.
                                        arrResult.Add(oTempXMLResponse.Substring(oTempXMLResponse.IndexOf("/C"), 4));
                                    }

                                }
                            }

                            // The index moves on after each line, and the loop stops at "<SOM/>"
                            // or at the last line.
                            i++;
                        }

                        // Further banners are ignored.
                        break;
                    }
                }
                // An empty list means no ticketed-fare block was found.
                return arrResult;
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, "Host", "FareQuoteHistoryData", true, true, "");
                return null;
            }
        }
        #endregion

        #region FF Details
        // Creating the XML format of the Frequent Flyers Details
        private void CreateFFDetailsXMLFile()
        {
            // Rebuilds the frequent-flyer alliance cache from a terminal listing unless the file
            // is younger than the configured days. Each Alliance element carries its code and
            // lists the two-letter AirlineCode children that FFDetails compares against.
            int intLineNoCount = 0;
            string strLineNo = "";
            string strXMLString = "";

            object[] oPassingArguments_0;
            object[] oPassingArguments_1;

            string[] oPassingArgumentsRef;

            int intFreqFlyerAl = 0;
            string strFreqFlyerLine = "";
            string strFreqFlyerAirlineCode = "";
            string strFreqFlyerAlliance = "";

            bool blnFlagMore = false;
            bool blnDTFlagMore = false;
            bool blnFlagReq = false;
            
            //Check whether "ViewFreqFlyerAc.xml" exist
            object[] oPassingArguments_0_Int;
            bool blnFlag = false;

            // GetMore arguments and a line index for the nested listings on the second emulator.
            oPassingArguments_0 = new object[2] { 1, 0 };
            oPassingArguments_1 = new object[1] { 0 };

            // Replaced with a new array for each alliance entry.
            oPassingArgumentsRef = new string[1] { "" };
            // An alliance line starts with "/" and then either "*" plus a capital letter or two
            // capitals.
            strFreqFlyerAlliance = "(^/\\*[A-Z]{1})|(^/[A-Z]{2})";
            // An airline entry is two capitals followed by optional spaces and a hyphen, with any
            // spaces before it included in the match.
            strFreqFlyerAirlineCode = @"(\s*[A-Z]{2}\s*\-)";

            intFreqFlyerAl = 0;
            blnFlagMore = false;
            blnDTFlagMore = false;
            blnFlagReq = false;

            oPassingArguments_0_Int = new object[1] { 0 };
            blnFlag = false;

            // The file name comes from FFDetailsFileName with ".xml". The age check uses the same
            // setting as the vendor cache.
            FileInfo fileViewFreqFlyerAcInfo = new FileInfo(Utilities.GetAppPath(ConfigurationManager.AppSettings["FFDetailsFileName"].ToString() + ".xml"));

            try
            {
                // A file written fewer whole days ago than the setting is reused, and no entries
                // are sent.
                if (fileViewFreqFlyerAcInfo.Exists)
                {
                    DateTime dtLastModifiedDate = fileViewFreqFlyerAcInfo.LastWriteTime;
                    TimeSpan tsModificationDateDiff = DateTime.Now.Subtract(dtLastModifiedDate);

                    if (tsModificationDateDiff.Days < Convert.ToInt32(ConfigurationManager.AppSettings["Frequency_Days_FF_VndLoc"].ToString())) blnFlag = true;
                }

                // When the file is missing or too old, both listings are read and the whole file
                // is rewritten.
                if (!blnFlag)
                {
                    // The top-level listing is sent on objTE. Its lines are read in the loop below
                    // while nested entries go to objTERefFF.
                    _strMakeEntryArguments[0] = "<FORMAT>DCA</FORMAT>";
                    oTEType.InvokeMember("MakeEntry", System.Reflection.BindingFlags.InvokeMethod, null, objTE, _strMakeEntryArguments);
                    
                    strFreqFlyerAlliance = "(^/\\*[A-Z]{1})|(^/[A-Z]{2})";
                    strXMLString = "<FreqFlyerInfo>";

                    // Pages are pulled until 'more' is false, then the lines are counted.
                    blnFlagMore = Convert.ToBoolean(oTEType.InvokeMember("more", System.Reflection.BindingFlags.GetProperty, null, objTE, null));
                    while (blnFlagMore)
                    {
                        oTEType.InvokeMember("GetMore", System.Reflection.BindingFlags.InvokeMethod, null, objTE, oPassingArguments_0);
                        blnFlagMore = Convert.ToBoolean(oTEType.InvokeMember("more", System.Reflection.BindingFlags.GetProperty, null, objTE, null));
                    }

                    intLineNoCount = Convert.ToInt32(oTEType.InvokeMember("NumResponseLines", System.Reflection.BindingFlags.GetProperty, null, objTE, null));

                    // Lines are read by index from the main emulator's reply.
                    for (int intCount = 0; intCount < intLineNoCount; intCount++)
                    {
                        oPassingArguments_0_Int[0] = intCount;
                        strLineNo = Convert.ToString(oTEType.InvokeMember("ResponseLine", System.Reflection.BindingFlags.GetProperty, null, objTE, oPassingArguments_0_Int));

                        // A line starting "CODE" is the header. Lines after it are parsed, and the
                        // header itself is skipped.
                        if (Regex.IsMatch(strLineNo, @"^CODE"))
                        {
                            blnFlagReq = true;
                            continue;
                        }
                        else if (blnFlagReq != true && intCount > 2)
                        {
                            // If no header appears among the first four lines, reading stops and
                            // the file is written with an empty root.
                            break;
                        }

                        if (blnFlagReq == true)
                        {
                            // After the header, only alliance lines are used and other lines are
                            // passed over.
                            if (Regex.IsMatch(strLineNo, strFreqFlyerAlliance))
                            {
                                // Lines whose first three characters are "/OW" are skipped.
                                if (strLineNo.Substring(0, 3).Trim() != "/OW")
                                {
                                    // The first three characters, for example "/AB", become the
                                    // code attribute.
                                    strXMLString = strXMLString + "<Alliance code='" + strLineNo.Substring(0, 3) + "'>";

                                    // Each alliance gets its own entry, formed by appending those
                                    // three characters to the listing entry.
                                    oPassingArgumentsRef = new string[1] { "<FORMAT>DCA" + strLineNo.Substring(0, 3) + "</FORMAT>" };

                                    // Sent on the second emulator so the main reply being looped
                                    // over is not replaced.
                                    oTEType.InvokeMember("MakeEntry", System.Reflection.BindingFlags.InvokeMethod, null, objTERefFF, oPassingArgumentsRef);
                                    // The nested reply is paged to its end before its lines are
                                    // counted.
                                    blnDTFlagMore = Convert.ToBoolean(oTEType.InvokeMember("more", System.Reflection.BindingFlags.GetProperty, null, objTERefFF, null));
                                    while (blnDTFlagMore)
                                    {
                                        oTEType.InvokeMember("GetMore", System.Reflection.BindingFlags.InvokeMethod, null, objTERefFF, oPassingArguments_0);
                                        blnDTFlagMore = Convert.ToBoolean(oTEType.InvokeMember("more", System.Reflection.BindingFlags.GetProperty, null, objTERefFF, null));
                                    }

                                    strFreqFlyerLine = "";

                                    // The nested line count bounds the short loop below.
                                    intFreqFlyerAl = Convert.ToInt32(oTEType.InvokeMember("NumResponseLines", System.Reflection.BindingFlags.GetProperty, null, objTERefFF, null));

                                    for (short i = 0; i < intFreqFlyerAl; i++)
                                    {
                                        oPassingArguments_1[0] = i;
                                        strFreqFlyerLine = Convert.ToString(oTEType.InvokeMember("ResponseLine", System.Reflection.BindingFlags.GetProperty, null, objTERefFF, oPassingArguments_1));

                                        // Only lines containing at least one airline entry are
                                        // used.
                                        if (Regex.IsMatch(strFreqFlyerLine, strFreqFlyerAirlineCode))
                                        {
                                            // Regex.Split with a capturing group keeps the
                                            // captured text. "XY - NAME ONE   ZW - NAME TWO"
                                            // splits into "", "XY -", " NAME ONE", "   ZW -", "
                                            // NAME TWO", so five pieces mean two codes, at
                                            // positions 1 and 3.
                                            int intFrequentRecords = Regex.Split(strFreqFlyerLine, strFreqFlyerAirlineCode).Length;

                                            if (intFrequentRecords > 3)
                                            {
                                                // Captures are trimmed and the hyphen removed,
                                                // leaving "XY" and "ZW". At most two codes are taken
                                                // from one line.
                                                strXMLString = strXMLString + "<AirlineCode>" + Regex.Split(strFreqFlyerLine, strFreqFlyerAirlineCode)[1].Trim().Replace("-", "").Trim() + "</AirlineCode>";
                                                strXMLString = strXMLString + "<AirlineCode>" + Regex.Split(strFreqFlyerLine, strFreqFlyerAirlineCode)[3].Trim().Replace("-", "").Trim() + "</AirlineCode>";
                                            }
                                            else
                                            {
                                                // A line with a single entry splits into three
                                                // pieces, and its code is at position 1.
                                                strXMLString = strXMLString + "<AirlineCode>" + Regex.Split(strFreqFlyerLine, strFreqFlyerAirlineCode)[1].Trim().Replace("-", "").Trim() + "</AirlineCode>";
                                            }

                                        }
                                    }

                                    // Every alliance element is closed even when no airline line
                                    // matched, giving an empty alliance.
                                    strXMLString = strXMLString + "</Alliance>";
                                }
                            }
                        }

                    }

                    // The file is written even when the header was not found.
                    strXMLString += "</FreqFlyerInfo>";
                    // The file is written under the FFDetailsFileName setting, the same name
                    // FFDetails later loads.
                    Utilities.WriteXMLFile(strXMLString, ConfigurationManager.AppSettings["FFDetailsFileName"].ToString(), "FFDetailsXML");
                }
            }
            catch (Exception ex)
            {
                // On failure any older file stays and FFDetails reads it.
                ExceptionHandler.HandleException(ex, "Host", "CreateFFDetailsXMLFile", true, true, "");
            }
        }

        // Getting Frequent Flyer Details
        private void FFDetails(Ticket objTicket, string strAbsNameNum, string strPlatingCarrier)
        {
            // Picks a frequent-flyer account for the ticket. The plating carrier's own account
            // wins; otherwise the first account whose carrier shares a cached alliance with the
            // plating carrier is used. When nothing matches, the ticket's fields are left unset.
            try
            {
                // Becomes true once an account is chosen, and stops both searches.
                bool blnFrequentFlyerExist = false;
                XmlDocument xmlDocViewFreqFlyerAcDescInfo = new XmlDocument();
                string strXPath = "";
                // Selects every FreqCustInfo node that belongs to the passenger number.
                strXPath = "//FreqCustInfo[AbsNameNum=" + strAbsNameNum + "]";

                if (strXPath != "")
                {
                    // Get all the Frequent Flyer Info tags from the given PNR
                    XmlNodeList xf = _objXMLPNR.SelectNodes(strXPath);

                    // First pass: an account held with the plating carrier itself.
                    for (int i = 0; i < xf.Count; i++)
                    {
                        // Check for any Frequent Flyers from Plating Carrier
                        if (strPlatingCarrier == xf[i].SelectSingleNode("FreqCustV").InnerText.Trim())
                        {
                            // The direct match stores the carrier and number untrimmed, unlike the
                            // alliance match below.
                            objTicket.FreqFlyerAirdesg = xf[i].SelectSingleNode("FreqCustV").InnerText;
                            objTicket.FreqflyerNum = xf[i].SelectSingleNode("FreqCustNum").InnerText;
                            blnFrequentFlyerExist = true;
                            break;
                        }
                    }
                }

                // They record whether the current alliance lists the plating carrier and whether
                // it lists the account's carrier.
                bool blnFirstMatch = false;
                bool blnSecondMatch = false;

                // Else Check the associated airlines for the Plating Carrier
                if (!blnFrequentFlyerExist)
                {
                    // Second pass over the same accounts, used only when the first found none.
                    strXPath = "//FreqCustInfo[AbsNameNum=" + strAbsNameNum + "]";

                    if (strXPath != "")
                    {
                        // Get all the Frequent Flyer Info tags from the given PNR
                        XmlNodeList xf = _objXMLPNR.SelectNodes(strXPath);

                        // Only accounts with a carrier other than the plating carrier are
                        // considered.
                        for (int i = 0; i < xf.Count; i++)
                        {
                            // Check for any Frequent Flyers from other carriers of the same alliance
                            if (strPlatingCarrier != xf[i].SelectSingleNode("FreqCustV").InnerText.Trim())
                            {
                                // The alliance cache is loaded again for each such account. A
                                // missing file throws into the catch and leaves the ticket without
                                // an account.
                                xmlDocViewFreqFlyerAcDescInfo.Load(Utilities.GetAppPath(ConfigurationManager.AppSettings["FFDetailsFileName"].ToString() + ".xml"));

                                // Each Alliance element's children are its AirlineCode entries.
                                XmlNodeList xfd = xmlDocViewFreqFlyerAcDescInfo.SelectNodes("//FreqFlyerInfo/Alliance");

                                if (xfd != null)
                                {
                                    // For plating "AB" and account carrier "CD", an alliance
                                    // listing both sets both flags and the "CD" account is used.
                                    for (int j = 0; j < xfd.Count; j++)
                                    {
                                        // Both flags are reset for every alliance, so the two
                                        // codes have to appear in the same alliance.
                                        blnFirstMatch = false; blnSecondMatch = false;
                                        for (int k = 0; k < xfd[j].ChildNodes.Count; k++)
                                        {
                                            if (strPlatingCarrier.Trim() == xfd[j].ChildNodes[k].InnerText.Trim()) blnFirstMatch = true;
                                            if (xf[i].SelectSingleNode("FreqCustV").InnerText.Trim() == xfd[j].ChildNodes[k].InnerText.Trim()) blnSecondMatch = true;
                                        }

                                        // The stored values are trimmed here.
                                        if (blnFirstMatch && blnSecondMatch)
                                        {
                                            objTicket.FreqFlyerAirdesg = xf[i].SelectSingleNode("FreqCustV").InnerText.Trim();
                                            objTicket.FreqflyerNum = xf[i].SelectSingleNode("FreqCustNum").InnerText.Trim();
                                            blnFrequentFlyerExist = true;
                                            break;
                                        }
                                    }
                                }

                                // The first account with an alliance match ends the search.
                                if (blnFrequentFlyerExist) break;

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors leave whatever account fields were already set.
                ExceptionHandler.HandleException(ex, "Host", "FFDetails", true, true, "");
            }
        }

        // Getting Pax NAme
        private void GetPaxName(Ticket objTicket, string strAbsNameNum, string[] tempInitialTitleArr)
        {
            // Finds the first name for the passenger and the last name from the nearest LNameInfo
            // sibling before it, strips one configured title from the end of the first name, and
            // writes "LAST/FIRST" into both name fields of the ticket.
            string strFirstName = "";
            string strLastName = "";
            bool blnPrevNodeExist = false;
            try
            {
                // A passenger number with no FNameInfo throws here, and neither name field is set.
                strFirstName = _objXMLPNR.SelectSingleNode("//PNRBFRetrieve/FNameInfo[AbsNameNum=" + strAbsNameNum + "]/FName").InnerText.Trim();
                // The record lists last names before the first names that share them, so the last
                // name is found by walking back through the preceding siblings.
                XmlNode xnPrevSiblingFName = _objXMLPNR.SelectSingleNode("//PNRBFRetrieve/FNameInfo[AbsNameNum=" + strAbsNameNum + "]").PreviousSibling;                
                
                // The immediately preceding node is checked first.
                if (xnPrevSiblingFName.Name == "LNameInfo")
                {
                    blnPrevNodeExist = true;
                }
                else
                {
                    // Otherwise the walk goes back sibling by sibling until it reaches an
                    // LNameInfo or runs out. With LNameInfo, FNameInfo(1), FNameInfo(2), passenger
                    // 2 passes FNameInfo(1) and takes the last name.
                    while (xnPrevSiblingFName != null)
                    {
                        xnPrevSiblingFName = xnPrevSiblingFName.PreviousSibling;
                        if (xnPrevSiblingFName == null) break;
                        if (xnPrevSiblingFName.Name == "LNameInfo")
                        {
                            blnPrevNodeExist = true;
                        }
                        if (xnPrevSiblingFName.Name == "LNameInfo") break;
                    }
                }

                // Without a preceding LNameInfo the last name stays "", and the combined name then
                // starts with "/".
                if (blnPrevNodeExist) strLastName = xnPrevSiblingFName.SelectSingleNode("LName").InnerText.Trim();
                
                //Initial Title to be removed in Name
                for (int i = 0; i < tempInitialTitleArr.Length; i++)
                {
                    // Titles are tried in configured order, and only the first one that matches is
                    // removed.
                    bool flag = strFirstName.EndsWith(tempInitialTitleArr[i].Trim());
                    if (flag)
                    {
                        // A name that equals the title itself is left whole.
                        if (strFirstName.Trim().Length > tempInitialTitleArr[i].Trim().Length)
                        {
                            // Everything from the title's last occurrence onward is cut, so "FNAME
                            // MR" becomes "FNAME " and then "FNAME" after trimming.
                            strFirstName = strFirstName.Remove(strFirstName.LastIndexOf(tempInitialTitleArr[i].Trim()));
                            break;
                        }
                    }
                }

                // Both fields receive the same combined value, for example "LNAME/FNAME".
                objTicket.FirstName = strLastName.Trim() + "/" + strFirstName.Trim();
                objTicket.LastName = strLastName.Trim() + "/" + strFirstName.Trim();
            }
            catch (Exception ex)
            {
                // On error the ticket's name fields keep any earlier value, and the caller's
                // mandatory check decides what happens next.
                ExceptionHandler.HandleException(ex, "Host", "GetPaxName", true, true, "");
            }
        }
        #endregion

        #region Airline Translation Service
        // Getting Airline Translation Name
        private void GetTicketAirlineName(string strTicketAirlineName, ArrayList objTicketArrList)        
        {
            // Sends one translation entry for all collected carrier codes, reads the reply lines,
            // and for each segment stores the name from the first line whose leading characters
            // match the segment's carrier code.
            try
            {
                bool flagMore = false;
                object[] oPNRReadPneIdx;
                string strAirlineNamePattern;
                string strFinalAns = "";
                string[] strPassingArguments;
                ArrayList arrResult = new ArrayList();

                oPNRReadPneIdx = new object[1] { 0 };
                // The slash list is placed after a fixed entry prefix, so every carrier is looked
                // up in one reply.
                strPassingArguments = new string[1] { "<FORMAT>.AD " + strTicketAirlineName.Trim() + "</FORMAT>" };
                oTEType.InvokeMember("MakeEntry", System.Reflection.BindingFlags.InvokeMethod, null, objTE, strPassingArguments);

                // Pages are pulled until 'more' is false.
                flagMore = Convert.ToBoolean(oTEType.InvokeMember("more", System.Reflection.BindingFlags.GetProperty, null, objTE, null));
                while (flagMore)
                {
                    object[] oPNRReadCidIdx = new object[2] { 1, 0 };
                    oTEType.InvokeMember("GetMore", System.Reflection.BindingFlags.InvokeMethod, null, objTE, oPNRReadCidIdx);
                    flagMore = Convert.ToBoolean(oTEType.InvokeMember("more", System.Reflection.BindingFlags.GetProperty, null, objTE, null));
                }

                // The line count covers every page.
                int numLines = Convert.ToInt32(oTEType.InvokeMember("NumResponseLines", System.Reflection.BindingFlags.GetProperty, null, objTE, null));

                // Each line is kept with a line end appended, so the name pattern's trailing
                // whitespace can match after the last word.
                for (int i = 0; i < numLines; i++)
                {
                    oPNRReadPneIdx[0] = i;
                    arrResult.Add(Convert.ToString(oTEType.InvokeMember("ResponseLine", System.Reflection.BindingFlags.GetProperty, null, objTE, oPNRReadPneIdx)) + "\r\n");
                }

                
                // Three digits and one whitespace, then any number of words made of letters, each
                // followed by whitespace. Group 2 is the whole run of words.
                strAirlineNamePattern = "([0-9]{3}\\s{1})(([A-Za-z]{1,50}\\s)*)";

                // Every segment of every ticket is translated, including repeated carriers.
                for (int a = 0; a < objTicketArrList.Count; a++)
                {
                    Ticket tempObjTicket = (Ticket)objTicketArrList[a];

                    for (int i = 0; i < tempObjTicket.objSegmentsCollection.Count; i++)
                    {
                        Segment tempObjSegmentInfo = (Segment)tempObjTicket.objSegmentsCollection[i];

                        for (int j = 0; j < numLines; j++)
                        {
                            // The first two characters of the reply line, trimmed, are used as the
                            // regex pattern and tested against the segment's two-character carrier
                            // code.
                            if (Regex.IsMatch(tempObjSegmentInfo.FlightNumber.Substring(0, 2).Trim(), arrResult[j].ToString().Substring(0, 2).Trim()))
                            {
                                // Only lines holding the name pattern are used. A code match
                                // without a name goes on to the next line.
                                if (Regex.IsMatch(arrResult[j].ToString(), strAirlineNamePattern))
                                {
                                    // Piece 2 is the whole captured name, cut to 40 characters.
                                    strFinalAns = Regex.Split(arrResult[j].ToString(), strAirlineNamePattern)[2].PadRight(40).Substring(0, 40).Trim();
                                    // For "XY 123 SAMPLE AIR \r\n", the split gives "XY ", "123 ",
                                    // "SAMPLE AIR ", and the stored name is "SAMPLE AIR".
                                    tempObjSegmentInfo.CarrierNameInfo = strFinalAns;
                                    break;
                                }
                            }                            
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure leaves the remaining segments with blank carrier names.
                ExceptionHandler.HandleException(ex, "Host", "GetTicketAirlineName", true, true, "");
            }
        }

        #endregion

        #region City/Airport Translation Service
        // Getting Airport City Name
        private void GetAirportCityName(string strAirportCityName, ArrayList objTicketArrList)
        {
            // Sends one entry for all collected airports and gives each segment the start and end
            // names from reply lines whose first three characters equal the airport code.
            try
            {
                bool flagMore = false;
                object[] oPNRReadPneIdx;
                string strTempAirportCityName;
                string[] strPassingArguments;
                bool blnStartAirportFound = false;
                bool blnEndAirportFound = false;
                ArrayList arrResult = new ArrayList();

                oPNRReadPneIdx = new object[1] { 0 };
                // The slash list of airports is placed after a fixed entry prefix.
                strPassingArguments = new string[1] { "<FORMAT>.CD " + strAirportCityName.Trim() + "</FORMAT>" };
                oTEType.InvokeMember("MakeEntry", System.Reflection.BindingFlags.InvokeMethod, null, objTE, strPassingArguments);

                flagMore = Convert.ToBoolean(oTEType.InvokeMember("more", System.Reflection.BindingFlags.GetProperty, null, objTE, null));
                while (flagMore)
                {
                    object[] oPNRReadCidIdx = new object[2] { 1, 0 };
                    oTEType.InvokeMember("GetMore", System.Reflection.BindingFlags.InvokeMethod, null, objTE, oPNRReadCidIdx);
                    flagMore = Convert.ToBoolean(oTEType.InvokeMember("more", System.Reflection.BindingFlags.GetProperty, null, objTE, null));
                }

                int numLines = Convert.ToInt32(oTEType.InvokeMember("NumResponseLines", System.Reflection.BindingFlags.GetProperty, null, objTE, null));

                for (int i = 0; i < numLines; i++)
                {
                    oPNRReadPneIdx[0] = i;
                    arrResult.Add(Convert.ToString(oTEType.InvokeMember("ResponseLine", System.Reflection.BindingFlags.GetProperty, null, objTE, oPNRReadPneIdx)) + "\r\n");
                }

                // Translation works segment by segment across every ticket.
                for (int k = 0; k < objTicketArrList.Count; k++)
                {
                    Ticket tempObjTicket = (Ticket)objTicketArrList[k];
                    
                    for (int j = 0; j < tempObjTicket.objSegmentsCollection.Count; j++)
                    {
                        // Both flags are reset for each segment.
                        blnStartAirportFound = false;
                        blnEndAirportFound = false;
                        Segment tempObjSegmentInfo = (Segment)tempObjTicket.objSegmentsCollection[j];

                        for (int i = 0; i < numLines; i++)
                        {
                            // Airport codes are compared on their first three characters after
                            // trimming.
                            if (tempObjSegmentInfo.StartAirport.Substring(0, 3).Trim() == arrResult[i].ToString().Substring(0, 3).Trim())
                            {
                                // The name is the 25 characters starting at position 6, trimmed.
                                strTempAirportCityName = arrResult[i].ToString().Substring(6, 25).Trim();
                                tempObjSegmentInfo.StartAirportName = strTempAirportCityName;
                                blnStartAirportFound = true;
                            }
                            // Start and end are checked on the same line, so a segment starting
                            // and ending at the same code gets both names from one line.
                            if (tempObjSegmentInfo.EndAirport.Substring(0, 3).Trim() == arrResult[i].ToString().Substring(0, 3).Trim())
                            {
                                strTempAirportCityName = arrResult[i].ToString().Substring(6, 25).Trim();
                                tempObjSegmentInfo.EndAirportName = strTempAirportCityName;
                                blnEndAirportFound = true;
                            }

                            // Once both names are found, the remaining lines are skipped. Until
                            // then, a later matching line replaces an earlier name.
                            if (blnStartAirportFound && blnEndAirportFound)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure leaves the remaining segments' airport names blank.
                ExceptionHandler.HandleException(ex, "Host", "GetAirportCityName", true, true, "");
            }
        }
        #endregion
        
        #region Booking Class Translation Service
        // Getting Booking class name
        private void GetBookingClassName(ArrayList objTicketArrList)
        {
            // Fills BookingClassName from a cached web-service file keyed by class code and
            // carrier. When any segment stays unmatched or the service failed, it fills the gaps
            // through GetBookingClassNameUseGC.
            try
            {                                
                // True once the current segment has a name from the cache.
                bool blnTickAssigned = false;
                // Becomes false when any segment of any ticket misses the cache, which triggers
                // the terminal fallback.
                bool blnAllTicAssigned = true;                
                string tempBookingClassCode="";                
                XmlDocument xmlCabinClassDoc = new XmlDocument();
                bool blnCurrentDateMatch = false;

                // The cache file name comes from CabinClassDetailsFileName with ".xml" added.
                FileInfo fileCabinClassInfo = new FileInfo(Utilities.GetAppPath(ConfigurationManager.AppSettings["CabinClassDetailsFileName"].ToString() + ".xml"));

                // The file's age in whole days is compared with the Frequency_Days_Cabin_Class
                // setting.
                if (fileCabinClassInfo.Exists)
                {
                    DateTime dtLastModifiedDate = fileCabinClassInfo.LastWriteTime;

                    TimeSpan tsModificationDateDiff = DateTime.Now.Subtract(dtLastModifiedDate);

                    // A file younger than the setting is used without calling the service.
                    if (tsModificationDateDiff.Days < Convert.ToInt32(ConfigurationManager.AppSettings["Frequency_Days_Cabin_Class"].ToString()))
                        blnCurrentDateMatch = true;

                }

                // A missing or old file is refreshed from the web service before reading.
                if (!blnCurrentDateMatch)
                {
                    CreateBookingClassFile();
                }

                // Existence is checked again, because a failed refresh may leave no file at all.
                fileCabinClassInfo = new FileInfo(Utilities.GetAppPath(ConfigurationManager.AppSettings["CabinClassDetailsFileName"].ToString() + ".xml"));

                if (fileCabinClassInfo.Exists)
                {
                    // Loaded only when the file exists. Otherwise no segment is named here and the
                    // fallback runs.
                    xmlCabinClassDoc.Load(Utilities.GetAppPath(ConfigurationManager.AppSettings["CabinClassDetailsFileName"].ToString() + ".xml"));

                    // Each CabinClass element's first attribute is compared with the class code
                    // and its second with the carrier code, by position, with its text as the
                    // name.
                    XmlNodeList xn = xmlCabinClassDoc.SelectNodes("//GetAllByCategory/CabinClass");

                    if (xn != null)
                    {
                        // Every segment of every ticket is matched against the cache.
                        for (int i = 0; i < objTicketArrList.Count; i++)
                        {
                            Ticket tempObjTicket = (Ticket)objTicketArrList[i];

                            for (int j = 0; j < tempObjTicket.objSegmentsCollection.Count; j++)
                            {
                                // Reset for each segment, so one segment's match does not count
                                // for the next.
                                blnTickAssigned = false;
                                Segment tempObjSegmentInfo = (Segment)tempObjTicket.objSegmentsCollection[j];

                                //Match the booking Class with Vending Booking Class
                                for (int k = 0; k < xn.Count; k++)
                                {
                                    // Both the class code and the first two characters of the
                                    // flight number must match. Class "Y" on carrier "XY" needs an
                                    // element whose attributes are "Y" and "XY".
                                    if (tempObjSegmentInfo.BookingClassCode.Trim() == xn[k].Attributes[0].Value.Trim()
                                        && tempObjSegmentInfo.FlightNumber.Substring(0, 2).Trim() == xn[k].Attributes[1].Value.Trim())
                                    {
                                        tempBookingClassCode = xn[k].InnerText.Trim();
                                        tempObjSegmentInfo.BookingClassName = tempBookingClassCode;
                                        blnTickAssigned = true;
                                    }

                                    if (blnTickAssigned) break;
                                }
                                
                                // One miss anywhere is enough to run the fallback for all tickets.
                                if (blnTickAssigned == false) blnAllTicAssigned = false;
                            }

                        }
                    }
                }

                // The fallback fills only segments with a blank name, so names found in the cache
                // are kept.
                if (blnAllTicAssigned == false || blnDRALAVOSuccess == false)
                {
                    GetBookingClassNameUseGC(objTicketArrList);
                }
            }
            catch (Exception ex)
            {
                // A failure here skips the fallback as well.
                ExceptionHandler.HandleException(ex, "Host", "GetBookingClassName", true, true, "");
            }
        }

        //Creating the XML that contain all the booking Class Information
        private void CreateBookingClassFile()
        {
            // Calls the travel-codes web service for the cabin-class category in en_US and saves
            // the reply as the cabin-class cache file. On failure it reports the error and clears
            // blnDRALAVOSuccess so that the terminal fallback is used.
            try
            {
                string strXMLString = "";

                // TravelCodesTranslator is a web service proxy. Its Url property supplies the
                // address the credentials are bound to.
                TravelCodesTranslator objBookingClassCode = new TravelCodesTranslator();
                // Credentials are registered for Basic authentication on the proxy's own URL only.
                System.Net.NetworkCredential oCredentials = new System.Net.NetworkCredential("YOUR_USERNAME", "YOUR_PASSWORD");
                System.Net.CredentialCache oCredentialCache = new System.Net.CredentialCache();
                // The cache keys credentials by URI and scheme, and the proxy picks them up for
                // requests to that address.
                oCredentialCache.Add(new Uri(objBookingClassCode.Url), "Basic", oCredentials);
                objBookingClassCode.Credentials = oCredentialCache;

                // Returns one XML element holding every CabinClass entry for the category.
                XmlElement objXmlElement = objBookingClassCode.GetAllByCategory("CabinClass", "en_US");
                // The default namespace declaration is removed so the unprefixed XPath in
                // GetBookingClassName matches the saved elements.
                strXMLString = objXmlElement.OuterXml.Replace("xmlns=\"http://webservices.galileo.com/TravelCodesTranslator/\"", "");

                // Overwrites the cache file, which resets its age.
                Utilities.WriteXMLFile(strXMLString, ConfigurationManager.AppSettings["CabinClassDetailsFileName"].ToString(), "GetBookingClassName");
            }
            catch (Exception ex)
            {
                // The configured service error message is shown to the user before the flag is
                // cleared.
                ExceptionHandler.HandleException(ex, "Host", "CreateBookingClassFile", true, true, ConfigurationManager.AppSettings["MsgDRALAVOError"].ToString());
                blnDRALAVOSuccess = false;
            }
        }
        // Getting Booking Class Name Using Galileo GC
        private void GetBookingClassNameUseGC(ArrayList objTicketArrList)
        {
            // Reads a fixed class listing from the terminal, keeps the lines inside the
            // first-class, business and economy sections, and names each segment from the first
            // kept line that starts with its class code. A segment with no matching line gets its
            // class code as its name.
            try
            {
                bool blnMatchClassCategory = false;
                bool blnMatchClassCategoryTicket = false;
                bool blnFlagMore = false;                
                object[] oPNRReadPneIdx;
                string[] strPassingArguments;
                string strTempCabinClass, tempClassCategory, tempBookingClass;
                
                ArrayList arrResult = new ArrayList();
                oPNRReadPneIdx = new object[1] { 0 };                
                // A fixed listing entry sent on the main emulator.
                strPassingArguments = new string[1] { "<FORMAT>GC*200/11</FORMAT>" };
                strTempCabinClass = "";
                tempClassCategory = "";
                tempBookingClass = "";                                
                
                // The reply is paged to its end before its lines are read.
                oTEType.InvokeMember("MakeEntry", System.Reflection.BindingFlags.InvokeMethod, null, objTE, strPassingArguments);

                blnFlagMore = Convert.ToBoolean(oTEType.InvokeMember("more", System.Reflection.BindingFlags.GetProperty, null, objTE, null));
                while (blnFlagMore)
                {
                    object[] oPNRReadCidIdx = new object[2] { 1, 0 };
                    oTEType.InvokeMember("GetMore", System.Reflection.BindingFlags.InvokeMethod, null, objTE, oPNRReadCidIdx);
                    blnFlagMore = Convert.ToBoolean(oTEType.InvokeMember("more", System.Reflection.BindingFlags.GetProperty, null, objTE, null));
                }

                int numLines = Convert.ToInt32(oTEType.InvokeMember("NumResponseLines", System.Reflection.BindingFlags.GetProperty, null, objTE, null));
                // Matches a category banner, three stars around FIRST CLASS CATEGORY, BUSINESS
                // CLASS CATEGORY or ECONOMY/COACH CLASS CATEGORY, with any spacing between the
                // words.
                strTempCabinClass = "(\\*\\*\\*\\s*(FIRST)\\s*(CLASS)\\s*(CATEGORY)\\s*\\*\\*\\*)|(\\*\\*\\*\\s*(BUSINESS)\\s*(CLASS)\\s*(CATEGORY)\\s*\\*\\*\\*)|(\\*\\*\\*\\s*(ECONOMY/COACH)\\s*(CLASS)\\s*(CATEGORY)\\s*\\*\\*\\*)";

                // Every reply line is read once by index.
                for (int i = 0; i < numLines; i++)
                {
                    oPNRReadPneIdx[0] = i;
                    // Carriage-return tags are removed before any test.
                    tempClassCategory = oTEType.InvokeMember("ResponseLine", System.Reflection.BindingFlags.GetProperty, null, objTE, oPNRReadPneIdx).ToString().Replace("<CARRIAGE_RETURN/>", "");
                    
                    // Once the first category banner is seen, the flag stays on and every later
                    // line is considered until the MISCELLANEOUS banner.
                    if (Regex.IsMatch(tempClassCategory.Trim(), strTempCabinClass) || blnMatchClassCategory)
                    {
                        blnMatchClassCategory = true;

                        // The same line is read again, so the value matches the one just tested.
                        tempClassCategory = oTEType.InvokeMember("ResponseLine", System.Reflection.BindingFlags.GetProperty, null, objTE, oPNRReadPneIdx).ToString().Replace("<CARRIAGE_RETURN/>", "");
                        // The MISCELLANEOUS banner ends the scan, and later lines are ignored.
                        if (Regex.IsMatch(tempClassCategory.Trim(), "(\\*\\*\\*\\s*(MISCELLANEOUS)\\s*\\*\\*\\*\\s*)"))
                        {
                            break;
                        }
                        else
                        {
                            // Blank lines are dropped.
                            if (tempClassCategory.Trim() != "")
                            {
                                // Only lines containing ")" are kept as class entries.
                                if (tempClassCategory.Trim().IndexOf(")") != -1)
                                {
                                    // Category banners are excluded even if they contain ")".
                                    if (!Regex.IsMatch(tempClassCategory.Trim(), strTempCabinClass))
                                    {
                                        // The stored line is trimmed, so its first character is
                                        // the class code.
                                        arrResult.Add(oTEType.InvokeMember("ResponseLine", System.Reflection.BindingFlags.GetProperty, null, objTE, oPNRReadPneIdx).ToString().Replace("<CARRIAGE_RETURN/>", "").Trim());
                                    }
                                }
                            }
                        }
                    }
                }

                // Every segment of every ticket is checked, including those already named from the
                // cache.
                for (int i = 0; i < objTicketArrList.Count; i++)
                {
                    Ticket tempObjTicket = (Ticket)objTicketArrList[i];

                    for (int j = 0; j < tempObjTicket.objSegmentsCollection.Count; j++)
                    {
                        // Reset for each segment.
                        blnMatchClassCategoryTicket = false;
                        Segment tempObjSegmentInfo = (Segment)tempObjTicket.objSegmentsCollection[j];
                        for (int k = 0; k < arrResult.Count; k++)
                        {
                            // The segment's class code is compared with the first character of
                            // each kept line, and the first matching line wins.
                            if (tempObjSegmentInfo.BookingClassCode.Trim() == arrResult[k].ToString().Trim().Substring(0, 1).Trim())
                            {
                                // The name runs from position 4 to the first "/", or to the end
                                // when there is none. "Y  ) COACH/XY" gives "COACH". A matching
                                // line shorter than four characters throws into the catch.
                                if(arrResult[k].ToString().IndexOf("/") >= 0)
                                    tempBookingClass = arrResult[k].ToString().Substring(4, arrResult[k].ToString().IndexOf("/")-4).Trim();
                                else
                                    tempBookingClass = arrResult[k].ToString().Substring(4, arrResult[k].ToString().Length-4).Trim();

                                // A name already taken from the cache is not replaced.
                                if (tempObjSegmentInfo.BookingClassName == "")
                                {
                                    tempObjSegmentInfo.BookingClassName = tempBookingClass;
                                }
                                // The loop stops at the first line that matches.
                                blnMatchClassCategoryTicket = true;
                            }

                            if (blnMatchClassCategoryTicket) break;
                        }

                        // With no matching line, the class code itself becomes the name. This
                        // happens even when the cache had already given one.
                        if (!blnMatchClassCategoryTicket) tempObjSegmentInfo.BookingClassName = tempObjSegmentInfo.BookingClassCode;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure leaves the remaining segments as they were.
                ExceptionHandler.HandleException(ex, "Host", "GetBookingClassNameUseGC", true, true, "");
            }
        }

        #endregion

        #region Get Ticket Numbers
        /// <summary>
        /// Refreshes the vendor-locator and frequent-flyer cache files, sends a fixed
        /// ticket-history entry, and returns a list of string lists. An electronic ticket list
        /// gives one list per ticket line; a single ticket display gives one list of ticket number,
        /// name and an open-status marker. Returns null on error.
        /// </summary>
        public ArrayList GetTicketNumbers()
        {
            bool flagMore = false;
            object[] oPNRReadPneIdx;
            string strData = "";
            string strSecondSearch = "";
            bool blnOpenStatus = false;            
            ArrayList tempArrayList = new ArrayList();            
            ArrayList objArrayList = new ArrayList();

            oPNRReadPneIdx = new object[1] { 0 };

            try
            {
                // The cache files are refreshed here, so GetCarrierRecLoc and FFDetails read
                // current files during a later GetPNRData.
                CreateVLOCXMLFile();
                CreateFFDetailsXMLFile();
               
                // A fixed history entry sent on the main emulator.
                _strMakeEntryArguments[0] = "<FORMAT>*HTE</FORMAT>";
                oTEType.InvokeMember("MakeEntry", System.Reflection.BindingFlags.InvokeMethod, null, objTE, _strMakeEntryArguments);

                // The reply is paged to its end before the line count is read.
                flagMore = Convert.ToBoolean(oTEType.InvokeMember("more", System.Reflection.BindingFlags.GetProperty, null, objTE, null));
                while (flagMore)
                {
                    object[] oPNRReadCidIdx = new object[2] { 1, 0 };
                    oTEType.InvokeMember("GetMore", System.Reflection.BindingFlags.InvokeMethod, null, objTE, oPNRReadCidIdx);
                    flagMore = Convert.ToBoolean(oTEType.InvokeMember("more", System.Reflection.BindingFlags.GetProperty, null, objTE, null));
                }
                
                // Every line index below is taken from this count.
                int numLines = Convert.ToInt32(oTEType.InvokeMember("NumResponseLines", System.Reflection.BindingFlags.GetProperty, null, objTE, null));
                // A banner of the words ELECTRONIC TICKET LIST BY HTE with any spacing between
                // them.
                strSecondSearch = "(\\s*(ELECTRONIC)\\s*(TICKET)\\s*(LIST)\\s*(BY)\\s*(HTE)\\s*)";

                //Check whether the response is an electronic ticket list
                oPNRReadPneIdx[0] = 0;
                // Only the first line decides the reply format.
                strData = oTEType.InvokeMember("ResponseLine", System.Reflection.BindingFlags.GetProperty, null, objTE, oPNRReadPneIdx).ToString().Replace("<CARRIAGE_RETURN/>", "");
                // Stars are removed before the banner test.
                strData = strData.Replace("*", "");

                // The list format is handled line by line. Any other first line is read as a
                // single ticket display.
                if (Regex.IsMatch(strData.Trim(), strSecondSearch))
                {
                    for (int s = 1; s < numLines; s++)
                    {
                        oPNRReadPneIdx[0] = s;
                        strData = oTEType.InvokeMember("ResponseLine", System.Reflection.BindingFlags.GetProperty, null, objTE, oPNRReadPneIdx).ToString().Replace("<CARRIAGE_RETURN/>", "");

                        // Only lines that match this pattern are used as ticket lines.
                        if (Regex.IsMatch(strData.Trim(), @"^*TE[0-999]"))
                        {
                            // The "<SOM/>" marker is stripped before splitting on spaces.
                            strData = strData.Replace("<SOM/>", "");
                            strData = strData.Trim();

                            // Each ticket line gets its own three-item list.
                            tempArrayList = new ArrayList();
                            // Item 0 is the text after the last space.
                            tempArrayList.Add(strData.Substring(strData.LastIndexOf(" "), strData.Length - strData.LastIndexOf(" ")).Trim());
                            // Item 1 is the text between the first and the last space. For "A B C
                            // D" the items are "D", "B C" and "".
                            tempArrayList.Add(strData.Substring(strData.IndexOf(" "), strData.LastIndexOf(" ") - strData.IndexOf(" ")).Trim());
                            // The third item is left empty for list entries.
                            tempArrayList.Add("");


                            if (tempArrayList.Count != 0) objArrayList.Add(tempArrayList);
                        }
                    }
                }
                else
                {
                    // Single display: one TKT line gives the number and name, and a later section
                    // line gives the open status.
                    for (int s = 0; s < numLines; s++)
                    {
                        oPNRReadPneIdx[0] = s;
                        strData = oTEType.InvokeMember("ResponseLine", System.Reflection.BindingFlags.GetProperty, null, objTE, oPNRReadPneIdx).ToString().Replace("<CARRIAGE_RETURN/>", "");
                        // The line must start with "TKT:" and contain "NAME:".
                        if (Regex.IsMatch(strData.Trim(), @"^TKT:") && Regex.IsMatch(strData.Trim(), @"NAME:"))
                        {
                            strData = strData.Replace("<SOM/>", "");
                            strData = strData.Trim();

                            tempArrayList = new ArrayList();
                            // The text between the labels has its spaces removed. "TKT: 125 1234
                            // 567890 NAME: LNAME/FNAME" gives "1251234567890". The length
                            // arithmetic assumes "TKT:" begins the line.
                            tempArrayList.Add(strData.Substring(strData.IndexOf("TKT:") + 4, strData.IndexOf("NAME:") - 4).Replace(" ", "").Trim());
                            // Everything after the last "NAME:" is taken, giving "LNAME/FNAME"
                            // here.
                            tempArrayList.Add(strData.Substring(strData.IndexOf("NAME:") + 5, strData.Length - strData.LastIndexOf("NAME:")-5).Trim());
                        }
                        else
                        {
                            // A header line of the words USE CR FLT CLS DATE turns on the status
                            // scan.
                            strSecondSearch = "(\\s*(USE)\\s*(CR)\\s*(FLT)\\s*(CLS)\\s*(DATE)\\s*)";

                            if (Regex.IsMatch(strData.Trim(), strSecondSearch))
                            {
                                blnOpenStatus = true;
                            }

                            // After the header, the first line starting with OPEN or FARE decides
                            // the third item and ends the scan.
                            if (blnOpenStatus)
                            {
                                // An OPEN line adds "OpenStatus".
                                if (Regex.IsMatch(strData.Trim(), @"^OPEN"))
                                {
                                    tempArrayList.Add("OpenStatus");
                                    break;
                                }

                                // A FARE line reached first adds "" instead.
                                if (Regex.IsMatch(strData.Trim(), @"^FARE"))
                                {
                                    tempArrayList.Add("");
                                    break;
                                }
                            }
                        }
                    }

                    // The single-display result is added only when something was collected. It may
                    // hold fewer than three items when no status line was reached.
                    if (tempArrayList.Count != 0) objArrayList.Add(tempArrayList);
                }

                // An empty list means neither format yielded a ticket.
                return objArrayList;
            }
            catch (Exception ex)
            {
                // Errors from the cache refresh are handled inside those methods. Errors here
                // return null.
                ExceptionHandler.HandleException(ex, "Host", "GetTicketNumbers", true, true, "");
                return null;
            }
        }
        #endregion
    }
}
