/*
 * Builds the quote screen lazily, on first load, from the shared VertexAppManager singleton and
 * saved preferences. After a half-second wait, LoadViewAsync decides whether to ask for a
 * biometric check, whether to offer or force an app update, and whether to open a new
 * ClientSession. Paths that get past these checks seed DataBuffer.SymbolsBuffer from the stored
 * SymbolsList setting with gray placeholder values. Then, when no exception interrupts them, they
 * create a fresh QuoteViewModel, set a new TView as Content and mark the view loaded. A failed
 * authentication, or an accepted or forced update, swaps MainPage for a LoginPage and returns
 * early. A final check rebuilds the quote view when a session exists and LoginClicked is set.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Plugin.FirebasePushNotification;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using RestSharp;
using Syncfusion.SfDataGrid.XForms;
using SyneTro.Responses;
using SyneTro.ViewModels;
using SyneTro.Views;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro
{
    public partial class NetTradeView : ContentView
    {
    }

    /// <summary>
    /// Generic lazy container: TView is only constructed inside LoadViewAsync. The new() constraint
    /// lets the code build it without arguments, and the View constraint lets it take layout
    /// options and become Content.
    /// </summary>
    public class QuoteLazyView<TView> : Xamarin.CommunityToolkit.UI.Views.BaseLazyView where TView : View, new()
    {
        /// <summary>
        /// The outer split is on whether VertexAppManager.Instance.ClientService already exists.
        /// When it is null, the method opens the session itself; otherwise it may only handle the
        /// first-time biometric offer. Every path that reaches SetIsLoaded(true) first assigns a
        /// new QuoteViewModel before constructing TView, so that model is already on the singleton
        /// while the view is being created.
        /// </summary>
        public override async ValueTask LoadViewAsync()
        {
            // Half-second pause before any preference or singleton state is read; every check
            // below sees the state as it is after this wait.
            await Task.Delay(500);
            // Null here means no session exists yet. The branches below open one with the stored
            // credentials in CurrentUserData and the server selected in the flyout view model.
            if (VertexAppManager.Instance.ClientService == null)
            {
                //check if save login is active or not
                if (string.Equals(App.ReadPreferences("IsFingerprintEnabled"), "true", StringComparison.OrdinalIgnoreCase))
                {
                    // With no usable biometric sensor, the saved preference is passed over: the
                    // else branch below still runs the update check and opens the session, without
                    // any authentication.
                    if (await CrossFingerprint.Current.IsAvailableAsync())
                    {
                        // Prompt title and reason are localized resource strings; the await holds
                        // the load until the user finishes or cancels the prompt.
                        var result = await CrossFingerprint.Current.AuthenticateAsync(new AuthenticationRequestConfiguration(
                            LocalizationResourceManager.Current.GetValue("Biometric"), LocalizationResourceManager.Current.GetValue("UseBiometric")));
                        // Only a successful check continues to the update check and the session.
                        // Any other result, a cancel included, goes to the login page.
                        if (result.Authenticated)
                        {
                            // UpdateUrl is the page opened in the browser if the user accepts the
                            // update.
                            string URI = SyneTro.Helpers.Constant.UpdateUrl;
                            // The server's build must be strictly greater than the installed one.
                            // Example: server CurrentBuild 57 and device build "55" shows the
                            // dialog, while equal builds skip it. The device build string goes
                            // through int.Parse, which throws FormatException on a non-numeric
                            // value.
                            if (VertexAppManager.Instance.SelectedServer.CurrentBuild > int.Parse(VersionTracking.CurrentBuild))
                            {
                                ConfirmConfig alertConfig = null;
                                // ForceUpgrade only decides whether a "Later" choice is given; the
                                // two configs below differ in nothing but CancelText.
                                if (VertexAppManager.Instance.SelectedServer.ForceUpgrade)
                                {
                                    // WhatsNew uses "#*#" as a line separator, so "Fixes#*#Faster
                                    // login" is shown as two lines.
                                    alertConfig = new ConfirmConfig()
                                    {
                                        Title = "New Update",
                                        Message = VertexAppManager.Instance.SelectedServer.WhatsNew.Replace("#*#", Environment.NewLine),
                                        OkText = "Update",
                                        CancelText = null
                                    };
                                }
                                else
                                {
                                    alertConfig = new ConfirmConfig()
                                    {
                                        Title = "New Update",
                                        Message = VertexAppManager.Instance.SelectedServer.WhatsNew.Replace("#*#", Environment.NewLine),
                                        OkText = "Update",
                                        CancelText = "Later"
                                    };
                                }

                                // True means the user pressed Update. The browser is opened, the
                                // app returns to login and KillInstance runs, so no session is
                                // created on this pass.
                                if (await UserDialogs.Instance.ConfirmAsync(alertConfig))
                                {
                                    // The browser launch is awaited, so the page swap below
                                    // happens only after the launch call returns.
                                    await Browser.OpenAsync(URI, new BrowserLaunchOptions()
                                    {
                                        LaunchMode = BrowserLaunchMode.SystemPreferred,
                                        TitleMode = BrowserTitleMode.Show,
                                        PreferredToolbarColor = Color.AliceBlue,
                                        PreferredControlColor = Color.Violet,
                                    });


                                    // MainPage is replaced before KillInstance. The return then
                                    // skips everything left in the method, the final ClientService
                                    // block included.
                                    Application.Current.MainPage = new NavigationPage(new LoginPage());

                                    VertexAppManager.Instance.KillInstance();
                                    return;
                                }
                                else
                                {
                                    // Declining may only continue when the upgrade is optional.
                                    // With ForceUpgrade the user is sent to login and the
                                    // singleton is killed, just as on accept.
                                    if (VertexAppManager.Instance.SelectedServer.ForceUpgrade)
                                    {
                                        Application.Current.MainPage = new NavigationPage(new LoginPage());
                                        VertexAppManager.Instance.KillInstance();
                                        return;
                                    }
                                }
                            }

                            // Opens the session from the selected server's ip and port (the port
                            // is a string parsed with int.Parse), the stored username and
                            // password, WLID, the flyout's LoginViewModel and the saved FCMToken
                            // preference. Once ClientService is non-null, the final block at the
                            // end of the method also runs.
                            VertexAppManager.Instance.ClientService = new ClientSession(VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.SelectedServer.ip, int.Parse(VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.SelectedServer.port),
                                        VertexAppManager.Instance.CurrentUserData.Username, VertexAppManager.Instance.CurrentUserData.Password,
                                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.SelectedServer.WLID, VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.LoginViewModel, App.ReadPreferences("FCMToken"), true);
                            // Anything thrown between here and SetIsLoaded skips building the
                            // view. The catch only repeats the symbol seeding, so Content stays
                            // unset on that path.
                            try
                            {
                                // SymbolsList is read from the local database. A null setting
                                // skips seeding, leaving SymbolsBuffer with only what it already
                                // held.
                                var settings = VertexAppManager.Instance.DBConn.GetSetting("SymbolsList");
                                // The loading indicator is hidden as soon as the lookup returns,
                                // before any JSON is parsed.
                                UserDialogs.Instance.HideLoading();
                                if (settings != null)
                                {
                                    try
                                    {
                                        var localSymbols = App.ReadPreferences("symbolsList");
                                        var testsymbols = JsonConvert.DeserializeObject(localSymbols);

                                        // The setting value is JSON for a dictionary keyed by a
                                        // long symbol id, with MWSymbol values.
                                        var temp = JsonConvert.DeserializeObject<ObservableDictionary<long, MWSymbol>>(settings.Value);

                                        // Each cached symbol's formatted ask and bid become "---"
                                        // and all its colors become gray, so no stored price or
                                        // color is shown.
                                        foreach (var item in temp)
                                        {
                                            item.Value.FormattedAskWithSpread = "---";
                                            item.Value.FormattedBidWithSpread = "---";
                                            item.Value.AskColor = Color.Gray;
                                            item.Value.BidColor = Color.Gray;
                                            item.Value.AskProMWBgColor = Color.Gray;
                                            item.Value.AskProMWTextColor = Color.Gray;
                                            item.Value.BidProMWTextColor = Color.Gray;
                                            item.Value.BidProMWBgColor = Color.Gray;

                                            // Existing buffer entries win: only keys not yet in
                                            // SymbolsBuffer are added. Example: the buffer holds
                                            // 101 and the stored list holds 101 and 205, so only
                                            // 205 is added and the 101 entry already there is
                                            // untouched.
                                            if (!VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(item.Key, out _))
                                            {
                                                VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Add(item.Key, item.Value);
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                    }
                                }



                                // The model is replaced before TView is built, so any earlier
                                // QuoteViewModel on the singleton is dropped here.
                                VertexAppManager.Instance.QuoteViewModel = new QuoteViewModel();
                                var quoteView = new TView();
                                quoteView.HorizontalOptions = LayoutOptions.FillAndExpand;
                                quoteView.VerticalOptions = LayoutOptions.FillAndExpand;
                                Content = quoteView;
                                // Flags the lazy view as loaded once Content holds the new TView.
                                SetIsLoaded(true);
                            }
                            catch (Exception f)
                            {
                                // Recovery path: the same seeding runs again from the same
                                // setting, but no view is built and SetIsLoaded is not called.
                                var settings = VertexAppManager.Instance.DBConn.GetSetting("SymbolsList");
                                UserDialogs.Instance.HideLoading();
                                if (settings != null)
                                {
                                    try
                                    {
                                        var temp = JsonConvert.DeserializeObject<ObservableDictionary<long, MWSymbol>>(settings.Value);

                                        foreach (var item in temp)
                                        {
                                            item.Value.FormattedAskWithSpread = "---";
                                            item.Value.FormattedBidWithSpread = "---";
                                            item.Value.AskColor = Color.Gray;
                                            item.Value.BidColor = Color.Gray;
                                            item.Value.AskProMWBgColor = Color.Gray;
                                            item.Value.AskProMWTextColor = Color.Gray;
                                            item.Value.BidProMWTextColor = Color.Gray;
                                            item.Value.BidProMWBgColor = Color.Gray;
                                            if (!VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(item.Key, out _))
                                            {
                                                VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Add(item.Key, item.Value);
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                    }
                                }
                            }

                            // Company logo and name come from the flyout's selected server; these
                            // lines run after both the try and the catch paths.
                            VertexAppManager.Instance.FlyoutPage1Flyout.CompanyLogo.Source = VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.SelectedServer.CompanyLogo;
                            VertexAppManager.Instance.FlyoutPage1Flyout.CompanyName.Text = VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.SelectedServer.CompanyName;

                        }
                        else
                        {
                            // A toast and a journal entry name the user from
                            // LoginViewModel.UserInfo. QuoteViewModel is then cleared and the app
                            // heads back to login.
                            App.ToastMSG(LocalizationResourceManager.Current.GetValue("CantAuthenticate"));
                            App.SaveInJournal($"Can't Authenticate your Identification for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                            VertexAppManager.Instance.QuoteViewModel=null;
                            
                            // The page swap is only queued on the main thread, so the toast and
                            // journal calls after it can run before the login page appears.
                            MainThread.BeginInvokeOnMainThread(()=> Application.Current.MainPage = new NavigationPage(new LoginPage()));
                            App.ToastMSG(LocalizationResourceManager.Current.GetValue("CantAuthenticate"));
                            App.SaveInJournal($"Can't Authenticate your Identification for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                            VertexAppManager.Instance.QuoteViewModel = null;
                            // Returning here skips the session creation and the final block, so
                            // ClientService stays null.
                            return;
                            
                        }
                    }
                    else
                    {
                        // No biometric hardware: the same update rule as above, but the dialog
                        // config is built once and CancelText is set afterwards.
                        string URI = SyneTro.Helpers.Constant.UpdateUrl;
                        if (VertexAppManager.Instance.SelectedServer.CurrentBuild > int.Parse(VersionTracking.CurrentBuild))
                        {
                            var alertConfig = new ConfirmConfig()
                            {
                                Title = "New Update",
                                Message = VertexAppManager.Instance.SelectedServer.WhatsNew.Replace("#*#", Environment.NewLine),
                                OkText = "Update"
                            };
                            // Forced upgrades leave CancelText null; optional ones offer "Later".
                            if (VertexAppManager.Instance.SelectedServer.ForceUpgrade)
                            {
                                alertConfig.CancelText = null;
                            }
                            else
                            {
                                alertConfig.CancelText = "Later";
                            }

                            // Same outcomes as the authenticated path: accept opens the browser,
                            // returns to login and kills the instance.
                            if (await UserDialogs.Instance.ConfirmAsync(alertConfig))
                            {
                                await Browser.OpenAsync(URI, new BrowserLaunchOptions()
                                {
                                    LaunchMode = BrowserLaunchMode.SystemPreferred,
                                    TitleMode = BrowserTitleMode.Show,
                                    PreferredToolbarColor = Color.AliceBlue,
                                    PreferredControlColor = Color.Violet,
                                });


                                Application.Current.MainPage = new NavigationPage(new LoginPage());

                                VertexAppManager.Instance.KillInstance();
                                return;
                            }
                            else
                            {
                                // A declined optional update falls through to the session; a
                                // declined forced one ends at login.
                                if (VertexAppManager.Instance.SelectedServer.ForceUpgrade)
                                {
                                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                                    VertexAppManager.Instance.KillInstance();
                                    return;
                                }
                            }
                        }


                        // Same session construction as the authenticated path.
                        VertexAppManager.Instance.ClientService = new ClientSession(VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.SelectedServer.ip, int.Parse(VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.SelectedServer.port),
                                    VertexAppManager.Instance.CurrentUserData.Username, VertexAppManager.Instance.CurrentUserData.Password,
                                    VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.SelectedServer.WLID, VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.LoginViewModel, App.ReadPreferences("FCMToken"), true);

                        // Here a failure is swallowed with no retry: Content and SetIsLoaded are
                        // skipped, but the company logo and name below are still set.
                        try
                        {
                            var settings = VertexAppManager.Instance.DBConn.GetSetting("SymbolsList");
                            UserDialogs.Instance.HideLoading();
                            if (settings != null)
                            {
                                try
                                {
                                    // Same dictionary format and placeholder reset as above.
                                    var temp = JsonConvert.DeserializeObject<ObservableDictionary<long, MWSymbol>>(settings.Value);

                                    foreach (var item in temp)
                                    {
                                        item.Value.FormattedAskWithSpread = "---";
                                        item.Value.FormattedBidWithSpread = "---";
                                        item.Value.AskColor = Color.Gray;
                                        item.Value.BidColor = Color.Gray;
                                        item.Value.AskProMWBgColor = Color.Gray;
                                        item.Value.BidProMWBgColor = Color.Gray;
                                        item.Value.AskProMWTextColor = Color.Gray;
                                        item.Value.BidProMWTextColor = Color.Gray;
                                        // Only new keys are added, as in the other seeding loops.
                                        if (!VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(item.Key, out _))
                                        {
                                            VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Add(item.Key, item.Value);
                                        }
                                    }
                                }
                                catch (Exception f)
                                {
                                }
                            }


                            // Fresh view model first, then the view, then the loaded flag.
                            VertexAppManager.Instance.QuoteViewModel = new QuoteViewModel();
                            var quoteView = new TView();
                            quoteView.HorizontalOptions = LayoutOptions.FillAndExpand;
                            quoteView.VerticalOptions = LayoutOptions.FillAndExpand;
                            Content = quoteView;
                            SetIsLoaded(true);
                        }
                        catch (Exception)
                        {
                        }
                        // Runs whether or not the try block above completed.
                        VertexAppManager.Instance.FlyoutPage1Flyout.CompanyLogo.Source = VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.SelectedServer.CompanyLogo;
                        VertexAppManager.Instance.FlyoutPage1Flyout.CompanyName.Text = VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.SelectedServer.CompanyName;


                    }
                }
                else
                {
                    // IS Update required

                    //If is fingerprint could not use
                    string URI = SyneTro.Helpers.Constant.UpdateUrl;
                    // Biometrics are not enabled here, so the update check runs directly with the
                    // same accept, decline and forced rules.
                    if (VertexAppManager.Instance.SelectedServer.CurrentBuild > int.Parse(VersionTracking.CurrentBuild))
                    {
                        var alertConfig = new ConfirmConfig()
                        {
                            Title = "New Update",
                            Message = VertexAppManager.Instance.SelectedServer.WhatsNew.Replace("#*#", Environment.NewLine),
                            OkText = "Update"
                        };
                        if (VertexAppManager.Instance.SelectedServer.ForceUpgrade)
                        {
                            alertConfig.CancelText = null;
                        }
                        else
                        {
                            alertConfig.CancelText = "Later";
                        }

                        // Accepting leads to the browser, the login page and KillInstance, then
                        // returns.
                        if (await UserDialogs.Instance.ConfirmAsync(alertConfig))
                        {
                            await Browser.OpenAsync(URI, new BrowserLaunchOptions()
                            {
                                LaunchMode = BrowserLaunchMode.SystemPreferred,
                                TitleMode = BrowserTitleMode.Show,
                                PreferredToolbarColor = Color.AliceBlue,
                                PreferredControlColor = Color.Violet,
                            });


                            Application.Current.MainPage = new NavigationPage(new LoginPage());

                            VertexAppManager.Instance.KillInstance();
                            return;
                        }
                        else
                        {
                            // A declined forced update ends at login; a declined optional one
                            // continues.
                            if (VertexAppManager.Instance.SelectedServer.ForceUpgrade)
                            {
                                Application.Current.MainPage = new NavigationPage(new LoginPage());
                                VertexAppManager.Instance.KillInstance();
                                return;
                            }
                        }
                    }


                    // Session built from the same server, credential and preference values as the
                    // other two paths.
                    VertexAppManager.Instance.ClientService = new ClientSession(VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.SelectedServer.ip, int.Parse(VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.SelectedServer.port),
                        VertexAppManager.Instance.CurrentUserData.Username, VertexAppManager.Instance.CurrentUserData.Password,
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.SelectedServer.WLID, VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.LoginViewModel, App.ReadPreferences("FCMToken"), true);

                    // This path has no surrounding try. An exception from the lookup or from
                    // building QuoteViewModel or TView leaves LoadViewAsync; only JSON parsing and
                    // the seeding loop are guarded.
                    var settings = VertexAppManager.Instance.DBConn.GetSetting("SymbolsList");
                    UserDialogs.Instance.HideLoading();
                    if (settings != null)
                    {
                        try
                        {
                            var temp = JsonConvert.DeserializeObject<ObservableDictionary<long, MWSymbol>>(settings.Value);

                            // Placeholder reset and add-only-new-keys rule, as in the other paths.
                            foreach (var item in temp)
                            {
                                item.Value.FormattedAskWithSpread = "---";
                                item.Value.FormattedBidWithSpread = "---";
                                item.Value.AskColor = Color.Gray;
                                item.Value.BidColor = Color.Gray;
                                item.Value.AskProMWBgColor = Color.Gray;
                                item.Value.AskProMWTextColor = Color.Gray;
                                item.Value.BidProMWTextColor = Color.Gray;
                                item.Value.BidProMWBgColor = Color.Gray;
                                if (!VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(item.Key, out _))
                                {
                                    VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Add(item.Key, item.Value);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                        }
                    }



                    VertexAppManager.Instance.QuoteViewModel = new QuoteViewModel();
                    // The object initializer sets the same fill options as the step-by-step form
                    // above.
                    Content = new TView() { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                    SetIsLoaded(true);
                    // Logo and name come from the flyout's selected server after the view is
                    // loaded.
                    VertexAppManager.Instance.FlyoutPage1Flyout.CompanyLogo.Source = VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.SelectedServer.CompanyLogo;
                    VertexAppManager.Instance.FlyoutPage1Flyout.CompanyName.Text = VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.SelectedServer.CompanyName;
                }
            }
            else if (string.Equals(App.ReadPreferences("IsAppFirstTimeEnabledFingerprint"), "true", StringComparison.OrdinalIgnoreCase))
            {
                // Reached only when ClientService already existed and the
                // IsAppFirstTimeEnabledFingerprint preference is "true" in any case. Without
                // biometric hardware nothing happens here and the preference is kept, so the offer
                // can come back on a later load.
                if (await CrossFingerprint.Current.IsAvailableAsync())
                {
                    // Cleared before asking, so the offer is made once whatever the user answers
                    // or whether authentication succeeds.
                    App.SavePreferences("IsAppFirstTimeEnabledFingerprint", "false");
                    // Arguments are message, title, OK text and cancel text; true means the user
                    // chose Enable.
                    if (await UserDialogs.Instance.ConfirmAsync("Use your biometric to sign in, you can always set it up later in settings", "Enable biometric authentication?", "Enable", "Not now"))
                    {
                        var result = await CrossFingerprint.Current.AuthenticateAsync(new AuthenticationRequestConfiguration(
                            LocalizationResourceManager.Current.GetValue("Biometric"), LocalizationResourceManager.Current.GetValue("UseBiometric")));
                        // Success builds the quote view and turns on IsFingerprintEnabled, which
                        // the null-ClientService branch reads on later loads.
                        if (result.Authenticated)
                        {
                            VertexAppManager.Instance.QuoteViewModel = new QuoteViewModel();
                            Content = new TView() { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                            SetIsLoaded(true);
                            App.SavePreferences("IsFingerprintEnabled", "true");
                        }
                        else
                        {
                            // Failure turns biometrics off and queues the login page on the main
                            // thread, then returns. The queued action saves the same preference
                            // again, and the toast and journal entry are written both inside and
                            // after it.
                            App.SavePreferences("IsFingerprintEnabled", "false");
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                Application.Current.MainPage = new NavigationPage(new LoginPage());
                                App.SaveInJournal($"Can't Authenticate your Identification for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                                App.ToastMSG(LocalizationResourceManager.Current.GetValue("CantAuthenticate"));
                                App.SavePreferences("IsFingerprintEnabled", "false");
                            });
                            App.ToastMSG(LocalizationResourceManager.Current.GetValue("CantAuthenticate"));
                            App.SaveInJournal($"Can't Authenticate your Identification for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                            return;
                        }
                    }
                    else
                    {
                        // No authenticate
                        VertexAppManager.Instance.QuoteViewModel = new QuoteViewModel();
                        // Declining still builds the quote view; only the saved preference records
                        // that biometrics stay off.
                        Content = new TView() { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                        SetIsLoaded(true); 
                        App.SavePreferences("IsFingerprintEnabled", "false"); // Means is case is first time and they have not use fingerprint
                    }
                }
            }


            // Runs after every branch that did not return, including right after the first branch
            // created ClientService, so QuoteViewModel and Content can be replaced a second time
            // here.
            if (VertexAppManager.Instance.ClientService != null)
            {
                // SelectedServer is read through the session's own LoginViewModel, not the
                // flyout's.
                if (VertexAppManager.Instance.ClientService.LoginViewModel.SelectedServer != null)
                {
                    // Only when LoginClicked is set on the singleton's LoginViewModel is the view
                    // rebuilt; otherwise whatever the earlier branches set stays.
                    if (VertexAppManager.Instance.LoginViewModel.LoginClicked)
                    {
                        VertexAppManager.Instance.QuoteViewModel = new QuoteViewModel();
                        Content = new TView() { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                        SetIsLoaded(true);
                        // Logo and name here come from the session's server rather than the
                        // flyout's selection.
                        VertexAppManager.Instance.FlyoutPage1Flyout.CompanyLogo.Source = VertexAppManager.Instance.ClientService.LoginViewModel.SelectedServer.CompanyLogo;
                        VertexAppManager.Instance.FlyoutPage1Flyout.CompanyName.Text = VertexAppManager.Instance.ClientService.LoginViewModel.SelectedServer.CompanyName;
                    }
                }
            }
        }
    }



}
