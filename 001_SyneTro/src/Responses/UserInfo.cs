using SQLite;

namespace SyneTro
{
    /// <summary>
    /// Saved login, one row of the UsersInfoList table per account and server. Connected and
    /// OTPEnabled describe the running session and are not stored.
    /// </summary>
    [Table("UsersInfoList")]
    public class UserInfo : MvvmHelpers.ObservableObject
    {
        public long AccountID { get; set; }
        public string ServerName { get; set; }
        private string _username;
        public string Username
        {
            get { return _username; }
            set { SetProperty(ref _username, value); }
        }
        public string Password { get; set; }
        private string _fullName;
        public string FullName
        {
            get { return _fullName; }
            set { SetProperty(ref _fullName, value); }
        }
        private bool _autoLogin;
        public bool AutoLogin
        {
            get { return _autoLogin; }
            set { SetProperty(ref _autoLogin, value); }
        }
        private bool _isCurrentLogin;
        public bool IsCurrentLogin
        {
            get { return _isCurrentLogin; }
            set { SetProperty(ref _isCurrentLogin, value); }
        }
        [Ignore]
        public bool Connected { get; set; }
        [Ignore]
        public bool OTPEnabled { get; set; }
    }
}
