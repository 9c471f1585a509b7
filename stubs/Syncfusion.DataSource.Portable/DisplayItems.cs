// Stand-in for Syncfusion.DataSource.DisplayItems: the rows a DataSource shows; a Reset is raised on each rebuild.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Syncfusion.DataSource
{
    public class DisplayItems : IReadOnlyList<object>, INotifyCollectionChanged
    {
        private List<object> rows = new List<object>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public int Count => rows.Count;

        public object this[int index] => rows[index];

        public IEnumerator<object> GetEnumerator() => rows.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>Moves a row, as a drop in the list does; the next refresh sorts again.</summary>
        public void MoveTo(int oldIndex, int newIndex)
        {
            var moved = new List<object>(rows);
            var item = moved[oldIndex];
            moved.RemoveAt(oldIndex);
            moved.Insert(newIndex, item);
            Reset(moved);
        }

        internal void Reset(List<object> newRows)
        {
            rows = newRows;
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
