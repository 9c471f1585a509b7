using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace SyneTro.Responses
{
    /// <summary>
    /// Department (or branch) mail can be sent to; IsSelected marks it in the recipients list.
    /// </summary>
    public class Departement : INotifyPropertyChanged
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

        protected bool SetProperty<T>(ref T backingStore, T value,
            [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "",
            Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
