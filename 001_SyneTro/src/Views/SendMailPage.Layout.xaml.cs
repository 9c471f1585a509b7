/*
 * Builds the mail-compose page in code: a header with a back button, receiver, subject and message
 * fields bound to a new SendMailViewModel, a send button, and a popup that opens and closes with
 * the view model's IsPopupVisible.
 */
using Syncfusion.XForms.EffectsView;
using Syncfusion.XForms.PopupLayout;
using System;
using SyneTro.CustomControls;
using SyneTro.ViewsModels;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views
{
    public partial class SendMailPage : ContentPage
    {
        private CustomEntry recievers;
        private CustomEntry subjectEntry;
        private CustomEditor messageEditor;
        private SfPopupLayout Filterpopup;

        /// <summary>
        /// Returns the binding that TranslateExtension produces for a key, so localized text can be
        /// bound from code; no service provider is passed.
        /// </summary>
        private static BindingBase Translate(string key)
        {
            return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private void InitializeComponent()
        {
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetDynamicResource(BackgroundColorProperty, "PageBackgroundColor1");
            SetDynamicResource(FlowDirectionProperty, "FlowDirction");
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = new SendMailViewModel();

            var root = new StackLayout
            {
                Spacing = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Header with title and back button
            var header = new Grid
            {
                Margin = new Thickness(5),
                Padding = new Thickness(10, 0),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };

            var titleLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            titleLabel.SetBinding(Label.TextProperty, Translate("SendMail"));
            titleLabel.SetDynamicResource(Label.TextColorProperty, "SecoundaryColor");
            header.Children.Add(titleLabel);

            var backIcon = new Image
            {
                HeightRequest = 12,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 12
            };
            backIcon.SetDynamicResource(Image.SourceProperty, "icon_arrow_back");

            var backInner = new SfEffectsView
            {
                Margin = new Thickness(1),
                Padding = new Thickness(0),
                CornerRadius = new Thickness(21),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TouchDownEffects = SfEffects.Scale,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            backInner.SetDynamicResource(BackgroundColorProperty, "BtnBackBgColor");
            backInner.SetBinding(SfEffectsView.TouchDownCommandProperty, new Binding("BackCommand"));
            backInner.Content = backIcon;

            var backOuter = new SfEffectsView
            {
                Margin = new Thickness(5, 0, 0, 0),
                Padding = new Thickness(0),
                CornerRadius = new Thickness(21),
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TouchDownEffects = SfEffects.Highlight,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 30
            };
            backOuter.SetDynamicResource(BackgroundColorProperty, "BtnBackBorderColor");
            backOuter.Content = backInner;
            header.Children.Add(backOuter);
            root.Children.Add(header);

            // Receivers row
            var receiversFrame = new Frame
            {
                Margin = new Thickness(10, 3, 10, 3),
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent,
                CornerRadius = 10,
                HasShadow = false
            };
            receiversFrame.SetDynamicResource(Frame.BorderColorProperty, "AlrtContentBorderColor");

            var receiversLayout = new StackLayout
            {
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var toLabel = new Label
            {
                Margin = new Thickness(8, 0, 8, 0),
                FontAttributes = FontAttributes.Bold,
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                WidthRequest = 60
            };
            toLabel.SetBinding(Label.TextProperty, Translate("To"));
            toLabel.SetDynamicResource(Label.TextColorProperty, "PageTitleColor");
            receiversLayout.Children.Add(toLabel);

            recievers = new CustomEntry
            {
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Start,
                PlaceholderColor = Color.Gray,
                VerticalOptions = LayoutOptions.Fill,
                VerticalTextAlignment = TextAlignment.Center,
                StyleId = "recievers"
            };
            recievers.SetBinding(Entry.PlaceholderProperty, Translate("ReceiverUsername"));
            recievers.SetBinding(Entry.TextProperty, new Binding("SenderUsernames", BindingMode.TwoWay));
            recievers.SetDynamicResource(Entry.TextColorProperty, "PageTitleColor");
            receiversLayout.Children.Add(recievers);

            var senderTypeButton = new Button
            {
                Margin = new Thickness(5),
                Padding = new Thickness(10, 0),
                CornerRadius = 10,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                TextColor = Color.White
            };
            senderTypeButton.SetDynamicResource(BackgroundColorProperty, "PrimaryColor");
            senderTypeButton.Clicked += TapGestureRecognizer_Tapped;
            senderTypeButton.SetBinding(Button.TextProperty, new Binding("SelectedSenderType"));
            receiversLayout.Children.Add(senderTypeButton);

            receiversFrame.Content = receiversLayout;
            root.Children.Add(receiversFrame);

            // Subject row
            var subjectFrame = new Frame
            {
                Margin = new Thickness(10, 3),
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent,
                CornerRadius = 10,
                HasShadow = false
            };
            subjectFrame.SetDynamicResource(Frame.BorderColorProperty, "AlrtContentBorderColor");

            var subjectLayout = new StackLayout
            {
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var subjectLabel = new Label
            {
                Margin = new Thickness(8, 0, 8, 0),
                FontAttributes = FontAttributes.Bold,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            subjectLabel.SetBinding(Label.TextProperty, Translate("Subject"));
            subjectLabel.SetDynamicResource(Label.TextColorProperty, "PageTitleColor");
            subjectLayout.Children.Add(subjectLabel);

            subjectEntry = new CustomEntry
            {
                FontSize = 14,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                PlaceholderColor = Color.Gray,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            subjectEntry.SetBinding(Entry.PlaceholderProperty, Translate("MsgSub"));
            subjectEntry.SetBinding(Entry.TextProperty, new Binding("Subject", BindingMode.TwoWay));
            subjectEntry.SetDynamicResource(Entry.TextColorProperty, "PageTitleColor");
            subjectLayout.Children.Add(subjectEntry);

            subjectFrame.Content = subjectLayout;
            root.Children.Add(subjectFrame);

            // Message body
            var messageFrame = new Frame
            {
                Margin = new Thickness(10, 3),
                Padding = new Thickness(3),
                BackgroundColor = Color.Transparent,
                CornerRadius = 10,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            messageFrame.SetDynamicResource(Frame.BorderColorProperty, "AlrtContentBorderColor");

            messageEditor = new CustomEditor
            {
                AutoSize = EditorAutoSizeOption.TextChanges,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                PlaceholderColor = Color.Gray,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            messageEditor.SetBinding(Editor.PlaceholderProperty, Translate("UrMsg"));
            messageEditor.SetBinding(Editor.TextProperty, new Binding("Message"));
            messageEditor.SetDynamicResource(Editor.TextColorProperty, "PageTitleColor");

            messageFrame.Content = messageEditor;
            root.Children.Add(messageFrame);

            // Send button
            var sendButton = new Button
            {
                Margin = new Thickness(10, 2, 10, 2),
                CornerRadius = 10,
                FontAttributes = FontAttributes.Bold,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Fill,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            sendButton.SetDynamicResource(BackgroundColorProperty, "PrimaryColor");
            sendButton.SetBinding(Button.CommandProperty, new Binding("SendMailCommand"));
            sendButton.SetBinding(Button.TextProperty, Translate("SendMail"));
            root.Children.Add(sendButton);

            // Selection popup
            Filterpopup = new SfPopupLayout
            {
                Padding = new Thickness(0),
                StyleId = "Filterpopup"
            };
            Filterpopup.SetBinding(SfPopupLayout.IsOpenProperty, new Binding("IsPopupVisible"));

            var filterPopupView = new PopupView
            {
                AnimationMode = AnimationMode.SlideOnLeft,
                HeightRequest = 600,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                ShowCloseButton = true,
                ShowHeader = false,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            filterPopupView.SetBinding(PopupView.AcceptButtonTextProperty, Translate("OK"));
            filterPopupView.SetBinding(PopupView.AcceptCommandProperty, new Binding("SelectDeptCommand"));

            var popupStyle = new PopupStyle
            {
                AcceptButtonBackgroundColor = Color.Transparent,
                BorderColor = Color.Transparent,
                BorderThickness = 0,
                HeaderFontSize = 0
            };
            ((IDynamicResourceHandler)popupStyle).SetDynamicResource(PopupStyle.AcceptButtonTextColorProperty, "PageTitleColor");
            ((IDynamicResourceHandler)popupStyle).SetDynamicResource(PopupStyle.FooterBackgroundColorProperty, "PageBackgroundColor1");
            ((IDynamicResourceHandler)popupStyle).SetDynamicResource(PopupStyle.HeaderBackgroundColorProperty, "PageBackgroundColor1");
            filterPopupView.PopupStyle = popupStyle;

            filterPopupView.ContentTemplate = CreateDepartmentListTemplate();
            Filterpopup.PopupView = filterPopupView;
            root.Children.Add(Filterpopup);

            Content = root;
        }
    }
}
