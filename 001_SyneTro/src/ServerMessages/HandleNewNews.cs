/*
 * Adds one news headline from a server message to the shared news buffer, then refreshes the news
 * page list when that page exists. The first three parameters are the id, the server time text in
 * "yyyy/MM/dd HH:mm" form and the title. VFXUtils.FormatDate is given the server GMT and the GMT
 * offset and writes its result through ref into newsTime, which is then displayed as "yyyy-MM-dd
 * HH:mm".
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyneTro.Responses;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SyneTro.ServerMessages
{
    class HandleNewNews : ServerResult
    {

        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }
        public void DoAction(List<string> ProcessParameters)
        {
            DateTime newsTime = new DateTime();
            News NewNews = new News();
            NewNews.ID = long.Parse(ProcessParameters[0]);
            NewNews.Title = ProcessParameters[2];

            VFXUtils.FormatDate(ProcessParameters[1], VertexAppManager.Instance.DataBuffer.GlobalsBuffer.ServerGmt, VertexAppManager.Instance.DataBuffer.GmtOffset, "yyyy/MM/dd HH:mm", ref newsTime, "NEWS Time");
            NewNews.Time = newsTime;
            NewNews.DisplayedTime = newsTime.ToString("yyyy-MM-dd HH:mm");
            VertexAppManager.Instance.DataBuffer.NewsBuffer.Add(NewNews);
            if (VertexAppManager.Instance.NewsPage != null)
            {

                VertexAppManager.Instance.NewsPage.DataSource.Refresh();
            }


        }
    }
}
