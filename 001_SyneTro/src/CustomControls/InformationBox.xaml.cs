/*
 * Shows figures from the shared account summary and switches its layout between margin and cash
 * accounts. The constructor binds the view to the summary, subscribes to its selected-account
 * event and applies the layout once. ChangeInformationBox does nothing without a selected account;
 * otherwise it collapses the expander on the main thread and rebinds two labels to that account
 * type's properties. Tapping the header toggles the expander.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.CustomControls
{

    public partial class InformationBox : Xamarin.Forms.ContentView, INotifyPropertyChanged
    {
        /// <summary>
        /// Taken from the shared data buffer when the view is constructed.
        /// </summary>
        private Models.Summary _Summary = VertexAppManager.Instance.DataBuffer.AccountSummary;
        public Models.Summary Summary
        {
            get { return _Summary; }
            set
            {
                SetProperty(ref _Summary, value);
                // Runs even when SetProperty found the value unchanged, so reassigning the same
                // summary still rebuilds the layout.
                ChangeInformationBox();
            }
        }
        public InformationBox()
        {
            InitializeComponent();
            // The handler is attached to the summary held at construction; a later assignment to
            // Summary does not move it.
            Summary.SelectedAccountChanged += Summary_SelectedAccountChanged;
            this.BindingContext = Summary;
            ChangeInformationBox();
        }
        public void ChangeInformationBox()
        {
            // Reads the shared buffer rather than the Summary property, so the layout is left as
            // it was whenever no account is selected.
            if (VertexAppManager.Instance.DataBuffer.AccountSummary.SelectedAccount == null)
                return;

            // make sure that is only done on mainthread in order to 
            // prevend crashing of app
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Each account change starts from a collapsed expander with short, linear
                // animations.
                MainExpander.IsExpanded = false;

                MainExpander.ExpandAnimationLength = 100;
                MainExpander.CollapseAnimationLength = 100;
                MainExpander.ExpandAnimationEasing = Easing.Linear;
                MainExpander.CollapseAnimationEasing = Easing.Linear;

                // For a margin account the grid is 75 high, the optional row is shown, and the
                // labels show FormattedEquity and FormattedFreeMargin. For a cash account it is 50
                // high, the optional row is hidden, and they show FormattedCash and
                // FormattedAssetsValue.
                if (VertexAppManager.Instance.DataBuffer.AccountSummary.SelectedAccount.MarginAccount)
                {
                    // this is Margin Account
                    MainGrid.HeightRequest = 75d;
                    LastBorder.IsVisible = true;
                    LastGrid.IsVisible = true;
                    OptionalGrid.IsVisible = true;
                    Optionalborder.IsVisible = true;
                    EquityOrCash.BindingContext = Summary;
                    EquityOrCash.SetBinding(Label.TextProperty, "FormattedEquity");
                    FreeMarginOrassetsValue.BindingContext = Summary;
                    FreeMarginOrassetsValue.SetBinding(Label.TextProperty, "FormattedFreeMargin");
                }
                else
                {
                    // this is CashAccount
                    MainGrid.HeightRequest = 50d;
                    LastBorder.IsVisible = true;
                    LastGrid.IsVisible = true;
                    OptionalGrid.IsVisible = false;
                    Optionalborder.IsVisible = false;
                    EquityOrCash.BindingContext = Summary;
                    EquityOrCash.SetBinding(Label.TextProperty, "FormattedCash");
                    FreeMarginOrassetsValue.BindingContext = Summary;
                    FreeMarginOrassetsValue.SetBinding(Label.TextProperty, "FormattedAssetsValue");
                }
            });
         
           

        }
        private void SelectedAccount_AccountTypeChanged(object sender, EventArgs e)
        {
            ChangeInformationBox();
        }
        private void Summary_SelectedAccountChanged(object sender, EventArgs e)
        {
            ChangeInformationBox();

        }
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            MainExpander.IsExpanded = !MainExpander.IsExpanded;
        }
        protected bool SetProperty<T>(ref T backingStore, T value,
            [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "",
            Action onChanged = null)
        {
            // Uses the default comparer, so reference types without an Equals override compare by
            // reference.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            // The callback runs after the new value is stored and before listeners are notified.
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }
        /// <summary>
        /// CallerMemberName fills in the calling property's name, such as "Summary".
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
            => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void MainExpander_Focused(object sender, FocusEventArgs e)
        {
        }

        private void MainExpander_Unfocused(object sender, FocusEventArgs e)
        {
        }

        private void MainExpander_Unfocused_1(object sender, FocusEventArgs e)
        {
        }
    }
}
