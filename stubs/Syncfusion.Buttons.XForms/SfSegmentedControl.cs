// Stand-in for Syncfusion.XForms.Buttons.SfSegmentedControl: a row of buttons, one per item of ItemsSource
// (SfSegmentItem or text); tapping one (or setting SelectedIndex) selects it and raises SelectionChanged
// (on a tap, before SelectedIndex moves).
using System;
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class SfSegmentedControl : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfSegmentedControl),
            propertyChanged: (b, o, n) => ((SfSegmentedControl)b).OnItemsSourceChanged(o, n));
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfSegmentedControl), -1, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfSegmentedControl)b).OnSelectedIndexChanged());

        private readonly StackLayout segments = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
        private bool tapping;

        public SfSegmentedControl()
        {
            Content = segments;
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }

        private void OnItemsSourceChanged(object oldItems, object newItems)
        {
            if (oldItems is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= OnItemsChanged;
            if (newItems is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += OnItemsChanged;
            ShowSegments();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ShowSegments();
        }

        private void OnSelectedIndexChanged()
        {
            ShowSegments();
            if (!tapping)
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(SelectedIndex));
        }

        // A tap raises SelectionChanged while SelectedIndex still holds the previous segment, then moves it.
        private void Tap(int index)
        {
            if (index == SelectedIndex)
                return;
            tapping = true;
            try
            {
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(index));
                SelectedIndex = index;
            }
            finally
            {
                tapping = false;
            }
        }

        private void ShowSegments()
        {
            segments.Children.Clear();
            int index = 0;
            foreach (var item in ItemsSource ?? new object[0])
            {
                int itemIndex = index++;
                var text = (item as SfSegmentItem)?.Text ?? item?.ToString();
                // Segments are plain buttons: item icons and selection colours are not drawn,
                // unlike Syncfusion's control; brackets mark the selected text.
                var button = new Button { Text = itemIndex == SelectedIndex ? "[" + text + "]" : text, HorizontalOptions = LayoutOptions.FillAndExpand };
                button.Clicked += (s, e) => Tap(itemIndex);
                segments.Children.Add(button);
            }
        }
    }
}
