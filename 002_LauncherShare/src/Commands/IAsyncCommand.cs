/*
 * Declares WPF commands that run asynchronously, in a parameterless variant and a typed-parameter
 * variant.
 */
using System.Threading.Tasks;
using System.Windows.Input;

namespace Launcher.Share.Commands;

public interface IAsyncCommand : ICommand
{
    Task ExecuteAsync();
    bool CanExecute();
}
public interface IAsyncCommand<T> : ICommand
{
    Task ExecuteAsync(T parameter);
    bool CanExecute(T parameter);
}
