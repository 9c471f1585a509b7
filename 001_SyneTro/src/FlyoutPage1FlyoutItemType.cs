namespace SyneTro
{
    /// <summary>
    /// Side-menu entries; each value is the Index of its FlyoutPage1FlyoutMenuItem.
    /// </summary>
    public enum FlyoutPage1FlyoutItemType
    {
        Quotes = 1,
        AccountsTree = 2,
        NetTrade = 3,
        Chart = 4,
        Analytics = 5,
        Journal = 6,
        Deposit = 7,
        Mails = 8,
        News = 9,
        Alerts = 10,
        DemoAccount = 11,
        Realaccount = 12,
        Setting = 13,
        About = 14,
        Statements = 15
    }
}
