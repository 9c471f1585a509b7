/*
 * Pairs a day of the week with a times string for binding, raising PropertyChanged whenever Times
 * is assigned a different value through SetProperty.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms.Xaml;

namespace SyneTro.ViewModels
{
    class WeekDayTimes : System.ComponentModel.INotifyPropertyChanged, System.Collections.Specialized.INotifyCollectionChanged
    {
        /// <summary>
        /// A plain public field, so assigning DayOfWeek raises no change notification.
        /// </summary>
        public DayOfWeek DayOfWeek;

        string _Times;
        public string Times { get { return _Times; } set { SetProperty(ref _Times, value); } }

        protected bool SetProperty<T>(ref T backingStore, T value,
            [System.Runtime.CompilerServices.CallerMemberNameAttribute] string propertyName = "",
            Action onChanged = null)
        {
            // Equal values, by the type's default equality (string content for Times), return
            // false and notify nobody.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            // The optional callback runs before PropertyChanged, so listeners already see its side
            // effects.
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs changeAction)
        {
            CollectionChanged?.Invoke(this, changeAction);
        }

        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberNameAttribute] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
