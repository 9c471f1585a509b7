namespace SyneTro.ServerMessages
{
    /// <summary>
    /// Every reply and push handler implements this. It is an interface, so the handlers' own
    /// DoAction methods are the ones the session calls.
    /// </summary>
    public interface ServerResult : IServerResult
    {
    }
}
