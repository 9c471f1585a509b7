/*
 * Builds and drives the side menu of a flyout page: it picks which entries to show from three
 * flags of the selected server, and it turns the index of a chosen entry into a tab switch, a
 * pushed page or a deposit prompt. The constructor first makes sure the VertexAppManager singleton
 * has a server, then fills MenuItems, while SetFlyoutItems later refills the collection the
 * manager holds, in place. NavigateCommand passes a menu index to NavigationAsync, which closes
 * the flyout and records in mainselectd whether the main tabbed page is on screen. Most state is
 * shared through the manager: the server, the flyout page, the main page, its Navigation and this
 * view model.
 */
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
namespace SyneTro
{
    /// <summary>
    /// Bound views follow MenuItems and MailBadge through PropertyChanged, which both properties
    /// raise by explicit name. The menu logic never reads any other state of this instance: it
    /// reads flags from the manager's SelectedServer and writes to the manager's pages, so two
    /// instances act on the same shared screens.
    /// </summary>
    public class FlyoutPage1FlyoutViewModel : INotifyPropertyChanged, INotifyCollectionChanged
    {
        /// <summary>
        /// True while the Detail is showing the manager's MainPage with a tab that NavigationAsync
        /// chose; every other menu choice sets it to false. Because it starts at true, the first
        /// Quotes, NetTrade or Chart choice after construction only switches tabs and does not
        /// reassign Detail. It is per instance, so a new view model starts at true again whatever
        /// the screen shows.
        /// </summary>
        private bool mainselectd = true;
        /// <summary>
        /// Backing value for MailBadge. It is null until it is first set, and the menu builders
        /// copy it as a plain string into the Badge of the mail item at the moment they build that
        /// item.
        /// </summary>
        private string _mailBadge;

        /// <summary>
        /// Stays null until the constructor picks a menu, and stays null for good when the
        /// constructor returns early because no server is found. SetFlyoutItems then calls Clear on
        /// it through the manager, so that path needs it to be non-null.
        /// </summary>
        private ObservableCollection<FlyoutPage1FlyoutMenuItem> _menuItems;
        /// <summary>
        /// The setter raises PropertyChanged, so a new collection reaches the bound menu.
        /// </summary>
        public ObservableCollection<FlyoutPage1FlyoutMenuItem> MenuItems
        {
            get => _menuItems;
            // The setter raises one notification whenever a new collection is assigned. Clear and
            // Add on the existing collection, as SetFlyoutItems does, do not pass through this
            // setter and reach bindings only through the collection's own change events.
            set { _menuItems = value; OnPropertyChanged("MenuItems"); }
        }

        /// <summary>
        /// Each read builds a new Command&lt;int&gt; whose execute delegate is NavigationAsync, so
        /// the parameter the view binds is handed on as the menu index. Reading the property twice
        /// gives two distinct command objects, though both run the same method.
        /// </summary>
        public Command NavigateCommand
        {
            // Command<int> passes its argument to NavigationAsync as an int, so the menu item's
            // Index is the value the switch there has to match.
            get => new Command<int>(NavigationAsync);
        }
        /// <summary>
        /// Rebuilt on each read like the others. It takes no parameter and runs ManageUserClicked,
        /// which defers its work to the main thread.
        /// </summary>
        public Command ManageUserCommand
        {
            get => new Command(ManageUserClicked);
        }

        /// <summary>
        /// Runs LogoutClicked, which hands the navigation to the home page to the main thread and
        /// does not wait for it.
        /// </summary>
        public Command LogoutCommand
        {
            get => new Command(LogoutClicked);
        }
        /// <summary>
        /// Raises PropertyChanged for MailBadge but leaves alone the Badge already copied into the
        /// current mail menu item. A new value shows only in items built afterwards, for example by
        /// SetFlyoutItems when the manager holds this instance, or by a new constructor while this
        /// instance is still held.
        /// </summary>
        public string MailBadge
        {
            get
            {
                return _mailBadge;
            }
            set
            {
                // The value is stored unchecked: null, an empty string and any text are all kept
                // as given and copied into mail items word for word.
                _mailBadge = value;
                OnPropertyChanged("MailBadge");
            }

        }

        /// <summary>
        /// Set only on the path where no client service exists yet. There it holds the server whose
        /// CompanyName matches the stored user's ServerName, or null when none matches. On the path
        /// where a client service exists, this field stays null and the code below reads the
        /// manager's SelectedServer instead.
        /// </summary>
        public Responses.Server SelectedServer;
        public string username;
        public string Password;
        /// <summary>
        /// Created on the same path as SelectedServer, given the recovered server, and also
        /// published to the manager so that other screens share this one object.
        /// </summary>
        public ViewModels.LoginViewModel LoginViewModel;
        /// <summary>
        /// Runs in two phases. First it makes sure the manager has a selected server, rebuilding
        /// the login and quote view models when no client service exists. Then it picks one of
        /// eight menus from OnlinePayment, CanCreateRealAccount and CreateDemo. The mail badge
        /// comes from the view model the manager holds at that moment, not from this new instance,
        /// whose badge is still null; when the manager holds none, the ?. operator yields a null
        /// Badge.
        /// </summary>
        public FlyoutPage1FlyoutViewModel()
        {
            // When a client service is already present, the manager's current server is used as it
            // stands; only the path without a service rebuilds state from the stored user data.
            if (VertexAppManager.Instance.ClientService == null)
            {
                // With neither a client service nor a server there is nothing to rebuild from. The
                // manager instance is killed, an error toast is shown, and the main page becomes a
                // new LoginPage wrapped in a NavigationPage. The return that follows leaves
                // MenuItems null and mainselectd true.
                if (VertexAppManager.Instance.SelectedServer == null)
                {
                    VertexAppManager.Instance.KillInstance();
                    App.ToastMSG("Unable to find server", true, false);
                    // This replaces the whole main page, flyout included, so a view model built on
                    // this path is left with no menu to serve.
                    Application.Current.MainPage = new NavigationPage(new Views.LoginPage());
                    return;
                }
                else
                {
                    // FirstOrDefault returns the first server in the manager's list whose
                    // CompanyName equals the stored user's ServerName, compared with == as an
                    // ordinal, case-sensitive string comparison. It returns null when no entry
                    // matches, and that null is what gets written into the server fields below.
                    SelectedServer = VertexAppManager.Instance.Servers.ServersList.FirstOrDefault(x => x.CompanyName == VertexAppManager.Instance.CurrentUserData.ServerName);
                    LoginViewModel = new ViewModels.LoginViewModel();
                    // The server is set on the new login view model before that view model is
                    // published, so any reader of the manager's LoginViewModel sees it already
                    // filled in.
                    LoginViewModel.SelectedServer = SelectedServer;
                    VertexAppManager.Instance.LoginViewModel = LoginViewModel;
                    // A fresh QuoteViewModel replaces the one the manager held, so earlier quote
                    // state is not carried into the rebuilt session.
                    VertexAppManager.Instance.QuoteViewModel = new ViewModels.QuoteViewModel();
                    // Writing the server found back to the manager is what the flag checks below
                    // read; from here on this field and the manager's value are the same object.
                    VertexAppManager.Instance.SelectedServer = SelectedServer;
                }
            }
            else
            {
                var sel = VertexAppManager.Instance.SelectedServer;
            }
            // Everything from here on reads the manager's SelectedServer, so it must be non-null
            // on every path that reaches this line. OnlinePayment decides whether Deposit (Index
            // 7) is listed. The two nested flags add the live account entry (Index 12) and the
            // demo account entry (Index 11).
            if (VertexAppManager.Instance.SelectedServer.OnlinePayment)
            {
                // Within the online branch, CanCreateRealAccount decides whether the live account
                // entry is listed. CreateDemo is tested inside both of its sides.
                if (VertexAppManager.Instance.SelectedServer.CanCreateRealAccount)
                {
                    {
                        // This branch lists the live account entry first and adds the demo entry
                        // afterwards, while every other branch lists all its entries at once. In
                        // every list Statements (Index 15) comes fifth, right after Chart, so list
                        // position and Index differ from position 4 onward: position 4 holds Index
                        // 15 and position 5 holds Index 5, Analytics.
                        MenuItems = new ObservableCollection<FlyoutPage1FlyoutMenuItem>(new[]
                        {
                        new FlyoutPage1FlyoutMenuItem { Name = LocalizationResourceManager.Current.GetValue("MenuQuotes"),Index = 1,Image="QD",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Name = LocalizationResourceManager.Current.GetValue("MenuAccountsTree"),Index = 2,Image="accounts",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Name = LocalizationResourceManager.Current.GetValue("MenuNetTrade"),Index = 3,Image="netTrade1",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Name = LocalizationResourceManager.Current.GetValue("MenuChart"),Index = 4,Image="chartD",Badge=""},
                            new FlyoutPage1FlyoutMenuItem { Name=LocalizationResourceManager.Current.GetValue("StatementReport"),Index=15,Image="stmticon",Badge =""},
                        new FlyoutPage1FlyoutMenuItem { Name = LocalizationResourceManager.Current.GetValue("MenuAnalytics"),Index = 5,Image="analytics",Badge=""},
                        new FlyoutPage1FlyoutMenuItem { Name = LocalizationResourceManager.Current.GetValue("MenuJournal"),Index = 6,Image="journal",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Name = LocalizationResourceManager.Current.GetValue("MenuDeposit"),Index = 7,Image="deposit",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Name = LocalizationResourceManager.Current.GetValue("MenuMails"),Index = 8,Image="mail",Badge=VertexAppManager.Instance.FlyoutPage1FlyoutViewModel?.MailBadge },
                        new FlyoutPage1FlyoutMenuItem { Name = LocalizationResourceManager.Current.GetValue("MenuNews"),Index = 9,Image="news",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Name = LocalizationResourceManager.Current.GetValue("MenuAlerts"),Index = 10,Image="alert",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Name = LocalizationResourceManager.Current.GetValue("MenuOpenLiveAccount"),Index = 12,Image="realaccount",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Name = LocalizationResourceManager.Current.GetValue("MenuSettings"),Index = 13,Image="settings",Badge=""},
                        new FlyoutPage1FlyoutMenuItem { Name =LocalizationResourceManager.Current.GetValue("MenuAbout"),Index = 14,Image="abouticon",Badge="" }
                    });
                    }
                    // With demo creation allowed as well, the demo entry goes before the live one.
                    if (VertexAppManager.Instance.SelectedServer.CreateDemo)
                        MenuItems.Insert(11, new FlyoutPage1FlyoutMenuItem { Index = 11, Name = LocalizationResourceManager.Current.GetValue("MenuOpenDemoAccount"), Image = "acc", Badge = "" });
                }
                else
                {
                    // Online payment without live accounts: the deposit entry stays, the live
                    // entry is dropped, and CreateDemo alone decides whether Index 11 appears.
                    if (VertexAppManager.Instance.SelectedServer.CreateDemo)
                    {
                        // Fourteen entries: the full online set without the live account. The demo
                        // entry sits at list position 11, just before Settings.
                        MenuItems = new ObservableCollection<FlyoutPage1FlyoutMenuItem>(new[]
                        {
                        new FlyoutPage1FlyoutMenuItem { Index = 1,Name = LocalizationResourceManager.Current.GetValue("MenuQuotes"),Image="QD",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 2,Name = LocalizationResourceManager.Current.GetValue("MenuAccountsTree"),Image="accounts",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 3,Name = LocalizationResourceManager.Current.GetValue("MenuNetTrade"),Image="netTrade1",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 4,Name = LocalizationResourceManager.Current.GetValue("MenuChart"),Image="chartD",Badge=""},
                        new FlyoutPage1FlyoutMenuItem { Name=LocalizationResourceManager.Current.GetValue("StatementReport"),Index=15,Image="stmticon",Badge =""},
                        new FlyoutPage1FlyoutMenuItem { Index = 5,Name = LocalizationResourceManager.Current.GetValue("MenuAnalytics"),Image="analytics",Badge=""},
                        new FlyoutPage1FlyoutMenuItem { Index = 6,Name = LocalizationResourceManager.Current.GetValue("MenuJournal"),Image="journal",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 7,Name = LocalizationResourceManager.Current.GetValue("MenuDeposit"),Image="deposit",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 8,Name = LocalizationResourceManager.Current.GetValue("MenuMails"),Image="mail",Badge=VertexAppManager.Instance.FlyoutPage1FlyoutViewModel?.MailBadge },
                        new FlyoutPage1FlyoutMenuItem { Index = 9,Name = LocalizationResourceManager.Current.GetValue("MenuNews"),Image="news",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 10,Name = LocalizationResourceManager.Current.GetValue("MenuAlerts"),Image="alert",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 11,Name = LocalizationResourceManager.Current.GetValue("MenuOpenDemoAccount"),Image="acc",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 13,Name = LocalizationResourceManager.Current.GetValue("MenuSettings"),Image="settings",Badge=""},
                        new FlyoutPage1FlyoutMenuItem { Index = 14,Name =LocalizationResourceManager.Current.GetValue("MenuAbout"),Image="abouticon",Badge="" }
                    });
                    }
                    else
                    {
                        // Thirteen entries, the smallest online menu. With neither account entry
                        // listed, Indexes 11 and 12 never reach NavigationAsync from this list.
                        MenuItems = new ObservableCollection<FlyoutPage1FlyoutMenuItem>(new[]
                        {
                        new FlyoutPage1FlyoutMenuItem { Index = 1,Name = LocalizationResourceManager.Current.GetValue("MenuQuotes"),Image="QD",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 2,Name = LocalizationResourceManager.Current.GetValue("MenuAccountsTree"),Image="accounts",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 3,Name = LocalizationResourceManager.Current.GetValue("MenuNetTrade"),Image="netTrade1",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 4,Name = LocalizationResourceManager.Current.GetValue("MenuChart"),Image="chartD",Badge=""},
                        new FlyoutPage1FlyoutMenuItem { Name=LocalizationResourceManager.Current.GetValue("StatementReport"),Index=15,Image="stmticon",Badge =""},
                        new FlyoutPage1FlyoutMenuItem { Index = 5,Name = LocalizationResourceManager.Current.GetValue("MenuAnalytics"),Image="analytics",Badge=""},
                        new FlyoutPage1FlyoutMenuItem { Index = 6,Name = LocalizationResourceManager.Current.GetValue("MenuJournal"),Image="journal",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 7,Name = LocalizationResourceManager.Current.GetValue("MenuDeposit"),Image="deposit",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 8,Name = LocalizationResourceManager.Current.GetValue("MenuMails"),Image="mail",Badge=VertexAppManager.Instance.FlyoutPage1FlyoutViewModel?.MailBadge },
                        new FlyoutPage1FlyoutMenuItem { Index = 9,Name = LocalizationResourceManager.Current.GetValue("MenuNews"),Image="news",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 10,Name = LocalizationResourceManager.Current.GetValue("MenuAlerts"),Image="alert",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 13,Name = LocalizationResourceManager.Current.GetValue("MenuSettings"),Image="settings",Badge=""},
                        new FlyoutPage1FlyoutMenuItem { Index = 14,Name =LocalizationResourceManager.Current.GetValue("MenuAbout"),Image="abouticon",Badge="" }
                    });
                    }
                }
            }
            else
            {
                // Without online payment, the deposit entry is left out of all four remaining
                // menus, so NavigationAsync's Deposit case cannot be reached from these lists.
                if (VertexAppManager.Instance.SelectedServer.CanCreateRealAccount)
                {
                    // Same nesting as the online side: the live account flag on the outside, the
                    // demo flag on the inside.
                    if (VertexAppManager.Instance.SelectedServer.CreateDemo)
                    {
                        // Fourteen entries with both account entries, Index 11 before Index 12.
                        // Here the mail item's Badge is set to an empty string.
                        MenuItems = new ObservableCollection<FlyoutPage1FlyoutMenuItem>(new[]
                        {
                        new FlyoutPage1FlyoutMenuItem { Index = 1,Name = LocalizationResourceManager.Current.GetValue("MenuQuotes"),Image="QD",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 2,Name = LocalizationResourceManager.Current.GetValue("MenuAccountsTree"),Image="accounts",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 3,Name = LocalizationResourceManager.Current.GetValue("MenuNetTrade"),Image="netTrade1",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 4,Name = LocalizationResourceManager.Current.GetValue("MenuChart"),Image="chartD",Badge=""},
                        new FlyoutPage1FlyoutMenuItem { Name=LocalizationResourceManager.Current.GetValue("StatementReport"),Index=15,Image="stmticon",Badge =""},
                        new FlyoutPage1FlyoutMenuItem { Index = 5,Name = LocalizationResourceManager.Current.GetValue("MenuAnalytics"),Image="analytics",Badge=""},
                        new FlyoutPage1FlyoutMenuItem { Index = 6,Name = LocalizationResourceManager.Current.GetValue("MenuJournal"),Image="journal",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 8,Name = LocalizationResourceManager.Current.GetValue("MenuMails"),Image="mail",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 9,Name = LocalizationResourceManager.Current.GetValue("MenuNews"),Image="news",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 10,Name = LocalizationResourceManager.Current.GetValue("MenuAlerts"),Image="alert",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 11,Name = LocalizationResourceManager.Current.GetValue("MenuOpenDemoAccount"),Image="acc",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 12,Name = LocalizationResourceManager.Current.GetValue("MenuOpenLiveAccount"),Image="realaccount",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 13,Name = LocalizationResourceManager.Current.GetValue("MenuSettings"),Image="settings",Badge=""},
                        new FlyoutPage1FlyoutMenuItem { Index = 14,Name =LocalizationResourceManager.Current.GetValue("MenuAbout"),Image="abouticon",Badge="" }
                    });
                    }
                    else
                    {

                        // Thirteen entries: the live account entry without the demo entry, placed
                        // just before Settings at list position 10.
                        MenuItems = new ObservableCollection<FlyoutPage1FlyoutMenuItem>(new[]
                        {
                            new FlyoutPage1FlyoutMenuItem { Index = 1,Name = LocalizationResourceManager.Current.GetValue("MenuQuotes"),Image="QD",Badge="" },
                            new FlyoutPage1FlyoutMenuItem { Index = 2,Name = LocalizationResourceManager.Current.GetValue("MenuAccountsTree"),Image="accounts",Badge="" },
                            new FlyoutPage1FlyoutMenuItem { Index = 3,Name = LocalizationResourceManager.Current.GetValue("MenuNetTrade"),Image="netTrade1",Badge="" },
                            new FlyoutPage1FlyoutMenuItem { Index = 4,Name = LocalizationResourceManager.Current.GetValue("MenuChart"),Image="chartD",Badge=""},
                            new FlyoutPage1FlyoutMenuItem { Name=LocalizationResourceManager.Current.GetValue("StatementReport"),Index=15,Image="stmticon",Badge =""},
                            new FlyoutPage1FlyoutMenuItem { Index = 5,Name = LocalizationResourceManager.Current.GetValue("MenuAnalytics"),Image="analytics",Badge=""},
                            new FlyoutPage1FlyoutMenuItem { Index = 6,Name = LocalizationResourceManager.Current.GetValue("MenuJournal"),Image="journal",Badge="" },
                            new FlyoutPage1FlyoutMenuItem { Index = 8,Name = LocalizationResourceManager.Current.GetValue("MenuMails"),Image="mail",Badge="" },
                            new FlyoutPage1FlyoutMenuItem { Index = 9,Name = LocalizationResourceManager.Current.GetValue("MenuNews"),Image="news",Badge="" },
                            new FlyoutPage1FlyoutMenuItem { Index = 10,Name = LocalizationResourceManager.Current.GetValue("MenuAlerts"),Image="alert",Badge="" },
                            new FlyoutPage1FlyoutMenuItem { Index = 12,Name = LocalizationResourceManager.Current.GetValue("MenuOpenLiveAccount"),Image="realaccount",Badge="" },
                            new FlyoutPage1FlyoutMenuItem { Index = 13,Name = LocalizationResourceManager.Current.GetValue("MenuSettings"),Image="settings",Badge=""},
                            new FlyoutPage1FlyoutMenuItem { Index = 14,Name =LocalizationResourceManager.Current.GetValue("MenuAbout"),Image="abouticon",Badge="" }
                        });
                    }
                }
                else
                {
                    // Demo creation only: thirteen entries, with Index 11 listed and Index 12
                    // absent.
                    if (VertexAppManager.Instance.SelectedServer.CreateDemo)
                    {
                        // Thirteen entries, Index 11 at list position 10, between Alerts and
                        // Settings.
                        MenuItems = new ObservableCollection<FlyoutPage1FlyoutMenuItem>(new[]
                        {
                        new FlyoutPage1FlyoutMenuItem { Index = 1,Name = LocalizationResourceManager.Current.GetValue("MenuQuotes"),Image="QD",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 2,Name = LocalizationResourceManager.Current.GetValue("MenuAccountsTree"),Image="accounts",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 3,Name = LocalizationResourceManager.Current.GetValue("MenuNetTrade"),Image="netTrade1",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 4,Name = LocalizationResourceManager.Current.GetValue("MenuChart"),Image="chartD",Badge=""},
                        new FlyoutPage1FlyoutMenuItem { Name=LocalizationResourceManager.Current.GetValue("StatementReport"),Index=15,Image="stmticon",Badge =""},
                        new FlyoutPage1FlyoutMenuItem { Index = 5,Name = LocalizationResourceManager.Current.GetValue("MenuAnalytics"),Image="analytics",Badge=""},
                        new FlyoutPage1FlyoutMenuItem { Index = 6,Name = LocalizationResourceManager.Current.GetValue("MenuJournal"),Image="journal",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 8,Name = LocalizationResourceManager.Current.GetValue("MenuMails"),Image="mail",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 9,Name = LocalizationResourceManager.Current.GetValue("MenuNews"),Image="news",Badge=""},
                        new FlyoutPage1FlyoutMenuItem { Index = 10,Name = LocalizationResourceManager.Current.GetValue("MenuAlerts"),Image="alert",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 11,Name = LocalizationResourceManager.Current.GetValue("MenuOpenDemoAccount"),Image="acc",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 13,Name = LocalizationResourceManager.Current.GetValue("MenuSettings"),Image="settings",Badge=""},
                        new FlyoutPage1FlyoutMenuItem { Index = 14,Name =LocalizationResourceManager.Current.GetValue("MenuAbout"),Image="abouticon",Badge="" }
                    });
                    }
                    else
                    {
                        // Twelve entries, the smallest menu: no deposit entry and neither account
                        // entry. It is the menu for a server with all three flags false.
                        MenuItems = new ObservableCollection<FlyoutPage1FlyoutMenuItem>(new[]
                        {
                        new FlyoutPage1FlyoutMenuItem { Index = 1,Name = LocalizationResourceManager.Current.GetValue("MenuQuotes"),Image="QD",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 2,Name = LocalizationResourceManager.Current.GetValue("MenuAccountsTree"),Image="accounts",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 3,Name = LocalizationResourceManager.Current.GetValue("MenuNetTrade"),Image="netTrade1",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 4,Name = LocalizationResourceManager.Current.GetValue("MenuChart"),Image="chartD",Badge=""},
                        new FlyoutPage1FlyoutMenuItem { Name=LocalizationResourceManager.Current.GetValue("StatementReport"),Index=15,Image="stmticon",Badge =""},
                        new FlyoutPage1FlyoutMenuItem { Index = 5,Name = LocalizationResourceManager.Current.GetValue("MenuAnalytics"),Image="analytics",Badge=""},
                        new FlyoutPage1FlyoutMenuItem { Index = 6,Name = LocalizationResourceManager.Current.GetValue("MenuJournal"),Image="journal",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 8,Name = LocalizationResourceManager.Current.GetValue("MenuMails"),Image="mail",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 9,Name = LocalizationResourceManager.Current.GetValue("MenuNews"),Image="news",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 10,Name = LocalizationResourceManager.Current.GetValue("MenuAlerts"),Image="alert",Badge="" },
                        new FlyoutPage1FlyoutMenuItem { Index = 13,Name = LocalizationResourceManager.Current.GetValue("MenuSettings"),Image="settings",Badge=""},
                        new FlyoutPage1FlyoutMenuItem { Index = 14,Name =LocalizationResourceManager.Current.GetValue("MenuAbout"),Image="abouticon",Badge="" }
                    });

                    }
                }
            }
        }
        /// <summary>
        /// Maps an index, compared with FlyoutPage1FlyoutItemType values cast to int, to a screen.
        /// Quotes, net trade and chart select a MainPage tab and set mainselectd true. Every other
        /// case sets it false, and most of them push a page.
        /// </summary>
        /// <summary>
        /// Asks for the amount and sends the payment request for the selected account; the reply
        /// opens the payment page.
        /// </summary>
        private async void Deposit()
        {
            // DisplayPromptAsync runs on the manager's flyout page with the numeric keyboard,
            // using localized title, message and button texts. The await suspends Deposit here,
            // and it resumes when the user presses OK or Cancel.
            var amount = await VertexAppManager.Instance.FlyoutPage1.DisplayPromptAsync(LocalizationResourceManager.Current.GetValue("MenuDeposit"), LocalizationResourceManager.Current.GetValue("Amount"),
                LocalizationResourceManager.Current.GetValue("OK"), LocalizationResourceManager.Current.GetValue("Cancel"), keyboard: Keyboard.Numeric);
            // Cancel returns null, so only an answer the user confirmed is sent. The text goes to
            // OnlinePayment as a string and is never parsed here. Confirming an empty field yields
            // an empty string rather than null, so it is sent as well.
            if (amount != null)
                VertexAppManager.Instance.ClientService.OnlinePayment(amount);
        }

        /// <summary>
        /// Each PushAsync is started but not awaited, so the method returns before any pushed page
        /// appears. An index that matches no case only closes the flyout and leaves mainselectd as
        /// it was.
        /// </summary>
        public void NavigationAsync(int index)
        {
            // The flyout is closed first, before any tab switch or push, so every choice,
            // including one that matches no case, ends with the menu hidden.
            VertexAppManager.Instance.FlyoutPage1.IsPresented = false;
            // Each case compares the index with a FlyoutPage1FlyoutItemType value cast to int. The
            // Index numbers set in both menu builders must therefore match that enum's values.
            switch (index)
            {
                // The three tab cases share one pattern: restore Detail when needed, pick a child
                // of MainPage as CurrentPage, then set mainselectd.
                case (int)FlyoutPage1FlyoutItemType.Quotes:
                    // Detail is set back to the manager's MainPage only when an earlier choice had
                    // left the main tabs. When mainselectd is already true, the assignment is
                    // skipped and only the tab changes.
                    if (!mainselectd)
                    {
                        VertexAppManager.Instance.FlyoutPage1.Detail = VertexAppManager.Instance.MainPage;
                    }
                    // Children[0] is the quotes tab. MainPage must have at least one child for
                    // this case, and at least five for NetTrade, or the indexer throws.
                    VertexAppManager.Instance.MainPage.CurrentPage = VertexAppManager.Instance.MainPage.Children[0];
                    mainselectd = true;
                    break;

                case (int)FlyoutPage1FlyoutItemType.AccountsTree:
                    // Pages other than Statements are pushed on the Detail's own navigation stack,
                    // so they stack on top of whatever the Detail is showing at that moment.
                    VertexAppManager.Instance.FlyoutPage1.Detail.Navigation.PushAsync(new Views.TreePage());
                    mainselectd = false;
                    break;
                // NetTrade and Chart restore Detail the same way as Quotes and differ only in
                // which child becomes current.
                case (int)FlyoutPage1FlyoutItemType.NetTrade:
                    if (!mainselectd)
                    {
                        VertexAppManager.Instance.FlyoutPage1.Detail = VertexAppManager.Instance.MainPage;
                    }
                    // Children[4], the fifth tab, is net trade, and Children[1] below is chart, so
                    // the order of the tabs is not the order of the menu: menu Index 3 maps to tab
                    // position 4 and menu Index 4 maps to tab position 1.
                    VertexAppManager.Instance.MainPage.CurrentPage = VertexAppManager.Instance.MainPage.Children[4];

                    mainselectd = true;
                    break;
                case (int)FlyoutPage1FlyoutItemType.Chart:
                    if (!mainselectd)
                    {
                        VertexAppManager.Instance.FlyoutPage1.Detail = VertexAppManager.Instance.MainPage;
                    }
                    VertexAppManager.Instance.MainPage.CurrentPage = VertexAppManager.Instance.MainPage.Children[1];
                    mainselectd = true;
                    break;
                case (int)FlyoutPage1FlyoutItemType.Analytics:
                    // Each pushed case builds a new page object, so picking the same entry twice
                    // pushes two separate instances onto the stack.
                    VertexAppManager.Instance.FlyoutPage1.Detail.Navigation.PushAsync(new VertexAnalytics());
                    mainselectd = false;
                    break;
                case (int)FlyoutPage1FlyoutItemType.Journal:
                    VertexAppManager.Instance.FlyoutPage1.Detail.Navigation.PushAsync(new Views.JournalPage());
                    mainselectd = false;
                    break;
                case (int)FlyoutPage1FlyoutItemType.Deposit:
                    // Deposit is async void and returns at its first await, so mainselectd is set
                    // to false while the prompt is still open, even if the user then cancels. Any
                    // exception after that await is not seen by this switch.
                    Deposit();
                    mainselectd = false;
                    break;
                case (int)FlyoutPage1FlyoutItemType.Mails:
                    // A new MailPage is pushed. The badge shown in the menu is not cleared here.
                    VertexAppManager.Instance.FlyoutPage1.Detail.Navigation.PushAsync(new Views.MailPage());
                    mainselectd = false;
                    break;
                case (int)FlyoutPage1FlyoutItemType.News:
                    // The saved news choice is read before EnableNews is tested, so it is parsed
                    // even when it goes unused. A missing key yields an empty string, which
                    // Json.NET turns into null, and with EnableNews false that leads to
                    // NewsOptionPage.
                    var newsdetail = JsonConvert.DeserializeObject<Views.NewNews.NewsDetail>(Preferences.Get("newsdetail", string.Empty));
                    // A broker that gives its own news (EnableNews at login) shows them instead.
                    if (VertexAppManager.Instance.DataBuffer.EnableNews)
                        VertexAppManager.Instance.FlyoutPage1.Detail.Navigation.PushAsync(new Views.NewsPage());
                    else if (newsdetail != null)
                    {
                        // A stored NewsDetail opens BloomNewsPage directly. The deserialized
                        // object itself is not passed to the page.
                        VertexAppManager.Instance.FlyoutPage1.Detail.Navigation.PushAsync(new Views.NewNews.BloomNewsPage());
                    }
                    else
                    {
                        // With no stored news choice, the option page opens so that one can be
                        // picked.
                        VertexAppManager.Instance.FlyoutPage1.Detail.Navigation.PushAsync(new Views.NewNews.NewsOptionPage());
                    }
                    mainselectd = false;
                    break;
                case (int)FlyoutPage1FlyoutItemType.Alerts:
                    VertexAppManager.Instance.FlyoutPage1.Detail.Navigation.PushAsync(new Views.AlertsPage());
                    mainselectd = false;
                    break;
                case (int)FlyoutPage1FlyoutItemType.DemoAccount:
                    // The demo page is given the manager's current server when it is created, not
                    // a copy made later.
                    VertexAppManager.Instance.FlyoutPage1.Detail.Navigation.PushAsync(new Views.CreateDemoPage(VertexAppManager.Instance.SelectedServer));
                    mainselectd = false;
                    break;
                case (int)FlyoutPage1FlyoutItemType.Realaccount:
                    // A non-empty CreateRealAccountURL opens CreateAccountPage with that URL. A
                    // null or empty URL falls back to RequestCreateAccountPage, which takes no
                    // arguments.
                    if (!string.IsNullOrEmpty(VertexAppManager.Instance.SelectedServer.CreateRealAccountURL))
                    {
                        VertexAppManager.Instance.FlyoutPage1.Detail.Navigation.PushAsync(new Views.CreateAccountPage(VertexAppManager.Instance.SelectedServer.CreateRealAccountURL));
                    }
                    else
                    {
                        VertexAppManager.Instance.FlyoutPage1.Detail.Navigation.PushAsync(new Views.RequestCreateAccountPage());
                    }
                    mainselectd = false;
                    break;
                case (int)FlyoutPage1FlyoutItemType.Setting:
                    VertexAppManager.Instance.FlyoutPage1.Detail.Navigation.PushAsync(new Views.SettingPage());
                    mainselectd = false;
                    break;
                case (int)FlyoutPage1FlyoutItemType.About:
                    VertexAppManager.Instance.FlyoutPage1.Detail.Navigation.PushAsync(new Views.AboutPage());
                    mainselectd = false;
                    break;
                case (int)FlyoutPage1FlyoutItemType.Statements:
                    // The page is built before the push so that a single instance is handed to
                    // Navigation.
                    var statementPage = new Views.StatementPage();
                    // Statements is pushed, animated, on the manager's Navigation and not on the
                    // Detail's stack like the other pages, so going back from it pops a different
                    // stack.
                    VertexAppManager.Instance.Navigation.PushAsync(statementPage, true);
                    mainselectd = false;
                    break;
            }
        }

        /// <summary>
        /// Queues the work on the main thread: a new UsersPage is stored on the manager, pushed
        /// animated on the manager's Navigation, and the flyout is closed after the push starts.
        /// The method itself returns at once.
        /// </summary>
        public void ManageUserClicked()
        {
            try
            {
                // The try covers only the queuing call. An exception inside the lambda is raised
                // later on the main thread, outside this catch.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // The page is stored on the manager before it is pushed, so other code can
                    // reach the instance that is on screen.
                    VertexAppManager.Instance.UsersPage = new Views.UsersPage();
                    VertexAppManager.Instance.Navigation.PushAsync(VertexAppManager.Instance.UsersPage, true);
                    VertexAppManager.Instance.FlyoutPage1.IsPresented = false;
                });
            }
            catch (Exception ex)
            {
                // Failures are passed to the manager's TrackError and are not rethrown.
                VertexAppManager.Instance.TrackError(ex);
            }
        }

        /// <summary>
        /// Hands App.NavigateToHomePage(true) to the main thread. As in ManageUserClicked, the
        /// catch sees only failures of the queuing itself.
        /// </summary>
        public void LogoutClicked()
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // The call runs later on the main thread, after LogoutClicked has already
                    // returned.
                    App.NavigateToHomePage(true);

                });
            }
            catch (Exception ex)
            {
                // Errors are reported through TrackError and are not rethrown, so the command
                // always completes normally.
                VertexAppManager.Instance.TrackError(ex);
            }
        }
        /// <summary>
        /// Rebuilds the menu in place with Clear then Add. It edits the view model held by the
        /// manager, whichever instance this is called on, and that view model's MenuItems must
        /// already be non-null. Names are fetched again, so they follow the culture current at
        /// call time.
        /// </summary>
        public void SetFlyoutItems()
        {
            // Picks one of eight lists from the same three flags the constructor uses. In this
            // method OnlinePayment adds Deposit (Index 7), CanCreateRealAccount adds the live
            // entry (Index 12) and CreateDemo adds the demo entry (Index 11). Every other entry
            // appears in all eight lists.
            if (VertexAppManager.Instance.SelectedServer.OnlinePayment)
            {
                // The nesting follows the constructor: the live account flag inside the payment
                // flag, and the demo flag innermost.
                if (VertexAppManager.Instance.SelectedServer.CanCreateRealAccount)
                {
                    if (VertexAppManager.Instance.SelectedServer.CreateDemo)
                    {
                        // Clear raises a Reset CollectionChanged, and each Add then raises its own
                        // Add event. A bound list therefore gets one reset followed by one event
                        // per item: fifteen Adds in this branch, the largest menu.
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Clear();
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 1, Name = LocalizationResourceManager.Current.GetValue("MenuQuotes"), Image = "QD", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 2, Name = LocalizationResourceManager.Current.GetValue("MenuAccountsTree"), Image = "accounts", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 3, Name = LocalizationResourceManager.Current.GetValue("MenuNetTrade"), Image = "netTrade1", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 4, Name = LocalizationResourceManager.Current.GetValue("MenuChart"), Image = "chartD", Badge = "" });
                        // Statements is added fifth, as in the constructor, so both builders give
                        // the same list order for the same flags.
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Name = LocalizationResourceManager.Current.GetValue("StatementReport"), Index = 15, Image = "stmticon", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 5, Name = LocalizationResourceManager.Current.GetValue("MenuAnalytics"), Image = "analytics", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 6, Name = LocalizationResourceManager.Current.GetValue("MenuJournal"), Image = "mail", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 7, Name = LocalizationResourceManager.Current.GetValue("MenuDeposit"), Image = "deposit", Badge = "" });
                        // The mail Badge is copied from the manager's held view model at this
                        // moment. Later MailBadge changes do not reach this item until the next
                        // rebuild.
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 8, Name = LocalizationResourceManager.Current.GetValue("MenuMails"), Image = "mail", Badge = VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MailBadge });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 9, Name = LocalizationResourceManager.Current.GetValue("MenuNews"), Image = "news", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 10, Name = LocalizationResourceManager.Current.GetValue("MenuAlerts"), Image = "alert", Badge = "" });
                        // Demo before live, at list positions 11 and 12, matching the order the
                        // constructor gives when it inserts the demo entry.
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 11, Name = LocalizationResourceManager.Current.GetValue("MenuOpenDemoAccount"), Image = "acc", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 12, Name = LocalizationResourceManager.Current.GetValue("MenuOpenLiveAccount"), Image = "realaccount", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 13, Name = LocalizationResourceManager.Current.GetValue("MenuSettings"), Image = "settings", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 14, Name = LocalizationResourceManager.Current.GetValue("MenuAbout"), Image = "abouticon", Badge = "" });
                    }
                    else
                    {
                        // Fourteen Adds: online payment with the live account and without the demo
                        // entry.
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Clear();
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 1, Name = LocalizationResourceManager.Current.GetValue("MenuQuotes"), Image = "QD", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 2, Name = LocalizationResourceManager.Current.GetValue("MenuAccountsTree"), Image = "accounts", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 3, Name = LocalizationResourceManager.Current.GetValue("MenuNetTrade"), Image = "netTrade1", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 4, Name = LocalizationResourceManager.Current.GetValue("MenuChart"), Image = "chartD", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Name = LocalizationResourceManager.Current.GetValue("StatementReport"), Index = 15, Image = "stmticon", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 5, Name = LocalizationResourceManager.Current.GetValue("MenuAnalytics"), Image = "analytics", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 6, Name = LocalizationResourceManager.Current.GetValue("MenuJournal"), Image = "mail", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 7, Name = LocalizationResourceManager.Current.GetValue("MenuDeposit"), Image = "deposit", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 8, Name = LocalizationResourceManager.Current.GetValue("MenuMails"), Image = "mail", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 9, Name = LocalizationResourceManager.Current.GetValue("MenuNews"), Image = "news", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 10, Name = LocalizationResourceManager.Current.GetValue("MenuAlerts"), Image = "alert", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 12, Name = LocalizationResourceManager.Current.GetValue("MenuOpenLiveAccount"), Image = "realaccount", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 13, Name = LocalizationResourceManager.Current.GetValue("MenuSettings"), Image = "settings", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 14, Name = LocalizationResourceManager.Current.GetValue("MenuAbout"), Image = "abouticon", Badge = "" });
                    }
                }
                else
                {
                    // Demo without the live account: fourteen Adds, with Index 11 present and
                    // Index 12 absent.
                    if (VertexAppManager.Instance.SelectedServer.CreateDemo)
                    {
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Clear();
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 1, Name = LocalizationResourceManager.Current.GetValue("MenuQuotes"), Image = "QD", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 2, Name = LocalizationResourceManager.Current.GetValue("MenuAccountsTree"), Image = "accounts", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 3, Name = LocalizationResourceManager.Current.GetValue("MenuNetTrade"), Image = "netTrade1", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 4, Name = LocalizationResourceManager.Current.GetValue("MenuChart"), Image = "chartD", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Name = LocalizationResourceManager.Current.GetValue("StatementReport"), Index = 15, Image = "stmticon", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 5, Name = LocalizationResourceManager.Current.GetValue("MenuAnalytics"), Image = "analytics", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 6, Name = LocalizationResourceManager.Current.GetValue("MenuJournal"), Image = "mail", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 7, Name = LocalizationResourceManager.Current.GetValue("MenuDeposit"), Image = "deposit", Badge = "" });
                        // The badge copy follows the same rule as in the full branch: the value
                        // held now, not any later change.
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 8, Name = LocalizationResourceManager.Current.GetValue("MenuMails"), Image = "mail", Badge = VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MailBadge });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 9, Name = LocalizationResourceManager.Current.GetValue("MenuNews"), Image = "news", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 10, Name = LocalizationResourceManager.Current.GetValue("MenuAlerts"), Image = "alert", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 11, Name = LocalizationResourceManager.Current.GetValue("MenuOpenDemoAccount"), Image = "acc", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 13, Name = LocalizationResourceManager.Current.GetValue("MenuSettings"), Image = "settings", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 14, Name = LocalizationResourceManager.Current.GetValue("MenuAbout"), Image = "abouticon", Badge = "" });
                    }
                    else
                    {
                        // Thirteen Adds: the online menu with neither account entry.
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Clear();

                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 1, Name = LocalizationResourceManager.Current.GetValue("MenuQuotes"), Image = "QD", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 2, Name = LocalizationResourceManager.Current.GetValue("MenuAccountsTree"), Image = "accounts", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 3, Name = LocalizationResourceManager.Current.GetValue("MenuNetTrade"), Image = "netTrade1", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 4, Name = LocalizationResourceManager.Current.GetValue("MenuChart"), Image = "chartD", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Name = LocalizationResourceManager.Current.GetValue("StatementReport"), Index = 15, Image = "stmticon", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 5, Name = LocalizationResourceManager.Current.GetValue("MenuAnalytics"), Image = "analytics", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 6, Name = LocalizationResourceManager.Current.GetValue("MenuJournal"), Image = "mail", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 7, Name = LocalizationResourceManager.Current.GetValue("MenuDeposit"), Image = "deposit", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 8, Name = LocalizationResourceManager.Current.GetValue("MenuMails"), Image = "mail", Badge = VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MailBadge });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 9, Name = LocalizationResourceManager.Current.GetValue("MenuNews"), Image = "news", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 10, Name = LocalizationResourceManager.Current.GetValue("MenuAlerts"), Image = "alert", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 13, Name = LocalizationResourceManager.Current.GetValue("MenuSettings"), Image = "settings", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 14, Name = LocalizationResourceManager.Current.GetValue("MenuAbout"), Image = "abouticon", Badge = "" });
                    }
                }

            }
            else
            {
                // Without online payment the deposit entry is never added, and each of the four
                // lists below has the same entries as the constructor's menu for the same flags.
                if (VertexAppManager.Instance.SelectedServer.CanCreateRealAccount)
                {
                    // Both account entries without deposit: fourteen Adds.
                    if (VertexAppManager.Instance.SelectedServer.CreateDemo)
                    {
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Clear();
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 1, Name = LocalizationResourceManager.Current.GetValue("MenuQuotes"), Image = "QD", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 2, Name = LocalizationResourceManager.Current.GetValue("MenuAccountsTree"), Image = "accounts", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 3, Name = LocalizationResourceManager.Current.GetValue("MenuNetTrade"), Image = "netTrade1", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 4, Name = LocalizationResourceManager.Current.GetValue("MenuChart"), Image = "chartD", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Name = LocalizationResourceManager.Current.GetValue("StatementReport"), Index = 15, Image = "stmticon", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 5, Name = LocalizationResourceManager.Current.GetValue("MenuAnalytics"), Image = "analytics", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 6, Name = LocalizationResourceManager.Current.GetValue("MenuJournal"), Image = "mail", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 8, Name = LocalizationResourceManager.Current.GetValue("MenuMails"), Image = "mail", Badge = VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MailBadge });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 9, Name = LocalizationResourceManager.Current.GetValue("MenuNews"), Image = "news", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 10, Name = LocalizationResourceManager.Current.GetValue("MenuAlerts"), Image = "alert", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 11, Name = LocalizationResourceManager.Current.GetValue("MenuOpenDemoAccount"), Image = "acc", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 12, Name = LocalizationResourceManager.Current.GetValue("MenuOpenLiveAccount"), Image = "realaccount", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 13, Name = LocalizationResourceManager.Current.GetValue("MenuSettings"), Image = "settings", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 14, Name = LocalizationResourceManager.Current.GetValue("MenuAbout"), Image = "abouticon", Badge = "" });
                    }
                    else
                    {
                        // Thirteen Adds: the live account entry, without demo or deposit.
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Clear();
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 1, Name = LocalizationResourceManager.Current.GetValue("MenuQuotes"), Image = "QD", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 2, Name = LocalizationResourceManager.Current.GetValue("MenuAccountsTree"), Image = "accounts", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 3, Name = LocalizationResourceManager.Current.GetValue("MenuNetTrade"), Image = "netTrade1", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 4, Name = LocalizationResourceManager.Current.GetValue("MenuChart"), Image = "chartD", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Name = LocalizationResourceManager.Current.GetValue("StatementReport"), Index = 15, Image = "stmticon", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 5, Name = LocalizationResourceManager.Current.GetValue("MenuAnalytics"), Image = "analytics", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 6, Name = LocalizationResourceManager.Current.GetValue("MenuJournal"), Image = "mail", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 8, Name = LocalizationResourceManager.Current.GetValue("MenuMails"), Image = "mail", Badge = VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MailBadge });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 9, Name = LocalizationResourceManager.Current.GetValue("MenuNews"), Image = "news", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 10, Name = LocalizationResourceManager.Current.GetValue("MenuAlerts"), Image = "alert", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 13, Name = LocalizationResourceManager.Current.GetValue("MenuSettings"), Image = "settings", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 14, Name = LocalizationResourceManager.Current.GetValue("MenuAbout"), Image = "abouticon", Badge = "" });
                    }

                }
                else
                {
                    // Thirteen Adds: the demo entry, without live or deposit.
                    if (VertexAppManager.Instance.SelectedServer.CreateDemo)
                    {
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Clear();
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 1, Name = LocalizationResourceManager.Current.GetValue("MenuQuotes"), Image = "QD", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 2, Name = LocalizationResourceManager.Current.GetValue("MenuAccountsTree"), Image = "accounts", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 3, Name = LocalizationResourceManager.Current.GetValue("MenuNetTrade"), Image = "netTrade1", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 4, Name = LocalizationResourceManager.Current.GetValue("MenuChart"), Image = "chartD", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Name = LocalizationResourceManager.Current.GetValue("StatementReport"), Index = 15, Image = "stmticon", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 5, Name = LocalizationResourceManager.Current.GetValue("MenuAnalytics"), Image = "analytics", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 6, Name = LocalizationResourceManager.Current.GetValue("MenuJournal"), Image = "mail", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 8, Name = LocalizationResourceManager.Current.GetValue("MenuMails"), Image = "mail", Badge = VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MailBadge });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 9, Name = LocalizationResourceManager.Current.GetValue("MenuNews"), Image = "news", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 10, Name = LocalizationResourceManager.Current.GetValue("MenuAlerts"), Image = "alert", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 11, Name = LocalizationResourceManager.Current.GetValue("MenuOpenDemoAccount"), Image = "acc", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 13, Name = LocalizationResourceManager.Current.GetValue("MenuSettings"), Image = "settings", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 14, Name = LocalizationResourceManager.Current.GetValue("MenuAbout"), Image = "abouticon", Badge = "" });
                    }
                    else
                    {
                        // Twelve Adds, the smallest menu, for a server with all three flags false.
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Clear();
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 1, Name = LocalizationResourceManager.Current.GetValue("MenuQuotes"), Image = "QD", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 2, Name = LocalizationResourceManager.Current.GetValue("MenuAccountsTree"), Image = "accounts", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 3, Name = LocalizationResourceManager.Current.GetValue("MenuNetTrade"), Image = "netTrade1", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 4, Name = LocalizationResourceManager.Current.GetValue("MenuChart"), Image = "chartD", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Name = LocalizationResourceManager.Current.GetValue("StatementReport"), Index = 15, Image = "stmticon", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 5, Name = LocalizationResourceManager.Current.GetValue("MenuAnalytics"), Image = "analytics", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 6, Name = LocalizationResourceManager.Current.GetValue("MenuJournal"), Image = "mail", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 8, Name = LocalizationResourceManager.Current.GetValue("MenuMails"), Image = "mail", Badge = VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MailBadge });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 9, Name = LocalizationResourceManager.Current.GetValue("MenuNews"), Image = "news", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 10, Name = LocalizationResourceManager.Current.GetValue("MenuAlerts"), Image = "alert", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 13, Name = LocalizationResourceManager.Current.GetValue("MenuSettings"), Image = "settings", Badge = "" });
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Add(new FlyoutPage1FlyoutMenuItem { Index = 14, Name = LocalizationResourceManager.Current.GetValue("MenuAbout"), Image = "abouticon", Badge = "" });
                    }
                }
            }
        }


        /// <summary>
        /// Raised through OnPropertyChanged when MenuItems or MailBadge is set.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Returns without doing anything when nothing is subscribed. The CallerMemberName default
        /// would fill in the calling member's name, but both callers pass the property name as a
        /// literal, so those strings have to be kept in step if a property is renamed.
        /// </summary>
        void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged == null)
            {
                return;
            }


            // The sender is this instance, and Invoke runs every subscriber in turn on the calling
            // thread before the setter returns.
            PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
