using SQLite;

namespace SyneTro.Responses
{
    /// <summary>
    /// Trading account or client row of the accounts list. The login's chosen account is kept in
    /// the SelectedAccounts table, keyed by LoginId.
    /// </summary>
    [Table("SelectedAccounts")]
    public class Account
    {
        /// <summary>
        /// When the commission of a deal is charged: on opening or on closing.
        /// </summary>
        public enum CommCalTypeEnum
        {
            ON_OPEN_TYPE = 0,
            ON_CLOSE_TYPE = 1
        }

        public string LoginId { get; set; }
        public long ClientId { get; set; }
        public long AccountId { get; set; }
        public long AccountType { get; set; }
        public long ClientType { get; set; }
        public string parentId { get; set; }
        public string username { get; set; }
        public string name { get; set; }
        public string FirstName { get; set; } = "";
        public string SecondName { get; set; } = "";
        public string ThirdName { get; set; } = "";
        public string LastName { get; set; } = "";
        public string Email { get; set; }
        public bool IsDemo { get; set; }
        public bool DemoAccount { get; set; }
        public bool MarginAccount { get; set; }
        public bool EnableHedging { get; set; }
        public bool isLocked { get; set; }
        public bool ReadOnly { get; set; }
        public bool Liquidated { get; set; }
        public bool DontLiquidate { get; set; }
        public bool LockLiquidate { get; set; }
        public decimal Margin { get; set; }
        public CommCalTypeEnum ComCalcType { get; set; }
    }
}
