/*
 * A Xamarin.Forms page that shows pie and bar charts from the AnalyticsViewModel in its binding
 * context, and opens an AnalyticsHistoryPage for an item the user picks. The constructor sets how
 * the pie legend lays out and marks both charts as empty until data loads. OnAppearing reloads the
 * view model with its current filter when the app's selected account has changed. Picking a chart
 * point or tapping a legend-style layout pushes the history page through the app manager's
 * navigation, always on the main thread.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using Syncfusion.SfChart.XForms;
using Syncfusion.SfDataGrid.XForms;
using SyneTro.Converters;
using SyneTro.ViewModels;
using SyneTro.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SyneTro
{
    public partial class VertexAnalytics : ContentPage, INotifyPropertyChanged, INotifyCollectionChanged
    {
        public VertexAnalytics()
        {
            InitializeComponent();

            // On macOS, UWP and WPF, pie legend items that do not fit wrap onto further lines.
            if (Device.RuntimePlatform == Device.macOS || Device.RuntimePlatform == Device.UWP || Device.RuntimePlatform == Device.WPF)
                PieChart.Legend.OverflowMode = ChartLegendOverflowMode.Wrap;

            // Both flags start true so the page shows its no-data state until LoadData fills the
            // charts.
            ChartViewModel.NoPieChartData = true;
            ChartViewModel.NoBarChartData = true;
        }

        /// <summary>
        /// Yields null whenever the binding context is not an AnalyticsViewModel.
        /// </summary>
        public AnalyticsViewModel ChartViewModel => BindingContext as AnalyticsViewModel;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reloads only when the selected account differs from the one the view model holds,
            // keeping the current filter.
            if (ChartViewModel.AccountID != VertexAppManager.Instance.SelectedAccount)
                ChartViewModel.LoadData(ChartViewModel.SelectedFilter);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (Device.RuntimePlatform == Device.iOS && Device.RuntimePlatform == Device.Android)
            {
                if (height > 0 && width > 0)
                {
                    PieChart.Legend.OverflowMode = ChartLegendOverflowMode.Scroll;
                    PieChart.Legend.DockPosition = LegendPlacement.Bottom;
                }
                else
                {
                    PieChart.Title.Margin = new Thickness(0);
                    PieChart.Legend.DockPosition = LegendPlacement.Left;
                    PieChart.Legend.OverflowMode = ChartLegendOverflowMode.Wrap;
                }
            }
        }

        #region Events

        private void Chart_SelectionChanged(object sender, ChartSelectionEventArgs e)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    var dataPoint = e.SelectedSeries.ItemsSource as System.Collections.IList;

                    // An index of -1 means no point is selected, so only a real selection leads to
                    // navigation.
                    if (e.SelectedDataPointIndex > -1)
                    {
                        var selectedData = dataPoint[e.SelectedDataPointIndex] as KeyPair;

                        await VertexAppManager.Instance.Navigation.PushAsync(new AnalyticsHistoryPage(selectedData.Name));
                        // Resets the series selection after the history page has been pushed.
                        e.SelectedSeries.ClearValue(ChartSeries.SelectedDataPointIndexProperty);
                    }
                }
                catch (Exception)
                {
                }
            });
        }


        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    var stackLayout = sender as StackLayout;
                    // The tapped layout must have a Label as its second child.
                    var text = (stackLayout.Children[1] as Label).Text;
                    // The label text loses its last character, so "ABC%" becomes the symbol "ABC".
                    string symbol = text.Remove(text.Length - 1);

                    await VertexAppManager.Instance.Navigation.PushAsync(new AnalyticsHistoryPage(symbol));
                }
                catch (Exception exc)
                {
                    // Failures in this handler go to the app manager's error tracking.
                    VertexAppManager.Instance.TrackError(exc);
                }
            });
        }

        #endregion
    }
}
