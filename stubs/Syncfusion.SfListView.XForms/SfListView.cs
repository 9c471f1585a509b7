// Stand-in for Syncfusion.ListView.XForms.SfListView: a layout whose children are the HeaderTemplate view and one
// row per item of its DataSource (fed by ItemsSource), built from ItemTemplate, with GroupHeaderTemplate rows when
// grouped; it raises ItemTapped/SelectionChanged, swipe, drag and scroll events when the Send* methods (or a row
// tap) say so. It is its own visual container.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Syncfusion.DataSource;
using Syncfusion.ListView.XForms.Control;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public class SfListView : VisualContainer
    {
        public static readonly BindableProperty ItemsSourceProperty = Create<object>(nameof(ItemsSource), null, (list, value) => list.DataSource.Source = value as IEnumerable);
        public static readonly BindableProperty ItemTemplateProperty = Create<DataTemplate>(nameof(ItemTemplate), null, (list, value) => list.RefreshView());
        public static readonly BindableProperty HeaderTemplateProperty = Create<DataTemplate>(nameof(HeaderTemplate), null, (list, value) => list.RefreshView());
        public static readonly BindableProperty GroupHeaderTemplateProperty = Create<DataTemplate>(nameof(GroupHeaderTemplate), null, (list, value) => list.RefreshView());
        public static readonly BindableProperty DataSourceProperty = Create<DataSource.DataSource>(nameof(DataSource), null, (list, value) => list.OnDataSourceChanged());
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfListView), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfListView)b).OnSelectedItemChanged(n));
        public static readonly BindableProperty SelectionModeProperty = Create(nameof(SelectionMode), SelectionMode.Single);
        public static readonly BindableProperty SelectionBackgroundColorProperty = Create(nameof(SelectionBackgroundColor), Color.Default);
        public static readonly BindableProperty FocusBorderColorProperty = Create(nameof(FocusBorderColor), Color.Default);
        public static readonly BindableProperty AutoFitModeProperty = Create(nameof(AutoFitMode), AutoFitMode.None, (list, value) => list.RefreshView());
        public static readonly BindableProperty ItemSizeProperty = Create(nameof(ItemSize), 40d, (list, value) => list.RefreshView());
        public static readonly BindableProperty ItemSpacingProperty = Create(nameof(ItemSpacing), new Thickness(0), (list, value) => list.RefreshView());
        public static readonly BindableProperty AllowSwipingProperty = Create(nameof(AllowSwiping), false);
        public static readonly BindableProperty SwipeOffsetProperty = Create(nameof(SwipeOffset), 100d);
        public static readonly BindableProperty SwipeThresholdProperty = Create(nameof(SwipeThreshold), 0d);
        public static readonly BindableProperty DragStartModeProperty = Create(nameof(DragStartMode), DragStartMode.None);
        public static readonly BindableProperty ItemsSourceChangeCachingStrategyProperty = Create(nameof(ItemsSourceChangeCachingStrategy), ItemsSourceChangeCachingStrategy.ClearItems);
        public static readonly BindableProperty ListViewCachingStrategyProperty = Create(nameof(ListViewCachingStrategy), ListViewCachingStrategy.RecycleTemplate);
        public static readonly BindableProperty IsScrollBarVisibleProperty = Create(nameof(IsScrollBarVisible), true);
        public static readonly BindableProperty IsScrollingEnabledProperty = Create(nameof(IsScrollingEnabled), true);
        public static readonly BindableProperty TapCommandProperty = Create<ICommand>(nameof(TapCommand), null);

        private object swipedItem;
        private bool settingSelection;
        private bool created;

        public SfListView()
        {
            Spacing = 0;
            created = true;
            DataSource = new DataSource.DataSource();
        }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<ItemSelectionChangedEventArgs> SelectionChanged;
        public event EventHandler<ItemDraggingEventArgs> ItemDragging;
        public event EventHandler<SwipeStartedEventArgs> SwipeStarted;
        public event EventHandler<SwipingEventArgs> Swiping;
        public event EventHandler<ResetSwipeEventArgs> SwipeReset;
        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
        public DataTemplate GroupHeaderTemplate { get => (DataTemplate)GetValue(GroupHeaderTemplateProperty); set => SetValue(GroupHeaderTemplateProperty, value); }
        public DataSource.DataSource DataSource { get => (DataSource.DataSource)GetValue(DataSourceProperty); set => SetValue(DataSourceProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();
        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        /// <summary>
        /// Selection here follows row taps only, while Syncfusion can select on hold or double tap
        /// instead.
        /// </summary>
        public TouchGesture SelectionGesture { get; set; }
        /// <summary>
        /// Selected rows get no background here, while Syncfusion paints them in
        /// SelectionBackgroundColor.
        /// </summary>
        public Color SelectionBackgroundColor { get => (Color)GetValue(SelectionBackgroundColorProperty); set => SetValue(SelectionBackgroundColorProperty, value); }
        public Color FocusBorderColor { get => (Color)GetValue(FocusBorderColorProperty); set => SetValue(FocusBorderColorProperty, value); }
        public AutoFitMode AutoFitMode { get => (AutoFitMode)GetValue(AutoFitModeProperty); set => SetValue(AutoFitModeProperty, value); }
        public double ItemSize { get => (double)GetValue(ItemSizeProperty); set => SetValue(ItemSizeProperty, value); }
        public Thickness ItemSpacing { get => (Thickness)GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }
        /// <summary>
        /// These are only stored here, while Syncfusion pins headers while scrolling and lets a tap
        /// collapse a group.
        /// </summary>
        public bool IsStickyHeader { get; set; }
        public bool IsStickyGroupHeader { get; set; }
        public bool AllowGroupExpandCollapse { get; set; }
        public bool AllowSwiping { get => (bool)GetValue(AllowSwipingProperty); set => SetValue(AllowSwipingProperty, value); }
        /// <summary>
        /// These are only stored here, while Syncfusion uses them to size and trigger a swipe.
        /// </summary>
        public double SwipeOffset { get => (double)GetValue(SwipeOffsetProperty); set => SetValue(SwipeOffsetProperty, value); }
        public double SwipeThreshold { get => (double)GetValue(SwipeThresholdProperty); set => SetValue(SwipeThresholdProperty, value); }
        public DragStartMode DragStartMode { get => (DragStartMode)GetValue(DragStartModeProperty); set => SetValue(DragStartModeProperty, value); }
        public DragDropController DragDropController { get; set; }
        /// <summary>
        /// Both caching strategies are ignored, since RefreshView builds every row anew, while
        /// Syncfusion reuses row views under RecycleTemplate.
        /// </summary>
        public ItemsSourceChangeCachingStrategy ItemsSourceChangeCachingStrategy { get => (ItemsSourceChangeCachingStrategy)GetValue(ItemsSourceChangeCachingStrategyProperty); set => SetValue(ItemsSourceChangeCachingStrategyProperty, value); }
        public ListViewCachingStrategy ListViewCachingStrategy { get => (ListViewCachingStrategy)GetValue(ListViewCachingStrategyProperty); set => SetValue(ListViewCachingStrategyProperty, value); }
        /// <summary>
        /// Nothing here scrolls, so this has no effect, while Syncfusion's list scrolls its rows.
        /// </summary>
        public bool IsScrollBarVisible { get => (bool)GetValue(IsScrollBarVisibleProperty); set => SetValue(IsScrollBarVisibleProperty, value); }
        public bool IsScrollingEnabled { get => (bool)GetValue(IsScrollingEnabledProperty); set => SetValue(IsScrollingEnabledProperty, value); }
        public ICommand TapCommand { get => (ICommand)GetValue(TapCommandProperty); set => SetValue(TapCommandProperty, value); }

        /// <summary>Builds every row again from the DataSource's DisplayItems.</summary>
        public void RefreshView()
        {
            if (!created || DataSource == null)
                return;
            if (IsInvokeRequired())
            {
                Device.BeginInvokeOnMainThread(RefreshView);
                return;
            }
            Children.Clear();
            if (HeaderTemplate != null)
                Children.Add(CreateView(HeaderTemplate, BindingContext));
            foreach (var row in DataSource.DisplayItems.ToList())
            {
                ContentView item;
                if (row is GroupResult)
                    item = new GroupHeaderItem { Content = CreateView(GroupHeaderTemplate, row) };
                else
                    item = new ListViewItem { Content = CreateView(ItemTemplate, row) };
                item.BindingContext = row;
                item.Padding = ItemSpacing;
                if (AutoFitMode == AutoFitMode.None && ItemSize > 0)
                    item.HeightRequest = ItemSize;
                if (!(row is GroupResult))
                    item.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SendItemTapped(row)) });
                Children.Add(item);
            }
        }

        /// <summary>
        /// The animated flag is ignored here, while Syncfusion animates the row back when it is
        /// true.
        /// </summary>
        public void ResetSwipe(bool animated)
        {
            var item = swipedItem;
            swipedItem = null;
            if (item != null)
                SwipeReset?.Invoke(this, new ResetSwipeEventArgs(IndexOf(item), item));
        }

        /// <summary>A tap on the row of <paramref name="itemData"/>: ItemTapped, the selection, then TapCommand.</summary>
        public void SendItemTapped(object itemData)
        {
            if (itemData is GroupResult)
                return;
            var args = new ItemTappedEventArgs(itemData);
            ItemTapped?.Invoke(this, args);
            Select(itemData);
            if (TapCommand != null && TapCommand.CanExecute(args))
                TapCommand.Execute(args);
        }

        /// <summary>A swipe of the row of <paramref name="itemData"/>, when AllowSwiping is on.</summary>
        public void SendSwipe(object itemData, SwipeDirection direction)
        {
            if (!AllowSwiping)
                return;
            ResetSwipe(false);
            int index = IndexOf(itemData);
            var started = new SwipeStartedEventArgs(index, itemData);
            SwipeStarted?.Invoke(this, started);
            if (started.Cancel)
                return;
            swipedItem = itemData;
            Swiping?.Invoke(this, new SwipingEventArgs(index, itemData, direction));
        }

        /// <summary>A drag of the row at <paramref name="oldIndex"/> dropped at <paramref name="newIndex"/>, when DragStartMode allows it.</summary>
        public void SendDrop(int oldIndex, int newIndex)
        {
            if (DragStartMode == DragStartMode.None)
                return;
            var item = DataSource.GetItemAt(oldIndex);
            ItemDragging?.Invoke(this, new ItemDraggingEventArgs(DragAction.Start, item));
            DataSource.DisplayItems.MoveTo(oldIndex, newIndex);
            ItemDragging?.Invoke(this, new ItemDraggingEventArgs(DragAction.Drop, item));
        }

        public void SendScrollStateChanged(ScrollState state)
        {
            if (IsScrollingEnabled)
                ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs(state));
        }

        private void Select(object itemData)
        {
            var added = new List<object>();
            var removed = new List<object>();
            if (SelectionMode == SelectionMode.None)
                return;
            if (SelectedItems.Contains(itemData) && SelectionMode != SelectionMode.Single)
                removed.Add(itemData);
            else if (!SelectedItems.Contains(itemData))
                added.Add(itemData);
            if (SelectionMode != SelectionMode.Multiple && added.Count > 0)
                removed.AddRange(SelectedItems);
            if (added.Count == 0 && removed.Count == 0)
                return;
            settingSelection = true;
            foreach (var item in removed)
                SelectedItems.Remove(item);
            foreach (var item in added)
                SelectedItems.Add(item);
            SelectedItem = SelectedItems.LastOrDefault();
            settingSelection = false;
            SelectionChanged?.Invoke(this, new ItemSelectionChangedEventArgs(added, removed));
        }

        private void OnSelectedItemChanged(object item)
        {
            if (settingSelection)
                return;
            SelectedItems.Clear();
            if (item != null)
                SelectedItems.Add(item);
        }

        private void OnDataSourceChanged()
        {
            if (DataSource == null)
                return;
            DataSource.DisplayItems.CollectionChanged += (s, e) =>
            {
                if (s == DataSource?.DisplayItems)
                    RefreshView();
            };
            if (ItemsSource is IEnumerable items)
                DataSource.Source = items;
            RefreshView();
        }

        private int IndexOf(object item)
        {
            var rows = DataSource.DisplayItems;
            for (int i = 0; i < rows.Count; i++)
                if (Equals(rows[i], item))
                    return i;
            return -1;
        }

        private View CreateView(DataTemplate template, object item)
        {
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, this);
            var content = template?.CreateContent();
            if (content is ViewCell cell)
                return cell.View;
            return content as View ?? new Label { Text = (item as GroupResult)?.Key?.ToString() ?? item?.ToString() };
        }

        private static bool IsInvokeRequired()
        {
            try
            {
                return Device.IsInvokeRequired;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        private static BindableProperty Create<T>(string name, T defaultValue, Action<SfListView, T> changed = null)
        {
            return BindableProperty.Create(name, typeof(T), typeof(SfListView), defaultValue,
                propertyChanged: changed == null ? null : (BindableProperty.BindingPropertyChangedDelegate)((b, o, n) => changed((SfListView)b, (T)n)));
        }
    }
}
