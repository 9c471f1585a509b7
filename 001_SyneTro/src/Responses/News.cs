/*
 * Holds one news item for binding. ID, Time, Title and DisplayedTime are filled from outside.
 * LoadNewsDetails asks the client service for the item's details, passing the ID as a string. When
 * Details is later assigned, PropertyChanged is raised only if the text differs, but NewsLoaded is
 * raised on the main thread every time.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;

namespace SyneTro.Responses
{
    public class News : INotifyPropertyChanged, INotifyCollectionChanged
    {
        public News() { }
        /// <summary>
        /// Only starts the request; the result arrives later through the Details setter.
        /// </summary>
        public void LoadNewsDetails() => VertexAppManager.Instance.ClientService.GetNews(ID.ToString());
        /// <summary>
        /// Raised with a null sender and null arguments, so handlers cannot tell which item loaded
        /// from the event itself.
        /// </summary>
        public event EventHandler NewsLoaded;
        public long ID
        {
            get;
            set;
        }
        public DateTime Time
        {
            get;
            set;
        }
        public string DisplayedTime
        {
            get;
            set;
        }
        public string LongDisplayedTime
        {
            // Uses the invariant culture, so it reads the same on every device, e.g. "05/03/2024
            // 14:07:09".
            get{ return Time.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture); }
        }
        public string Title { get; set; }
        private string details;
        public string Details
        {
            get { return details; }

            set
            {
                SetProperty(ref details, value);
                // Runs after SetProperty whether or not the value changed, and is posted to the
                // main thread so UI handlers can touch views.
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() => NewsLoaded?.Invoke(null, null));
            }
        }
        protected bool SetProperty<T>(ref T backingStore, T value,
       [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "",
       Action onChanged = null)
        {
            // Returns false and raises nothing when the value is equal, so assigning the same
            // value again notifies no one.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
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

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
