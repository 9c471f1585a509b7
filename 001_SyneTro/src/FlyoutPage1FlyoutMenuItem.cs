namespace SyneTro
{
    /// <summary>
    /// Side-menu row; Badge holds the unread count shown beside the mail entry.
    /// </summary>
    public class FlyoutPage1FlyoutMenuItem : MvvmHelpers.ObservableObject
    {
        private string badge;

        public string Name { get; set; }
        public int Index { get; set; }
        public string Image { get; set; }

        public string Badge
        {
            get => badge;
            set => SetProperty(ref badge, value);
        }
    }
}
