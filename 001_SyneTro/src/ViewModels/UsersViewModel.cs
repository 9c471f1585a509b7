using System.Collections.ObjectModel;
using System.Windows.Input;
using SyneTro.Responses;
using Xamarin.Forms;

namespace SyneTro.ViewModels
{
    /// <summary>
    /// Name of the selected account's owner, shown in the flyout header, and the saved logins of
    /// the users page: a tap switches the session to one, X forgets one, Add opens AddClientPage.
    /// </summary>
    public class UsersViewModel : BaseViewModel
    {
        string username;
        public string Username
        {
            get => username;
            set => SetProperty(ref username, value);
        }

        public ObservableCollection<UserInfo> Users { get; } = new ObservableCollection<UserInfo>(VertexAppManager.Instance.LoginViewModel.AllUsersInfoList);

        public ICommand SwitchUserCommand => new Command<Syncfusion.ListView.XForms.ItemTappedEventArgs>(e => SwitchUser(e.ItemData as UserInfo));
        public ICommand DeleteUserCommand => new Command<UserInfo>(DeleteUser);
        public ICommand AddUserCommand => new Command(async () => await VertexAppManager.Instance.Navigation.PushAsync(new Views.AddClientPage()));

        public UsersViewModel()
        {
            SetUsername(VertexAppManager.Instance.DataBuffer.CurrentAccount);
        }

        public void SetUsername(Account account)
        {
            if (account == null)
            {
                return;
            }
            Username = $"{account.FirstName} {account.LastName}".Trim();
        }

        /// <summary>
        /// Logs in again as the saved user, on its own server, with the steps of adding a login.
        /// </summary>
        private void SwitchUser(UserInfo user)
        {
            if (user == null)
            {
                return;
            }
            AddUserViewModel.RefreshingAndLogout(user);
        }

        private void DeleteUser(UserInfo user)
        {
            Users.Remove(user);
            VertexAppManager.Instance.LoginViewModel.AllUsersInfoList.Remove(user);
            AddUserViewModel.RefreshUserInfoDatabase();
        }

        public override void OnCallBack()
        {
        }
    }
}
