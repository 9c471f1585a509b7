// Stand-in for Syncfusion.XForms.ComboBox.SfComboBox: an entry over a drop-down of the DataSource items whose
// text (DisplayMemberPath) starts with what is typed; typing an item's full text or tapping it in the drop-down,
// or setting SelectedIndex/SelectedItem, selects it and raises SelectionChanged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace Syncfusion.XForms.ComboBox
{
    public class SfComboBox : ContentView
    {
        public static readonly BindableProperty DataSourceProperty = BindableProperty.Create(nameof(DataSource), typeof(IEnumerable), typeof(SfComboBox),
            propertyChanged: (b, o, n) => ((SfComboBox)b).OnDataSourceChanged(o, n));
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfComboBox), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfComboBox)b).Select(((SfComboBox)b).Items().IndexOf(n)));
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfComboBox), -1, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfComboBox)b).Select((int)n));
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(SfComboBox), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfComboBox)b).OnTextChanged());
        /// <summary>
        /// No clear button is ever shown here, while Syncfusion's combo box shows one when this is
        /// true.
        /// </summary>
        public static readonly BindableProperty ShowClearButtonProperty = BindableProperty.Create(nameof(ShowClearButton), typeof(bool), typeof(SfComboBox), true);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfComboBox), Color.Default,
            propertyChanged: (b, o, n) => ((SfComboBox)b).entry.TextColor = (Color)n);
        public static readonly BindableProperty DropDownBackgroundColorProperty = BindableProperty.Create(nameof(DropDownBackgroundColor), typeof(Color), typeof(SfComboBox), Color.Default,
            propertyChanged: (b, o, n) => ((SfComboBox)b).dropDown.BackgroundColor = (Color)n);
        public static readonly BindableProperty DropDownTextColorProperty = BindableProperty.Create(nameof(DropDownTextColor), typeof(Color), typeof(SfComboBox), Color.Default);

        private readonly Entry entry = new Entry();
        private readonly StackLayout dropDown = new StackLayout { IsVisible = false };
        private bool selecting;

        public SfComboBox()
        {
            entry.TextChanged += (s, e) => Text = e.NewTextValue;
            Content = new StackLayout { Spacing = 0, Children = { entry, dropDown } };
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public IEnumerable DataSource { get => (IEnumerable)GetValue(DataSourceProperty); set => SetValue(DataSourceProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public bool ShowClearButton { get => (bool)GetValue(ShowClearButtonProperty); set => SetValue(ShowClearButtonProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color DropDownBackgroundColor { get => (Color)GetValue(DropDownBackgroundColorProperty); set => SetValue(DropDownBackgroundColorProperty, value); }
        public Color DropDownTextColor { get => (Color)GetValue(DropDownTextColorProperty); set => SetValue(DropDownTextColorProperty, value); }
        public string DisplayMemberPath { get; set; }
        public ComboBoxMode ComboBoxMode { get; set; }
        /// <summary>
        /// These appearance settings are only stored here, while Syncfusion's control applies them.
        /// </summary>
        public Color BorderColor { get; set; }
        public Color DropDownBorderColor { get; set; }
        public Color HighlightedTextColor { get; set; }
        public Color IndicatorTextColor { get; set; }
        public Color SelectedDropDownItemColor { get; set; }
        public Color WatermarkColor { get; set; }
        public double TextSize { get; set; }
        public DropDownButtonSettings DropDownButtonSettings { get; set; }

        /// <summary>The items the drop-down offers for the current text.</summary>
        public IList<object> FilteredItems { get; private set; } = new List<object>();

        private List<object> Items()
        {
            return DataSource?.Cast<object>().ToList() ?? new List<object>();
        }

        private string DisplayText(object item)
        {
            if (item == null || string.IsNullOrEmpty(DisplayMemberPath))
                return item?.ToString();
            return item.GetType().GetRuntimeProperty(DisplayMemberPath)?.GetValue(item)?.ToString();
        }

        private void OnDataSourceChanged(object oldItems, object newItems)
        {
            if (oldItems is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= OnItemsChanged;
            if (newItems is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += OnItemsChanged;
            OnItemsChanged(this, null);
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var items = Items();
            if (SelectedItem != null && items.Contains(SelectedItem))
                Select(items.IndexOf(SelectedItem));
            else
                Select(SelectedIndex);
        }

        private void Select(int index)
        {
            var items = Items();
            if (selecting || items.Count == 0)
                return;
            var item = index >= 0 && index < items.Count ? items[index] : null;
            if (item == null)
                index = -1;
            bool changed = !Equals(item, SelectedItem) || index != SelectedIndex;
            selecting = true;
            SelectedIndex = index;
            SelectedItem = item;
            if (item != null)
                Text = DisplayText(item);
            dropDown.IsVisible = false;
            selecting = false;
            if (changed)
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(item));
        }

        private void OnTextChanged()
        {
            entry.Text = Text;
            if (selecting)
                return;
            var items = Items();
            var text = Text ?? "";
            FilteredItems = items.Where(i => (DisplayText(i) ?? "").StartsWith(text, StringComparison.CurrentCultureIgnoreCase)).ToList();
            var match = items.FirstOrDefault(i => string.Equals(DisplayText(i), text, StringComparison.CurrentCultureIgnoreCase));
            if (match != null)
            {
                Select(items.IndexOf(match));
                return;
            }
            dropDown.Children.Clear();
            foreach (var item in FilteredItems)
            {
                var option = new Button { Text = DisplayText(item), TextColor = DropDownTextColor };
                option.Clicked += (s, e) => Select(Items().IndexOf(item));
                dropDown.Children.Add(option);
            }
            dropDown.IsVisible = text.Length > 0 && FilteredItems.Count > 0;
        }
    }
}
