namespace Launcher.Share.ViewModels
{
    using System.Windows;

    /// <summary>
    /// Numeric values follow declaration order: Simples 0, Avancado 1, Personalizado 2. Reordering
    /// the members changes them.
    /// </summary>
    public enum ModoMaphack
    {
        Simples,
        Avancado,
        Personalizado
    }
}
