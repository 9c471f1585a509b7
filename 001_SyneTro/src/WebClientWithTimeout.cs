using System;
using System.Net;

namespace SyneTro
{
    /// <summary>
    /// A WebClient whose requests give up after ten seconds, so a dead server-list host falls
    /// through to the next one quickly.
    /// </summary>
    public class WebClientWithTimeout : WebClient
    {
        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            request.Timeout = 10000;
            return request;
        }
    }
}
