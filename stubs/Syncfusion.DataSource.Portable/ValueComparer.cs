// Part of the Syncfusion.DataSource stand-in: orders property values (nulls first, then by IComparable or text).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Syncfusion.DataSource
{
    internal class ValueComparer : IComparer<object>
    {
        public static readonly ValueComparer Instance = new ValueComparer();

        public int Compare(object x, object y)
        {
            if (x == null || y == null)
                return x == null ? (y == null ? 0 : -1) : 1;
            if (x is string || y is string)
                return string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
            if (x.GetType() == y.GetType() && x is IComparable)
                return Comparer.Default.Compare(x, y);
            if (IsNumber(x) && IsNumber(y))
                return Convert.ToDecimal(x).CompareTo(Convert.ToDecimal(y));
            return string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
        }

        private static bool IsNumber(object value)
        {
            var code = Convert.GetTypeCode(value);
            return code >= TypeCode.SByte && code <= TypeCode.Decimal;
        }
    }
}
