// Stand-in for Syncfusion.SfNumericUpDown.XForms.ValueEventArgs: the new and the old value of a numeric up-down.
using System;

namespace Syncfusion.SfNumericUpDown.XForms
{
    public class ValueEventArgs : EventArgs
    {
        public ValueEventArgs(object value, object oldValue)
        {
            Value = value;
            OldValue = oldValue;
        }

        public object Value { get; }

        public object OldValue { get; }
    }
}
