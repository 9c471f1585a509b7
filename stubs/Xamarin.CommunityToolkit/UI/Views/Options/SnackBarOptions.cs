// Stand-in for Xamarin.CommunityToolkit.UI.Views.Options.SnackBarOptions.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views.Options
{
    public class SnackBarOptions
    {
        public MessageOptions MessageOptions { get; set; } = new MessageOptions();

        public Color BackgroundColor { get; set; } = Color.Default;

        public TimeSpan Duration { get; set; } = TimeSpan.FromSeconds(3);

        public Thickness CornerRadius { get; set; }

        public IEnumerable<SnackBarActionOptions> Actions { get; set; } = new SnackBarActionOptions[0];
    }
}
