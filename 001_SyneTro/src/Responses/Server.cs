using System.Xml.Serialization;

namespace SyneTro.Responses
{
    /// <summary>
    /// One broker of the downloaded server list, a &lt;Server&gt; element whose children carry
    /// these names. ip and port give the trading server.
    /// </summary>
    public class Server
    {
        public string CompanyName { get; set; }
        public string ip { get; set; }
        public string port { get; set; }
        public string WLID { get; set; }
        public string CompanyLogo { get; set; }
        public string CompanyLogoBackup { get; set; }
        public bool CreateDemo { get; set; }
        public bool CanCreateRealAccount { get; set; }
        public string CreateRealAccountURL { get; set; }
        public string DomainHostedUrl { get; set; }
        public int DemoNodeID { get; set; }
        public bool isNewDelivery { get; set; }
        public bool DisableCloseAll { get; set; }
        public bool OnlinePayment { get; set; }
        public string svrDomain { get; set; }
        public bool ForceUpgrade { get; set; }
        public int CurrentBuild { get; set; }
        /// <summary>
        /// Update notes; "#*#" stands for a line break.
        /// </summary>
        public string WhatsNew { get; set; }
        public string Site { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public string Address1 { get; set; }
        public string Facebook { get; set; }
        public string Twitter { get; set; }
        public string Linkedin { get; set; }
        public string Youtube { get; set; }
        /// <summary>
        /// Group title in the server picker, set by the app.
        /// </summary>
        [XmlIgnore]
        public string HeaderTitle { get; set; }
    }
}
