using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interactivity;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.Process;
using PelveNex.Extensibility;
using Solvanex.UI.Commands;
using Solvanex.UI.Controls;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    using Services = PelveNex.Extensibility.Services;

    /// <summary>
    /// The film strip: a toolbar (with the export/process button and the filter and sort menus)
    /// above the list of the current list's items, shown through the templates of
    /// DopFilmStripTemplates.xaml. Its DataContext is the exported IDopFilmStripViewModel
    /// (MainWindow sets it); FilmStripVisualController docks it in the main window or in the
    /// floating FilmStripFrame.
    /// </summary>
    public class DopFilmStrip : UserControl
    {
        /// <summary>Arrow keys pressed elsewhere (the viewer binds them) move the selection in the film strip.</summary>
        public static readonly RoutedCommand LeftKeyCommand = new RoutedCommand("LeftKeyCommand", typeof(DopFilmStrip));
        public static readonly RoutedCommand RightKeyCommand = new RoutedCommand("RightKeyCommand", typeof(DopFilmStrip));
        public static readonly RoutedCommand UpKeyCommand = new RoutedCommand("UpKeyCommand", typeof(DopFilmStrip));
        public static readonly RoutedCommand DownKeyCommand = new RoutedCommand("DownKeyCommand", typeof(DopFilmStrip));

        public DopFilmStrip()
        {
            Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/GartaRix;component/src/UI/FilmStrip/DopFilmStripTemplates.xaml") });
            FilmstripToolbarPanel = new HorizontalDockPanel();
            ProcessingButton = new ExportProcessButton { Name = "ProcessingButton" };
            ProcessingButton.SetBinding(DataContextProperty, new Binding("ExportProcessButtonViewModel"));
            FilmstripToolbarPanel.Children.Add(ProcessingButton);
            // The filter and sort menus, over this DataContext (the film strip view model).
            var toolbar = new ContentControl { ContentTemplate = (DataTemplate)Resources["FilmStripToolbarTemplate"] };
            toolbar.SetBinding(ContentControl.ContentProperty, new Binding());
            FilmstripToolbarPanel.Children.Add(toolbar);
            FilmstripToolbarBorder = new Border { Child = FilmstripToolbarPanel };
            FilmStripListView = new ListView { SelectionMode = SelectionMode.Extended, IsSynchronizedWithCurrentItem = true, ItemTemplate = (DataTemplate)Resources["DopItemTemplate"] };
            FilmStripListView.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("View"));
            // The list's selection and the selection manager's follow each other.
            var selection = new SynchronizedSelectionBehavior();
            BindingOperations.SetBinding(selection, SynchronizedSelectionBehavior.ViewProperty, new Binding("View"));
            BindingOperations.SetBinding(selection, SynchronizedSelectionBehavior.SelectionManagerProperty, new Binding("SelectionManager"));
            Interaction.GetBehaviors(FilmStripListView).Add(selection);

            var root = new DockPanel();
            DockPanel.SetDock(FilmstripToolbarBorder, Dock.Top);
            root.Children.Add(FilmstripToolbarBorder);
            root.Children.Add(FilmStripListView);
            Content = root;

            // Left/Up go to the previous item, Right/Down to the next one, as the navigation service orders them.
            CommandBindings.Add(new CommandBinding(LeftKeyCommand, (s, e) => Navigate(NavigationDirection.Previous), (s, e) => e.CanExecute = CanNavigate(NavigationDirection.Previous)));
            CommandBindings.Add(new CommandBinding(UpKeyCommand, (s, e) => Navigate(NavigationDirection.Previous), (s, e) => e.CanExecute = CanNavigate(NavigationDirection.Previous)));
            CommandBindings.Add(new CommandBinding(RightKeyCommand, (s, e) => Navigate(NavigationDirection.Next), (s, e) => e.CanExecute = CanNavigate(NavigationDirection.Next)));
            CommandBindings.Add(new CommandBinding(DownKeyCommand, (s, e) => Navigate(NavigationDirection.Next), (s, e) => e.CanExecute = CanNavigate(NavigationDirection.Next)));
        }

        public ExportProcessButton ProcessingButton { get; }

        public HorizontalDockPanel FilmstripToolbarPanel { get; }

        public Border FilmstripToolbarBorder { get; }

        public ListView FilmStripListView { get; }

        /// <summary>
        /// Binds the image commands to the film strip, so they run on the film strip's selection
        /// (FilmStripVisualController then shares them with the main window).
        /// </summary>
        public void BindCommands()
        {
            CommandBinder.BindCommands<WpfCommands.ImageCommands.ImageCommand>(this);
        }

        public void UnbindCommands()
        {
            CommandBinder.UnbindCommands<WpfCommands.ImageCommands.ImageCommand>(this);
        }

        public void TakeKeyboardFocus()
        {
            FilmStripListView.Focus();
            Keyboard.Focus(FilmStripListView);
        }

        /// <summary>
        /// Saves the film strip settings (docked/floating state, height), which the view model
        /// and the visual controller write to Settings.Default.
        /// </summary>
        public void SaveSettings()
        {
            Settings.Default.Save();
        }

        public bool SelectAllItemsCommandCanExecute()
        {
            return FilmStripListView.Items.Count > 0;
        }

        public void SelectAllItemsCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SelectAllItemsCommandCanExecute();
        }

        public void SelectAllItemsCommandExecute()
        {
            FilmStripListView.SelectAll();
        }

        public void SelectAllItemsCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            SelectAllItemsCommandExecute();
            e.Handled = true;
        }

        private static bool CanNavigate(NavigationDirection direction)
        {
            return Services.Helper.ServiceLocator().GetModule<INavigationService>().CanNavigate(direction);
        }

        private static void Navigate(NavigationDirection direction)
        {
            Services.Helper.ServiceLocator().GetModule<INavigationService>().Navigate(direction);
        }
    }
}
