namespace SyneTro.Responses
{
    /// <summary>
    /// Only the buy side is named, and its value 1 matches the BuySell == 1 checks on positions.
    /// </summary>
    public enum OrderBuySell
    {
        BUY = 1
    }
}
