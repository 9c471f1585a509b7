// Stand-in for Syncfusion.ListView.XForms.DragStartMode.
using System;

namespace Syncfusion.ListView.XForms
{
    [Flags]
    public enum DragStartMode
    {
        None = 0,
        OnHold = 1,
        OnDragIndicator = 2
    }
}
