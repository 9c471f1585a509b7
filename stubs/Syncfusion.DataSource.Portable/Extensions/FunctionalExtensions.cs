// Stand-in for the extension methods of Syncfusion.DataSource.Extensions over untyped collections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Syncfusion.DataSource.Extensions
{
    public static class FunctionalExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source.ToList())
                action(item);
        }

        public static void ForEach(this IEnumerable source, Action<object> action)
        {
            foreach (var item in source.Cast<object>().ToList())
                action(item);
        }

        public static List<T> ToList<T>(this IEnumerable source)
        {
            return source.Cast<T>().ToList();
        }
    }
}
