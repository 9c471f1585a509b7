/*
 * Backs the send-mail form. Recipients are either usernames typed into SenderUsernames or
 * departments picked from Departments, whose names GetSelectedDept appends to SenderUsernames and
 * whose IDs go to DeptIds. ExecuteSendMail checks network, recipients, subject and message in that
 * order, stops at the first failure with a toast and journal entry, and otherwise calls
 * SendMailToUN or SendMailToDept, confirms and pops the page.
 */
using System;
using System.Collections.ObjectModel;
using System.Timers;
using System.Windows.Input;
using SyneTro.Responses;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Linq;
using MvvmHelpers.Commands;
using Button = Xamarin.Forms.Button;
using Xamarin.CommunityToolkit.Helpers;

namespace SyneTro.ViewsModels
{
    public class SendMailViewModel : ViewModels.BaseViewModel
    {
        string _senderUsernames;
        /// <summary>
        /// Starts as the localized clients label, so IsClientSenderType is true until another type
        /// is selected.
        /// </summary>
        string _selectedSenderType = $"{LocalizationResourceManager.Current.GetValue("Clients")}";
        /// <summary>
        /// Starts empty; the public setter can replace it, and each item's IsSelected flag drives
        /// GetSelectedDept.
        /// </summary>
        ObservableCollection<Departement> _departments = new ObservableCollection<Departement>();
        bool _isPopupVisible;
        string _DeptIds;
        string _subject;
        string _message;

        Departement _selectedDepartment;

        public string SenderUsernames
        {
            get { return _senderUsernames; }
            set { SetProperty(ref _senderUsernames, value); }
        }


        public bool IsPopupVisible
        {
            get { return _isPopupVisible; }
            set { SetProperty(ref _isPopupVisible, value); }
        }
        public string DeptIds
        {
            get { return _DeptIds; }
            set { SetProperty(ref _DeptIds, value); }
        }

        public string Subject
        {
            get { return _subject; }
            set { SetProperty(ref _subject, value); }
        }
        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }
        public string SelectedSenderType
        {
            get { return _selectedSenderType; }
            set { SetProperty(ref _selectedSenderType, value); }
        }

        public Departement SelectedDepartment
        {
            get
            {
                return _selectedDepartment;
            }
            set
            {
                SetProperty(ref _selectedDepartment, value);
                
            }
        }

        public ObservableCollection<Departement> Departments
        {
            get { return _departments; }
            set
            {
                SetProperty(ref _departments, value);
            }
        }

        public ICommand SendMailCommand { get; }
        public ICommand SelectDeptCommand { get; }

        public SendMailViewModel()
        {
            SendMailCommand = new Xamarin.Forms.Command(ExecuteSendMail);
            SelectDeptCommand = new Xamarin.Forms.Command(() => GetSelectedDept());
        }

        void GetSelectedDept()
        {
            // Scans every department on each call, so earlier picks are seen again and skipped by
            // the duplicate check.
            for (int i = 0; i < Departments.Count; i++)
            {
                if (Departments[i].IsSelected)
                {
                    // The first selected department starts both lists with no leading separator.
                    if (string.IsNullOrEmpty(SenderUsernames))
                    {
                        SenderUsernames = Departments[i].Name ?? "";
                        DeptIds = Departments[i].ID.ToString() ?? "";
                    }
                    else if (!(", " + SenderUsernames.Trim() + ", ").Contains(", " + Departments[i].Name + ", "))
                    {
                        SenderUsernames += ", " + Departments[i].Name;
                        // Each added name appends its ID to DeptIds with the same separator.
                        DeptIds += ", " + Departments[i].ID.ToString();
                    }
                }
            }
        }

        private async void ExecuteSendMail(object obj)
        {
            // Without internet access the method returns silently, with no toast.
            if (Xamarin.Essentials.Connectivity.NetworkAccess != NetworkAccess.Internet) return;

            if (string.IsNullOrEmpty(SenderUsernames))
            {
                App.ToastMSG(message: $"{LocalizationResourceManager.Current.GetValue("SenderUsernameEmpty")}");
                App.SaveInJournal("Enter sender's username before sending new Email for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                return;
            }
            // In department mode an empty DeptIds clears SenderUsernames, dropping names typed by
            // hand.
            if (!IsClientSenderType() && string.IsNullOrEmpty(DeptIds))
            {
                SenderUsernames = "";
                App.ToastMSG(message: $"{LocalizationResourceManager.Current.GetValue("InvalidDept")}");
                App.SaveInJournal("Cannot send email, Invalid Department for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                return;

            }
            // Subject and Message are checked only for null or empty, so whitespace-only text
            // passes.
            if (string.IsNullOrEmpty(Subject))
            {
                App.ToastMSG(message: $"{LocalizationResourceManager.Current.GetValue("EmptySubject")}");
                App.SaveInJournal("Subject is Empty for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                return;
            }
            if (string.IsNullOrEmpty(Message))
            {
                App.ToastMSG(message: $"{LocalizationResourceManager.Current.GetValue("EmptyMsg")}");
                App.SaveInJournal("Message is Empty for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                return;
            }

            // The text "Client(s)" or the localized clients label sends usernames to SendMailToUN.
            // Any other sender type sends DeptIds to SendMailToDept.
            if (IsClientSenderType())
            {
                VertexAppManager.Instance.ClientService.SendMailToUN(SenderUsernames, Subject, Message);
            }
            else
            {
                VertexAppManager.Instance.ClientService.SendMailToDept(DeptIds, Subject, Message);
            }

            // The success toast and journal entry follow the service call without checking any
            // result of it; Iswarning false marks the toast as non-warning.
            App.ToastMSG(message: $"{LocalizationResourceManager.Current.GetValue("EmailSent")}", Iswarning: false);
            App.SaveInJournal("Mail Sent for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
            // The pop is awaited, so the method finishes only after navigation completes.
            await VertexAppManager.Instance.Navigation.PopAsync();
        }

        private bool IsClientSenderType()
        {
            // Exact, case-sensitive string comparison against both labels.
            return SelectedSenderType == "Client(s)"
                || SelectedSenderType == $"{LocalizationResourceManager.Current.GetValue("Clients")}";
        }

        public override void OnCallBack()
        {
            
        }
    }
    
}
