/*
 * Backs an about screen. The constructor picks the app-wide selected server whose CompanyName
 * matches the current user's ServerName. The company properties and social-link commands then read
 * that shared VertexAppManager.Instance.SelectedServer each time they are accessed. Each command
 * is built fresh on every property read and passes a URL, address or phone number to the platform
 * launcher, URI opener or dialer. Version joins a localized label with numbers from
 * VersionTracking. The values are computed on demand, so a binding sees a later server change only
 * when it reads the property again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SyneTro.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.CommunityToolkit.Helpers;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SyneTro.ViewModels
{
    public class AboutViewModel : INotifyPropertyChanged
    {

        public AboutViewModel()
        {

            // FirstOrDefault leaves SelectedServer null when no server's CompanyName matches,
            // which is why the company getters below check for null. The assignment overwrites the
            // shared value, so every other reader of VertexAppManager.Instance.SelectedServer sees
            // this choice too.
            VertexAppManager.Instance.SelectedServer = VertexAppManager.Instance.Servers.ServersList.FirstOrDefault(a => a.CompanyName == VertexAppManager.Instance.CurrentUserData.ServerName);

        }

        public ICommand OpenWebsiteCommand
        {
            get
            {
                // The bound string parameter is the URL passed unchanged to Launcher.OpenAsync.
                return new Command<string>(async (url) =>
                {
                    await Launcher.OpenAsync(url);
                });
            }
        }
        [Obsolete]
        public ICommand SendEmailCommand
        {
            get
            {
                return new Command<string>(async (email) =>
                {
                    // The parameter gets the mailto: scheme in front, so the platform opens a mail
                    // composer addressed to it.
                    Device.OpenUri(new Uri("mailto:" + email));
                });
            }
        }

        [Obsolete]
        public ICommand OpenFaceBookCommand
        {
            get
            {
                // The command parameter is ignored; the address comes from the selected server's
                // Facebook field.
                return new Command<string>(async (email) =>
                {
                    Device.OpenUri(new Uri(VertexAppManager.Instance.SelectedServer.Facebook));

                });
            }
        }

        [Obsolete]
        public ICommand OpenTwitterCommand
        {
            get
            {
                // As with Facebook, the parameter is ignored and the selected server's Twitter
                // field is opened.
                return new Command<string>(async (email) =>
                {
                    Device.OpenUri(new Uri(VertexAppManager.Instance.SelectedServer.Twitter));
                });
            }
        }

        [Obsolete]
        public ICommand OpenYoutubeCommand
        {
            get
            {
                // Opens the selected server's Youtube field; the parameter is unused.
                return new Command<string>(async (email) =>
                {
                    Device.OpenUri(new Uri(VertexAppManager.Instance.SelectedServer.Youtube));
                });
            }
        }

        [Obsolete]
        public ICommand OpenLinkedinCommand
        {
            get
            {
                // Opens the selected server's Linkedin field; the parameter is unused.
                return new Command<string>(async (email) =>
                {
                    Device.OpenUri(new Uri(VertexAppManager.Instance.SelectedServer.Linkedin));
                });
            }
        }

        public ICommand MakePhoneCallCommand
        {
            get
            {
                return new Command<string>(async (phone) =>
                {
                    // Shows the platform dialer with the bound number.
                    PhoneDialer.Open(phone);
                });
            }
        }

        public string Version
        {
            get
            {
                // On iOS only the build follows the label. Android and every other platform get
                // version and build joined by a dot: with label "Version", version "1.3" and build
                // "42", iOS shows "Version 42" and the others show "Version 1.3.42".
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        return LocalizationResourceManager.Current.GetValue("Version") + " " + VersionTracking.CurrentBuild;
                    case Device.Android:
                        return LocalizationResourceManager.Current.GetValue("Version") + " " + VersionTracking.CurrentVersion + "." + VersionTracking.CurrentBuild;
                    default:
                        return LocalizationResourceManager.Current.GetValue("Version") + " " + VersionTracking.CurrentVersion + "." + VersionTracking.CurrentBuild;
                }
            }
        }

        public string CompanyLogo
        {
            get
            {
                // Returns an empty string when there is no app-wide selected server. The
                // value itself comes from the app-wide SelectedServer set in the constructor.
                if (VertexAppManager.Instance.SelectedServer == null)
                    return "";

                return VertexAppManager.Instance.SelectedServer.CompanyLogo;
            }
        }


        public string CompanyLogoBackup
        {
            get
            {
                if (VertexAppManager.Instance.SelectedServer == null)
                    return "";

                // Uses the same null check as CompanyLogo but returns the server's
                // CompanyLogoBackup value.
                return VertexAppManager.Instance.SelectedServer.CompanyLogoBackup;
            }
        }

        public string Site
        {
            get
            {
                if (VertexAppManager.Instance.SelectedServer == null)
                    return "";

                if (VertexAppManager.Instance.SelectedServer.Site.StartsWith("https://", StringComparison.CurrentCultureIgnoreCase))
                {
                    return VertexAppManager.Instance.SelectedServer.Site;

                }
                else if (VertexAppManager.Instance.SelectedServer.Site.StartsWith("http://", StringComparison.CurrentCultureIgnoreCase))
                {
                    return VertexAppManager.Instance.SelectedServer.Site;

                }
                else
                {
                    return "http://" + VertexAppManager.Instance.SelectedServer.Site;
                }
            }
        }




        /// <summary>
        /// Returns false and raises nothing when the new value equals the stored one by the type's
        /// default equality. Otherwise it stores the value, runs onChanged before notifying, and
        /// reports the caller's member name through CallerMemberName.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "", Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }


        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Raises CollectionChanged with this instance as sender, and only when there are
        /// subscribers.
        /// </summary>
        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs changeAction)
        {
            CollectionChanged?.Invoke(this, changeAction);
        }

        /// <summary>
        /// The default argument lets a property setter call this with no arguments and still report
        /// its own name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

    }
}
