using Wpf.Ui.Controls;

namespace Launcher.Helper
{
    public static class NavigationViewExtension
    {
        /// <summary>
        /// Removes the page shown, so a navigation starts from an empty menu.
        /// </summary>
        public static void CleanMenu(this NavigationView navigationView)
        {
            navigationView.ClearJournal();
        }

        /// <summary>
        /// Switches the menu and its page between usable and blocked. Dialogs are shown outside
        /// the menu, so they stay usable.
        /// </summary>
        public static void ToogleBlock(this NavigationView navigationView)
        {
            navigationView.IsEnabled = !navigationView.IsEnabled;
        }
    }
}
