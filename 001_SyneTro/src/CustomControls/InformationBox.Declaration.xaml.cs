using Syncfusion.XForms.Border;
using SyneTro.Models;
using SyneTro.Responses;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.CustomControls
{
    public partial class InformationBox : ContentView, INotifyPropertyChanged
    {
    }
}
