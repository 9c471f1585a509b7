// Stand-in for Syncfusion.ListView.XForms.SwipingEventArgs: the row being swiped and the direction.
using System;

namespace Syncfusion.ListView.XForms
{
    public class SwipingEventArgs : EventArgs
    {
        public SwipingEventArgs(int itemIndex, object itemData, SwipeDirection swipeDirection)
        {
            ItemIndex = itemIndex;
            ItemData = itemData;
            SwipeDirection = swipeDirection;
        }

        public int ItemIndex { get; }

        public object ItemData { get; }

        public SwipeDirection SwipeDirection { get; }
    }
}
