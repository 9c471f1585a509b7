/*
 * Abstract base for view models. It gives property change notification through SetProperty,
 * back-navigation commands that pop the shared navigation stack, and IsLoading, which drives the
 * global loading overlay. Subclasses must implement OnCallBack.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using SyneTro.Views;
using Xamarin.Forms;

namespace SyneTro.ViewModels
{
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        string title = string.Empty;

        protected BaseViewModel()
        {

        }

        private bool _isLoading;
        private bool isBusy;

        public abstract void OnCallBack();
        /// <summary>
        /// Each get builds a new Command; the pop it runs is started without being awaited.
        /// </summary>
        public ICommand BackCommand
        {
            get { return new Command(BackAsync); }
        }


        public ICommand BackModalCommand
        {
            get { return new Command(BackModelAsync); }
        }

        public void BackAsync()
        {
            // Pops through VertexAppManager.Instance.Navigation, so it acts on whatever stack was
            // registered there.
            VertexAppManager.Instance.Navigation.PopAsync();
        }

        public void BackModelAsync()
        {
            VertexAppManager.Instance.Navigation.PopModalAsync();
        }


        public bool IsLoading
        {

            get
            {
                return this._isLoading;
            }
            // Shows or hides the overlay before storing the value, even when it is unchanged, so
            // setting false twice calls HideLoading twice.
            set
            {
                if (value)
                {
                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading("");
                }
                else
                {
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                }
                SetProperty(ref _isLoading, value);

            }
        }

        public bool IsBusy
        {

            get
            {
                return this.isBusy;
            }
            set
            {
                SetProperty(ref this.isBusy, value);
            }
        }


        public string Title
        {
            get => this.title;
            set => SetProperty(ref this.title, value);
        }


        /// <summary>
        /// Same contract as VertexAppManager.SetProperty: no event when the new value equals the
        /// stored one.
        /// </summary>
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

        #region INotifyPropertyChanged


        public event PropertyChangedEventHandler PropertyChanged;


        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
