/*
 * Builds the account and client tree for the tree page from the app's account buffer and filters
 * it by text. The constructor runs FillList, which turns each buffer entry into a TreeNode in
 * AllNodes and then links the nodes into a tree rooted at the logged-in client's node, stored in
 * Source. DisplaySource starts as that tree. ConvertIntoSimpleList then collects the tree's leaf
 * nodes into SearchList, which SearchExecute filters each time SearchCommand runs. The order
 * matters: SearchList must be created after FillList and before the tree is flattened, and search
 * only sees the leaves collected at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SyneTro.Models;
using SyneTro.Responses;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SyneTro.ViewModels
{
    public class TreeViewModel : BaseViewModel
    {

        /// <summary>
        /// Flat list of leaf nodes only; nodes that have children never appear in search results.
        /// </summary>
        private List<TreeNode> _searchList;
        public ICommand SearchCommand { get; }
        public List<TreeNode> SearchList
        {
            get { return _searchList; }
            set
            {
                SetProperty(ref _searchList, value);
            }
        }

        /// <summary>
        /// Root nodes of the full tree; assigned only while the constructor runs, and what
        /// DisplaySource falls back to when the query is empty or filtering fails.
        /// </summary>
        private List<TreeNode> _source;
        public List<TreeNode> Source
        {
            get { return _source; }
            set
            {
                SetProperty(ref _source, value);
            }
        }

        /// <summary>
        /// What the page shows: either the very list instance held in Source or a new flat list of
        /// matching leaves.
        /// </summary>
        private List<TreeNode> _displaySource;
        public List<TreeNode> DisplaySource
        {
            get { return _displaySource; }
            set
            {
                SetProperty(ref _displaySource, value);
            }
        }


        /// <summary>
        /// Every node built from the account buffer, in buffer order, before the nodes are linked
        /// into a tree.
        /// </summary>
        private List<TreeNode> _allNodes;
        public List<TreeNode> AllNodes
        {
            get
            {
                return _allNodes;
            }
            set
            {
                SetProperty(ref _allNodes, value);
            }
        }

        /// <summary>
        /// Recomputed after every search so the page can show an empty state.
        /// </summary>
        private bool _isListEmpty;
        public bool IsListEmpty
        {
            get { return _isListEmpty; }
            set
            {
                SetProperty(ref _isListEmpty, value);
            }
        }

        public SyneTro.Views.TreePage TreePage { get; internal set; }

        public TreeViewModel()
        {

            // Empty lists keep these properties non-null if FillList fails before assigning
            // Source; FillList appends to AllNodes, so that list must exist first.
            Source = new List<TreeNode>();
            DisplaySource = new List<TreeNode>();
            AllNodes = new List<TreeNode>();

            FillList();
            DisplaySource = Source;

            SearchCommand = new Command<string>((query) => { SearchExecute(query); });
            SearchList = new List<TreeNode>();
            // Runs after FillList so Source already holds the built tree; it appends to SearchList
            // without clearing it.
            ConvertIntoSimpleList(Source);
        }


        /// <summary>
        /// Matches leaves whose account id text or NameOnly contains the query, ignoring case; e.g.
        /// query "12" matches account 5123. A whitespace-only query takes neither branch, so
        /// DisplaySource keeps its current value while IsListEmpty is still recomputed.
        /// </summary>
        private void SearchExecute(string SearchText)
        {
            try
            {
                if (string.IsNullOrEmpty(SearchText))
                    DisplaySource = Source;
                else if (SearchText.Trim().Length > 0)
                    DisplaySource = new List<TreeNode>(SearchList.Where(x => x.AccountID.ToString().IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0 || x.NameOnly.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0));
                IsListEmpty = DisplaySource.Count == 0;
            }
            catch (Exception ex)
            {
                // Any failure while filtering, such as IndexOf throwing on a null NameOnly, falls
                // back to the full tree.
                DisplaySource = Source;
                IsListEmpty = DisplaySource.Count == 0;
            }

        }

        /// <summary>
        /// Depth-first walk that appends only childless nodes to SearchList, in tree order.
        /// </summary>
        private void ConvertIntoSimpleList(List<TreeNode> list)
        {

            foreach (var item in list)
            {
                if (item.Children.Count == 0)
                {
                    SearchList.Add(item);
                }
                else
                {
                    ConvertIntoSimpleList(item.Children);
                }
            }
        }

        /// <summary>
        /// Reads the account buffer once. Entries with AccountId above zero become account nodes
        /// with account flags and selection colouring; the others become client nodes with only
        /// names, ids and a theme text colour. An exception is passed to TrackError; if it happens
        /// before the tree is built, Source keeps the empty list from the constructor.
        /// </summary>
        private void FillList()
        {
            try
            {
                VertexAppManager.Instance.DataBuffer.AccountsBuffer.ForEach(ClientItem =>
                {
                    if (ClientItem.AccountId > 0)
                    {
                        TreeNode node = new TreeNode();
                        node.ClientID = ClientItem.ClientId.ToString();
                        node.ClientType = ClientItem.ClientType.ToString();
                        node.Icon = "&#xE813";
                        node.ParentID = ClientItem.parentId.ToString();
                        node.AccountID = ClientItem.AccountId;
                        // ClientName puts the account id in front of the trimmed names, e.g. id 42
                        // with " Ann " and "Lee " gives "42: Ann Lee"; NameOnly is the same text
                        // without the prefix.
                        node.ClientName = ClientItem.AccountId.ToString() + ": " + (ClientItem.FirstName.Trim() + " " + ClientItem.LastName.Trim()).Trim();
                        node.NameOnly = (ClientItem.FirstName.Trim() + " " + ClientItem.LastName.Trim()).Trim();
                        node.Username = ClientItem.username;
                        node.AccountType = ClientItem.AccountType;
                        node.IsMargin = ClientItem.MarginAccount;
                        node.DemoAccount = ClientItem.DemoAccount;
                        node.DontLiquidate = ClientItem.DontLiquidate;
                        node.LockLiquidate = ClientItem.LockLiquidate;

                        // The selected account gets a fixed highlight. Other rows get a
                        // transparent background and a text colour chosen by theme.
                        if (ClientItem.AccountId == VertexAppManager.Instance.SelectedAccount)
                        {
                            node.TextColor = Color.FromHex("#20387B");
                            node.BGColor = Color.LightGray;
                        }
                        else {
                            node.BGColor = Color.Transparent;
                            // An explicit app theme wins; when it is neither Dark nor Light, the
                            // device's requested theme decides.
                            if (Application.Current.UserAppTheme == OSAppTheme.Dark)
                            {
                                node.TextColor = Color.White;
                            }
                            else if ((Application.Current.UserAppTheme == OSAppTheme.Light))
                            {
                                node.TextColor = Color.Black;
                            }
                            else
                            {
                                if ((Xamarin.Essentials.AppInfo.RequestedTheme == Xamarin.Essentials.AppTheme.Dark))
                                {
                                    node.TextColor = Color.White;

                                }
                                else
                                {
                                    node.TextColor = Color.Black;
                                }
                            }
                        }
                        // The suffix is added only to ClientName, so searching by NameOnly or
                        // AccountID ignores it.
                        if (ClientItem.IsDemo)
                            node.ClientName = node.ClientName + " (Demo)";
                        AllNodes.Add(node);
                    }
                    else
                    {
                        // Holds the theme text colour, which is Color.Black under a light theme.
                        Color White;
                        if (Application.Current.UserAppTheme == OSAppTheme.Dark)
                        {
                            White = Color.White;
                        }
                        else if ((Application.Current.UserAppTheme == OSAppTheme.Light))
                        {
                            White = Color.Black;
                        }
                        else
                        {
                            if ((Xamarin.Essentials.AppInfo.RequestedTheme == Xamarin.Essentials.AppTheme.Dark))
                            {
                                White = Color.White;

                            }
                            else
                            {
                                White = Color.Black;
                            }
                        }

                        // Client nodes leave AccountID at its default and never get the selection
                        // highlight; ParentID is assigned directly, without ToString.
                        AllNodes.Add(new TreeNode() { ClientType = ClientItem.ClientType.ToString(), ClientID = ClientItem.ClientId.ToString(), NameOnly = (ClientItem.FirstName.Trim() + " " + ClientItem.LastName.Trim()).Trim(), Icon = "&#xE813", ClientName = (ClientItem.FirstName.Trim() + " " + ClientItem.LastName.Trim()).Trim(), Username = ClientItem.username, ParentID = ClientItem.parentId, BGColor = Color.Transparent, TextColor = White });
                    }
                });

                // The root is the first node whose ClientID matches the logged-in client; if there
                // is none, Source stays empty and no links are made.
                TreeNode Parent = (from item in AllNodes
                                   where item.ClientID == VertexAppManager.Instance.ClientService.LoginClientID.ToString()
                                   select item).FirstOrDefault();
                if (Parent != null)
                {
                    // Links the whole hierarchy under that client and returns the top-level nodes.
                    Source = FillRecursive(AllNodes, Parent, true);
                    // When every node's ParentID is "1", all nodes not sharing the login ClientID
                    // are attached straight under Parent, sorted by ClientName, replacing the
                    // children FillRecursive gave it; Parent is itself one of Source's nodes, so
                    // Source reflects the change.
                    if (AllNodes.Where(x => x.ParentID == "1").Count() == AllNodes.Count())
                    {
                        AllNodes.Where(item => item.ClientID != VertexAppManager.Instance.ClientService.LoginClientID.ToString()).ForEach(AccItem =>
                        {
                            AccItem.ParentClient = Parent;
                            AccItem.FillIcon();
                        });
                        Parent.Children = AllNodes.Where(item => item.ClientID != VertexAppManager.Instance.ClientService.LoginClientID.ToString()).OrderBy(o => o.ClientName).ToList();
                    }
                }

            }
            catch (Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);
            }
        }

        /// <summary>
        /// With firstnode true, the roots are all nodes sharing PClient's ClientID, and their
        /// ParentClient is left unset. Below that level, a node's children are the nodes whose
        /// ParentID equals its ClientID. Each level is sorted by ClientName. Recursion stops only
        /// when no node names the current ClientID as its parent, so the ParentID links must not
        /// form a cycle.
        /// </summary>
        private static List<TreeNode> FillRecursive(List<TreeNode> flatObjects, TreeNode PClient, bool firstnode)
        {
            if (firstnode)
            {
                flatObjects.Where(x => x.ClientID.Equals(PClient.ClientID)).ForEach(AccItem =>
                {
                    AccItem.FillIcon();
                    AccItem.Children = FillRecursive(flatObjects, AccItem, false).ToList();
                });
                // The second query returns the same node objects whose Children were just set, so
                // the sorted result carries the built subtrees.
                return flatObjects.Where(x => x.ClientID.Equals(PClient.ClientID)).OrderBy(o => o.ClientName).ToList();
            }
            else
            {
                flatObjects.Where(x => x.ParentID.Equals(PClient.ClientID)).ForEach(AccItem =>
                {
                    AccItem.ParentClient = PClient;
                    AccItem.FillIcon();
                    AccItem.Children = FillRecursive(flatObjects, AccItem, false).ToList();
                });
                return flatObjects.Where(x => x.ParentID.Equals(PClient.ClientID)).OrderBy(o => o.ClientName).ToList();
            }
        }

        public override void OnCallBack()
        {
        }
    }
}
