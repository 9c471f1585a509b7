namespace SyneTro.Models.Responses
{
    /// <summary>
    /// Web-service reply that wraps its result as a JSON string in "d".
    /// </summary>
    public class OneParamResponse
    {
        public string D { get; set; }
    }
}
