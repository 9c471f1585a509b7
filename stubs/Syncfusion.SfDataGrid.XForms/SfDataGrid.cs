// Stand-in for Syncfusion.SfDataGrid.XForms.SfDataGrid: shows a header and a row per record of ItemsSource (following its changes)
// as labels with the cells joined by " | "; tapping a row selects its record.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    [ContentProperty(nameof(Columns))]
    public class SfDataGrid : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(SfDataGrid), null,
            propertyChanged: (b, o, n) => ((SfDataGrid)b).OnItemsSourceChanged(o, n));

        public SfDataGrid()
        {
            Columns.CollectionChanged += (s, e) => Refresh();
        }

        public event EventHandler<QueryRowHeightEventArgs> QueryRowHeight;

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public Columns Columns { get; } = new Columns();
        public bool AutoGenerateColumns { get; set; } = true;
        /// <summary>
        /// ColumnSizer is only stored here, while Syncfusion uses it to size the columns.
        /// </summary>
        public ColumnSizer ColumnSizer { get; set; }
        public object SelectedItem { get; set; }
        public GridModel GridModel { get; } = new GridModel();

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
            Refresh();
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Refresh();
        }

        void Refresh()
        {
            var records = (ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new System.Collections.Generic.List<object>();
            GridModel.Records = records;
            var columns = Columns.ToList();
            if (AutoGenerateColumns && columns.Count == 0 && records.Count > 0)
            {
                columns = records[0].GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0)
                    .Select(p => (GridColumn)new GridTextColumn { MappingName = p.Name, HeaderText = p.Name }).ToList();
            }
            var rows = new StackLayout { Spacing = 0 };
            for (int index = 0; index <= records.Count; index++)
            {
                object record = index == 0 ? null : records[index - 1];
                var row = new Label
                {
                    Text = string.Join(" | ", columns.Select(c => record == null ? c.HeaderText ?? c.MappingName : c.Format(record.GetType().GetProperty(c.MappingName ?? "")?.GetValue(record))))
                };
                if (record != null)
                {
                    row.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SelectedItem = record) });
                }
                var query = new QueryRowHeightEventArgs(index);
                QueryRowHeight?.Invoke(this, query);
                if (query.Handled)
                {
                    row.HeightRequest = query.Height;
                }
                rows.Children.Add(row);
            }
            Content = rows;
        }
    }
}
