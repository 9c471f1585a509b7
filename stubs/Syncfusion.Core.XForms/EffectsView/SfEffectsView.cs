// Stand-in for Syncfusion.XForms.EffectsView.SfEffectsView: a content view that, when tapped (SendTapped, or its
// own tap gesture, which comes first), runs TouchDownCommand, then TouchUpCommand, then the app's tap gestures.
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.XForms.EffectsView
{
    public class SfEffectsView : ContentView
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(Thickness), typeof(SfEffectsView), new Thickness(0));
        /// <summary>
        /// Effects and CornerRadius are stored only; no ripple, highlight or clipping is drawn
        /// here, unlike Syncfusion's SfEffectsView.
        /// </summary>
        public static readonly BindableProperty TouchDownEffectsProperty = BindableProperty.Create(nameof(TouchDownEffects), typeof(SfEffects), typeof(SfEffectsView), SfEffects.Ripple);
        public static readonly BindableProperty TouchUpEffectsProperty = BindableProperty.Create(nameof(TouchUpEffects), typeof(SfEffects), typeof(SfEffectsView), SfEffects.None);
        public static readonly BindableProperty TouchDownCommandProperty = BindableProperty.Create(nameof(TouchDownCommand), typeof(ICommand), typeof(SfEffectsView));
        public static readonly BindableProperty TouchDownCommandParameterProperty = BindableProperty.Create(nameof(TouchDownCommandParameter), typeof(object), typeof(SfEffectsView));
        public static readonly BindableProperty TouchUpCommandProperty = BindableProperty.Create(nameof(TouchUpCommand), typeof(ICommand), typeof(SfEffectsView));
        public static readonly BindableProperty TouchUpCommandParameterProperty = BindableProperty.Create(nameof(TouchUpCommandParameter), typeof(object), typeof(SfEffectsView));

        private readonly TapGestureRecognizer touch;

        public SfEffectsView()
        {
            touch = new TapGestureRecognizer { Command = new Command(SendTapped) };
            GestureRecognizers.Add(touch);
        }

        public Thickness CornerRadius { get => (Thickness)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public SfEffects TouchDownEffects { get => (SfEffects)GetValue(TouchDownEffectsProperty); set => SetValue(TouchDownEffectsProperty, value); }
        public SfEffects TouchUpEffects { get => (SfEffects)GetValue(TouchUpEffectsProperty); set => SetValue(TouchUpEffectsProperty, value); }
        public ICommand TouchDownCommand { get => (ICommand)GetValue(TouchDownCommandProperty); set => SetValue(TouchDownCommandProperty, value); }
        public object TouchDownCommandParameter { get => GetValue(TouchDownCommandParameterProperty); set => SetValue(TouchDownCommandParameterProperty, value); }
        public ICommand TouchUpCommand { get => (ICommand)GetValue(TouchUpCommandProperty); set => SetValue(TouchUpCommandProperty, value); }
        public object TouchUpCommandParameter { get => GetValue(TouchUpCommandParameterProperty); set => SetValue(TouchUpCommandParameterProperty, value); }

        /// <summary>A tap: touch down, then up, each running its command when it can, then the other tap gestures.</summary>
        public void SendTapped()
        {
            if (!IsEnabled)
                return;
            if (TouchDownCommand?.CanExecute(TouchDownCommandParameter) == true)
                TouchDownCommand.Execute(TouchDownCommandParameter);
            if (TouchUpCommand?.CanExecute(TouchUpCommandParameter) == true)
                TouchUpCommand.Execute(TouchUpCommandParameter);
            foreach (var tap in GestureRecognizers.OfType<TapGestureRecognizer>().Where(t => t != touch).ToList())
                tap.SendTapped(this);
        }
    }
}
