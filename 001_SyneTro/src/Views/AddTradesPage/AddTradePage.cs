using System.Linq;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ComboBox;
using Syncfusion.SfNumericUpDown.XForms;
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
        readonly Picker orderType;
        readonly SfNumericUpDown txtAmount;

        public AddTradePage(MWSymbol symbol)
        {
            tradesViewModel = new AddTradesViewModel(symbol);
            // Registered globally on construction; the newest page's view model replaces any
            // earlier one.
            VertexAppManager.Instance.NewTradeViewModel = tradesViewModel;
            BindingContext = tradesViewModel;
            Title = "New Order";
            SetDynamicResource(BackgroundColorProperty, "PageBackgroundColor1");
            SetDynamicResource(FlowDirectionProperty, "FlowDirction");

            // Offers only symbols with Type 1 that are visible and used. The list is copied once
            // here, so later buffer changes don't show up in the picker.
            SymbolsCombo = new SfComboBox
            {
                DisplayMemberPath = "Name",
                DataSource = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values.Where(x => x.Type == 1 && x.IsVisible && x.IsUsed).ToList(),
                SelectedItem = symbol
            };
            SymbolsCombo.SelectionChanged += (s, e) =>
            {
                // A cleared selection is not an MWSymbol, so the view model keeps its previous
                // symbol.
                if (SymbolsCombo.SelectedItem is MWSymbol selected)
                {
                    tradesViewModel.TradeSymbol = selected;
                }
            };

            // Index 0 is Market. HistorySegmentIndex sets MarketViewVisible only for 0.
            var tabs = new SfSegmentedControl { ItemsSource = new[] { "Market", "Entry" } };
            tabs.SetBinding(SfSegmentedControl.SelectedIndexProperty, nameof(AddTradesViewModel.HistorySegmentIndex));

            var inverse = new InverseBoolConverter();
            orderType = new Picker { Title = "Order type", ItemsSource = AddTradesViewModel.OrderTypes };
            orderType.SetBinding(Picker.SelectedIndexProperty, nameof(AddTradesViewModel.OrderTypeIndex));
            // The order-type picker, entry amount and entry ticket all hide while the Market tab
            // is selected.
            orderType.SetBinding(IsVisibleProperty, nameof(AddTradesViewModel.MarketViewVisible), converter: inverse);

            // The entry ticket's amount; the market ticket has its own in MarketView.
            txtAmount = new SfNumericUpDown { AllowNull = false, Minimum = 0 };
            txtAmount.SetBinding(SfNumericUpDown.ValueProperty, nameof(AddTradesViewModel.Amount), BindingMode.TwoWay);
            // Bound through TradeSymbol so switching symbols updates the limits. The step equals
            // MinAmountPerDeal, the multiple that AmountIsValid requires.
            txtAmount.SetBinding(SfNumericUpDown.MaximumProperty, "TradeSymbol.MaxAmountPerDeal");
            txtAmount.SetBinding(SfNumericUpDown.StepValueProperty, "TradeSymbol.MinAmountPerDeal");
            txtAmount.SetBinding(SfNumericUpDown.MaximumDecimalDigitsProperty, nameof(AddTradesViewModel.ValidLotsLocation));
            txtAmount.SetBinding(IsVisibleProperty, nameof(AddTradesViewModel.MarketViewVisible), converter: inverse);

            var entries = new TradeEntiesView(tradesViewModel);
            entries.SetBinding(IsVisibleProperty, nameof(AddTradesViewModel.MarketViewVisible), converter: inverse);

            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Padding = 10,
                    Children = { SymbolsCombo, tabs, orderType, txtAmount, new MarketView(tradesViewModel), entries }
                }
            };
        }
    }
}
