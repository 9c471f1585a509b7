// Stand-in for Syncfusion.SfChart.XForms.SfChart: keeps its series and axes and draws nothing. Its content lists the legend
// items (from the legend's ItemTemplate) or, without a legend, the points of series that allow selection; tapping a point selects it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    [ContentProperty(nameof(Series))]
    public class SfChart : ContentView
    {
        static readonly Color[] Palette = { Color.FromHex("#F4B400"), Color.FromHex("#0F9D58"), Color.FromHex("#4285F4"), Color.FromHex("#DB4437"), Color.FromHex("#AB47BC"), Color.FromHex("#00ACC1") };

        ChartAxis primaryAxis;
        ChartAxis secondaryAxis;
        ChartLegend legend;

        public SfChart()
        {
            Series.CollectionChanged += (s, e) =>
            {
                foreach (var series in Series)
                {
                    Adopt(series);
                }
                Refresh();
            };
        }

        public event EventHandler<ChartSelectionEventArgs> SelectionChanged;

        public ChartSeriesCollection Series { get; } = new ChartSeriesCollection();

        public ChartAxis PrimaryAxis
        {
            get { return primaryAxis; }
            set { primaryAxis = Adopt(value); }
        }

        public ChartAxis SecondaryAxis
        {
            get { return secondaryAxis; }
            set { secondaryAxis = Adopt(value); }
        }

        public ChartLegend Legend
        {
            get { return legend; }
            set
            {
                legend = value;
                Refresh();
            }
        }

        public ChartTitle Title { get; } = new ChartTitle();

        /// <summary>
        /// Behaviors added here are never applied, while in Syncfusion they add zooming, tooltips
        /// and the like.
        /// </summary>
        public ObservableCollection<ChartBehavior> ChartBehaviors { get; } = new ObservableCollection<ChartBehavior>();

        public ChartColorModel ColorModel { get; set; }

        T Adopt<T>(T part) where T : Element
        {
            if (part != null && part.Parent != this)
            {
                part.Parent = this;
                SetInheritedBindingContext(part, BindingContext);
            }
            return part;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var part in Series.Cast<Element>().Concat(new Element[] { primaryAxis, secondaryAxis }).Where(p => p != null))
            {
                SetInheritedBindingContext(part, BindingContext);
            }
        }

        internal void OnSelectionChanged(ChartSeries series, int index)
        {
            SelectionChanged?.Invoke(this, new ChartSelectionEventArgs(series, index));
        }

        internal void Refresh()
        {
            var views = new StackLayout { Spacing = 0 };
            int color = 0;
            foreach (var series in Series)
            {
                var items = series.Items;
                var xy = series as XyDataSeries;
                if (legend != null)
                {
                    foreach (var point in series is PieSeries ? items : new List<object> { null })
                    {
                        var item = new LegendItem
                        {
                            DataPoint = point,
                            IconColor = Palette[color++ % Palette.Length],
                            Label = point == null ? series.StyleId : Convert.ToString(ChartSeries.ValueOf(point, series.XBindingPath))
                        };
                        var view = legend.ItemTemplate?.CreateContent() as View ?? new Label { Text = item.Label };
                        view.BindingContext = item;
                        views.Children.Add(view);
                    }
                }
                else if (series.EnableDataPointSelection && xy != null)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        int index = i;
                        var label = new Label { Text = ChartSeries.ValueOf(items[i], xy.XBindingPath) + ": " + ChartSeries.ValueOf(items[i], xy.YBindingPath) };
                        label.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => series.SetValue(ChartSeries.SelectedDataPointIndexProperty, index)) });
                        views.Children.Add(label);
                    }
                }
            }
            Content = views;
        }
    }
}
