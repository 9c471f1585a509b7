using System.Linq;
using SyneTro.Responses;
using SyneTro.ViewModels;
using Xamarin.Forms;

namespace SyneTro.Views
{
    /// <summary>
    /// Accounts tree: a tap on a client opens its children, a tap on an account selects it as the
    /// trading account; the search box lists matching accounts.
    /// </summary>
    public class TreePage : ContentPage
    {
        private readonly TreeViewModel viewModel = new TreeViewModel();
        private readonly ListView list = new ListView();

        public TreePage()
        {
            VertexAppManager.Instance.TreeViewModel = viewModel;
            // The manager and the view model both refer to this page.
            VertexAppManager.Instance.TreePage = viewModel.TreePage = this;
            BindingContext = viewModel;
            Title = "Accounts";
            SetDynamicResource(BackgroundColorProperty, "PageBackgroundColor1");
            SetDynamicResource(FlowDirectionProperty, "FlowDirction");
            var search = new SearchBar();
            search.SetBinding(SearchBar.SearchCommandProperty, nameof(TreeViewModel.SearchCommand));
            // Passes the search bar's own text as the query.
            search.SetBinding(SearchBar.SearchCommandParameterProperty, new Binding(nameof(SearchBar.Text), source: search));
            list.ItemTemplate = new DataTemplate(() =>
            {
                var cell = new TextCell();
                cell.SetBinding(TextCell.TextProperty, nameof(TreeNode.ClientName));
                cell.SetBinding(TextCell.TextColorProperty, nameof(TreeNode.TextColor));
                return cell;
            });
            list.SetBinding(ListView.ItemsSourceProperty, nameof(TreeViewModel.DisplaySource));
            list.ItemTapped += List_ItemTapped;
            Content = new StackLayout { Children = { search, list } };
        }

        private async void List_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clears the selection so the same row can be tapped again.
            list.SelectedItem = null;
            if (!(e.Item is TreeNode node))
            {
                return;
            }
            if (node.Children != null && node.Children.Count > 0)
            {
                // Assigning the children directly replaces the DisplaySource binding until back is
                // pressed.
                list.ItemsSource = node.Children;
            }
            else if (node.AccountID > 0)
            {
                VertexAppManager.Instance.ClientService.SelectAccount(node.AccountID);
                await Navigation.PopAsync();
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Back from a client's children returns to the top of the tree first.
            if (list.ItemsSource != viewModel.DisplaySource && viewModel.DisplaySource?.Any() == true)
            {
                // Re-binding rather than assigning lets later DisplaySource changes show again;
                // returning true consumes the back press.
                list.SetBinding(ListView.ItemsSourceProperty, nameof(TreeViewModel.DisplaySource));
                return true;
            }
            return base.OnBackButtonPressed();
        }
    }
}
