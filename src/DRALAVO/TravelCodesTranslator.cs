/*
 * A SOAP client for the cabin-class codes service, plus two result holders for asynchronous calls.
 * Building a TravelCodesTranslator reads the endpoint address from configuration. GetAllByCategory
 * then posts the category and locale as one wrapped literal request through the base class's
 * Invoke and returns the response element as it arrived. EncodeCompletedEventArgs and
 * DecodeCompletedEventArgs each keep the raw result array of a finished call. They expose its
 * first item only after the base class has checked how the call ended.
 */
#pragma warning disable 1591

namespace ETR.DRALAVO {
    using System;
    using System.Configuration;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks>
    /// The cabin-class codes web service, at the address of the DRALAVO_WS_Url setting.
    /// </remarks>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="TravelCodesTranslatorSoap", Namespace="http://webservices.galileo.com/TravelCodesTranslator/")]
    public partial class TravelCodesTranslator : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public TravelCodesTranslator() {
            // AppSettings gives null for a missing DRALAVO_WS_Url key, so the ToString call then
            // throws NullReferenceException and no instance can be built; the address is read once
            // per instance, here.
            this.Url = ConfigurationManager.AppSettings["DRALAVO_WS_Url"].ToString();
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://webservices.galileo.com/TravelCodesTranslator/GetAllByCategory", RequestNamespace="http://webservices.galileo.com/TravelCodesTranslator/", ResponseNamespace="http://webservices.galileo.com/TravelCodesTranslator/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlElement GetAllByCategory(string category, string locale) {
            // Invoke sends the two arguments, in this order, as child elements of a
            // GetAllByCategory element, as the attribute above sets out. It throws a SoapException
            // when the service answers with a fault. results[0] is the deserialized return value.
            object[] results = this.Invoke("GetAllByCategory", new object[] {
                        category,
                        locale});
            // The whole result element is returned, so callers walk its children themselves; a
            // null return value comes back as null.
            return ((System.Xml.XmlElement)(results[0]));
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class EncodeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        /// <summary>
        /// Stored as passed in the constructor, not copied; index 0 holds the call's return value.
        /// </summary>
        private object[] results;
        
        internal EncodeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public System.Xml.XmlElement Result {
            get {
                // Throws TargetInvocationException wrapping the call's error, or
                // InvalidOperationException if the call was cancelled, so a failed call never
                // reaches the cast below.
                this.RaiseExceptionIfNecessary();
                return ((System.Xml.XmlElement)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DecodeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal DecodeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public System.Xml.XmlElement Result {
            get {
                // Same check as in EncodeCompletedEventArgs: reading Result after a failed or
                // cancelled call throws instead of returning.
                this.RaiseExceptionIfNecessary();
                return ((System.Xml.XmlElement)(this.results[0]));
            }
        }
    }
}

#pragma warning restore 1591
