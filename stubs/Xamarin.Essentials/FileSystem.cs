// Stand-in for Xamarin.Essentials.FileSystem: the app's data folder is the phone's, under HOME.
using System;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string AppDataDirectory
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create); }
        }
    }
}
