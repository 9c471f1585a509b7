namespace SyneTro.ServerMessages
{
    /// <summary>
    /// The reply to a close by hedge has the close reply's layout: results and position ids.
    /// </summary>
    class HandleCloseByHedgeRequest : HandleClosePositionRefliction
    {
    }
}
