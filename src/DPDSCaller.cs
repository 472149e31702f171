using System.Configuration;

namespace ETR
{
    /// <summary>
    /// The caller of the document production web service, at the address of the DPDS_WS_Url
    /// setting.
    /// </summary>
    public class DPDSCaller : DPDSWebService.ServiceClass
    {
        public DPDSCaller()
        {
            this.Url = ConfigurationManager.AppSettings["DPDS_WS_Url"].ToString();
        }
    }
}
