// Stand-in for Syncfusion.XForms.Shimmer.SfShimmer: shows its Content once IsActive is off (a placeholder while active).
using Xamarin.Forms;

namespace Syncfusion.XForms.Shimmer
{
    public class SfShimmer : ContentView
    {
        public static readonly BindableProperty IsActiveProperty = BindableProperty.Create(nameof(IsActive), typeof(bool), typeof(SfShimmer), true,
            propertyChanged: (b, o, n) => ((SfShimmer)b).ShowContent());

        public bool IsActive { get => (bool)GetValue(IsActiveProperty); set => SetValue(IsActiveProperty, value); }

        public ShimmerTypes Type { get; set; }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == ContentProperty.PropertyName)
                ShowContent();
        }

        /// <summary>
        /// While IsActive nothing is shown here, unlike Syncfusion's shimmer.
        /// </summary>
        private void ShowContent()
        {
            if (Content != null)
                Content.IsVisible = !IsActive;
        }
    }
}
