namespace SyneTro
{
    /// <summary>
    /// Demo account created by the broker's demo-account service (JSON). ClientId -1 means the
    /// request was refused.
    /// </summary>
    public class DemoAccount
    {
        public long ClientId { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
    }
}
