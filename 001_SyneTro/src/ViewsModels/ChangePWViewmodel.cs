/*
 * Validates a password change form and sends the old and new passwords to the client service. The
 * old, new and confirmation fields feed checkPW, which sets the error flags and messages. Each
 * error-flag setter recomputes isEnabled as "neither flag set", and the field setters force
 * isEnabled off when any field is an empty string.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace SyneTro.ViewsModels
{
    class ChangePWViewmodel : INotifyPropertyChanged
    {
        public bool _isEnabled;
        public bool _NewPWHasError;
        public String _NewPWError;
        public String _NewPW;
        public String _ConfirmedNewPW;
        public String _OldPW;
        private String _OldPWError;
        private bool _OldPWHasError;
        /// <summary>
        /// These messages are read once at construction, so a language change afterwards does not
        /// update them.
        /// </summary>
        String NewPWSameOld = LocalizationResourceManager.Current.GetValue("NewPWSameOld");
        String InsertOldPW = LocalizationResourceManager.Current.GetValue("InsertOldPW");
        String PWNotMatch = LocalizationResourceManager.Current.GetValue("PWNotMatch");

        public ChangePWViewmodel()
        {
            BackCommand = new MvvmHelpers.Commands.Command(ExecuteBackButton);
        }
        private void ExecuteBackButton(object obj)
        {
            Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
        }
        /// <summary>
        /// Expression-bodied, so each read of the property creates a new command; ChangePW sends
        /// without running checkPW itself.
        /// </summary>
        public ICommand ChangePWCommand => new MvvmHelpers.Commands.Command(ChangePW);
        public ICommand BackCommand { get; }
        public bool isEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }
        public bool NewPWHasError
        {
            get { return _NewPWHasError; }
            set
            {
                SetProperty(ref _NewPWHasError, value);
                // Enabled state is derived from both flags, so clearing one error does not enable
                // the button while the other is still set.
                isEnabled = !OldPWHasError && !NewPWHasError;
            }
        }
        public String NewPWError
        {
            get { return _NewPWError; }
            set { SetProperty(ref _NewPWError, value); }
        }
        public String NewPW
        {
            get { return _NewPW; }
            set
            {
                SetProperty(ref _NewPW, value);
                // Compares with "" only: a field that is still null does not disable the button
                // here, though checkPW treats null as empty.
                if (NewPW == "" || OldPW == "" || ConfirmedNewPW == "")
                {
                    isEnabled = false;
                }
            }
        }
        /// <summary>
        /// Order matters: the old-password and mismatch checks run first, and their flag setters
        /// may set isEnabled true. Then any empty field forces it false and returns before the
        /// same-as-old check. With old, new and confirm all "a", both flags clear, then the last
        /// check sets NewPWHasError and disables the button. Clearing a flag leaves the previous
        /// error text in place.
        /// </summary>
        public void checkPW()
        {
            if (OldPW == null)
            {
                OldPWError = InsertOldPW;
                OldPWHasError = true;
            }
            else if (OldPW == "")
            {
                OldPWError = InsertOldPW;
                OldPWHasError = true;
            }
            else
                OldPWHasError = false;

            if (NewPW != ConfirmedNewPW)
            {
                NewPWError = PWNotMatch;
                NewPWHasError = true;
            }
            else
                NewPWHasError = false;
            if (string.IsNullOrEmpty(NewPW) || string.IsNullOrEmpty(OldPW) || string.IsNullOrEmpty(ConfirmedNewPW))
            {
                isEnabled = false;
                return;
            }
            if (OldPW == NewPW)
            {
                NewPWError = NewPWSameOld;
                NewPWHasError = true;
            }


        }
        public String ConfirmedNewPW
        {
            get { return _ConfirmedNewPW; }
            set
            {
                SetProperty(ref _ConfirmedNewPW, value);
                if (NewPW == "" || OldPW == "" || ConfirmedNewPW == "")
                {
                    isEnabled = false;
                }
            }
        }
        public String OldPW
        {
            get { return _OldPW; }
            set
            {
                SetProperty(ref _OldPW, value);
                if (NewPW == "" || OldPW == "" || ConfirmedNewPW == "")
                {
                    isEnabled = false;
                }
            }
        }
        public String OldPWError
        {
            get { return _OldPWError; }
            set { SetProperty(ref _OldPWError, value); }
        }
        public bool OldPWHasError
        {
            get { return _OldPWHasError; }
            set
            {
                SetProperty(ref _OldPWHasError, value);
                isEnabled = !OldPWHasError && !NewPWHasError;
            }
        }
        void ChangePW()
        {
            VertexAppManager.Instance.ClientService.ChangePassword(OldPW, NewPW);
        }

        #region MVVMHelper
        /// <summary>
        /// Skips notification when the value is unchanged, but the field setters above still run
        /// their enable checks after calling it.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "", Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs changeAction) => CollectionChanged?.Invoke(this, changeAction);

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
