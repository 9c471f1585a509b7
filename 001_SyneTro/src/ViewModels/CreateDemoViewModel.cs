/*
 * Collects the fields of a demo-account form, checks them in order, and submits them to the
 * selected server. The request goes through a newly built ClientService stored as
 * VertexAppManager.Instance.ClientDemoService. Checking stops at the first failure, which shows a
 * localized toast and writes a journal entry. On success, the login screen's username is filled
 * with the returned user name and the page is popped. IsLoading blocks a second submission while
 * one is running, and isEnabled disables the form during the request; the finally block resets
 * both. LoginViewModel must be assigned before a successful creation, since the success path
 * writes to it.
 */
using Acr.UserDialogs;
using OperationResult;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyneTro.Responses;
using SyneTro.Views;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using System.Net.Mail;
using System.Globalization;
using System.Text.RegularExpressions;

namespace SyneTro.ViewModels
{
    public class CreateDemoViewModel : BaseViewModel
    {
        #region Properties

        public LoginViewModel LoginViewModel { get; set; }

        public ICommand CreateButtonCommand { get; }
        public ICommand LoginButtonCommand { get; }
        public ICommand SelectServerCommand { get; }
        /// <summary>
        /// The new modifier hides the base class's BackCommand, so bindings to this view model get
        /// a command that pops the application's main navigation page.
        /// </summary>
        public new ICommand BackCommand { get; }

        #endregion

        #region PublicDataProperties

        private string fullname = "";
        private bool _isEnabled = true;
        private string country = "";
        private string deposit;
        private string address;
        private string phone = "";
        private string email;
        /// <summary>
        /// Read once, when the instance is created, so the login view model must already exist and
        /// hold the server the form starts with.
        /// </summary>
        private Server _selectedServer = VertexAppManager.Instance.LoginViewModel.SelectedServer;

        public CreateDemoViewModel() : base()
        {
            CreateButtonCommand = new Command(async () => await CreateButtonClicked());
            LoginButtonCommand = new Command(async () => await LoginButtonClicked());
            SelectServerCommand = new Command(() => SelectServerClicked());
            BackCommand = new Command(ExecuteBackButton);
        }

        public string FullName
        {
            get
            {
                return fullname;
            }
            set
            {
                SetProperty(ref fullname, value);
            }
        }

        public bool isEnabled
        {
            get { return _isEnabled; }
            set
            {
                SetProperty(ref _isEnabled, value);
            }
        }

        public string Country
        {
            get
            {
                return country;
            }
            set
            {
                SetProperty(ref country, value);
            }
        }
        public string Deposit
        {
            get
            {
                return deposit;
            }
            set
            {
                SetProperty(ref deposit, value);
            }
        }
        public string Address
        {
            get
            {
                return address;
            }
            set
            {
                SetProperty(ref address, value);
            }
        }
        public string Phone
        {
            get
            {
                return phone;
            }
            set
            {
                SetProperty(ref phone, value);
            }
        }
        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                SetProperty(ref email, value);
            }
        }

        public Server SelectedServer
        {
            get
            {
                return _selectedServer;
            }
            set
            {
                SetProperty(ref _selectedServer, value);
            }
        }



        #endregion
        /// <summary>
        /// Set to true when the server picker is opened from this screen.
        /// </summary>
        public bool FromLogin { get; internal set; }

        private async void SelectServerClicked()
        {


            FromLogin = true;
            var page = new SelectServerPage(this);
            await VertexAppManager.Instance.Navigation.PushAsync(page, true);
        }

        void ExecuteBackButton(object obj)
        {
            // PopAsync is not awaited, so the command returns before the page is removed.
            Application.Current.MainPage.Navigation.PopAsync();
        }

        private bool IsValidEmail(string email)
        {
            try
            {
                var addr = new MailAddress(email);
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }
        public static bool IsValidEmail2(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return false;

            try
            {
                email = Regex.Replace(email,
                          @"(@)(.+)$",
                          DomainMapper,
                          RegexOptions.None,
                          TimeSpan.FromMilliseconds(200));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }

            try
            {
                return Regex.IsMatch(email,
                          @"^[^@\s]+@[^@\s]+\.[^@\s]+$",
                          RegexOptions.IgnoreCase,
                          TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }

            string DomainMapper(Match match)
            {
                // IdnMapping class with default property values.
                IdnMapping idn = new IdnMapping();

                // Group 2 holds everything after the first @. A Unicode domain becomes its xn--
                // form, and group 1 puts the @ back in front.
                string domainName = idn.GetAscii(match.Groups[2].Value);

                return match.Groups[1].Value + domainName;
            }
        }
        /// <summary>
        /// Checks length first, 8 to 14 characters inclusive, then that the whole string parses as
        /// a decimal, and each failure shows its own toast. "1234567" fails on length and
        /// "0123456789" passes. A null string throws on Length and reaches the catch, which returns
        /// false without a toast.
        /// </summary>
        private bool IsValidPhone(string phone)
        {
            try
            {
                if (phone.Length < 8 || phone.Length > 14)
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidPhoneWithLimit"), true);

                    App.SaveInJournal("Invalid Phone number (digits must be between 8 and 14)");
                    return false;
                }

                if (!decimal.TryParse(phone, out decimal converted))
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidPhone"), true);
                    App.SaveInJournal("Invalid Phone number");
                    return false;
                }

                return true;

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Each failed check returns early, but the finally block still runs, so IsLoading ends
        /// false and isEnabled ends true on every path.
        /// </summary>
        private async Task CreateButtonClicked()
        {
            try
            {

                // Ignores a repeated tap while a request is in flight.
                if (IsLoading == true)
                    return;

                // Stops before any field check when App.HasInternetAsync(false) reports no
                // connection.
                if (App.HasInternetAsync(false) == false)
                {
                    IsLoading = false;
                    return;
                }

                // Required fields are checked in form order: name, country, deposit, address,
                // email. Each is trimmed first, so whitespace-only input counts as empty, and only
                // the first missing field is reported.
                if (string.IsNullOrEmpty(fullname?.Trim()))
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("FullNameError"), true);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("FullNameError"));
                    IsLoading = false;
                    return;
                }


                if (string.IsNullOrEmpty(country?.Trim()))
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("CountryError"), true);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("CountryError"));
                    IsLoading = false;
                    return;
                }

                if (string.IsNullOrEmpty(deposit?.Trim()))
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("DepositError"), true);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("DepositError"));

                    IsLoading = false;
                    return;
                }

                if (string.IsNullOrEmpty(address?.Trim()))
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("AddressError"), true);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("AddressError"));

                    IsLoading = false;
                    return;
                }

                if (string.IsNullOrEmpty(email?.Trim()))
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("EmptyEmailError"), true);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("EmptyEmailError"));

                    IsLoading = false;
                    return;
                }

                if (!IsValidEmail2(email?.Trim()))
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidEmailError"), true);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("InvalidEmailError"));
                    IsLoading = false;
                    return;
                }

                // IsValidPhone shows its own toast, so this branch only clears the loading state.
                if (!IsValidPhone(phone?.Trim()))
                {

                    IsLoading = false;
                    return;
                }


                // IsLoading is set only after every check passes, so a failed check never blocks a
                // retry.
                IsLoading = true;
                // A DomainHostedUrl that already contains the demo-accounts API path is used as it
                // is. Otherwise "webservice.svc" is appended directly, so the base URL needs its
                // trailing slash.
                if (SelectedServer.DomainHostedUrl.Contains("api/DemoAccounts/"))
                {
                    VertexAppManager.Instance.ClientDemoService = new ClientService(SelectedServer.DomainHostedUrl);

                }
                else
                {
                    VertexAppManager.Instance.ClientDemoService = new ClientService(SelectedServer.DomainHostedUrl + "webservice.svc");

                }

                isEnabled = false;

                // Arguments are passed by position: name, phone, deposit, email, address, country,
                // an empty string, then the server's DemoNodeID.
                Result<DemoAccount, string> result = await VertexAppManager.Instance.ClientDemoService.CreateDemoAccount(fullname, phone, deposit, email, address, country, "", SelectedServer.DemoNodeID);

                if (result.IsSuccess)
                {
                    // A successful result carrying ClientId -1 only shows a toast and leaves the
                    // page open.
                    if (result.Value.ClientId == -1)
                    {
                        App.ToastMSG("Bad Request", true);
                    }
                    else
                    {

                        // Fills the login form with the new user name and clears its password.
                        LoginViewModel.UsernameString = result.Value.UserName;
                        LoginViewModel.PasswordString = "";
                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("DemoSuccesResult"), false);
                        App.SaveInJournal(LocalizationResourceManager.Current.GetValue("DemoSuccesResult"));
                        await VertexAppManager.Instance.Navigation.PopAsync();
                    }
                }
                else
                {
                    // A failed result shows its Error string as the toast text.
                    App.ToastMSG(result.Error, true);
                }
            }
            catch (Exception ex)
            {
                // Any exception goes to TrackError and is shown in an alert that includes its
                // message.
                VertexAppManager.Instance.TrackError(ex);
                App.AlertMSG("Unable to create demo account, " + ex.Message);
            }
            finally
            {
                IsLoading = false;
                isEnabled = true;
            }
        }

        private async Task LoginButtonClicked()
        {
            await VertexAppManager.Instance.Navigation.PopAsync();
        }







        public override void OnCallBack()
        {
        }

    }
}
