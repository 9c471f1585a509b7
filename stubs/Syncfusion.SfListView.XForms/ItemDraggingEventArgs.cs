// Stand-in for Syncfusion.ListView.XForms.ItemDraggingEventArgs: a step of a row's drag.
using System;

namespace Syncfusion.ListView.XForms
{
    public class ItemDraggingEventArgs : EventArgs
    {
        public ItemDraggingEventArgs(DragAction action, object itemData)
        {
            Action = action;
            ItemData = itemData;
        }

        public DragAction Action { get; }

        public object ItemData { get; }
    }
}
