using SyneTro.CustomControls;
using SyneTro.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuoteView : ContentView
    {
        public QuoteViewModel QuoteViewModel { get; }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		private void __InitComponentRuntime()
		{
			Xamarin.Forms.Xaml.Extensions.LoadFromXaml<QuoteView>(this, typeof(QuoteView));
			navigationDrawer = this.FindByName<Syncfusion.SfNavigationDrawer.XForms.SfNavigationDrawer>("navigationDrawer");
			mainContentView = this.FindByName<Xamarin.Forms.Grid>("mainContentView");
			QuotesPageOptionGrid = this.FindByName<Xamarin.Forms.Grid>("QuotesPageOptionGrid");
			segmentedControl = this.FindByName<Syncfusion.XForms.Buttons.SfSegmentedControl>("segmentedControl");
			searchBar = this.FindByName<Xamarin.Forms.SearchBar>("searchBar");
			headerWatchALLView = this.FindByName<Syncfusion.ListView.XForms.SfListView>("headerWatchALLView");
			ListViewStack = this.FindByName<Xamarin.Forms.StackLayout>("ListViewStack");
			informationBox = this.FindByName<SyneTro.CustomControls.InformationBox>("informationBox");
		}
	}
}
