using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using SyneTro.Responses;
using Xamarin.CommunityToolkit.Helpers;

namespace SyneTro.ServerMessages
{
    /// <summary>
    /// Fills the accounts buffer from the login's account rows, selects the saved account (or the
    /// first real one) and goes on with the login chain by asking for the symbols.
    /// </summary>
    class HandleAccountsRequest : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            var DataBuffer = VertexAppManager.Instance.DataBuffer;
            var ClientService = VertexAppManager.Instance.ClientService;
            DataBuffer.AccountsBuffer.Clear();
            // Rows without the field separator (a NO_ROWS reply) carry no account.
            foreach (string row in ProcessParameters.Where(x => x.Contains("R,@")))
            {
                DataBuffer.AccountsBuffer.Add(ParseAccount(row));
            }

            // The account saved by SelectAccount wins while the server still lists it.
            Account saved = VertexAppManager.Instance.DBConn.getSelectedAccount(ClientService.LoginClientID.ToString());
            Account account = saved == null ? null : DataBuffer.AccountsBuffer.FirstOrDefault(x => x.AccountId == saved.AccountId && x.AccountId > 0);
            if (account == null)
                account = DataBuffer.AccountsBuffer.FirstOrDefault(x => x.AccountId > 0);
            if (account == null)
            {
                UserDialogs.Instance.HideLoading();
                ClientService.LoginViewModel.Loading = false;
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("NoAccount"), true, false);
                App.SaveInJournal($"No account for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}");
                return;
            }

            DataBuffer.CurrentAccount = account;
            DataBuffer.SelectedAccount = account.AccountId;
            DataBuffer.SelectedClient = account.ClientId;
            DataBuffer.AccountSummary.SelectedAccount = account;
            ClientService.SelectedAccountID = account.AccountId;
            ClientService.SelectedClientID = account.ClientId;
            VertexAppManager.Instance.SelectedAccount = account.AccountId;
            var UserInfo = VertexAppManager.Instance.LoginViewModel.UserInfo;
            UserInfo.AccountID = account.AccountId;
            UserInfo.FullName = string.Join(" ", new[] { account.FirstName, account.SecondName, account.ThirdName, account.LastName }.Where(x => !string.IsNullOrEmpty(x)));
            App.SaveInJournal($"Client {account.username}: {account.AccountId} is Selected Under {UserInfo.ServerName} Server.");

            ClientService.GetSymbols();
        }

        /// <summary>
        /// One account row, fields split by "R,@": 0 ClientId, 1 AccountId (0 or less for a client
        /// without account), 2 AccountType, 3 IsDemo, 4 isLocked, 5 Liquidated, 6 Margin, 7 ParentId,
        /// 8 MarginAccount, 9 ClientType, 10-13 first, second, third and last name, 14 username,
        /// 15 ReadOnly, 16 Email, 17 EnableHedging, 18 DontLiquidate, 19 LockLiquidate.
        /// </summary>
        internal static Account ParseAccount(string row)
        {
            string[] str = row.Split(new string[] { "R,@" }, StringSplitOptions.None);
            return new Account()
            {
                LoginId = VertexAppManager.Instance.ClientService.LoginClientID.ToString(),
                ClientId = long.Parse(str[0]),
                AccountId = long.Parse(str[1]),
                AccountType = long.Parse(str[2]),
                IsDemo = str[3] == "1",
                DemoAccount = str[3] == "1",
                isLocked = str[4] == "1",
                Liquidated = str[5] == "1",
                Margin = decimal.Parse(str[6]),
                parentId = str[7],
                MarginAccount = str[8] == "1",
                ClientType = long.Parse(str[9]),
                FirstName = str[10],
                SecondName = str[11],
                ThirdName = str[12],
                LastName = str[13],
                name = str[12],
                username = str[14],
                ReadOnly = str[15] == "1",
                Email = str[16],
                EnableHedging = str[17] == "1",
                DontLiquidate = str[18] == "1",
                LockLiquidate = str[19] == "1"
            };
        }
    }
}
