/*
 * Builds the per-item template for a history list: each item renders as a vertical stack of labels
 * whose text, visibility and colour are bound by property name to that item's binding context.
 */
using System;
using Xamarin.Forms;
using SyneTro.ViewModels;
using System.ComponentModel;
using SyneTro.Responses;
using System.Runtime.CompilerServices;
using SyneTro.Interfaces;
using Xamarin.Essentials;
using SyneTro.ResourceFiles;

namespace SyneTro
{
	public partial class HistoryView : ContentView, INotifyPropertyChanged
	{
		private static DataTemplate CreateHistoryItemTemplate()
		{
			// The factory lambda runs once per rendered item, so each item gets its own label
			// instances instead of sharing them.
			return new DataTemplate(() =>
			{
				var symbolLabel = new Label();
				symbolLabel.SetBinding(Label.TextProperty, "SymbolName");

				var dateTimeLabel = new Label();
				dateTimeLabel.SetBinding(Label.TextProperty, "DateTime");

				var typeLabel = new Label();
				typeLabel.SetBinding(Label.TextProperty, "FormattedType");

				var profitLossCaptionLabel = new Label();
				// The caption and the value share the HasPL binding, so they hide and show
				// together; the caption text itself is fixed.
				profitLossCaptionLabel.SetBinding(VisualElement.IsVisibleProperty, "HasPL");
				profitLossCaptionLabel.Text = "Profit/Loss";

				var profitLossLabel = new Label();
				profitLossLabel.SetBinding(VisualElement.IsVisibleProperty, "HasPL");
				profitLossLabel.SetBinding(Label.TextProperty, "FormattedProfitLoss");
				// Text colour is bound as well, so the item's context picks the colour.
				profitLossLabel.SetBinding(Label.TextColorProperty, "ProfitColor");

				var openAndClosePriceLabel = new Label();
				openAndClosePriceLabel.SetBinding(Label.TextProperty, "OpenAndClosePrice");

				var amountLabel = new Label();
				amountLabel.SetBinding(Label.TextProperty, "FormattedAmount");

				return new StackLayout
				{
					Children =
					{
						symbolLabel,
						dateTimeLabel,
						typeLabel,
						profitLossCaptionLabel,
						profitLossLabel,
						openAndClosePriceLabel,
						amountLabel
					}
				};
			});
		}
	}

}
