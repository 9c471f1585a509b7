// Stand-in for Syncfusion.ListView.XForms.SwipeStartedEventArgs: the row whose swipe starts; Cancel stops it.
using System;

namespace Syncfusion.ListView.XForms
{
    public class SwipeStartedEventArgs : EventArgs
    {
        public SwipeStartedEventArgs(int itemIndex, object itemData)
        {
            ItemIndex = itemIndex;
            ItemData = itemData;
        }

        public int ItemIndex { get; }

        public object ItemData { get; }

        public bool Cancel { get; set; }
    }
}
