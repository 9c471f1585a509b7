/*
 * Builds a Syncfusion rates list view in code and wires it up. The constructor loads the XAML,
 * binds the control to itself and then configures both list views. UpdateListView sets their data
 * sources, turns off swiping and dragging, adds a click recognizer and installs a header template.
 * That template builds a framed five-column grid that holds three bold captions and reacts to
 * taps.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Syncfusion.ListView.XForms;
using Syncfusion.SfDataGrid.XForms;
using DALTETIXConnections.Entities.Advance;
using SyneTro.UserSession;
using SyneTro.UserSessions;
using SyneTro.Utils;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static SyneTro.ViewModels.AdvanceViewModel;

namespace SyneTro.CustomControls
{
    public partial class SimpleListViewAdvanceMode : ContentView
    {
        public SimpleListViewAdvanceMode()
        {
            // InitializeComponent must come first, because it creates the named controls
            // ListViewTrending and listview_dyn that UpdateListView uses.
            InitializeComponent();
            // Setting the control as its own binding context lets the XAML bindings resolve
            // against members such as Rates.
            BindingContext = this;
            UpdateListView();
        }
        //*******  for binding the listview
        #region Properties
        //*******  item source 
        private List<Rate> rates;
        public List<Rate> Rates
        {
            get
            {
                return rates;
            }
            set
            {
                rates = value;
            }
        }

        //*******  for property changed
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void RaisePropertyChanged(string propertyName)
        {
            // Copying the handler into a local before the null check means a subscriber that
            // leaves between the check and the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        //****** it retrieves the update ad sets the different listview attributes
        //****** for Syncfusion listview control http://help.syncfusion.com/cr/cref_files/xamarin/Syncfusion.SfListView.XForms~Syncfusion.ListView.XForms.SfListView_members.html
        private void UpdateListView()
        {            
            ListViewTrending.DataSource = MainPage.MainAdvSearchResult.GetDataSource();
            // With swiping and item dragging off, rows stay fixed and only react to taps.
            ListViewTrending.AllowSwiping = false;
            ListViewTrending.AllowDraggingItem = false;
            // The list view calls this template itself to build its header row.
            ListViewTrending.HeaderTemplate = CreateHeaderTemplate();
            listview_dyn.DataSource = DynPairsList;
            // The recognizer goes on the whole list view, not on single rows.
            ListViewTrending.GestureRecognizers.Add(singleClick);
        }

        //******* header row of the rates list: symbol, bid and ask captions
        private DataTemplate CreateHeaderTemplate()
        {
            // The factory runs each time the template is used, so each header gets its own grid,
            // labels and tap recognizer.
            return new DataTemplate(() =>
            {
                var headerGrid = new Grid
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(10),
                    ColumnSpacing = 5
                };
                headerGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "AdvHorHeadBgColor");
                // The widths total 3.4 star units, so each edge column gets about 6% of the free
                // width and each caption column about 29%.
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.2, GridUnitType.Star) });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.2, GridUnitType.Star) });

                // Tapping anywhere on the header grid runs TapGestureRecognizer_Tapped_1.
                var headerTap = new TapGestureRecognizer();
                headerTap.Tapped += TapGestureRecognizer_Tapped_1;
                headerGrid.GestureRecognizers.Add(headerTap);

                // Captions fill columns 1 to 3, and columns 0 and 4 stay empty as side margins.
                headerGrid.Children.Add(CreateHeaderLabel("Symbol", 1, LayoutOptions.Start, TextAlignment.Start, LayoutOptions.CenterAndExpand));
                headerGrid.Children.Add(CreateHeaderLabel("BID", 2, LayoutOptions.CenterAndExpand, TextAlignment.Center, LayoutOptions.Center));
                headerGrid.Children.Add(CreateHeaderLabel("ASK", 3, LayoutOptions.CenterAndExpand, TextAlignment.Center, LayoutOptions.CenterAndExpand));

                // The frame has zero margin, padding and corner radius, so the header fills its
                // row edge to edge.
                return new Frame
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    CornerRadius = 0f,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Content = headerGrid
                };
            });
        }

        //******* bold, translated caption for one header column
        private Label CreateHeaderLabel(string text, int column, LayoutOptions horizontalOptions, TextAlignment horizontalTextAlignment, LayoutOptions verticalOptions)
        {
            var label = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                HorizontalOptions = horizontalOptions,
                HorizontalTextAlignment = horizontalTextAlignment,
                VerticalOptions = verticalOptions,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(label, column);
            // The caption text is the key given to TranslateExtension, and its returned value
            // becomes the Text binding.
            label.SetBinding(Label.TextProperty, new TranslateExtension { Text = text }.ProvideValue(null));
            // A dynamic resource lets the caption colour follow later changes to the resource.
            label.SetDynamicResource(Label.TextColorProperty, "AdvHorHeadTextColor");
            return label;
        }
   }
}
