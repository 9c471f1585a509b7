namespace SyneTro.Responses
{
    /// <summary>
    /// One transaction row of the account statement, already formatted for the grid and PDF. The
    /// PDF takes its columns from these properties in this order and relabels columns 0, 1, 5 and
    /// 6 (Type, Date, BuySell, CloseTP), so the order matters.
    /// </summary>
    public class StatementHistory
    {
        public string Type { get; set; }
        public string Date { get; set; }
        public string Ticket { get; set; }
        public string Symbol { get; set; }
        public string Amount { get; set; }
        public string BuySell { get; set; }
        public string CloseTP { get; set; }
        public string Commission { get; set; }
        public string CloseCommission { get; set; }
        public string Interest { get; set; }
        public string ProfitLoss { get; set; }
        public string NetProfitLoss { get; set; }
    }
}
