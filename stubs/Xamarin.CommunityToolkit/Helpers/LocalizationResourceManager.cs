// Stand-in for Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager: strings of a
// ResourceManager for the current culture, or the value that SetValue put there for a key under that culture.
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace Xamarin.CommunityToolkit.Helpers
{
    public class LocalizationResourceManager : INotifyPropertyChanged
    {
        private readonly object gate = new object();
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private ResourceManager resourceManager;
        private CultureInfo currentCulture = CultureInfo.CurrentUICulture;

        public static LocalizationResourceManager Current { get; } = new LocalizationResourceManager();

        public event PropertyChangedEventHandler PropertyChanged;

        public CultureInfo CurrentCulture
        {
            get
            {
                return currentCulture;
            }
            set
            {
                currentCulture = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
            }
        }

        public string this[string text]
        {
            get { return GetValue(text); }
        }

        public void Init(ResourceManager resource)
        {
            resourceManager = resource;
        }

        public string GetValue(string text)
        {
            lock (gate)
            {
                if (values.TryGetValue(currentCulture.Name + "|" + text, out var value))
                    return value;
            }
            return resourceManager?.GetString(text, currentCulture);
        }

        public void SetValue(string text, string value)
        {
            lock (gate)
            {
                values[currentCulture.Name + "|" + text] = value;
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[" + text + "]"));
        }
    }
}
