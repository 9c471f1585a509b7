/*
 * Holds the filter state for statements: a date range that defaults to the last 24 hours, the
 * positions and history buffers from the shared DataBuffer, and a cancelled-orders flag mirrored
 * into DataBuffer. The class declares its own SetProperty and PropertyChanged, and its explicit
 * INotifyPropertyChanged event attaches each handler to both its own and the base event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Timers;
using SyneTro.Responses;
using Xamarin.Forms;

namespace SyneTro.ViewsModels
{
    public class StatementsViewModel : ViewModels.BaseViewModel, System.ComponentModel.INotifyPropertyChanged
    {
        string result;

        /// <summary>
        /// The initializer's value is overwritten by the constructor with a slightly later time.
        /// </summary>
        DateTime _FDate = DateTime.Now.AddDays(-1);
        public DateTime FDate
        {
            get { return _FDate; }
            set { SetProperty(ref _FDate, value); }
        }
        DateTime _TDate;
        public DateTime TDate
        {
            get { return _TDate; }
            set { SetProperty(ref _TDate, value); }
        }
        /// <summary>
        /// Captures the buffer object once at construction; the setter can swap in another
        /// collection.
        /// </summary>
        ObservableCollection<OpenPosition> _Positions = VertexAppManager.Instance.DataBuffer.StatementPositionsBuffer;
        public ObservableCollection<OpenPosition> Positions
        {
            get { return _Positions; }
            set { SetProperty(ref _Positions, value); }
        }



        public ObservableCollection<StatementHistory> History
        {
            get
            {
                // Read from DataBuffer on every get, not cached.
                return VertexAppManager.Instance.DataBuffer.StatementTransBuffer;
            }
        }


        bool _WithCanclledOrders;
        public bool WithCanclledOrders
        {
            get { return _WithCanclledOrders; }
            set
            {
                SetProperty(ref _WithCanclledOrders, value);
                // Runs even when SetProperty found no change, so DataBuffer is written on every
                // assignment.
                VertexAppManager.Instance.DataBuffer.ReportWithCancelledOrders = value;
            }
        }

        public StatementsViewModel()
        {
            FDate = DateTime.Now.AddDays(-1);
            TDate = DateTime.Now;

        }

        public override void OnCallBack()
        {
            
        }

        protected bool SetProperty<T>(ref T backingStore, T value,
            [System.Runtime.CompilerServices.CallerMemberNameAttribute] string propertyName = "",
            Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        public new event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
        {
            // Handlers attached through the interface go to both events, so notifications raised
            // by this class's SetProperty and by the base class both reach bindings.
            add { PropertyChanged += value; base.PropertyChanged += value; }
            remove { PropertyChanged -= value; base.PropertyChanged -= value; }
        }
        public new event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs changeAction)
        {
            CollectionChanged?.Invoke(this, changeAction);
        }

        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberNameAttribute] string propertyName = "")
        {
            // Raises only this class's event, which interface subscribers receive through the
            // accessor above.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
