namespace SyneTro
{
    /// <summary>
    /// Payment order answered by the online payment service; Links.Payment.Href is the page where
    /// the user pays.
    /// </summary>
    public class OrderResponse
    {
        public OrderLinks Links { get; set; }

        public class OrderLinks
        {
            public Link Payment { get; set; }
        }

        public class Link
        {
            public string Href { get; set; }
        }
    }
}
