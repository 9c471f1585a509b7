/*
 * Holds two serializable plain records: ChartData carries one price bar's open, close, high, low
 * and volume plus its time in three forms, and ChartOrderData carries an order marker's action,
 * type, price, label, color and ticket.
 */
using System;

namespace SyneTro
{
   [Serializable]
    public class ChartData
    {
        public ChartData()
        {
            
        }
        public decimal open;
        public decimal close;
        public decimal high;
        public decimal low;
        public decimal volume;
        public long time;
        public DateTime datetime;
        public string datetimestring;
    }

    [Serializable]
    public class ChartOrderData
    {
        public ChartOrderData()
        {

        }
        public int action;
        public int type;
        public decimal price;
        public string text;
        public string color;
        public string ticketId;
    }
}
