// Stand-in for Syncfusion.XForms.Buttons.SfSegmentItem: one segment of an SfSegmentedControl.
namespace Syncfusion.XForms.Buttons
{
    public class SfSegmentItem
    {
        public string Text { get; set; }
    }
}
