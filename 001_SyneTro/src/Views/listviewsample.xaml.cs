/*
 * Page that, when constructed, takes a one-time filtered list of symbols from the shared data
 * buffer.
 */
using System.Collections.Generic;
using System.Linq;
using SyneTro.Responses;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class listviewsample : ContentPage
    {
        public List<MWSymbol> xxx;
        public listviewsample()
        {
            // Keeps visible, used, displayed symbols of type 1 except id 1; ToList makes a
            // separate list, filled before InitializeComponent runs.
            this.xxx = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values.Where(symbol => symbol.Type == 1 && symbol.IsVisible && symbol.IsUsed && symbol.IsDisplay && symbol.Id != 1).ToList();
            InitializeComponent();
        }
    }
}
