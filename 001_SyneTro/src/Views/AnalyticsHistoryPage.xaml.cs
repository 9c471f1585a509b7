/*
 * Shows the buffered history analytics entries for one symbol, titled with that symbol, and
 * returns to the previous page on tap. The constructor runs InitializeComponent before LoadData
 * because LoadData writes to controls the XAML creates.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnalyticsHistoryPage : ContentPage
    {
        public AnalyticsHistoryPage(string SelectedSymbol)
        {
            InitializeComponent();
            LoadData(SelectedSymbol);
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopAsync();
        }

        public void LoadData(string _Title)
        {
            try
            {
                TitleTex.Text = _Title;
                // On an empty buffer, ItemsSource is left as the XAML set it.
                if (VertexAppManager.Instance.DataBuffer.HistoryAnalyticsBuffer.Count > 0)
                {
                    // The filter is deferred, so matching runs when the collection view enumerates
                    // it, not inside this try.
                    collectionView.ItemsSource = VertexAppManager.Instance.DataBuffer.HistoryAnalyticsBuffer.Where(p => p.SymbolName == _Title);
                }
            }
            catch (Exception e)
            {
                VertexAppManager.Instance.TrackError(e);
            }
        }
    }
}
