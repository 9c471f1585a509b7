// Stand-in for Syncfusion.ListView.XForms.DragDropController: the list's drag-and-drop settings.
namespace Syncfusion.ListView.XForms
{
    public class DragDropController
    {
        public bool UpdateSource { get; set; }
    }
}
