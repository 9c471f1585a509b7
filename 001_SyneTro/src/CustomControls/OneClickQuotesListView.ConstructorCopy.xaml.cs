/*
 * Code-behind for a XAML content view whose constructor builds its compiled markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OneClickQuotesListView : ContentView
    {
        public OneClickQuotesListView()
        {
            // Without this call, the XAML-declared children are never created.
            InitializeComponent();
        }
    }
}
