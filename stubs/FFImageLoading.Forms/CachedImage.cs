// Stand-in for FFImageLoading.Forms.CachedImage: a Xamarin.Forms Image with the placeholders and
// loading settings that the app sets.
using System;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public static readonly BindableProperty ErrorPlaceholderProperty =
            BindableProperty.Create(nameof(ErrorPlaceholder), typeof(ImageSource), typeof(CachedImage));

        public static readonly BindableProperty LoadingPlaceholderProperty =
            BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage));

        public ImageSource ErrorPlaceholder
        {
            get { return (ImageSource)GetValue(ErrorPlaceholderProperty); }
            set { SetValue(ErrorPlaceholderProperty, value); }
        }

        public ImageSource LoadingPlaceholder
        {
            get { return (ImageSource)GetValue(LoadingPlaceholderProperty); }
            set { SetValue(LoadingPlaceholderProperty, value); }
        }

        /// <summary>
        /// Only stored here; FFImageLoading uses them to cache, downsample and retry.
        /// </summary>
        public TimeSpan? CacheDuration { get; set; }

        public bool DownsampleToViewSize { get; set; }

        public int RetryCount { get; set; } = 3;

        public int RetryDelay { get; set; } = 250;
    }
}
