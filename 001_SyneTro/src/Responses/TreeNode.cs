using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace SyneTro.Responses
{
    /// <summary>
    /// Node of the accounts tree: a client (AccountID 0) with its sub-clients and accounts as
    /// Children, or an account leaf.
    /// </summary>
    public class TreeNode : MvvmHelpers.ObservableObject
    {
        public TreeNode()
        {
            Children = new List<TreeNode>();
        }

        public string ClientID { get; set; }
        public string ParentID { get; set; }
        public string ClientType { get; set; }
        public long AccountID { get; set; }
        public long AccountType { get; set; }
        public string ClientName { get; set; }
        public string NameOnly { get; set; }
        public string Username { get; set; }
        public bool IsMargin { get; set; }
        public bool DemoAccount { get; set; }
        public bool DontLiquidate { get; set; }
        public bool LockLiquidate { get; set; }
        public TreeNode ParentClient { get; set; }
        public List<TreeNode> Children { get; set; }

        private string _icon;
        /// <summary>
        /// Glyph of the icon font; may be given as an entity such as "&amp;#xE813".
        /// </summary>
        public string Icon
        {
            get { return _icon; }
            set { SetProperty(ref _icon, value); }
        }
        private Color _textColor;
        public Color TextColor
        {
            get { return _textColor; }
            set { SetProperty(ref _textColor, value); }
        }
        private Color _bgColor;
        public Color BGColor
        {
            get { return _bgColor; }
            set { SetProperty(ref _bgColor, value); }
        }

        /// <summary>
        /// Turns an entity-coded Icon ("&amp;#xE813" or "&amp;#59411") into its character, so a label
        /// in the icon font shows the glyph.
        /// </summary>
        public void FillIcon()
        {
            if (string.IsNullOrEmpty(Icon) || !Icon.StartsWith("&#"))
                return;
            string code = Icon.Substring(2).TrimEnd(';');
            int value;
            bool ok = code.StartsWith("x", StringComparison.OrdinalIgnoreCase)
                ? int.TryParse(code.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value)
                : int.TryParse(code, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            if (ok)
                Icon = char.ConvertFromUtf32(value);
        }
    }
}
