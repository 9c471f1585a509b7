/*
 * Runs a three-minute countdown for an OTP screen. Counter is a DateTime whose time of day starts
 * at 00:03:00, a one-second timer subtracts a second per tick, and the Counter setter republishes
 * Minutes and Seconds as two-digit strings. When the countdown reaches 00:00 the confirm button is
 * disabled, resend is enabled and the timer stops; ResendOTP requests a new code and restarts the
 * same cycle. The class declares its own SetProperty and PropertyChanged, so its notifications go
 * through these members.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Resources;
using System.Timers;

using SyneTro.Responses;
using SyneTro.Views;

using Xamarin.Forms;


using Color = Xamarin.Forms.Color;

namespace SyneTro.ViewsModels
{
    public class OTPViewModel : ViewModels.BaseViewModel, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Interval of 1000 ms; System.Timers.Timer raises Elapsed on a thread-pool thread, so the
        /// property changes it causes happen off the UI thread.
        /// </summary>
        private Timer aTimer = new Timer(1000);
        string result;
        string _seconds;
        public string Seconds
        {
            get { return _seconds; }
            set { SetProperty(ref _seconds, value); }
        }
        string _Minutes;
        public string Minutes
        {
            get { return _Minutes;}
            set { SetProperty(ref _Minutes, value); }

        }
        DateTime _Counter;
        public DateTime Counter
        {
            get { return _Counter; }
            set
            {
                SetProperty(ref _Counter, value);
                // For a Counter of 00:02:05 this gives Minutes "02" and Seconds "05".
                Minutes = value.Minute.ToString("D2");
                Seconds = value.Second.ToString("D2");
            }
        }
       
        public OTPViewModel()
        {
            // Only the time part matters; today's date just makes it a valid DateTime.
            Counter = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 3, 0);
            aTimer.Elapsed += ATimer_Elapsed;
            aTimer.Start();
        }

        private void ATimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Counter = Counter.AddSeconds(-1);
            // From 00:00:01 one tick gives 00:00:00, the only state that ends the countdown.
            if (Counter.Minute == 0)
            {
                if (Counter.Second == 0)
                {
                    ButtonEnabled = false;
                    ResendEnabled = true;
                    aTimer.Enabled = false;

                    return;
                }
            }
            // Every other tick keeps confirm enabled and resend disabled.
            ButtonEnabled = true;
            ResendEnabled = false;
        }

        public ObservableCollection<OpenPosition> Positions
        {
            get
            {
                return VertexAppManager.Instance.DataBuffer.StatementPositionsBuffer;
            }
        }

        bool _ButtonEnabled;
        public bool ButtonEnabled
        {
            get { return _ButtonEnabled; }
            set { SetProperty(ref _ButtonEnabled, value); }
        }
        bool _ResendEnabled;
        public bool ResendEnabled
        {
            get { return _ResendEnabled; }
            set { SetProperty(ref _ResendEnabled, value); }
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

        /// <summary>
        /// Hides the base event; since the class re-lists INotifyPropertyChanged, bindings through
        /// that interface subscribe here, and this class's SetProperty raises only this event.
        /// </summary>
        public new event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public new event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs changeAction)
        {
            CollectionChanged?.Invoke(this, changeAction);
        }

        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberNameAttribute] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        public void ResendOTP()
        {
            VertexAppManager.Instance.ClientService.ResendOTP();
            Counter = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 3, 0);
            // Removing before adding keeps a single subscription, so each tick decrements the
            // counter once.
            aTimer.Elapsed -= ATimer_Elapsed;
            aTimer.Elapsed += ATimer_Elapsed;
            aTimer.Start();
        }
    }
}
