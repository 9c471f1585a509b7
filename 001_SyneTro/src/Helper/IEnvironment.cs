namespace SyneTro.Helper
{
    public interface IEnvironment
    {
        /// <summary>
        /// Takes System.Drawing.Color, so Xamarin.Forms colours must be converted first.
        /// </summary>
        void SetStatusBarColor(System.Drawing.Color color, bool darkStatusBarTint);
    }
}
