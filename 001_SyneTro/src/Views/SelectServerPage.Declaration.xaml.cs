using Xamarin.Forms;
using SyneTro.Helper;
using SyneTro.ViewModels;

namespace SyneTro.Views
{
    public partial class SelectServerPage : ContentPage
    {
    }
}
