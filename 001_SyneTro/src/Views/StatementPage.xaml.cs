using System;
using System.ComponentModel;
using System.Globalization;
using SyneTro.ViewsModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatementPage : ContentPage
    {
        public StatementsViewModel ViewModel => BindingContext as StatementsViewModel;

        public StatementPage()
        {
            InitializeComponent();
            // The picker text is null when no account is current.
            picker.Text = VertexAppManager.Instance.DataBuffer.CurrentAccount?.AccountId.ToString();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            VertexAppManager.Instance.Navigation.PopAsync();
        }

        private void SfCheckBox_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Keeps the buffered cancelled-orders flag in step with the check box.
            VertexAppManager.Instance.DataBuffer.ReportWithCancelledOrders = ViewModel.WithCanclledOrders;
        }

        /// <summary>
        /// Asks the server for the statement of the current account between the two picked
        /// moments (sent in the server's time zone); the last reply builds the PDF on a GridPage.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            var buffer = VertexAppManager.Instance.DataBuffer;
            var session = VertexAppManager.Instance.ClientService;
            // Without a current account or a client session, the click does nothing.
            if (buffer.CurrentAccount == null || session == null)
            {
                return;
            }
            // Minutes from device time to server time, e.g. ServerGmt 3 and GmtOffset 2 give 180 -
            // 120 = 60.
            int shift = (int)(buffer.GlobalsBuffer.ServerGmt * 60) - (int)(buffer.GmtOffset * 60);
            // The invariant culture keeps the date separators and digits the same on every device
            // locale.
            string from = (FromDatePicker.Date + FromTimePicker.Time).AddMinutes(shift).ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            string to = (ToDatePicker.Date + ToTimePicker.Time).AddMinutes(shift).ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            string account = buffer.CurrentAccount.AccountId.ToString();
            buffer.ReportFromDate = from;
            buffer.ReportTODate = to;
            buffer.ReportAccount = buffer.CurrentAccount;
            buffer.ReportSelectedAccount = account;
            buffer.ReportWithCancelledOrders = ViewModel.WithCanclledOrders;
            // Clears rows from the previous report so the new replies don't mix with them.
            buffer.StatementTransBuffer.Clear();
            buffer.StatementPositionsBuffer.Clear();
            buffer.ReportsPage = new GridPage();
            // The report page is pushed before the three requests are sent.
            await Navigation.PushModalAsync(buffer.ReportsPage);
            session.GetStatementReport(session.SelectedClientID, account, from, to);
            session.GetTransStatementReport(session.SelectedClientID, account, from, to);
            session.GetPosStatementReport(session.SelectedClientID, account, from, to);
        }
    }
}
