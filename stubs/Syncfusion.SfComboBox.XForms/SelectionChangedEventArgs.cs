// Stand-in for Syncfusion.XForms.ComboBox.SelectionChangedEventArgs: the item a combo box now has selected.
using System;

namespace Syncfusion.XForms.ComboBox
{
    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }
}
