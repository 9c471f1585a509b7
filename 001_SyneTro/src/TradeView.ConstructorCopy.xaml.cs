/*
 * Defines a Xamarin.Forms content view, a reusable piece of UI rather than a full page, whose
 * constructor only loads its XAML layout.
 */
using SyneTro.Controller;
using SyneTro.Controller.TradeView;
using SyneTro.Extension;
using SyneTro.Helper;
using SyneTro.Helper.Invoker;
using SyneTro.Helper.Pool;
using SyneTro.Model;
using SyneTro.Model.Events;
using SyneTro.Model.JSON;
using SyneTro.Model.TradeView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace SyneTro
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TradeView : ContentView
	{
	    public TradeView()
	    {
	        // Builds the controls declared in the XAML markup, and named elements stay unset until
	        // this call returns.
	        InitializeComponent();
	    }
	}
}
