/*
 * Page showing one symbol's details: one constructor binds a view model built from the symbol, the
 * other only loads the XAML.
 */
using SyneTro.Responses;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using SyneTro.ViewsModels;

namespace SyneTro.Views
{
    public partial class SymbolsDetailsPage : ContentPage
    {
        public SymbolsDetailsPage(MWSymbol symbol)
        {
            // The view model is set before the XAML loads, so its bindings resolve against it
            // immediately.
            this.BindingContext = new SymbolsDetailsViewModel(symbol);
            InitializeComponent();
        }

        /// <summary>
        /// No binding context is assigned here.
        /// </summary>
        public SymbolsDetailsPage()
        {
            InitializeComponent();
        }
    }
}
