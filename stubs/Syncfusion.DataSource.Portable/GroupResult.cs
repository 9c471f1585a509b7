// Stand-in for Syncfusion.DataSource.GroupResult: one group of a DataSource, its key and its records.
using System.Collections;

namespace Syncfusion.DataSource
{
    public class GroupResult
    {
        public GroupResult(object key, IList items)
        {
            Key = key;
            Items = items;
        }

        public object Key { get; }

        public IEnumerable Items { get; }

        public int Count => ((IList)Items).Count;
    }
}
