/*
 * Variant of BaseViewModel on MvvmHelpers' ObservableObject, exposing only IsBusy.
 */
using MvvmHelpers;

namespace SyneTro.ViewModels
{
    public class BaseViewModel : ObservableObject
    {
        bool isBusy = false;
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }

        }
    }
}
