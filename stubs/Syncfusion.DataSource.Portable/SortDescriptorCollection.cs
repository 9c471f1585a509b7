// Stand-in for Syncfusion.DataSource.SortDescriptorCollection: the sort keys of a DataSource, first one first.
using System.Collections.ObjectModel;

namespace Syncfusion.DataSource
{
    public class SortDescriptorCollection : ObservableCollection<SortDescriptor>
    {
    }
}
