/*
 * More fields of the shared VertexAppManager object: login and one-time password flags, device id,
 * order and position filters, database access, the server list and selection, the market watch and
 * client service, and the view models and navigation drawer that screens share.
 */
using System.Collections.ObjectModel;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.FirebasePushNotification;
using SyneTro.Responses;
using SyneTro.ViewModels;
using Syncfusion.SfNavigationDrawer.XForms;
using VFXConnections;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using XFNative.NativeElements.SimpleElements;
using static SyneTro.Responses.SocialTraderResponse;

namespace SyneTro
{
    public partial class VertexAppManager
    {
        /// <summary>
        /// Starts true, as does IsPriviousPageSymbolGroup; IsPriviousPageGroupTrading and
        /// IsOTPGenarated start false.
        /// </summary>
        public bool FirstTimeAccountLogginTradeHistory = true;
        public DataBuffer DataBuffer;
        public bool hasHiddenSavedLogins;
        public bool IsOTPGenarated = false;
        public LoginViewModel LoginViewModel;
        public string DeviceUUID;
        public ObservableCollection<string> OrdersInFilter;
        public ObservableCollection<string> PositionsInFilter;
        public DatabaseAccess DBConn;
        public Servers Servers;
        public Server SelectedServer;
        public MarketWatchManager MarketWatchManager;
        public ClientService ClientService;
        public UserInfo CurrentUserData;
        public HomeViewModel HomeViewModel;
        public QuoteViewModel QuoteViewModel;
        public TradeHistoryViewModel TradeHistoryViewModel;
        public SettingViewModel SettingViewModel;
        public bool IsPriviousPageSymbolGroup = true;
        public bool HistoryPageActive;
        public JournalViewModel JournalViewModel;
        public bool PlayBackSequenceViewOpen;
        public NavigationDrawer HomeNavigationDrawer;
        public string selectedPortfolio;
        public bool IsPriviousPageGroupTrading = false;
    }
}
