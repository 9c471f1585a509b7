// Part of the Syncfusion.DataSource stand-in: reads a dotted property path ("Value.AllIndex") from an item.
using System.Reflection;

namespace Syncfusion.DataSource
{
    internal static class PropertyPath
    {
        public static object GetValue(object item, string path)
        {
            if (string.IsNullOrEmpty(path))
                return item;
            foreach (var name in path.Split('.'))
            {
                if (item == null)
                    return null;
                PropertyInfo property = item.GetType().GetRuntimeProperty(name);
                item = property?.GetValue(item);
            }
            return item;
        }
    }
}
