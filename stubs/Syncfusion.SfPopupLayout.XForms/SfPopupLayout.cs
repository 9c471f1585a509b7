// Stand-in for Syncfusion.XForms.PopupLayout.SfPopupLayout: while IsOpen (two-way) is true it holds its PopupView, built afresh
// from its templates at each opening, as a child; closing removes it.
using Xamarin.Forms;

namespace Syncfusion.XForms.PopupLayout
{
    public class SfPopupLayout : Grid
    {
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfPopupLayout), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfPopupLayout)b).Show((bool)n));

        PopupView popupView = new PopupView();

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public PopupView PopupView
        {
            get { return popupView; }
            set
            {
                Show(false);
                popupView = value ?? new PopupView();
                Show(IsOpen);
            }
        }

        void Show(bool open)
        {
            if (open)
            {
                Children.Add(popupView);
                popupView.Open(this);
            }
            else if (Children.Remove(popupView))
            {
                popupView.Content = null;
            }
        }
    }
}
