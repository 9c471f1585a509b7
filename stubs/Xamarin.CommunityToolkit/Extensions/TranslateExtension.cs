// Stand-in for Xamarin.CommunityToolkit.Extensions.TranslateExtension: a one-way binding to the
// text of a key in LocalizationResourceManager.Current.
using System;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Xamarin.CommunityToolkit.Extensions
{
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension<BindingBase>
    {
        public string Text { get; set; }

        public BindingBase ProvideValue(IServiceProvider serviceProvider)
        {
            // Takes no StringFormat, unlike the toolkit's extension.
            return new Binding
            {
                Mode = BindingMode.OneWay,
                Path = "[" + Text + "]",
                Source = LocalizationResourceManager.Current
            };
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
