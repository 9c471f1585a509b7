// Stand-in for Syncfusion.ListView.XForms.ScrollStateChangedEventArgs: the list's new scroll state.
using System;

namespace Syncfusion.ListView.XForms
{
    public class ScrollStateChangedEventArgs : EventArgs
    {
        public ScrollStateChangedEventArgs(ScrollState scrollState)
        {
            ScrollState = scrollState;
        }

        public ScrollState ScrollState { get; }
    }
}
