/*
 * Builds two pieces of UI. A static DataTemplate makes, for each symbol group item, a stack
 * holding a centered name label bound to Name and a thin bar beneath it that turns white when the
 * item's IsSelected is true. TradeLazyView defers building a view of type TView: after a
 * one-second delay it creates a new TradeViewModel on the shared app manager, hosts it in a new
 * TView on the main thread, marks itself loaded and sets the empty-list flags from the model's
 * counts.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro
{
    public partial class QuoteView : Xamarin.Forms.ContentView
    {
        /// <summary>
        /// The factory runs once per item, so each item gets its own label, bar and trigger.
        /// </summary>
        public static readonly DataTemplate SymbolGroupTemplate = new DataTemplate(CreateSymbolGroupView);

        private static object CreateSymbolGroupView()
        {
            var layout = new StackLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var nameLabel = new Label
            {
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.End
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");
            layout.Children.Add(nameLabel);

            var selectionBar = new BoxView
            {
                Margin = new Thickness(0),
                HeightRequest = 3,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            // Shown while the item is not selected; the trigger below overrides the bar's Color,
            // not this background.
            selectionBar.SetDynamicResource(VisualElement.BackgroundColorProperty, "GrdFilterTabBgColor");

            var selectedTrigger = new DataTrigger(typeof(BoxView))
            {
                Binding = new Binding("IsSelected"),
                Value = "True"
            };
            selectedTrigger.Setters.Add(new Setter { Property = BoxView.ColorProperty, Value = Color.White });
            selectionBar.Triggers.Add(selectedTrigger);
            layout.Children.Add(selectionBar);

            return layout;
        }
    }

    public class TradeLazyView<TView> : Xamarin.CommunityToolkit.UI.Views.BaseLazyView where TView : View, new()
    {
        public TradeLazyView()
        {
        }

        public async override ValueTask LoadViewAsync()
        {
            await Task.Delay(1000).ConfigureAwait(true);

            MainThread.BeginInvokeOnMainThread(async () =>
            {

                // Each load replaces the instance held by the app manager, so anything still bound
                // to the old one stops seeing updates.
                VertexAppManager.Instance.TradeViewModel = new ViewModels.TradeViewModel();
                TView view = new TView { BindingContext = VertexAppManager.Instance.TradeViewModel, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                this.Content = view;
                this.SetIsLoaded(true);

                // These flags reflect the counts at load time only.
                VertexAppManager.Instance.TradeViewModel.IsTradeListEmpty = VertexAppManager.Instance.TradeViewModel.Positions.Count == 0;
                VertexAppManager.Instance.TradeViewModel.IsOrderListEmpty = VertexAppManager.Instance.TradeViewModel.PendingOrders.Count == 0;
            });
        }
    }
}
