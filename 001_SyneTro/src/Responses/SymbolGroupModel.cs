using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace SyneTro.Responses
{
    /// <summary>
    /// Selectable symbol group. IsSelected, Name and GroupID each raise PropertyChanged only when
    /// the new value differs from the stored one.
    /// </summary>
    public class SymbolGroupModel : INotifyPropertyChanged, INotifyCollectionChanged
    {
        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        private long _groupID;

        public long GroupID
        {
            get { return _groupID; }
            set { SetProperty(ref _groupID, value); }
        }

        protected bool SetProperty<T>(ref T backingStore, T value,
       [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "",
       Action onChanged = null)
        {
            // An equal value returns false and raises nothing, so assigning the same Name or
            // selection again refreshes no binding.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            // onChanged runs after the field is stored and before PropertyChanged is raised.
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Occurs when a properties value is changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Occurs when a collection changes.
        /// </summary>
        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Called when a property is changed to notify and update the changed value to UI
        /// </summary>
        /// <param name="propertyName">Current property name which calls this method</param>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged == null)
                return;

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
