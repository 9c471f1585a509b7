/*
 * Turns each "R,@" record (id, server time, title) into a News entry in the shared buffer,
 * converting the time through DALTETIXUtils.FormatDate with the server GMT and local offset.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using SyneTro.Responses;

namespace SyneTro.ServerMessages
{
    class HandleGetNewsHeadlines : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            // One parsedDate is reused for every record and filled by reference.
            DateTime parsedDate = new DateTime();
            foreach (var Param in ProcessParameters)
            {
                string[] newsItem = Param.Split(new string[] {"R,@"}, StringSplitOptions.None);
                News news = new News();
                news.ID = long.Parse(newsItem[0]);
                news.Title = newsItem[2];

                DALTETIXUtils.FormatDate(
                    newsItem[1],
                    VertexAppManager.Instance.DataBuffer.GlobalsBuffer.ServerGmt,
                    VertexAppManager.Instance.DataBuffer.GmtOffset,
                    "yyyy/MM/dd HH:mm",
                    ref parsedDate, "NEWS Time");
                news.Time = parsedDate;
                news.DisplayedTime = parsedDate.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);
                // Headlines are appended without checking for an existing ID, and an open news
                // page is refreshed after each one.
                VertexAppManager.Instance.DataBuffer.NewsBuffer.Add(news);
                if (VertexAppManager.Instance.NewsPage != null)
                {
                    VertexAppManager.Instance.NewsPage.DataSource.Refresh();
                }
            }
        }
    }
}
