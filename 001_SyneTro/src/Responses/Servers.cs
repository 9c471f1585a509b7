using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyneTro.Responses
{
    /// <summary>
    /// Root of the server list XML: &lt;Servers&gt;&lt;ServersList&gt;&lt;Server&gt;...
    /// </summary>
    [XmlRoot("Servers")]
    public class Servers
    {
        [XmlArray("ServersList")]
        [XmlArrayItem("Server")]
        public List<Server> ServersList { get; set; } = new List<Server>();
    }
}
