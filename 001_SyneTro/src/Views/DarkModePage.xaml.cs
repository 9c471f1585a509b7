/*
 * On leaving, the page compares the stored theme preference with the view model's FirstTimeValue
 * and, if they differ, replaces an existing chart tab with a new WebChartPage.
 */
using System;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyneTro.ViewsModels;

namespace SyneTro.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DarkModePage : ContentPage {

        public DarkModeViewModel ViewModel { get { return this.BindingContext as DarkModeViewModel; } }

        public DarkModePage() {
            InitializeComponent();
        }

        protected override void OnDisappearing() {


            // The comparison ignores case.
            if (!string.Equals(ViewModel.FirstTimeValue, App.ReadPreferences("AppThemeMode"), StringComparison.OrdinalIgnoreCase)) {
                // Only rebuilds when a chart page already exists; the new one goes into the main
                // page's second child.
                if (VertexAppManager.Instance.WebChartPage != null) {
                    VertexAppManager.Instance.WebChartPage = null;
                    ((MultiPage<Page>)VertexAppManager.Instance.MainPage).Children[1] = new WebChartPage();

                }
            }
            base.OnDisappearing();

        }

    }
}
