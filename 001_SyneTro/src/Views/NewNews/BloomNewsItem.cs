namespace SyneTro.Views.NewNews
{
    /// <summary>
    /// One headline of an external news feed.
    /// </summary>
    public class BloomNewsItem
    {
        public string NewsTitle { get; set; }
        public string NewsUrl { get; set; }
        public string OnDate { get; set; }
    }
}
