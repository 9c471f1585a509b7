/*
 * Adds to the HistoryView content view a read-only history view model property and a template that
 * builds an article-style shimmer placeholder.
 */
using Rg.Plugins.Popup.Extensions;
using Syncfusion.SfChart.XForms;
using Syncfusion.SfGridConverter.XForms;
using Syncfusion.XForms.Shimmer;
using System;
using System.ComponentModel;
using SyneTro.Responses;
using SyneTro.Services;
using SyneTro.ViewModels;
using SyneTro.ViewsModels;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
namespace SyneTro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryView : ContentView, INotifyPropertyChanged
    {
        /// <summary>
        /// Get-only, so it can be assigned only during construction.
        /// </summary>
        public HistoryPageViewModel HistoryPageViewModel { get; }

        /// <summary>
        /// Each read returns a new DataTemplate, and each use of the template creates an active,
        /// fill-and-expand shimmer wrapping an empty label.
        /// </summary>
        private DataTemplate ShimmerTemplate => new DataTemplate(() => new SfShimmer
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsActive = true,
            Type = ShimmerTypes.Article,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Content = new Label()
        });
    }
}
