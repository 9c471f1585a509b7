// Stand-in for FFImageLoading.Forms.Platform.CachedImageRenderer's Android set-up calls: the
// stand-in's CachedImage is a plain Image, so there is nothing to set up.
namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer)
        {
        }

        public static void InitImageViewHandler()
        {
        }
    }
}
