/*
 * Code-behind for a demo-account sign-up form whose view model is the XAML binding context. Either
 * constructor stores the chosen server and a login view model, marks the page as loading,
 * preselects a deposit amount and chains the Return key from address to email to phone. Picker
 * events copy the chosen country and deposit into the view model, and tapping or focusing the
 * server field opens server selection instead of accepting typed input.
 */
using System;
using SyneTro.Responses;
using SyneTro.ViewModels;
using SyneTro.Views;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateDemoPage : ContentPage
    {
        /// <summary>
        /// Returns null when the binding context is not a CreateDemoViewModel, so it is only read
        /// after InitializeComponent.
        /// </summary>
        public CreateDemoViewModel CreateDemoViewModel
        {
            get { return BindingContext as CreateDemoViewModel; }
        }
        public CreateDemoPage(Server selectederver, LoginViewModel loginViewModel)
        {
            InitializeComponent();
            CreateDemoViewModel.IsLoading = true;
            CreateDemoViewModel.FromLogin = true;
            CreateDemoViewModel.SelectedServer = selectederver;
            // Index 4 selects the fifth listed deposit amount as the default.
            DepositPicker.SelectedIndex = 4;
            CreateDemoViewModel.LoginViewModel = loginViewModel;
            txtaddress.ReturnCommand = new Command(() =>
            {
                 txtemail.Focus();
            });
            txtemail.ReturnCommand = new Command(() =>
            {
                txtphone.Focus();
            });
        }

        public CreateDemoPage(Server selectederver,bool FromLogin = true)
        {
            InitializeComponent();
            CreateDemoViewModel.IsLoading = true;
            CreateDemoViewModel.SelectedServer = selectederver;
            DepositPicker.SelectedIndex = 4;
            CreateDemoViewModel.FromLogin = FromLogin;
            CreateDemoViewModel.LoginViewModel = new LoginViewModel();
            txtaddress.ReturnCommand = new Command(() =>
            {
                txtemail.Focus();
            });
            txtemail.ReturnCommand = new Command(() =>
            {
                txtphone.Focus();
            });
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Clears the loading flag that both constructors set.
            CreateDemoViewModel.IsLoading = false;
        }

        private void CountryPicker_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            // A cleared selection stores an empty string rather than null.
            CreateDemoViewModel.Country = CountryPicker.SelectedItem?.ToString() ?? "";
        }

        private void DepositPicker_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            if(DepositPicker.SelectedIndex != -1)
            {
                // Strips thousands separators, so "10,000" is stored as "10000".
                CreateDemoViewModel.Deposit = DepositPicker.SelectedItem.ToString().Replace(",", "");
                txtaddress.Focus();
            }
            else
            {
                CreateDemoViewModel.Deposit = "";
            }
            
        }
        /// <summary>
        /// Unfocusing at once keeps the keyboard closed and lets the field act as a button for the
        /// server-selection command.
        /// </summary>
        private void Entry_Focused(object sender, FocusEventArgs e)
        {
            (sender as Entry).Unfocus();
            CreateDemoViewModel.SelectServerCommand.Execute(null);
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Only pages opened from login navigate here, and they hand the selection page a new
            // view model, not this one.
            if(CreateDemoViewModel.FromLogin == true)
            {
                VertexAppManager.Instance.Navigation.PushAsync(new SelectServerPage(new CreateDemoViewModel()),false);
            }

        }
    }
}
