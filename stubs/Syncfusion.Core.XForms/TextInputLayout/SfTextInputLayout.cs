// Stand-in for Syncfusion.XForms.TextInputLayout.SfTextInputLayout: shows its InputView (with LeadingView before it)
// between a hint label and an assistive label (ErrorText while HasError, else HelperText).
using Xamarin.Forms;

namespace Syncfusion.XForms.TextInputLayout
{
    [ContentProperty(nameof(InputView))]
    public class SfTextInputLayout : ContentView
    {
        public static readonly BindableProperty InputViewProperty = Create(nameof(InputView), typeof(View), null);
        public static readonly BindableProperty LeadingViewProperty = Create(nameof(LeadingView), typeof(View), null);
        /// <summary>
        /// Ignored here: the leading view always sits in the first column, whatever this says.
        /// </summary>
        public static readonly BindableProperty LeadingViewPositionProperty = Create(nameof(LeadingViewPosition), typeof(ViewPosition), ViewPosition.Inside);
        /// <summary>
        /// ContainerType, ContainerBackgroundColor and OutlineCornerRadius are only stored; no
        /// container is drawn, unlike Syncfusion.
        /// </summary>
        public static readonly BindableProperty ContainerTypeProperty = Create(nameof(ContainerType), typeof(ContainerType), ContainerType.Filled);
        public static readonly BindableProperty ContainerBackgroundColorProperty = Create(nameof(ContainerBackgroundColor), typeof(Color), Color.Default);
        public static readonly BindableProperty OutlineCornerRadiusProperty = Create(nameof(OutlineCornerRadius), typeof(double), 4d);
        public static readonly BindableProperty InputViewPaddingProperty = Create(nameof(InputViewPadding), typeof(Thickness), new Thickness(0));
        public static readonly BindableProperty HintProperty = Create(nameof(Hint), typeof(string), null);
        public static readonly BindableProperty HelperTextProperty = Create(nameof(HelperText), typeof(string), null);
        public static readonly BindableProperty ErrorTextProperty = Create(nameof(ErrorText), typeof(string), null);
        public static readonly BindableProperty HasErrorProperty = Create(nameof(HasError), typeof(bool), false);
        public static readonly BindableProperty ShowHelperTextProperty = Create(nameof(ShowHelperText), typeof(bool), true);
        /// <summary>
        /// FocusedColor and UnfocusedColor colour nothing here; they only feed CurrentActiveColor.
        /// </summary>
        public static readonly BindableProperty FocusedColorProperty = Create(nameof(FocusedColor), typeof(Color), Color.Accent);
        public static readonly BindableProperty UnfocusedColorProperty = Create(nameof(UnfocusedColor), typeof(Color), Color.Gray);
        public static readonly BindableProperty ErrorColorProperty = Create(nameof(ErrorColor), typeof(Color), Color.Red);
        /// <summary>
        /// Stroke width, reserved space, password toggle, hint animation and floating, and the
        /// label styles are stored but never applied, unlike Syncfusion.
        /// </summary>
        public static readonly BindableProperty FocusedStrokeWidthProperty = Create(nameof(FocusedStrokeWidth), typeof(double), 2d);
        public static readonly BindableProperty ReserveSpaceForAssistiveLabelsProperty = Create(nameof(ReserveSpaceForAssistiveLabels), typeof(bool), true);
        public static readonly BindableProperty EnablePasswordVisibilityToggleProperty = Create(nameof(EnablePasswordVisibilityToggle), typeof(bool), false);
        public static readonly BindableProperty EnableHintAnimationProperty = Create(nameof(EnableHintAnimation), typeof(bool), true);
        public static readonly BindableProperty IsHintAlwaysFloatedProperty = Create(nameof(IsHintAlwaysFloated), typeof(bool), false);
        public static readonly BindableProperty HintLabelStyleProperty = Create(nameof(HintLabelStyle), typeof(LabelStyle), null);
        public static readonly BindableProperty HelperLabelStyleProperty = Create(nameof(HelperLabelStyle), typeof(LabelStyle), null);
        public static readonly BindableProperty ErrorLabelStyleProperty = Create(nameof(ErrorLabelStyle), typeof(LabelStyle), null);

        private readonly Label hintLabel = new Label();
        private readonly Label assistiveLabel = new Label();
        private readonly Grid inputRow = new Grid { ColumnSpacing = 0, ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition() } };
        private bool isInputFocused;

        public SfTextInputLayout()
        {
            Content = new StackLayout { Spacing = 0, Children = { hintLabel, inputRow, assistiveLabel } };
            ShowLabels();
        }

        public View InputView { get => (View)GetValue(InputViewProperty); set => SetValue(InputViewProperty, value); }
        public View LeadingView { get => (View)GetValue(LeadingViewProperty); set => SetValue(LeadingViewProperty, value); }
        public ViewPosition LeadingViewPosition { get => (ViewPosition)GetValue(LeadingViewPositionProperty); set => SetValue(LeadingViewPositionProperty, value); }
        public ContainerType ContainerType { get => (ContainerType)GetValue(ContainerTypeProperty); set => SetValue(ContainerTypeProperty, value); }
        public Color ContainerBackgroundColor { get => (Color)GetValue(ContainerBackgroundColorProperty); set => SetValue(ContainerBackgroundColorProperty, value); }
        public double OutlineCornerRadius { get => (double)GetValue(OutlineCornerRadiusProperty); set => SetValue(OutlineCornerRadiusProperty, value); }
        public Thickness InputViewPadding { get => (Thickness)GetValue(InputViewPaddingProperty); set => SetValue(InputViewPaddingProperty, value); }
        public string Hint { get => (string)GetValue(HintProperty); set => SetValue(HintProperty, value); }
        public string HelperText { get => (string)GetValue(HelperTextProperty); set => SetValue(HelperTextProperty, value); }
        public string ErrorText { get => (string)GetValue(ErrorTextProperty); set => SetValue(ErrorTextProperty, value); }
        public bool HasError { get => (bool)GetValue(HasErrorProperty); set => SetValue(HasErrorProperty, value); }
        public bool ShowHelperText { get => (bool)GetValue(ShowHelperTextProperty); set => SetValue(ShowHelperTextProperty, value); }
        public Color FocusedColor { get => (Color)GetValue(FocusedColorProperty); set => SetValue(FocusedColorProperty, value); }
        public Color UnfocusedColor { get => (Color)GetValue(UnfocusedColorProperty); set => SetValue(UnfocusedColorProperty, value); }
        public Color ErrorColor { get => (Color)GetValue(ErrorColorProperty); set => SetValue(ErrorColorProperty, value); }
        public double FocusedStrokeWidth { get => (double)GetValue(FocusedStrokeWidthProperty); set => SetValue(FocusedStrokeWidthProperty, value); }
        public bool ReserveSpaceForAssistiveLabels { get => (bool)GetValue(ReserveSpaceForAssistiveLabelsProperty); set => SetValue(ReserveSpaceForAssistiveLabelsProperty, value); }
        public bool EnablePasswordVisibilityToggle { get => (bool)GetValue(EnablePasswordVisibilityToggleProperty); set => SetValue(EnablePasswordVisibilityToggleProperty, value); }
        public bool EnableHintAnimation { get => (bool)GetValue(EnableHintAnimationProperty); set => SetValue(EnableHintAnimationProperty, value); }
        public bool IsHintAlwaysFloated { get => (bool)GetValue(IsHintAlwaysFloatedProperty); set => SetValue(IsHintAlwaysFloatedProperty, value); }
        public LabelStyle HintLabelStyle { get => (LabelStyle)GetValue(HintLabelStyleProperty); set => SetValue(HintLabelStyleProperty, value); }
        public LabelStyle HelperLabelStyle { get => (LabelStyle)GetValue(HelperLabelStyleProperty); set => SetValue(HelperLabelStyleProperty, value); }
        public LabelStyle ErrorLabelStyle { get => (LabelStyle)GetValue(ErrorLabelStyleProperty); set => SetValue(ErrorLabelStyleProperty, value); }

        /// <summary>The colour of the frame now: ErrorColor on error, else FocusedColor while the input has focus.</summary>
        public Color CurrentActiveColor => HasError ? ErrorColor : isInputFocused ? FocusedColor : UnfocusedColor;

        private void ShowLabels()
        {
            // The hint is a fixed label above the input here; Syncfusion floats it inside the
            // input.
            hintLabel.Text = Hint;
            hintLabel.IsVisible = !string.IsNullOrEmpty(Hint);
            assistiveLabel.Text = HasError ? ErrorText : ShowHelperText ? HelperText : null;
            assistiveLabel.TextColor = HasError ? ErrorColor : Color.Default;
            assistiveLabel.IsVisible = !string.IsNullOrEmpty(assistiveLabel.Text);
            inputRow.Padding = InputViewPadding;
        }

        private void PlaceInput()
        {
            inputRow.Children.Clear();
            if (LeadingView != null)
                inputRow.Children.Add(LeadingView, 0, 0);
            if (InputView != null)
                inputRow.Children.Add(InputView, 1, 0);
        }

        private void OnInputFocusChanged(object sender, FocusEventArgs e)
        {
            isInputFocused = e.IsFocused;
            OnPropertyChanged(nameof(CurrentActiveColor));
        }

        private static BindableProperty Create(string name, System.Type type, object defaultValue)
        {
            return BindableProperty.Create(name, type, typeof(SfTextInputLayout), defaultValue, propertyChanged: (b, o, n) =>
            {
                var layout = (SfTextInputLayout)b;
                if (name == nameof(LeadingView))
                    layout.PlaceInput();
                if (name == nameof(InputView))
                {
                    layout.PlaceInput();
                    if (o is View oldView)
                    {
                        oldView.Focused -= layout.OnInputFocusChanged;
                        oldView.Unfocused -= layout.OnInputFocusChanged;
                    }
                    if (n is View newView)
                    {
                        newView.Focused += layout.OnInputFocusChanged;
                        newView.Unfocused += layout.OnInputFocusChanged;
                    }
                }
                layout.ShowLabels();
                layout.OnPropertyChanged(nameof(CurrentActiveColor));
            });
        }
    }
}
