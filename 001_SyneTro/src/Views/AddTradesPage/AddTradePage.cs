using System.Linq;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ComboBox;
using SyneTro.Converters;
using SyneTro.CustomControls;
using SyneTro.Responses;
using Xamarin.Forms;

namespace SyneTro.Views.AddTradesPage
{
    /// <summary>
    /// New order page: a symbol picker, the Market/Entry switch, the market ticket (MarketView)
    /// and the entry-order ticket (TradeEntiesView), all over one AddTradesViewModel.
    /// </summary>
    public class AddTradePage : ContentPage
    {
        public readonly SfComboBox SymbolsCombo;
        public readonly AddTradesViewModel tradesViewModel;

        public AddTradePage(MWSymbol symbol)
        {
            tradesViewModel = new AddTradesViewModel(symbol);
            VertexAppManager.Instance.NewTradeViewModel = tradesViewModel;
            BindingContext = tradesViewModel;
            Title = "New Order";
            SetDynamicResource(BackgroundColorProperty, "PageBackgroundColor1");
            SetDynamicResource(FlowDirectionProperty, "FlowDirction");

            SymbolsCombo = new SfComboBox
            {
                DisplayMemberPath = "Name",
                DataSource = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values.Where(x => x.Type == 1 && x.IsVisible && x.IsUsed).ToList(),
                SelectedItem = symbol
            };
            SymbolsCombo.SelectionChanged += (s, e) =>
            {
                if (SymbolsCombo.SelectedItem is MWSymbol selected)
                {
                    tradesViewModel.TradeSymbol = selected;
                }
            };

            var tabs = new SfSegmentedControl { ItemsSource = new[] { "Market", "Entry" } };
            tabs.SetBinding(SfSegmentedControl.SelectedIndexProperty, nameof(AddTradesViewModel.HistorySegmentIndex));

            var inverse = new InverseBoolConverter();
            var orderType = new Picker { Title = "Order type", ItemsSource = AddTradesViewModel.OrderTypes };
            orderType.SetBinding(Picker.SelectedIndexProperty, nameof(AddTradesViewModel.OrderTypeIndex));
            orderType.SetBinding(IsVisibleProperty, nameof(AddTradesViewModel.MarketViewVisible), converter: inverse);

            var entries = new TradeEntiesView(tradesViewModel);
            entries.SetBinding(IsVisibleProperty, nameof(AddTradesViewModel.MarketViewVisible), converter: inverse);

            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Padding = 10,
                    Children = { SymbolsCombo, tabs, orderType, new MarketView(tradesViewModel), entries }
                }
            };
        }
    }
}
