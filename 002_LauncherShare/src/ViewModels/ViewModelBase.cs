using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Launcher.Share.ViewModels;

/// <summary>
/// Change notification for the view models that pages bind to.
/// </summary>
public abstract class ViewModelBase : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    protected void Set<T>(ref T campo, T valor, [CallerMemberName] string propriedade = null)
    {
        campo = valor;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propriedade));
    }
}
