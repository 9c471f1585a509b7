namespace SyneTro.Models.Responses
{
    /// <summary>
    /// Provider of delivery items.
    /// </summary>
    public class Provider
    {
        public long ProvidertId { get; set; }
        public string ProvidertName { get; set; }
        public string ProviderDescription { get; set; }
        public string ProviderAddress { get; set; }
        public string ProviderEmail { get; set; }
        public string ProviderMobile { get; set; }
        public bool isEnabled { get; set; }
    }
}
