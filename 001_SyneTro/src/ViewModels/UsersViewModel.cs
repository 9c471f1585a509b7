using SyneTro.Responses;

namespace SyneTro.ViewModels
{
    /// <summary>
    /// Name of the selected account's owner, shown in the flyout header.
    /// </summary>
    public class UsersViewModel : BaseViewModel
    {
        string username;
        public string Username
        {
            get => username;
            set => SetProperty(ref username, value);
        }

        public void SetUsername(Account account)
        {
            if (account == null)
            {
                return;
            }
            Username = $"{account.FirstName} {account.LastName}".Trim();
        }

        public override void OnCallBack()
        {
        }
    }
}
