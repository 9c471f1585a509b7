// Stand-in for Syncfusion.DataSource.GroupDescriptorCollection: the grouping of a DataSource (the first descriptor is used).
using System.Collections.ObjectModel;

namespace Syncfusion.DataSource
{
    public class GroupDescriptorCollection : ObservableCollection<GroupDescriptor>
    {
    }
}
