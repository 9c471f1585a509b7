namespace SyneTro.ServerMessages
{
    /// <summary>
    /// Per-order result codes of a limit order delete; any other code means deleted.
    /// </summary>
    public enum DeleteOrderStatus
    {
        MARKET_CLOSED = -5,
        ALREADY_DELETED_OR_EXECUTED = -2,
        NOT_FOUND = -217
    }
}
