namespace Launcher.Share.ViewModels
{
    using System.Windows;

    /// <summary>
    /// Numeric values follow declaration order: simples 0, avancado 1, personalizado 2. Reordering
    /// the members changes them.
    /// </summary>
    public enum ModoMaphack
    {
        simples,
        avancado,
        personalizado
    }
}
