/*
 * Sets the body text of a news item already in the news buffer, matched by the id in parameter 0;
 * an unknown id changes nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyneTro.Responses;

namespace SyneTro.ServerMessages
{
    class HandleGetNewsDetails : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            News news = VertexAppManager.Instance.DataBuffer.NewsBuffer.FirstOrDefault(x => x.ID==long.Parse(ProcessParameters[0]));
            if (news != null)
                news.Details = ProcessParameters[1];
        }
    }
}
