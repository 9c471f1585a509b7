using VFXConnections;
using SyneTro.Repository;
using SyneTro.CustomControls;
using SyneTro.Responses;
using SyneTro.Services;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views.AddTradesPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MarketView : ContentView
    {
        
    }
}
