/*
 * Constructs a content view whose layout comes from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OneClickSimpleQuotesListView : ContentView
    {
        public OneClickSimpleQuotesListView()
        {
            // Named XAML elements stay null until this call builds them.
            InitializeComponent();
        }
    }
}
