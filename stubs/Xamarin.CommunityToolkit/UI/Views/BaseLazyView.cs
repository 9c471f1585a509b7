// Stand-in for Xamarin.CommunityToolkit.UI.Views.BaseLazyView: a view whose content a subclass
// loads later, and which says when that is done.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    public abstract class BaseLazyView : ContentView
    {
        internal static readonly BindablePropertyKey IsLoadedPropertyKey =
            BindableProperty.CreateReadOnly(nameof(IsLoaded), typeof(bool), typeof(BaseLazyView), false);

        public static readonly BindableProperty IsLoadedProperty = IsLoadedPropertyKey.BindableProperty;

        public bool IsLoaded
        {
            get { return (bool)GetValue(IsLoadedProperty); }
        }

        public abstract ValueTask LoadViewAsync();

        protected void SetIsLoaded(bool isLoaded)
        {
            SetValue(IsLoadedPropertyKey, isLoaded);
        }
    }
}
