// Define the namespace for the MailPage class.
namespace SyneTro.Views
{
	#region Namespaces
	// Importing necessary namespaces for functionality.

	using SyneTro.Responses;
	using SyneTro.ViewsModels;
	using Xamarin.Forms;
	using System.Linq;
	using Syncfusion.DataSource.Extensions;
	using Syncfusion.ListView.XForms;
	#endregion

	// Defines the MailPage class which inherits from ContentPage.
	public partial class MailPage : ContentPage
	{
		#region Constructor
		// Constructor for the MailPage class.
		public MailPage()
		{
			// Initialize the components defined in the XAML file.
			InitializeComponent();

			// Set the MailViewModel property of the VertexAppManager instance to the current ViewModel.
			VertexAppManager.Instance.MailViewModel = ViewModel;

			// Set the MailPage property of the ViewModel and VertexAppManager instance to the current page.
			VertexAppManager.Instance.MailPage = ViewModel.MailPage = this;
		}
		#endregion

		// Override the OnAppearing method to update the IsListEmpty property of the ViewModel.
		protected override void OnAppearing()
		{
			// Set the IsListEmpty property based on whether the Mails collection is empty.
			ViewModel.IsListEmpty = ViewModel.Mails.Count == 0;

			// Call the base OnAppearing method.
			base.OnAppearing();
		}

		#region Properties
		// Getter for the DataSource property of the listView.
		public Syncfusion.DataSource.DataSource DataSource
		{
			// This returns the DataSource declared on listView in the XAML, which sorts items by
			// ID in descending order, so higher IDs are listed first. Filtering applied through it
			// changes only what the list shows. IsListEmpty is set from Mails.Count in
			// OnAppearing, so it does not follow the filtered view.
			get
			{
				// This is null if listView has not been created yet, that is, before
				// InitializeComponent runs.
				return listView.DataSource;
			}
		}

		// Getter for the ViewModel property of the MailPage.
		public MailViewModel ViewModel => BindingContext as MailViewModel;
		#endregion
	}
}
