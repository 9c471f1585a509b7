// Stand-in for Syncfusion.DataSource.DataSource: the view of a source collection that a list shows,
// filtered by Filter, sorted by SortDescriptors and grouped by GroupDescriptors.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Syncfusion.DataSource
{
    public class DataSource
    {
        private readonly object sync = new object();
        private IEnumerable source;
        private List<object> items = new List<object>();
        private List<GroupResult> groups = new List<GroupResult>();

        public DataSource()
        {
            SortDescriptors.CollectionChanged += (s, e) => Refresh();
            GroupDescriptors.CollectionChanged += (s, e) => Refresh();
        }

        public event NotifyCollectionChangedEventHandler SourceCollectionChanged;

        public SortDescriptorCollection SortDescriptors { get; } = new SortDescriptorCollection();

        public GroupDescriptorCollection GroupDescriptors { get; } = new GroupDescriptorCollection();

        public Predicate<object> Filter { get; set; }

        /// <summary>The records left by the filter, in sort order.</summary>
        public IReadOnlyList<object> Items => items;

        /// <summary>What the list shows: the records, or each group followed by its records.</summary>
        public DisplayItems DisplayItems { get; } = new DisplayItems();

        public IReadOnlyList<GroupResult> Groups => groups;

        public IEnumerable Source
        {
            get => source;
            set
            {
                if (source is INotifyCollectionChanged oldSource)
                    oldSource.CollectionChanged -= OnSourceCollectionChanged;
                source = value;
                if (source is INotifyCollectionChanged newSource)
                    newSource.CollectionChanged += OnSourceCollectionChanged;
                Refresh();
            }
        }

        public object GetItemAt(int index)
        {
            var shown = DisplayItems;
            return index >= 0 && index < shown.Count ? shown[index] : null;
        }

        public void RefreshFilter()
        {
            Refresh();
        }

        public void Refresh()
        {
            Refresh(null);
        }

        /// <summary>Rebuilds the view, leaving out <paramref name="removed"/> (a source may announce a removal before it makes it).</summary>
        private void Refresh(IList removed)
        {
            lock (sync)
            {
                var records = new List<object>();
                if (source != null)
                    foreach (var item in source.Cast<object>().ToList())
                        if ((removed == null || !IsRemoved(item, removed)) && (Filter == null || Filter(item)))
                            records.Add(item);

                IEnumerable<object> sorted = records;
                IOrderedEnumerable<object> ordered = null;
                foreach (var descriptor in SortDescriptors)
                {
                    Func<object, object> key = item => PropertyPath.GetValue(item, descriptor.PropertyName);
                    bool descending = descriptor.Direction == ListSortDirection.Descending;
                    if (ordered == null)
                        ordered = descending ? sorted.OrderByDescending(key, ValueComparer.Instance) : sorted.OrderBy(key, ValueComparer.Instance);
                    else
                        ordered = descending ? ordered.ThenByDescending(key, ValueComparer.Instance) : ordered.ThenBy(key, ValueComparer.Instance);
                }
                items = (ordered ?? sorted).ToList();

                var display = new List<object>();
                var newGroups = new List<GroupResult>();
                var groupBy = GroupDescriptors.FirstOrDefault();
                if (groupBy == null)
                {
                    display.AddRange(items);
                }
                else
                {
                    foreach (var group in items.GroupBy(item => PropertyPath.GetValue(item, groupBy.PropertyName)).OrderBy(g => g.Key, ValueComparer.Instance))
                    {
                        var result = new GroupResult(group.Key, group.ToList());
                        newGroups.Add(result);
                        display.Add(result);
                        display.AddRange(result.Items.Cast<object>());
                    }
                }
                groups = newGroups;
                DisplayItems.Reset(display);
            }
        }

        private static bool IsRemoved(object item, IList removed)
        {
            if (removed.Contains(item))
                return true;
            var type = item.GetType();
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>)
                && removed.Contains(type.GetProperty("Value").GetValue(item));
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Refresh(e.Action == NotifyCollectionChangedAction.Remove ? e.OldItems : null);
            SourceCollectionChanged?.Invoke(this, e);
        }
    }
}
