/*
 * Builds a data template for SendMailPage that yields a single-select list of departments, with
 * items bound from the context's Departments property and each item drawn by
 * CreateSelectableItemTemplate.
 */
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.PopupLayout;
using SyneTro.Helpers;
using SyneTro.Models;
using SyneTro.ViewsModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views
{
    public partial class SendMailPage : ContentPage
    {
        private DataTemplate CreateDepartmentListTemplate()
        {
            // The factory runs on each instantiation, so every use gets its own list view.
            return new DataTemplate(() =>
            {
                var tradeList = new SfListView
                {
                    StyleId = "tradeList",
                    AutoFitMode = AutoFitMode.DynamicHeight,
                    ItemSpacing = new Thickness(4),
                    SelectionMode = Syncfusion.ListView.XForms.SelectionMode.SingleDeselect,
                    VerticalOptions = LayoutOptions.Fill,
                    ItemTemplate = CreateSelectableItemTemplate()
                };
                // Puts the list in the third row (index 2) of a parent Grid.
                Grid.SetRow(tradeList, 2);
                // A dynamic resource lets the background follow runtime theme changes.
                tradeList.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColor1");
                // Resolves against the inherited BindingContext.
                tradeList.SetBinding(SfListView.ItemsSourceProperty, "Departments");
                return tradeList;
            });
        }
    }
}
