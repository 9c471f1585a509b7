// Stand-in for Syncfusion.DataSource.GroupDescriptor: groups a DataSource by a property path.
namespace Syncfusion.DataSource
{
    public class GroupDescriptor
    {
        public string PropertyName { get; set; }
    }
}
