// Stand-in for Xamarin.CommunityToolkit.ObjectModel.AsyncCommand<T>: runs the task without waiting
// for it; an exception of the task ends there, as in the toolkit.
using System;
using System.Threading.Tasks;

namespace Xamarin.CommunityToolkit.ObjectModel
{
    public class AsyncCommand<T> : IAsyncCommand<T>
    {
        private readonly Func<T, Task> execute;

        public AsyncCommand(Func<T, Task> execute)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public Task ExecuteAsync(T parameter)
        {
            return execute(parameter);
        }

        public async void Execute(object parameter)
        {
            try
            {
                await ExecuteAsync((T)parameter);
            }
            catch (Exception)
            {
            }
        }
    }
}
