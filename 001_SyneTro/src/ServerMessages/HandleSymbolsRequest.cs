/*
 * Turns a server reply that lists trading symbols into symbol objects, stores them in the shared
 * data buffer, and moves the app from its login screens to the main flyout screen. DoAction first
 * queues main-thread work: if the top page is the users page, or a disclaimer page during a silent
 * login, that work pops the page and rebuilds the flyout menu from the selected server's
 * online-payment, real-account and demo flags. It then splits each parameter string into fields,
 * fills one MWSymbol per record, overlays display and ordering settings saved in the local
 * database, sorts the list by name and hands it to VertexAppManager's data buffer. A second
 * main-thread step either rebuilds the quotes list or shows the main screen and sets the account
 * name. Complement data and symbol units are then requested for the current account. Any exception
 * thrown directly in DoAction stops the rest of the handling and is reported through TrackError,
 * with the network state added.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Helpers;

using SyneTro.Responses;
using SyneTro.ViewModels;
using SyneTro.Views;

namespace SyneTro.ServerMessages
{
    /// <summary>
    /// Handles the symbol-list reply. Apart from symbolData, the state it reads and writes belongs
    /// to VertexAppManager.Instance and Application.Current, so its effects are visible to the rest
    /// of the app rather than kept in this object.
    /// </summary>
    internal class HandleSymbolsRequest : ServerResult
    {
        /// <summary>
        /// An instance field rather than a local. Each pass of the parsing loop replaces it, and
        /// after DoAction returns it still holds the fields of the last record parsed.
        /// </summary>
        string[] symbolData;
        /// <summary>
        /// Does no work and returns null rather than a Task. All handling for this message is in
        /// the synchronous DoAction.
        /// </summary>
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        /// <summary>
        /// Expects each entry of ProcessParameters to be one symbol record. Steps run in this
        /// order: the menu rebuild is queued, the records are parsed and buffered, the screen
        /// update is queued, and the follow-up requests are sent. A null list or a malformed record
        /// throws inside the try, and the catch then skips buffering and the follow-up requests for
        /// the whole batch, not just for the bad record.
        /// </summary>
        public void DoAction(List<string> ProcessParameters)
        {
            try
            {
                // The menu step is attempted only when a main page exists and its navigation stack
                // holds at least one page, so Count - 1 below is zero or more. If either condition
                // fails, the menu is left as it is and parsing still goes ahead.
                if (Application.Current.MainPage != null && Application.Current.MainPage.Navigation.NavigationStack.Count > 0)
                {
                    // Off the main thread, this lambda is queued; on the main thread,
                    // Xamarin.Essentials runs it at once, up to its first await. In both cases the
                    // parsing below does not wait for the menu rebuild, and exceptions raised
                    // inside the lambda after it has been handed over do not reach the catch at
                    // the end of DoAction.
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        // Position of the top page. With three pages on the stack, index is 2.
                        int index = Application.Current.MainPage.Navigation.NavigationStack.Count - 1;
                        // Only the runtime type of the top page is kept. The checks below compare
                        // types, not page instances, and the page is read from VertexAppManager's
                        // own Navigation.
                        var currentPage = VertexAppManager.Instance.Navigation.NavigationStack[index].GetType();
                        var UsersPage = VertexAppManager.Instance.UsersPage;
                        // This DisclaimerPage is created only so that its runtime type can be
                        // compared with the top page. The instance is never pushed or shown.
                        var DisclaimerPage = new DisclaimerPage(VertexAppManager.Instance.SelectedServer.svrDomain);

                        // Either of two cases leads to the pop and the menu rebuild: the top page
                        // has the same type as the stored users page, or the top page is a
                        // disclaimer page during a silent login. A null UsersPage rules out only
                        // the first case. Any other top page skips the whole block, so neither the
                        // pop nor the menu change happens.
                        if ((UsersPage != null && currentPage == UsersPage.GetType()) || (currentPage == DisclaimerPage.GetType() && VertexAppManager.Instance.ClientService.isSilentLogin))
                        {
                            // Removes the matched page with animation before the menu is replaced.
                            // The rest of the lambda resumes only after the pop has finished.
                            await VertexAppManager.Instance.Navigation.PopAsync(true);

                            // Starts empty; every branch below assigns a new list.
                            ObservableCollection<FlyoutPage1FlyoutMenuItem> MenuItems = new ObservableCollection<FlyoutPage1FlyoutMenuItem>();
                            // The menu depends on three server flags. Every list starts with
                            // Quotes (1), Accounts tree (2), Net trade (3), Chart (4), Statement
                            // (15), Analytics (5) and Journal (6), has Mails (8), News (9) and
                            // Alerts (10) in the middle, and ends with Settings (13) and About
                            // (14). The flags only add Deposit (7), Open demo (11) and Open live
                            // (12). With all three flags set the menu has 15 items; with none set
                            // it has 12.
                            if (VertexAppManager.Instance.SelectedServer.OnlinePayment)
                            {
                                // Online payment with real accounts. The list below has 14
                                // entries: Quotes at position 0 through Alerts at position 10,
                                // then Open live at 11, Settings at 12 and About at 13. When
                                // CreateDemo is also set, inserting at position 11 puts Open demo
                                // directly before Open live, pushes Open live to position 12, and
                                // gives 15 items.
                                if (VertexAppManager.Instance.SelectedServer.CanCreateRealAccount)
                                {
                                    {
                                        // Online payment with real accounts: the deposit entry (7)
                                        // and the live-account entry (12) are shown.
                                        MenuItems = new ObservableCollection<FlyoutPage1FlyoutMenuItem>
                                    {
                                        new FlyoutPage1FlyoutMenuItem ()
                                    {
                                        // Each Name is the localized string read once, when the
                                        // list is built; nothing in this handler updates it later.
                                        // Every item starts with an empty Badge.
                                        Name = LocalizationResourceManager.Current["MenuQuotes"],
                                        Index=1,
                                        Image = "QD",
                                        Badge=""
                                    },
                                    new FlyoutPage1FlyoutMenuItem ()
                                    {
                                        Name = LocalizationResourceManager.Current["MenuAccountsTree"],
                                        Index = 2,
                                        Image = "accounts",
                                        Badge=""
                                    },
                                    new FlyoutPage1FlyoutMenuItem ()
                                    {
                                        Name =LocalizationResourceManager.Current["MenuNetTrade"],
                                        Index = 3,
                                        Image = "netTrade1",
                                        Badge=""
                                    },
                                    new FlyoutPage1FlyoutMenuItem ()
                                    {
                                        Name = LocalizationResourceManager.Current["MenuChart"],
                                        Index = 4,
                                        Image = "chartD",
                                        Badge=""
                                    },
                                    new FlyoutPage1FlyoutMenuItem ()
                                    {
                                        Name = LocalizationResourceManager.Current["StatementReport"],
                                        Index = 15,
                                        Image = "stmticon",
                                        Badge=""
                                    },
                                     new FlyoutPage1FlyoutMenuItem ()
                                    {
                                        Name =LocalizationResourceManager.Current["MenuAnalytics"],
                                        Index = 5,
                                        Image = "analytics",
                                        Badge=""
                                    },

                                    new FlyoutPage1FlyoutMenuItem ()
                                    {
                                        Name = LocalizationResourceManager.Current["MenuJournal"],
                                        Index = 6,
                                        Image = "journal" ,
                                        Badge=""
                                    },
                                    new FlyoutPage1FlyoutMenuItem ()
                                    {
                                        Name =LocalizationResourceManager.Current["MenuDeposit"],
                                        Index = 7,
                                        Image = "deposit" ,
                                        Badge=""
                                    },
                                    new FlyoutPage1FlyoutMenuItem ()
                                    {
                                        Name = LocalizationResourceManager.Current["MenuMails"],
                                         Index = 8,
                                         Image = "mail" ,
                                         Badge=""
                                    },
                                    new FlyoutPage1FlyoutMenuItem ()
                                    {
                                        Name =LocalizationResourceManager.Current["MenuNews"],
                                        Index = 9,
                                        Image = "news" ,
                                        Badge=""
                                    },
                                    new FlyoutPage1FlyoutMenuItem ()
                                    {
                                        Name =LocalizationResourceManager.Current["MenuAlerts"],
                                        Index = 10,
                                        Image = "alert",
                                        Badge=""
                                    },
                                    new FlyoutPage1FlyoutMenuItem ()
                                    {
                                        Name = LocalizationResourceManager.Current["MenuOpenLiveAccount"],
                                        Index = 12,
                                        Image = "realaccount" ,
                                        Badge=""
                                    },
                                    new FlyoutPage1FlyoutMenuItem ()
                                    {
                                        Name =LocalizationResourceManager.Current["MenuSettings"],
                                        Index = 13,
                                        Image = "settings" ,
                                        Badge=""
                                    },
                                    new FlyoutPage1FlyoutMenuItem ()
                                    {
                                        Name =LocalizationResourceManager.Current["MenuAbout"],
                                        Index = 14,
                                        Image = "abouticon" ,
                                        Badge=""
                                    },

                                };
                                    }
                                    // With demo creation allowed as well, the demo entry (11) goes
                                    // before the live one.
                                    if (VertexAppManager.Instance.SelectedServer.CreateDemo)
                                        MenuItems.Insert(11, new FlyoutPage1FlyoutMenuItem { Index = 11, Name = LocalizationResourceManager.Current["MenuOpenDemoAccount"], Image = "acc", Badge = "" });
                                }
                                else if (VertexAppManager.Instance.SelectedServer.CreateDemo)
                                {
                                    // Online payment and demo accounts, but no real accounts. This
                                    // gives 14 items, with Deposit (7) and Open demo (11) and
                                    // without Open live (12).
                                    MenuItems = new ObservableCollection<FlyoutPage1FlyoutMenuItem>
                                    {
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            // The same entry has the same Index in every list; for
                                            // example, Quotes is 1 and About is 14 everywhere. An
                                            // entry therefore keeps its Index no matter which
                                            // branch built the menu.
                                            Index = 1,
                                            Name =LocalizationResourceManager.Current["MenuQuotes"],
                                            Image = "QD" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 2,
                                             Name = LocalizationResourceManager.Current["MenuAccountsTree"],
                                            Image = "accounts" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 3,
                                            Name = LocalizationResourceManager.Current["MenuNetTrade"],
                                            Image = "netTrade1" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 4,
                                            Name =LocalizationResourceManager.Current["MenuChart"],
                                            Image = "chartD" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Name =LocalizationResourceManager.Current["StatementReport"],
                                            Index = 15,
                                            Image = "stmticon" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 5,
                                            Name = LocalizationResourceManager.Current["MenuAnalytics"],
                                            Image = "analytics" ,
                                            Badge=""

                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 6,
                                            Name = LocalizationResourceManager.Current["MenuJournal"],
                                            Image = "journal" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 7,
                                            Name = LocalizationResourceManager.Current["MenuDeposit"],
                                            Image = "deposit" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 8,
                                            Name = LocalizationResourceManager.Current["MenuMails"],
                                            Image = "mail" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 9,
                                            Name =LocalizationResourceManager.Current["MenuNews"],
                                            Image = "news" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 10,
                                            Name = LocalizationResourceManager.Current["MenuAlerts"],
                                            Image = "alert" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 11,
                                            Name = LocalizationResourceManager.Current["MenuOpenDemoAccount"],
                                            Image = "acc" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 13,
                                            Name =LocalizationResourceManager.Current["MenuSettings"],
                                            Image = "settings" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 14,
                                            Name = LocalizationResourceManager.Current["MenuAbout"],
                                            Image = "abouticon" ,
                                            Badge=""
                                        },

                                    };
                                }
                                else
                                {
                                    // Online payment with neither real nor demo accounts. This
                                    // gives 13 items, and Deposit (7) is the only optional entry.
                                    MenuItems = new ObservableCollection<FlyoutPage1FlyoutMenuItem>
                                    {
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            // The fixed entries are written out again in each of
                                            // the six list literals. An entry added to only one
                                            // literal appears only for servers whose flags lead to
                                            // that branch.
                                            Name = LocalizationResourceManager.Current["MenuQuotes"],
                                            Index = 1 ,
                                            Image = "QD" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Name = LocalizationResourceManager.Current["MenuAccountsTree"],
                                            Index = 2,
                                            Image = "accounts" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Name = LocalizationResourceManager.Current["MenuNetTrade"],
                                            Index = 3,
                                            Image = "netTrade1",
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Name = LocalizationResourceManager.Current["MenuChart"],
                                            Index = 4,
                                            Image = "chartD",
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Name = LocalizationResourceManager.Current["StatementReport"],
                                            Index = 15,
                                            Image = "stmticon" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Name = LocalizationResourceManager.Current["MenuAnalytics"],
                                            Index = 5,
                                            Image = "analytics" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Name = LocalizationResourceManager.Current["MenuJournal"],
                                            Index = 6,
                                            Image = "journal" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 7,
                                             Name = LocalizationResourceManager.Current["MenuDeposit"],
                                            Image = "deposit" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Name =LocalizationResourceManager.Current["MenuMails"],
                                            Index = 8,
                                            Image = "mail" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Name = LocalizationResourceManager.Current["MenuNews"],
                                            Index = 9,
                                            Image = "news" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Name =LocalizationResourceManager.Current["MenuAlerts"],
                                            Index = 10,
                                            Image = "alert" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 13,
                                            Name = LocalizationResourceManager.Current["MenuSettings"],
                                            Image = "settings" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 14,
                                            Name = LocalizationResourceManager.Current["MenuAbout"],
                                            Image = "abouticon" ,
                                            Badge=""
                                        },

                                    };
                                }
                            }
                            else if (VertexAppManager.Instance.SelectedServer.CanCreateRealAccount)
                            {
                                // No online payment, so there is no Deposit (7) entry. With real
                                // and demo accounts both allowed, Open demo (11) and Open live
                                // (12) are both listed, for 14 items.
                                if (VertexAppManager.Instance.SelectedServer.CreateDemo)
                                {
                                    MenuItems = new ObservableCollection<FlyoutPage1FlyoutMenuItem>
                                    {
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                                            // Index 7 is missing from this list and the values
                                                            // are not renumbered. Index is therefore not the
                                                            // position in the collection: Mails sits at position
                                                            // 7 here but has Index 8.
                                                            Index = 1,
                                                             Name = LocalizationResourceManager.Current["MenuQuotes"],
                                                            Image = "QD" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 2,
                                                            Name = LocalizationResourceManager.Current["MenuAccountsTree"],
                                                            Image = "accounts" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 3,
                                                            Name = LocalizationResourceManager.Current["MenuNetTrade"],
                                                            Image = "netTrade1",
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 4,
                                                            Name = LocalizationResourceManager.Current["MenuChart"],
                                                            Image = "chartD",
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Name = LocalizationResourceManager.Current["StatementReport"],
                                                             Index = 15,
                                                            Image = "stmticon" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            
                                                            Index = 5,
                                                            Name = LocalizationResourceManager.Current["MenuAnalytics"],
                                                          Image = "analytics" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 6 ,
                                                            Name = LocalizationResourceManager.Current["MenuJournal"],
                                                            Image = "journal" ,
                                                            Badge=""
                                                        },

                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 8,
                                                             Name = LocalizationResourceManager.Current["MenuMails"],
                                                            Image = "mail" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 9,
                                                            Name = LocalizationResourceManager.Current["MenuNews"],
                                                            Image = "news" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 10,
                                                            Name = LocalizationResourceManager.Current["MenuAlerts"],
                                                            Image = "alert" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 11 ,
                                                             Name = LocalizationResourceManager.Current["MenuOpenDemoAccount"],
                                                            Image = "acc" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 12,
                                                             Name = LocalizationResourceManager.Current["MenuOpenLiveAccount"],
                                                            Image = "realaccount" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 13,
                                                            Name =LocalizationResourceManager.Current["MenuSettings"],
                                                            Image = "settings" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 14,
                                                            Name = LocalizationResourceManager.Current["MenuAbout"],
                                                            Image = "abouticon" ,
                                                            Badge=""
                                                        },

                                    };
                                }
                                else
                                {
                                    // Real accounts only, without online payment: the live-account
                                    // entry (12) is shown, with no demo entry.
                                    MenuItems = new ObservableCollection<FlyoutPage1FlyoutMenuItem>
                                {
                                            new FlyoutPage1FlyoutMenuItem ()
                                            {
                                                            // Same as the list above but without Open demo. This
                                                            // gives 13 items, and Index values 7 and 11 are
                                                            // absent.
                                                            Index = 1 ,
                                                            Name = LocalizationResourceManager.Current["MenuQuotes"], 
                                                            Image = "QD" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 2,
                                                             Name = LocalizationResourceManager.Current["MenuAccountsTree"],
                                                            Image = "accounts" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 3,
                                                            Name = LocalizationResourceManager.Current["MenuNetTrade"],
                                                            Image = "netTrade1",
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 4 ,
                                                            Name = LocalizationResourceManager.Current["MenuChart"],
                                                            Image = "chartD",
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Name = LocalizationResourceManager.Current["StatementReport"],
                                                             Index = 15,
                                                            Image = "stmticon" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            
                                                            Index = 5,
                                                            Name = LocalizationResourceManager.Current["MenuAnalytics"],
                                                            Image = "analytics" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 6 ,
                                                            Name = LocalizationResourceManager.Current["MenuJournal"],
                                                            Image = "journal" ,
                                                            Badge=""
                                                        },

                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 8,
                                                             Name = LocalizationResourceManager.Current["MenuMails"],
                                                            Image = "mail" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 9,
                                                             Name = LocalizationResourceManager.Current["MenuNews"],
                                                            Image = "news" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 10,
                                                            Name = LocalizationResourceManager.Current["MenuAlerts"],
                                                            Image = "alert" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 12,
                                                             Name = LocalizationResourceManager.Current["MenuOpenLiveAccount"],
                                                            Image = "realaccount" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 13,
                                                            Name =LocalizationResourceManager.Current["MenuSettings"],
                                                            Image = "settings" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 14,
                                                            Name = LocalizationResourceManager.Current["MenuAbout"],
                                                            Image = "abouticon" ,
                                                            Badge=""
                                                        },

                                };
                                }
                            }
                            else if (VertexAppManager.Instance.SelectedServer.CreateDemo)
                            {
                                // No online payment and no real accounts, but demo allowed. This
                                // gives 13 items, including Open demo (11) and excluding Deposit
                                // (7) and Open live (12).
                                MenuItems = new ObservableCollection<FlyoutPage1FlyoutMenuItem>
                                     {
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            // As in every list, Statement (15) sits between
                                                            // Chart (4) and Analytics (5), so the collection
                                                            // order is not the Index order.
                                                            Index = 1,
                                                            Name =LocalizationResourceManager.Current["MenuQuotes"],
                                                            Image = "QD" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 2,
                                                            Name =LocalizationResourceManager.Current["MenuAccountsTree"],
                                                            Image = "accounts" ,
                                                            Badge=""

                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 3,
                                                             Name = LocalizationResourceManager.Current["MenuNetTrade"],
                                                            Image = "netTrade1" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 4,
                                                            Name = LocalizationResourceManager.Current["MenuChart"],
                                                            Image = "chartD" ,
                                                            Badge=""
                                                        },
                                                                    new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 15,
                                                            Name = LocalizationResourceManager.Current["StatementReport"],
                                                            Image = "stmticon" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 5,
                                                             Name = LocalizationResourceManager.Current["MenuAnalytics"],
                                                            Image = "analytics" ,
                                                            Badge=""

                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 6,
                                                            Name = LocalizationResourceManager.Current["MenuJournal"],
                                                            Image = "journal" ,
                                                           Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 8,
                                                             Name = LocalizationResourceManager.Current["MenuMails"],
                                                            Image = "mail" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 9,
                                                            Name =LocalizationResourceManager.Current["MenuNews"],
                                                            Image = "news" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 10,
                                                            Name = LocalizationResourceManager.Current["MenuAlerts"],
                                                            Image = "alert" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 11,
                                                             Name = LocalizationResourceManager.Current["MenuOpenDemoAccount"],
                                                            Image = "acc" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 13,
                                                             Name = LocalizationResourceManager.Current["MenuSettings"],
                                                            Image = "settings" ,
                                                            Badge=""
                                                        },
                                                        new FlyoutPage1FlyoutMenuItem ()
                                                        {
                                                            Index = 14,
                                                            Name = LocalizationResourceManager.Current["MenuAbout"],
                                                            Image = "abouticon" ,
                                                            Badge=""
                                                        },

                                     };
                            }
                            else
                            {
                                // None of the three flags is set, so this is the 12-item base menu
                                // with no Deposit, demo or live entries.
                                MenuItems = new ObservableCollection<FlyoutPage1FlyoutMenuItem>
                                {
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 1,
                                             Name = LocalizationResourceManager.Current["MenuQuotes"],
                                            Image = "QD" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 2,
                                            Name = LocalizationResourceManager.Current["MenuAccountsTree"],
                                            Image = "accounts" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 3,
                                            Name = LocalizationResourceManager.Current["MenuNetTrade"],
                                            Image = "netTrade1" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 4,
                                            Name = LocalizationResourceManager.Current["MenuChart"],
                                            Image = "chartD" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Name = LocalizationResourceManager.Current["StatementReport"],
                                             Index = 15,
                                            Image = "stmticon" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            
                                            Index = 5,
                                             Name = LocalizationResourceManager.Current["MenuAnalytics"],
                                            Image = "analytics" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 6,
                                            Name = LocalizationResourceManager.Current["MenuJournal"],
                                            Image = "journal" ,
                                            Badge=""
                                        },

                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 8,
                                            Name = LocalizationResourceManager.Current["MenuMails"],
                                            Image = "mail" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 9,
                                            Name = LocalizationResourceManager.Current["MenuNews"],
                                            Image = "news" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 10,
                                             Name = LocalizationResourceManager.Current["MenuAlerts"],
                                            Image = "alert" ,
                                            Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 13,
                                            Name = LocalizationResourceManager.Current["MenuSettings"],
                                            Image = "settings" ,
                                             Badge=""
                                        },
                                        new FlyoutPage1FlyoutMenuItem ()
                                        {
                                            Index = 14,
                                            Name = LocalizationResourceManager.Current["MenuAbout"],
                                            Image = "abouticon" ,
                                             Badge=""
                                        },

                                };
                            }

                            // The chosen list replaces the view model's MenuItems as a whole
                            // instead of editing the existing collection. This line is reached
                            // only after the pop above, so when the top page did not match, the
                            // previous menu stays.
                            VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems = MenuItems;

                        }
                    });
                }
                // Collects the parsed records. Nothing reaches the data buffer until every record
                // in the batch has parsed.
                List<MWSymbol> symbolList = new List<MWSymbol>();

                // Each parameter is one symbol record. An empty ProcessParameters gives an empty
                // list, which is still buffered and still followed by the screen update and the
                // follow-up requests.
                foreach (var item in ProcessParameters)
                {
                    // Fields are separated by the three-character string R,@, not by a single
                    // comma, so 10R,@NAMER,@1 splits into 10, NAME and 1. StringSplitOptions.None
                    // keeps empty fields, so R,@R,@ yields an empty field between the separators
                    // and every later field keeps its fixed position.
                    symbolData = item.Split(new string[] { "R,@" }, StringSplitOptions.None);

                    // TryParse leaves ParentIdL at 0 when field 21 is empty or not a number. The
                    // other numeric fields use Parse, which throws and abandons the batch.
                    long.TryParse(symbolData[21], out long ParentIdL);
                    // Inside the loop, MWSymbol names this local. C# still resolves
                    // MWSymbol.TrdaingTypeEnum in the cast further down to the nested type,
                    // because the local's type has the same name.
                    var MWSymbol = new MWSymbol();
                    MWSymbol.SourcePlus = 0;
                    // An empty field 3 gives PipLocation 0. Any other text must be an integer, or
                    // int.Parse throws and the batch ends in the catch.
                    if (symbolData[3] == "")
                    {
                        MWSymbol.PipLocation = 0;
                    }
                    else
                    {
                        MWSymbol.PipLocation = int.Parse(symbolData[3]);
                    }

                    // Field 0 is the numeric Id and must parse as a long. Field 1 is the Name,
                    // which is later used for the database lookup and for sorting.
                    MWSymbol.Id = long.Parse(symbolData[0]);
                    MWSymbol.Name = symbolData[1];
                    // Spread keeps the raw text of field 15 and is not parsed.
                    MWSymbol.Spread = symbolData[15];
                    // These three decimal.Parse calls use the default Number style with the
                    // current culture. An exponent such as 1E-05 therefore throws here, while the
                    // Float style used for the prices below accepts it.
                    MWSymbol.RefPriceCase = decimal.Parse(symbolData[13]);
                    MWSymbol.PriceCase = decimal.Parse(symbolData[12]);
                    MWSymbol.SymbolFactor = decimal.Parse(symbolData[11]);
                    // LastQuoteTime keeps all of field 8. LastQuoteTime1 keeps only the text
                    // before the first space.
                    MWSymbol.LastQuoteTime = symbolData[8];
                    // A field 8 of A B gives A. If field 8 has no space, IndexOf returns -1,
                    // Substring throws ArgumentOutOfRangeException, and the batch is abandoned.
                    MWSymbol.LastQuoteTime1 = symbolData[8].Substring(0, symbolData[8].IndexOf(" "));
                    // NumberStyles.Float allows white space at either end, a leading sign, the
                    // current culture's decimal separator and an exponent, but not a thousands
                    // separator. With a point as the separator, 1.25E2 parses to 125, while
                    // 1,250.5 throws.
                    MWSymbol.Low = decimal.Parse(symbolData[10], NumberStyles.Float);
                    MWSymbol.High = decimal.Parse(symbolData[9], NumberStyles.Float);
                    // Field 7 is Bid and field 6 is Ask, so Ask comes before Bid in the record.
                    MWSymbol.Bid = decimal.Parse(symbolData[7], NumberStyles.Float);
                    MWSymbol.Ask = decimal.Parse(symbolData[6], NumberStyles.Float);
                    // A freshly loaded symbol starts with both price colours grey.
                    MWSymbol.AskColor = Color.Gray;
                    MWSymbol.BidColor = Color.Gray;
                    // Flags taken from 1/0 fields are true only for the exact text 1. Anything
                    // else, including an empty field, gives false.
                    MWSymbol.IsUsed = symbolData[5] == "1";
                    // IsDisplay starts as true and is overwritten further down by the saved
                    // visibility when the local database has a row for this symbol.
                    MWSymbol.IsDisplay = true;
                    MWSymbol.IsVisible = true;
                    // Type is read as an integer. Further down, only Type 1 has its daily and
                    // weekly trading hours read.
                    MWSymbol.RefSymbol = int.Parse(symbolData[4]);
                    MWSymbol.Type = int.Parse(symbolData[2]);
                    // An empty field 30 leaves ExpDate unset. Otherwise the field must match
                    // dd/MM/yyyy HH:mm exactly under the invariant culture, and ExpDate keeps only
                    // the date part in the same day/month/year order, dropping the time.
                    if (symbolData[30] != "")
                    {
                        DateTime dateTime = DateTime.ParseExact(symbolData[30], "dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);
                        MWSymbol.ExpDate = dateTime.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                    }
                    // Field 18 is PriceOffset and field 17 is SpreadOffset, both parsed as long.
                    // Fields 16, 19, 23, 24, 31, 33, 35, 36 and 37 are not read by this handler.
                    MWSymbol.PriceOffset = long.Parse(symbolData[18]);
                    MWSymbol.SpreadOffset = long.Parse(symbolData[17]);
                    MWSymbol.AmountUnitId = long.Parse(symbolData[20]);
                    // Uses the TryParse result from the top of the loop, so a bad field 21 becomes
                    // 0 instead of an exception.
                    MWSymbol.ParentId = ParentIdL;
                    MWSymbol.Reqoutable = symbolData[22] == "1";
                    // SymbolDesc is the raw text of field 25. Field 26 must be an integer for
                    // SpreadType.
                    MWSymbol.SymbolDesc = symbolData[25];
                    MWSymbol.SpreadType = int.Parse(symbolData[26]);
                    MWSymbol.HasPriv = symbolData[27] == "1";
                    MWSymbol.JustClose = symbolData[28] == "1";
                    MWSymbol.BuyOnly = symbolData[29] == "1";
                    // Field 29 feeds two properties: BuyOnly is true for the text 1, and
                    // TradingType is the same field parsed as an integer and cast to the enum.
                    // Non-numeric text in field 29 throws and ends the batch.
                    MWSymbol.TradingType = (MWSymbol.TrdaingTypeEnum)int.Parse(symbolData[29]);
                    // ClosePrice comes from field 32 and uses the same Float style as the other
                    // prices.
                    MWSymbol.ClosePrice = decimal.Parse(symbolData[32], NumberStyles.Float);
                    // An empty field 14 gives TickPip 0, the same rule used for PipLocation. Other
                    // text must parse as a long.
                    if (symbolData[14] == "")
                    {
                        MWSymbol.TickPip = 0;
                    }
                    else
                    {
                        MWSymbol.TickPip = long.Parse(symbolData[14]);
                    }
                    // IsDelivery is read only when the record has more than 34 fields, that is,
                    // when index 34 exists. Otherwise it keeps its default.
                    if (symbolData.Length > 34)
                    {
                        MWSymbol.IsDelivery = symbolData[34] == "1";
                    }

                    // This flag is compared with the text True, case-sensitively, unlike the 1/0
                    // flags above. A value of true or 1 gives false. StopTradeAfterSeconds keeps
                    // the raw text of field 39.
                    MWSymbol.StopTradeIfNoPrices = symbolData[38] == "True";
                    MWSymbol.StopTradeAfterSeconds = symbolData[39];
                    // Fields 40 to 49 are read only for Type 1 symbols. Other types keep the
                    // defaults of the trading-hour properties.
                    if (MWSymbol.Type == 1)
                    {
                        // The three daily close and open pairs go through GetdayTimeSpan, which
                        // turns an empty or malformed value into 00:00 instead of failing.
                        MWSymbol.DailyCloseTime1 = GetdayTimeSpan(symbolData[40]);
                        MWSymbol.DailyOpenTime1 = GetdayTimeSpan(symbolData[41]);
                        MWSymbol.DailyCloseTime2 = GetdayTimeSpan(symbolData[42]);
                        MWSymbol.DailyOpenTime2 = GetdayTimeSpan(symbolData[43]);
                        MWSymbol.DailyCloseTime3 = GetdayTimeSpan(symbolData[44]);
                        MWSymbol.DailyOpenTime3 = GetdayTimeSpan(symbolData[45]);
                        // The weekly times call ParseExact directly. Unlike the daily times, an
                        // empty or malformed value here throws and abandons the batch. A value of
                        // 09:30 gives 9 h 30 min.
                        MWSymbol.WeeklyOpenTime = DateTime.ParseExact(symbolData[46], "HH:mm", CultureInfo.InvariantCulture).TimeOfDay;
                        MWSymbol.WeeklyCloseTime = DateTime.ParseExact(symbolData[47], "HH:mm", CultureInfo.InvariantCulture).TimeOfDay;
                        // Fields 48 and 49 are each stored twice, as the weekly day and as the day
                        // number, both as unconverted text.
                        MWSymbol.WeeklyOpenDay = symbolData[48];
                        MWSymbol.WeeklyCloseDay = symbolData[49];
                        MWSymbol.OpenDayNumber = symbolData[48];
                        MWSymbol.CloseDayNumber = symbolData[49];
                    }
                    // Field 50, when it exists and is non-empty, is a comma-separated number
                    // series for the symbol's small chart.
                    if (symbolData.Length >= 51 && !string.IsNullOrEmpty(symbolData[50]))
                    {
                        var chartData = symbolData[50].Split(new char[] { ',' });
                        // Points are numbered from 1. The series 1.2,1.5,1.1 gives the points (1,
                        // 1.2), (2, 1.5) and (3, 1.1).
                        var Count = 1;
                        foreach (var cd in chartData)
                        {
                            // An empty item from a doubled or trailing comma makes double.Parse
                            // throw, which ends the whole batch.
                            var model = new Model(Count, double.Parse(cd, NumberStyles.Float));
                            MWSymbol.SimpleChartData.Add(model);
                            Count++;
                        }
                        // Splitting a non-empty string always yields at least one item, so Min has
                        // data to work on. For the series above, DataMinimum is 1.1.
                        MWSymbol.DataMinimum = MWSymbol.SimpleChartData.Min(x => x.Value);
                    }
                    // Reading field 51 means every record must have at least 52 fields. A shorter
                    // record throws IndexOutOfRangeException here and the batch ends in the catch.
                    MWSymbol.TradingStatus = symbolData[51] == "1";
                    // SymbolIsClosed takes the value SymbolIsLocked has after all the fields above
                    // have been set.
                    MWSymbol.SymbolIsClosed = MWSymbol.SymbolIsLocked;
                    // Looks up locally saved settings by symbol name. A match overrides
                    // visibility, the favourite, all and grouping indexes, and the favourite flag.
                    // A symbol with no saved row keeps IsDisplay true and the default index
                    // values.
                    var dbSymbol = VertexAppManager.Instance.DBConn.SelectSymbol(MWSymbol.Name);
                    if (dbSymbol != null)
                    {
                        MWSymbol.IsDisplay = dbSymbol.IsVisible;
                        MWSymbol.FavoritIndex = dbSymbol.FavIndex;
                        MWSymbol.AllIndex = dbSymbol.Index;
                        MWSymbol.GroupingIndex = dbSymbol.GroupingIndex;
                        MWSymbol.IsFavorite = dbSymbol.IsFavorite;
                    }
                    symbolList.Add(MWSymbol);
                }

                // Sorted by Name with the default, culture-sensitive string comparer. The complete
                // sorted list is then handed over in one call.
                var all = symbolList.OrderBy(x => x.Name).ToList();
                // Reached only when every record in the batch has parsed, so the buffer never
                // receives part of a batch.
                VertexAppManager.Instance.DataBuffer.SetSymbolsBuffer(all, true);

                // Both branches update the screen on the main thread. They differ only when
                // QuoteViewModel is null: during a silent login the top page is popped to reveal
                // the page beneath, and otherwise MainPage is replaced by a new navigation page
                // holding FlyoutPage1.
                if (VertexAppManager.Instance.ClientService.isSilentLogin)
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        // When QuoteViewModel is set, only QuotePage.BuildMW is called. The
                        // loading dialog and the login loading state are not touched in that case.
                        if (VertexAppManager.Instance.QuoteViewModel != null)
                        {
                            VertexAppManager.Instance.QuotePage.BuildMW();
                        }
                        else
                        {
                            // The pop is awaited, so the loading dialog is hidden and the login
                            // view model's loading text is cleared only after the page has been
                            // removed.
                            await VertexAppManager.Instance.Navigation.PopAsync();
                            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                            VertexAppManager.Instance.ClientService.LoginViewModel.Loading = false;
                            VertexAppManager.Instance.ClientService.LoginViewModel.LoadingMsg = "";
                        }
                        // The account name is set on the flyout only when the flyout exists. It is
                        // set on the users view model only when both that view model and UsersPage
                        // exist.
                        if (VertexAppManager.Instance.FlyoutPage1Flyout != null)
                        {
                            VertexAppManager.Instance.FlyoutPage1Flyout.SetUsername(VertexAppManager.Instance.DataBuffer.CurrentAccount);
                            if (VertexAppManager.Instance.UsersViewModel != null && VertexAppManager.Instance.UsersPage != null)
                            {
                                VertexAppManager.Instance.UsersViewModel.SetUsername(VertexAppManager.Instance.DataBuffer.CurrentAccount);
                            }
                        }
                    });
                }
                else
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        if (VertexAppManager.Instance.QuoteViewModel != null)
                        {
                            VertexAppManager.Instance.QuotePage.BuildMW();
                        }
                        else
                        {
                            // Assigning a new MainPage replaces the whole previous navigation
                            // stack. The loading dialog is hidden after the switch.
                            Application.Current.MainPage = new NavigationPage(new FlyoutPage1());
                            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                            VertexAppManager.Instance.ClientService.LoginViewModel.Loading = false;
                            VertexAppManager.Instance.ClientService.LoginViewModel.LoadingMsg = "";
                        }
                        // In this branch the flyout's username is set without the null check used
                        // in the silent-login branch, so FlyoutPage1Flyout must be set by this
                        // point.
                        VertexAppManager.Instance.FlyoutPage1Flyout.SetUsername(VertexAppManager.Instance.DataBuffer.CurrentAccount);
                        if (VertexAppManager.Instance.UsersViewModel != null && VertexAppManager.Instance.UsersPage != null)
                        {
                            VertexAppManager.Instance.UsersViewModel.SetUsername(VertexAppManager.Instance.DataBuffer.CurrentAccount);
                        }
                    });
                }

                // Set before the follow-up requests. These run as soon as the screen update has
                // been queued, without waiting for it to finish.
                VertexAppManager.Instance.ClientService.RequestAllData = true;
                // Forces a blocking collection of all generations once the parsing temporaries are
                // no longer referenced.
                GC.Collect(2, GCCollectionMode.Forced);
                // Needs DataBuffer.CurrentAccount to be set. A null account throws here, the catch
                // reports it, and the symbol units request on the next line is not sent.
                VertexAppManager.Instance.ClientService.GetComplementData(VertexAppManager.Instance.DataBuffer.CurrentAccount.AccountId);
                VertexAppManager.Instance.ClientService.GetSymbolsUnits();
            }
            catch (Exception ex)
            {
                // The new exception carries only the original message, joined with the device's
                // network access state and whether ClientService is null. The original exception
                // object is not passed to TrackError.
                var exp = new Exception(ex.Message + "-----" + $"connected to internet={Connectivity.NetworkAccess}------VertexAppManager.Instance.ClientService is null={VertexAppManager.Instance.ClientService == null}");
                VertexAppManager.Instance.TrackError(exp);
            }
        }

        /// <summary>
        /// Converts an HH:mm string into a time of day for the daily trading hours. It never
        /// throws: empty, malformed or null input all return 00:00.
        /// </summary>
        TimeSpan GetdayTimeSpan(string datestring)
        {
            try
            {
                // Text made only of white space counts as empty. A null argument makes Trim throw,
                // and the catch below turns that into 00:00 after reporting it.
                if (String.IsNullOrEmpty(datestring.Trim()))
                    return new TimeSpan(0, 0, 0);

                // Uses the untrimmed text with the invariant culture, and both HH and mm need
                // exactly two digits. 09:30 gives 9 h 30 min and 23:59 gives 23 h 59 min, while
                // 9:30, 24:00, 09:30:00 and a value with a leading space all fail and fall through
                // to zero.
                if (DateTime.TryParseExact(datestring, "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out var outdate))
                {
                    return outdate.TimeOfDay;
                }
                else
                {
                    return new TimeSpan(0, 0, 0);
                }

            }
            catch (Exception ex)
            {
                // Reports the error, then returns the same zero as for bad text. A caller
                // therefore cannot tell a failure from a real time of midnight.
                VertexAppManager.Instance.TrackError(ex);
                return new TimeSpan(0, 0, 0);
            }
        }
    }
}
