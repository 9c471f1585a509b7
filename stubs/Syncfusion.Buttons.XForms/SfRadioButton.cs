// Stand-in for Syncfusion.XForms.Buttons.SfRadioButton: a check box that a tap only checks; checking it unchecks the other buttons of its SfRadioGroup.
namespace Syncfusion.XForms.Buttons
{
    public class SfRadioButton : SfCheckBox
    {
        protected override string DisplayText => (IsChecked ? "(o) " : "( ) ") + Text;

        protected override void Toggle()
        {
            IsChecked = true;
        }

        protected override void OnCheckedChanged()
        {
            base.OnCheckedChanged();
            if (IsChecked && Parent is SfRadioGroup group)
                foreach (var child in group.Children)
                    if (child is SfRadioButton other && other != this)
                        other.IsChecked = false;
        }
    }
}
