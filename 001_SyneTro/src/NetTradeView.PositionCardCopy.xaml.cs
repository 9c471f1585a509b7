/*
 * A Xamarin.Forms view whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SyneTro.ViewModels;

namespace SyneTro
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NetTradeView : ContentView
	{
		public NetTradeView()
		{
			// Builds the XAML-declared controls, which don't exist before this call.
			InitializeComponent ();
		}
	}
}
