using SyneTro.Responses;
using Xamarin.Forms;

namespace SyneTro.Views
{
    /// <summary>
    /// One broker news item; its body is asked from the server the first time it is shown.
    /// </summary>
    public class NewsDetailsPage : ContentPage
    {
        public NewsDetailsPage(News news)
        {
            BindingContext = news;
            Title = news.Title;
            SetDynamicResource(BackgroundColorProperty, "PageBackgroundColor1");
            SetDynamicResource(FlowDirectionProperty, "FlowDirction");
            var time = new Label { FontSize = 12 };
            // Bound rather than copied, so later changes to the item can reach the labels.
            time.SetBinding(Label.TextProperty, nameof(News.LongDisplayedTime));
            // The body is rendered as HTML.
            var body = new Label { TextType = TextType.Html };
            body.SetBinding(Label.TextProperty, nameof(News.Details));
            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Padding = 10,
                    Children = { new Label { Text = news.Title, FontSize = 18, FontAttributes = FontAttributes.Bold }, time, body }
                }
            };
            // The body is fetched only when missing. An item opened again reuses what it already
            // has.
            if (string.IsNullOrEmpty(news.Details))
            {
                news.LoadNewsDetails();
            }
        }
    }
}
