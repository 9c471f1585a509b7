using Syncfusion.SfNumericUpDown.XForms;
using SyneTro.Responses;
using SyneTro.ViewModels;
using Xamarin.Forms;

namespace SyneTro.Views
{
    /// <summary>
    /// Sets SL/TP ("manage") on an open position for its amount not yet managed.
    /// </summary>
    public class ManagePage : ContentPage
    {
        public ManageOrderViewModel manageOrderViewModel = new ManageOrderViewModel();
        private readonly Label titleText = new Label { FontSize = 18 };
        /// <summary>
        /// Field initializers run before the constructor body, so these boxes exist when the layout
        /// lists them. nameof keeps the paths in step with the view model's property names.
        /// </summary>
        private readonly SfNumericUpDown txtAmount = NewNumeric(nameof(ManageOrderViewModel.Amount));
        private readonly SfNumericUpDown txtSL = NewNumeric(nameof(ManageOrderViewModel.SL));
        private readonly SfNumericUpDown txtTP = NewNumeric(nameof(ManageOrderViewModel.TP));

        public ManagePage(OpenPosition position)
        {
            SetDynamicResource(BackgroundColorProperty, "PageBackgroundColor1");
            SetDynamicResource(FlowDirectionProperty, "FlowDirction");
            BindingContext = manageOrderViewModel;
            var helper = new Label { FontSize = 12 };
            helper.SetBinding(Label.TextProperty, nameof(ManageOrderViewModel.AmountHelperText));
            var manage = new Button { Text = "Manage" };
            manage.SetBinding(Button.CommandProperty, nameof(ManageOrderViewModel.ManageCommand));
            Content = new StackLayout
            {
                Padding = 10,
                Children =
                {
                    titleText,
                    new Label { Text = "Amount" }, txtAmount, helper,
                    new Label { Text = "SL" }, txtSL,
                    new Label { Text = "TP" }, txtTP,
                    manage
                }
            };
            FillData(position);
            manageOrderViewModel.FillData(position);
        }

        public void FillData(OpenPosition position)
        {
            Title = $"Manage #{position.Id}";
            // Example: position 42 on EURUSD gives the title "Manage #42" and the header text
            // "Manage #42 EURUSD".
            titleText.Text = $"{Title} {position.SymbolName}";
        }

        private static SfNumericUpDown NewNumeric(string path)
        {
            // AllowNull lets a box be left empty. Amount shares this setting with SL and TP.
            var numeric = new SfNumericUpDown { AllowNull = true };
            // TwoWay sends edits back to the view model.
            numeric.SetBinding(SfNumericUpDown.ValueProperty, path, BindingMode.TwoWay);
            return numeric;
        }
    }
}
