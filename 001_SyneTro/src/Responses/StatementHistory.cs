namespace SyneTro.Responses
{
    /// <summary>
    /// One transaction row of the account statement, already formatted for the grid and PDF. The
    /// PDF takes its columns from these properties in this order and relabels columns 0, 1, 5 and
    /// 6 (Type, DateTime1, BS, CloseTp), so the order matters.
    /// </summary>
    public class StatementHistory
    {
        public string Type { get; set; }
        public string DateTime1 { get; set; }
        public string Ticket { get; set; }
        public string SymbolName { get; set; }
        public string Amount { get; set; }
        public string BS { get; set; }
        public string CloseTp { get; set; }
        public string Commission { get; set; }
        public string CloseCommission { get; set; }
        public string Interest { get; set; }
        public string NetPL { get; set; }
        public string FormattedProfitLoss { get; set; }
        public string DpWdAj { get; set; }
    }
}
