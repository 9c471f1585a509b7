/*
 * Lets the user compose a mail to clients or departments. Both constructors copy the shared
 * department buffer into the view model's Departments list. The receivers entry's focus handler
 * and the tap handler show the same action sheet to choose the receiver type. Picking a department
 * appends its name and ID to comma-separated strings on the view model, and changing the sender
 * type clears the names and shows the popup.
 */
using System;

using SyneTro.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SyneTro.ViewsModels;
using Xamarin.Essentials;
using Xamarin.CommunityToolkit.Helpers;
using Acr.UserDialogs;
using SyneTro.Responses;

namespace SyneTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendMailPage : ContentPage
    {

        /// <summary>
        /// Holds the latest action sheet choice; both handlers overwrite it before reading it.
        /// </summary>
        string result;
        /// <summary>
        /// Recomputed on each access as an as-cast of BindingContext, so it is null unless the
        /// binding context is a SendMailViewModel; the constructors use it only after
        /// InitializeComponent.
        /// </summary>
        public SendMailViewModel ViewModel => BindingContext as SendMailViewModel;
        public SendMailPage()
        {
           
            InitializeComponent();
            // Copies each buffered department in buffer order, because the department picker
            // handler looks departments up by index in this list.
            foreach(Departement department in VertexAppManager.Instance.DataBuffer.DepartmentsBuffer)
            {
               ViewModel.Departments.Add(department);
            }
            
        }
        /// <summary>
        /// Loads departments the same way, then prefills the receiver names and subject from the
        /// arguments.
        /// </summary>
        public SendMailPage(string username, string subject)
        {
            InitializeComponent();
            foreach (Departement department in VertexAppManager.Instance.DataBuffer.DepartmentsBuffer)
            {
                ViewModel.Departments.Add(department);
            }
            ViewModel.SenderUsernames = username;
            ViewModel.Subject = subject;
        }
         protected override void OnAppearing()
        {
            base.OnAppearing();
            
        

        }
        private void pickerDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selectedItem = (Picker)sender;
            // An index of -1 means nothing is selected, so no department is added.
            if(selectedItem.SelectedIndex != -1)
            {
                Departement selected = ViewModel.Departments[selectedItem.SelectedIndex];
                // The first pick sets both strings and later picks append with ", ". For example,
                // picking "A" (ID 3) and then "B" (ID 7) gives "A, B" and "3, 7". Picking the same
                // department twice appends it twice.
                if (string.IsNullOrEmpty(ViewModel.SenderUsernames))
                {
                    ViewModel.SenderUsernames = selected.Name;
                    ViewModel.DeptIds = selected.ID.ToString();
                }
                else
                {
                    ViewModel.SenderUsernames +=", " + selected.Name;
                    ViewModel.DeptIds +=", "+ selected.ID.ToString();
                }
            }
        }
        private void pickerSenderType_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selected = (Picker)sender;
            // Index 0 leaves everything unchanged; any other index clears the names and opens the
            // popup.
            if(selected.SelectedIndex != 0)
            {
                ViewModel.SenderUsernames = string.Empty;
                ViewModel.IsPopupVisible = true;
            }
        }

        public static void ShowKeyboard(View pView)
        {

        }

        /// <summary>
        /// The choice is compared with localized strings, so it matches in whatever language is
        /// current. Without internet access nothing changes except result, and Cancel matches
        /// neither branch.
        /// </summary>
        private async void CustomEntry_Focused(object sender, FocusEventArgs e)
        {
           
                var selected = await UserDialogs.Instance.ActionSheetAsync(LocalizationResourceManager.Current.GetValue("SelectReceiversType"), LocalizationResourceManager.Current.GetValue("Cancel"), null, default, new string[] { LocalizationResourceManager.Current.GetValue("Clients"), LocalizationResourceManager.Current.GetValue("Depts") });
                    result = selected;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {

                        if (result == LocalizationResourceManager.Current.GetValue("Clients"))
                        {
                            ViewModel.SelectedSenderType = LocalizationResourceManager.Current.GetValue("Clients");
                            recievers.Focus();
                        }
                        else if (result == LocalizationResourceManager.Current.GetValue("Depts"))
                        {
                            // Clears the names so the next department pick starts a new list
                            // through the first branch of the picker handler.
                            ViewModel.IsPopupVisible = true;
                            ViewModel.SelectedSenderType = LocalizationResourceManager.Current.GetValue("Depts");
                            recievers.Unfocus();
                            ViewModel.SenderUsernames = string.Empty;
                        }

                    }
       

        }

        /// <summary>
        /// Runs the same receiver-type flow as the focus handler, started by a tap instead.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
           
               var selected = await UserDialogs.Instance.ActionSheetAsync(LocalizationResourceManager.Current.GetValue("SelectReceiversType"), LocalizationResourceManager.Current.GetValue("Cancel"), null, default, new string[] { LocalizationResourceManager.Current.GetValue("Clients"), LocalizationResourceManager.Current.GetValue("Depts") });
               result = selected;
                if(Connectivity.NetworkAccess == NetworkAccess.Internet)
                {

                    if (result == LocalizationResourceManager.Current.GetValue("Clients"))
                    {
                        ViewModel.SelectedSenderType = LocalizationResourceManager.Current.GetValue("Clients");
                        recievers.Focus();
                    }
                    else if (result == LocalizationResourceManager.Current.GetValue("Depts"))
                    {
                        ViewModel.IsPopupVisible = true;
                        ViewModel.SelectedSenderType = LocalizationResourceManager.Current.GetValue("Depts");
                        recievers.Unfocus();
                        ViewModel.SenderUsernames = string.Empty;
                    }

                }


        }
    }
}
