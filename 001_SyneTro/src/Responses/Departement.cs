namespace SyneTro.Responses
{
    /// <summary>
    /// Department (or branch) mail can be sent to; IsSelected marks it in the recipients list.
    /// </summary>
    public class Departement : MvvmHelpers.ObservableObject
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public bool IsBranch { get; set; }
        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }
    }
}
