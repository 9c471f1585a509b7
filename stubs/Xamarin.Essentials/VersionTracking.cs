// Stand-in for Xamarin.Essentials.VersionTracking: the stand-in phone's app is build 1 of
// AppInfo's version; the versions and builds seen are kept in a file of the app's data folder.
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        private static readonly KeyValueFile Store = new KeyValueFile("versiontracking.txt");
        private static readonly object Gate = new object();
        private static string trackedDirectory;
        private static List<string> versions;
        private static List<string> builds;
        private static bool firstLaunchEver;
        private static bool firstLaunchForVersion;
        private static bool firstLaunchForBuild;

        public static string CurrentVersion
        {
            get { return AppInfo.VersionString; }
        }

        public static string CurrentBuild
        {
            // Fixed at "1" in this stub, unlike Xamarin.Essentials, which returns
            // AppInfo.BuildString.
            get { return "1"; }
        }

        public static string FirstInstalledVersion
        {
            get { Track(); return versions.First(); }
        }

        public static string FirstInstalledBuild
        {
            get { Track(); return builds.First(); }
        }

        public static bool IsFirstLaunchEver
        {
            get { Track(); return firstLaunchEver; }
        }

        public static bool IsFirstLaunchForCurrentVersion
        {
            get { Track(); return firstLaunchForVersion; }
        }

        public static bool IsFirstLaunchForCurrentBuild
        {
            get { Track(); return firstLaunchForBuild; }
        }

        public static void Track()
        {
            lock (Gate)
            {
                var directory = FileSystem.AppDataDirectory;
                // Tracks again whenever the data folder changes; Xamarin.Essentials tracks once
                // per process.
                if (directory == trackedDirectory)
                    return;
                trackedDirectory = directory;
                var storedVersions = Store.Get("versions");
                var storedBuilds = Store.Get("builds");
                firstLaunchEver = storedVersions == null;
                versions = storedVersions == null ? new List<string>() : storedVersions.Split('|').ToList();
                builds = storedBuilds == null ? new List<string>() : storedBuilds.Split('|').ToList();
                firstLaunchForVersion = !versions.Contains(CurrentVersion);
                firstLaunchForBuild = !builds.Contains(CurrentBuild);
                if (firstLaunchForVersion)
                {
                    versions.Add(CurrentVersion);
                    Store.Set("versions", string.Join("|", versions));
                }
                if (firstLaunchForBuild)
                {
                    builds.Add(CurrentBuild);
                    Store.Set("builds", string.Join("|", builds));
                }
            }
        }
    }
}
