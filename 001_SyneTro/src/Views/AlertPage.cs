using Syncfusion.SfNumericUpDown.XForms;
using SyneTro.Converters;
using SyneTro.Responses;
using SyneTro.ViewsModels;
using Xamarin.Forms;

namespace SyneTro.Views
{
    /// <summary>
    /// Creates a price alert: symbol, condition (bid/ask above/below) and price.
    /// </summary>
    public class AlertPage : ContentPage
    {
        public AlertViewModel alertViewModel;
        private readonly SfNumericUpDown AlertValue = new SfNumericUpDown();
        private readonly Picker SymbolPicker;
        private readonly Picker ConditionPicker;

        public AlertPage() : this(null)
        {
        }

        public AlertPage(MWSymbol symbol)
        {
            // Without a symbol, the parameterless view model is used; the parameterless page
            // constructor always takes this path.
            alertViewModel = symbol == null ? new AlertViewModel() : new AlertViewModel(symbol);
            // Registered globally; the newest alert page replaces the previous reference.
            VertexAppManager.Instance.AlertPage = this;
            BindingContext = alertViewModel;
            Title = "New Alert";
            SetDynamicResource(BackgroundColorProperty, "PageBackgroundColor1");
            SetDynamicResource(FlowDirectionProperty, "FlowDirction");

            var symbols = SymbolPicker = new Picker { Title = "Symbol", ItemsSource = alertViewModel.Symbols, ItemDisplayBinding = new Binding("Name") };
            symbols.SetBinding(Picker.SelectedItemProperty, nameof(AlertViewModel.Symbol), BindingMode.TwoWay);
            var conditions = ConditionPicker = new Picker { Title = "Condition", ItemsSource = alertViewModel.Collection };
            conditions.SetBinding(Picker.SelectedIndexProperty, nameof(AlertViewModel.SelectedIndex), BindingMode.TwoWay);
            var price = AlertValue;
            price.SetBinding(SfNumericUpDown.MaximumDecimalDigitsProperty, nameof(AlertViewModel.PipLocation));
            price.SetBinding(SfNumericUpDown.StepValueProperty, nameof(AlertViewModel.StepValue));
            price.SetBinding(SfNumericUpDown.ValueProperty, nameof(AlertViewModel.PriceValue), BindingMode.TwoWay);
            var error = new Label { TextColor = Color.Red };
            error.SetBinding(Label.TextProperty, nameof(AlertViewModel.ErrorText));
            error.SetBinding(IsVisibleProperty, nameof(AlertViewModel.HasError));
            var create = new Button { Text = "Create Alert" };
            create.SetBinding(Button.CommandProperty, nameof(AlertViewModel.CreateAlertCommand));
            // Create is enabled only while the view model reports no error; the same flag shows
            // the error label.
            create.SetBinding(IsEnabledProperty, nameof(AlertViewModel.HasError), converter: new InverseBoolConverter());
            Content = new StackLayout { Padding = 10, Children = { symbols, conditions, price, error, create } };
        }

        protected override void OnDisappearing()
        {
            // Detaches the view model's handler from the current symbol so it stops receiving that
            // symbol's changes. This runs on every disappearance, including when another page is
            // pushed over this one.
            if (alertViewModel.Symbol != null)
            {
                alertViewModel.Symbol.PropertyChanged -= alertViewModel.Symbol_PropertyChanged;
            }
            base.OnDisappearing();
        }
    }
}
