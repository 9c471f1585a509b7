/*
 * Keeps three mutually exclusive theme choices (dark, light, follow the device) and applies the
 * chosen one to the running app. Setting any of the three flags to true clears the other two, sets
 * App.Current.UserAppTheme and saves the choice under the "AppThemeMode" preference. Setting a
 * flag to false only stores it. The constructor restores the flag from that preference, and the
 * three commands each turn their flag on.
 */
using SyneTro.ViewModels;
using Xamarin.Forms;

namespace SyneTro.ViewsModels
{
    public class DarkModeViewModel : BaseViewModel
    {
        bool _useDarkMode;
        public bool UseDarkMode
        {
            get { return _useDarkMode; }
            set
            {
                if (value)
                {
                    // The other flags are cleared through their setters with false, which skips
                    // their theme branch, so the setters do not keep calling back into each other.
                    UseLightMode = UseDeviceThemeSetting = false;
                    App.Current.UserAppTheme = OSAppTheme.Dark;
                    App.SavePreferences("AppThemeMode", "DarkAppTheme");
                }
                SetProperty(ref _useDarkMode, value);
            }
        }
        bool _useLightMode;
        public bool UseLightMode
        {
            get { return _useLightMode; }
            set
            {
                if (value)
                {
                    UseDarkMode = UseDeviceThemeSetting = false;
                    App.Current.UserAppTheme = OSAppTheme.Light;
                    App.SavePreferences("AppThemeMode", "LightAppTheme");
                }
                SetProperty(ref _useLightMode, value);
            }
        }

        bool _useDeviceThemeSetting;
        public bool UseDeviceThemeSetting
        {
            get { return _useDeviceThemeSetting; }
            set
            {
                if (value)
                {
                    UseLightMode = UseDarkMode = false;
                    OSAppTheme deviceTheme = App.Current.RequestedTheme;
                    // Unspecified hands theming back to the operating system's requested theme.
                    App.Current.UserAppTheme = OSAppTheme.Unspecified;
                    App.SavePreferences("AppThemeMode", "SystemAppTheme");
                }

                SetProperty(ref _useDeviceThemeSetting, value);
            }
        }
        public Command DarkModeCommand { get; }
        public Command LightModeCommand { get; }
        public Command DeviceThemeSettingModeCommand { get; }

        /// <summary>
        /// Preference value found at construction; it stays null when none of the three known
        /// values was saved, and then no flag is set.
        /// </summary>
        public string FirstTimeValue;

        public DarkModeViewModel()
        {
            if (App.ReadPreferences("AppThemeMode") == "DarkAppTheme")
            {
                UseDarkMode = true;
                FirstTimeValue = "DarkAppTheme";
            }
            else if (App.ReadPreferences("AppThemeMode") == "LightAppTheme")
            {
                UseLightMode = true;
                FirstTimeValue = "LightAppTheme";
            }
            else if (App.ReadPreferences("AppThemeMode") == "SystemAppTheme")
            {
                UseDeviceThemeSetting = true;
                FirstTimeValue = "SystemAppTheme";
            }
            DarkModeCommand = new Command(DarkModeClicked);
            LightModeCommand = new Command(LightModeClicked);
            DeviceThemeSettingModeCommand = new Command(DeviceThemeSettingModeClicked);
        }

        /// <summary>
        /// The command handlers ignore their parameter.
        /// </summary>
        private void DarkModeClicked(object obj)
        {
            UseDarkMode = true;
        }

        private void LightModeClicked(object obj)
        {
            UseLightMode = true;
        }
        private void DeviceThemeSettingModeClicked(object obj)
        {
            UseDeviceThemeSetting = true;
        }

        public override void OnCallBack()
        {
        }
    }
}
