// Stand-in for Xamarin.CommunityToolkit.Behaviors.UserStoppedTypingBehavior: runs Command with the
// text once the user has not typed for StoppedTypingTimeThreshold milliseconds and the text has at
// least MinimumLengthThreshold characters.
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Behaviors.Internals;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Behaviors
{
    public class UserStoppedTypingBehavior : BaseBehavior<InputView>
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(UserStoppedTypingBehavior));

        private CancellationTokenSource typing;

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// This is a plain property in this stub, unlike the toolkit, where the threshold is
        /// bindable.
        /// </summary>
        public int StoppedTypingTimeThreshold { get; set; } = 1000;

        public int MinimumLengthThreshold { get; set; }

        protected override void OnAttachedTo(InputView bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(InputView bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        private async void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            typing?.Cancel();
            var current = typing = new CancellationTokenSource();
            try
            {
                await Task.Delay(StoppedTypingTimeThreshold, current.Token);
            }
            catch (TaskCanceledException)
            {
                return;
            }
            var text = e.NewTextValue ?? string.Empty;
            if (text.Length < MinimumLengthThreshold)
                return;
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!current.IsCancellationRequested && Command?.CanExecute(text) == true)
                    Command.Execute(text);
            });
        }
    }
}
