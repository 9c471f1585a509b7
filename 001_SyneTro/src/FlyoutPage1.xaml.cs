/*
 * Provides the app's side menu. It registers itself with the shared VertexAppManager singleton and
 * turns each menu tap into navigation. A tap either switches the shared main page to one of its
 * child pages or pushes another page onto the shared navigation stack. A flag records whether the
 * main page is in front, and opening or closing the menu collapses the quote page's information
 * box expander.
 */
using System;
using System.Net.Http;
using SyneTro.Views;
using Syncfusion.ListView.XForms;
using MvvmHelpers;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using System.Collections.Concurrent;

using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Newtonsoft.Json;
using SQLite;

using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using MvvmHelpers.Commands;
using OperationResult;
using FFImageLoading.Helpers;
using Syncfusion.Data.Extensions;

namespace SyneTro
{
    public partial class FlyoutPage1 : FlyoutPage
    {
        /// <summary>
        /// Page references kept between taps. Analytics, mail, news, alerts and journal pages are
        /// created once and the same instance is pushed again on later taps, while other branches
        /// build a fresh page on every tap.
        /// </summary>
        AboutPage aboutpage;
        TreePage treePage;
        VertexAnalytics vertexAnalytics;
        CreateAccountPage createAccountPage;
        RequestCreateAccountPage requestCreateAccountPage;
        AlertsPage alertsPage;
        CreateDemoPage createDemoPage;
        SettingPage settingPage;
        JournalPage JournalPage;
        NewsPage NewsPage;
        MailPage MailPage;
        protected override void OnDisappearing()
        {
          

            base.OnDisappearing();
        }

        /// <summary>
        /// True while the main page is the active detail. The tab branches reassign Detail only
        /// when this is false, and every branch that pushes a page sets it to false.
        /// </summary>
        bool mainselectd = true;
        public FlyoutPage1()
        {
            InitializeComponent();

            // Registers this instance with the singleton as soon as it is built, so other code can
            // reach the flyout through VertexAppManager.
            VertexAppManager.Instance.FlyoutPage1 = this;
        }

        protected override void OnAppearing()
        {
         

            base.OnAppearing();

        }

        /// <summary>
        /// Routes a menu tap by comparing the item's Name with localized menu strings, so matching
        /// follows the current culture. An item that is not a FlyoutPage1FlyoutMenuItem gives null
        /// and returns early. A name matching no branch only closes the menu.
        /// </summary>
        private void ListView_SelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            var selectedItem = e.AddedItems[0] as FlyoutPage1FlyoutMenuItem;
            if (selectedItem == null)
                return;
            if (selectedItem.Name.Equals(LocalizationResourceManager.Current.GetValue("MenuQuotes")))
            {
                if (!mainselectd)
                    Detail = VertexAppManager.Instance.MainPage;
                // Quotes, Chart and NetTrade map to the main page's children at indexes 0, 1 and
                // 4, so reordering those children changes which page each entry opens.
                VertexAppManager.Instance.MainPage.CurrentPage = VertexAppManager.Instance.MainPage.Children[0];
                mainselectd = true;
            }
            else if (selectedItem.Name.Equals(LocalizationResourceManager.Current.GetValue("MenuAccountsTree")))
            {
                // The tree page is rebuilt on each tap rather than cached, so it starts with fresh
                // state every time.
                treePage = new TreePage();
                VertexAppManager.Instance.Navigation.PushAsync(treePage, true);
                mainselectd = false;
            }
            else if (selectedItem.Name.Equals(LocalizationResourceManager.Current.GetValue("MenuNetTrade")))
            {
                if (!mainselectd)
                    Detail = VertexAppManager.Instance.MainPage;
                VertexAppManager.Instance.MainPage.CurrentPage = VertexAppManager.Instance.MainPage.Children[4];
                mainselectd = true;
            }
            else if (selectedItem.Name.Equals(LocalizationResourceManager.Current.GetValue("MenuChart")))
            {
                if (!mainselectd)
                    Detail = VertexAppManager.Instance.MainPage;
                VertexAppManager.Instance.MainPage.CurrentPage = VertexAppManager.Instance.MainPage.Children[1];
                mainselectd = true;
            }
            else if (selectedItem.Name.Equals(LocalizationResourceManager.Current.GetValue("MenuAnalytics")))
            {
                // Lazy creation means the first tap builds the analytics page and later taps push
                // that same instance again.
                if (vertexAnalytics == null)
                {
                    vertexAnalytics = new VertexAnalytics();
                }
                VertexAppManager.Instance.Navigation.PushAsync(vertexAnalytics, true);
                mainselectd = false;
            }
            else if (selectedItem.Name.Equals(LocalizationResourceManager.Current.GetValue("MenuMails")))
            {
                if (MailPage == null)
                {
                    MailPage = new MailPage();
                }
                VertexAppManager.Instance.Navigation.PushAsync(MailPage, true);
                mainselectd = false;
            }
            else if (selectedItem.Name.Equals(LocalizationResourceManager.Current.GetValue("MenuOpenLiveAccount")))
            {
                // When the selected server supplies a real-account URL, the page that receives
                // that URL is shown. Otherwise the request form is shown instead.
                if (!string.IsNullOrEmpty(VertexAppManager.Instance.SelectedServer.CreateRealAccountURL))
                {
                    createAccountPage = new CreateAccountPage(VertexAppManager.Instance.SelectedServer.CreateRealAccountURL);
                    VertexAppManager.Instance.Navigation.PushAsync(createAccountPage, true);
                    mainselectd = false;
                }
                else
                {
                    requestCreateAccountPage = new RequestCreateAccountPage();
                    VertexAppManager.Instance.Navigation.PushAsync(requestCreateAccountPage, true);
                    mainselectd = false;
                }
            }else if (selectedItem.Name.Equals(LocalizationResourceManager.Current.GetValue("MenuNews")))
            {
                if (NewsPage == null)
                {
                    NewsPage = new NewsPage();
                }
                VertexAppManager.Instance.Navigation.PushAsync(NewsPage, true);
                mainselectd = false;
            }
            else if (selectedItem.Name.Equals(LocalizationResourceManager.Current.GetValue("MenuAlerts")))
            {
                if (alertsPage == null)
                {
                    alertsPage = new AlertsPage();
                }
                VertexAppManager.Instance.Navigation.PushAsync(alertsPage, true);
                mainselectd = false;
            }
            else if (selectedItem.Name.Equals(LocalizationResourceManager.Current.GetValue("MenuOpenDemoAccount")))
            {
                // A new demo page is built for each tap from the currently selected server, so
                // changing servers between taps is reflected.
                createDemoPage = new CreateDemoPage(VertexAppManager.Instance.SelectedServer, false);
                VertexAppManager.Instance.Navigation.PushAsync(createDemoPage, true);
                mainselectd = false;
            }
            else if (selectedItem.Name.Equals(LocalizationResourceManager.Current.GetValue("MenuSettings")))
            {
                settingPage = new SettingPage();
                // Uses the PushAsync overload without an animation argument, unlike the other
                // branches.
                VertexAppManager.Instance.Navigation.PushAsync(settingPage);
                mainselectd = false;
            }
            else if (selectedItem.Name.Equals(LocalizationResourceManager.Current.GetValue("MenuAbout")))
            {
                if (aboutpage == null)
                    VertexAppManager.Instance.Navigation.PushAsync(new AboutPage(), true);
                mainselectd = false;
            }
            else if (selectedItem.Name.Equals(LocalizationResourceManager.Current.GetValue("MenuJournal")))
            {
                if (JournalPage == null)
                {
                    JournalPage = new JournalPage();
                }
                VertexAppManager.Instance.Navigation.PushAsync(JournalPage, true);

                mainselectd = false;

            }
            // Closes the menu after every tap, including taps that matched no entry.
            IsPresented = false;
        }



        private void FlyoutPage_IsPresentedChanged(object sender, EventArgs e)
        {
          

            // Both null checks are needed because the quote page and its information box may not
            // exist yet. The expander is collapsed each time the menu opens or closes.
            if (VertexAppManager.Instance.QuotePage != null && VertexAppManager.Instance.QuotePage.informationBox != null)
            {
                VertexAppManager.Instance.QuotePage.informationBox.MainExpander.IsExpanded = false;
            }

        }
    }
}
