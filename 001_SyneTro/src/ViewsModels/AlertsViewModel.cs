/*
 * Exposes the shared alert buffer and handles actions on it. Create opens a fresh AlertPage only
 * when at least one symbol is eligible. Tapping an alert shows an action sheet: Edit pushes the
 * shared EditAlertPage loaded with that alert, and Delete asks ClientService to remove the alert.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using VFXConnections;
using SyneTro.Responses;
using SyneTro.Views;
using MvvmHelpers.Commands;
using System.Windows.Input;
using SyneTro.ViewModels;
using Xamarin.Forms;
using Xamarin.CommunityToolkit.Helpers;
using Acr.UserDialogs;

namespace SyneTro.ViewsModels
{
    public class AlertsViewModel : BaseViewModel
    {
        string result;
        public bool IsListEmpty
        {
            get => _isListEmpty;
            set { SetProperty(ref _isListEmpty, value); }
        }

        private bool _isListEmpty;
        /// <summary>
        /// Returns the buffer collection itself, not a copy, so additions and removals made
        /// elsewhere appear in the list directly.
        /// </summary>
        public ObservableCollection<Alert> Alerts => VertexAppManager.Instance.DataBuffer.AlertsBuffers;

        public ICommand CreateAlertCommand { get; }

        public ICommand AlertsTapCommand
        {
            get
            {
                // A new typed command is built on each read, and the tapped Alert is passed to
                // AlertTapped.
                return new MvvmHelpers.Commands.Command<Alert>(alert => AlertTapped(alert));
            }

        }

        public AlertsViewModel()
        {
            CreateAlertCommand = new MvvmHelpers.Commands.Command(ExecuteCreateAlert);
        }
        private async void ExecuteCreateAlert(object obj)
        {
            // As on the quotes page, the alert page is not opened while no symbol can be chosen.
            if (!VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values.Any(symbol => symbol.Type == 1 && symbol.IsVisible && symbol.IsUsed && symbol.Id != 1))
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("NoSymbols"), true, false);
                return;
            }
            // Each call builds a new page and stores it on VertexAppManager, replacing the
            // previous one.
            VertexAppManager.Instance.AlertPage = new AlertPage();

            await VertexAppManager.Instance.Navigation.PushAsync(VertexAppManager.Instance.AlertPage);


        }


        public async void AlertTapped(Alert alert)
        {
            try
            {
                // The choice comes back as the button's text, so the branches compare it with the
                // same localized strings; Cancel or dismissing the sheet matches neither branch.
                var actionSheetResult = await UserDialogs.Instance.ActionSheetAsync(alert.ConditionDescription + "(" + alert.SymbolName + ")", LocalizationResourceManager.Current.GetValue("Cancel"), null, null, LocalizationResourceManager.Current.GetValue("Edit"), LocalizationResourceManager.Current.GetValue("Delete"));
                result = actionSheetResult;


                if (result == LocalizationResourceManager.Current.GetValue("Edit"))
                {
                    if (VertexAppManager.Instance.ClientService == null)
                    {
                        return;
                    }

                    // The edit page is built once and kept on VertexAppManager. Later taps reuse
                    // it and reload its view model through FillData before pushing it again.
                    if (VertexAppManager.Instance.EditAlertPage == null)
                    {
                        VertexAppManager.Instance.EditAlertPage = new EditAlertPage(alert);

                        await VertexAppManager.Instance.Navigation.PushAsync(VertexAppManager.Instance.EditAlertPage);
                    }
                    else
                    {
                        VertexAppManager.Instance.EditAlertPage.alertsViewModel.FillData(alert);
                        await VertexAppManager.Instance.Navigation.PushAsync(VertexAppManager.Instance.EditAlertPage);
                    }



                }
                else if (result == LocalizationResourceManager.Current.GetValue("Delete"))
                {
                    if (VertexAppManager.Instance.ClientService == null)
                    {
                        return;
                    }
                    // Id, condition and type are sent as strings. Nothing is sent when
                    // ClientService is null.
                    VertexAppManager.Instance.ClientService.DeleteAlert(alert.AlertId.ToString(), alert.Condition.ToString(), alert.Type.ToString());


                }
            }
            catch (Exception)
            {

            }
        }
        public override void OnCallBack()
        {

        }
    }
}
