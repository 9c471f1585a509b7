/*
 * Gives code outside CustomizeMWPage read access to its listView control, typed as an SfListView.
 */
using Syncfusion.ListView.XForms;
using System.Runtime.CompilerServices;
using DALTETIXConnections.Models;
using SyneTro.Controls;
using SyneTro.Helpers;
using SyneTro.Services;
using SyneTro.StaticData;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomizeMWPage : ContentPage
    {
        /// <summary>
        /// With only a getter, callers can adjust the list but cannot swap in another control.
        /// </summary>
        public SfListView ListView { get { return listView; } }
    }
}
