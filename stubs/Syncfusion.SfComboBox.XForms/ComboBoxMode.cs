// Stand-in for Syncfusion.XForms.ComboBox.ComboBoxMode: how a combo box takes its text.
namespace Syncfusion.XForms.ComboBox
{
    public enum ComboBoxMode
    {
        Classic
    }
}
