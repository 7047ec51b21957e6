using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Launcher.Share.Commands;

/// <summary>
/// Runs an asynchronous action with a T parameter; when run as an ICommand, its exceptions go to
/// the error handler.
/// </summary>
public class AsyncCommand<T> : IAsyncCommand<T>
{
    private readonly Func<T, Task> execute;
    private readonly IErrorHandler errorHandler;

    public AsyncCommand(Func<T, Task> execute, IErrorHandler errorHandler)
    {
        this.execute = execute;
        this.errorHandler = errorHandler;
    }

    public event EventHandler CanExecuteChanged
    {
        add => CommandManager.RequerySuggested += value;
        remove => CommandManager.RequerySuggested -= value;
    }

    public bool CanExecute(T parameter) => true;

    public Task ExecuteAsync(T parameter) => execute(parameter);

    bool ICommand.CanExecute(object parameter) => CanExecute((T)parameter);

    async void ICommand.Execute(object parameter)
    {
        try
        {
            await ExecuteAsync((T)parameter);
        }
        catch (Exception ex)
        {
            errorHandler.HandleError(ex);
        }
    }
}
