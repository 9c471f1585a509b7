// Stand-in for Syncfusion.XForms.Buttons.SelectionChangedEventArgs: the segment now selected.
using System;

namespace Syncfusion.XForms.Buttons
{
    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(int index)
        {
            Index = index;
        }

        public int Index { get; }
    }
}
