// Stand-in for Syncfusion.SfChart.XForms.ChartSeries: a series of points read from ItemsSource; its chart follows changes of the source.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public abstract class ChartSeries : Element
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(ChartSeries), null,
            propertyChanged: (b, o, n) => ((ChartSeries)b).OnItemsSourceChanged(o, n));

        public static readonly BindableProperty SelectedDataPointIndexProperty = BindableProperty.Create("SelectedDataPointIndex", typeof(int), typeof(ChartSeries), -1, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((b as ChartSeries)?.Parent as SfChart)?.OnSelectionChanged((ChartSeries)b, (int)n));

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string XBindingPath { get; set; }
        public Color Color { get; set; }
        /// <summary>
        /// EnableAnimation is only stored here, while Syncfusion animates the series when it is
        /// true.
        /// </summary>
        public bool EnableAnimation { get; set; }
        public bool EnableDataPointSelection { get; set; }
        public ChartColorModel ColorModel { get; set; }

        internal List<object> Items => (ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();

        internal static object ValueOf(object item, string path)
        {
            return path == null ? null : item?.GetType().GetProperty(path)?.GetValue(item);
        }

        void OnItemsSourceChanged(object oldValue, object newValue)
        {
            if (oldValue is INotifyCollectionChanged oldItems)
            {
                oldItems.CollectionChanged -= OnItemsChanged;
            }
            if (newValue is INotifyCollectionChanged newItems)
            {
                newItems.CollectionChanged += OnItemsChanged;
            }
            OnItemsChanged(this, null);
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            (Parent as SfChart)?.Refresh();
        }
    }
}
