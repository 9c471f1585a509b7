// Stand-in for the Syncfusion.Data.Extensions namespace: ForEach over a typed collection.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syncfusion.Data.Extensions
{
    public static class QueryableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source.ToList())
                action(item);
        }
    }
}
