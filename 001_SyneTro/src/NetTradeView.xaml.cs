/*
 * Builds the net trade view, registers it with the shared app manager and links it both ways with
 * the manager's view model.
 */
using System;
using SyneTro.ViewModels;
using Syncfusion.ListView.XForms;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.ComboBox;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.DataSource;

namespace SyneTro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NetTradeView : ContentView
    {
        public NetTradeView()
        {
            InitializeComponent();
            ApplyBindings();

            VertexAppManager.Instance.NetTradePage = this;

            BindingContext = VertexAppManager.Instance.NetTradeViewModel;

            // ViewModel reads BindingContext, so this must follow the assignment above or it would
            // be null here.
            ViewModel.NetTradePage = this;
        }

        
        /// <summary>
        /// Null whenever the binding context is not a NetTradeViewModel.
        /// </summary>
        public NetTradeViewModel ViewModel => BindingContext as NetTradeViewModel;

        public DataSource TradeListDataSource => TradesView.DataSource;

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
        }
    }
}
