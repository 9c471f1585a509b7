// Stand-in for Syncfusion.ListView.XForms.ResetSwipeEventArgs: the row whose swipe was reset.
using System;

namespace Syncfusion.ListView.XForms
{
    public class ResetSwipeEventArgs : EventArgs
    {
        public ResetSwipeEventArgs(int itemIndex, object itemData)
        {
            ItemIndex = itemIndex;
            ItemData = itemData;
        }

        public int ItemIndex { get; }

        public object ItemData { get; }
    }
}
