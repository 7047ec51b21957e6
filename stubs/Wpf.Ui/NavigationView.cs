// Stand-in for the WPF-UI control library (not served here): a menu of items beside a frame that
// shows the page Navigate creates.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Wpf.Ui.Controls
{
    public class NavigationViewItem : System.Windows.Controls.Button
    {
    }

    public class NavigationView : ContentControl
    {
        private readonly StackPanel menu = new StackPanel { Width = 160 };
        private readonly Frame frame = new Frame { NavigationUIVisibility = NavigationUIVisibility.Hidden };

        public NavigationView()
        {
            DockPanel.SetDock(menu, Dock.Left);
            var painel = new DockPanel();
            painel.Children.Add(menu);
            painel.Children.Add(frame);
            Content = painel;
        }

        public IList MenuItems => menu.Children;

        /// <summary>
        /// Shows a new page of pageType with dataContext as its DataContext.
        /// </summary>
        public bool Navigate(Type pageType, object dataContext = null)
        {
            var page = (FrameworkElement)Activator.CreateInstance(pageType);
            page.DataContext = dataContext;
            return frame.Navigate(page);
        }

        /// <summary>
        /// Removes the page shown and the pages navigated before it.
        /// </summary>
        public void ClearJournal()
        {
            frame.Content = null;
            while (frame.CanGoBack)
            {
                frame.RemoveBackEntry();
            }
        }
    }
}
