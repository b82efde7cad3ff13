namespace LandeZa.OpticsPro
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Interop;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.MainWindow;
    using LandeZa.OpticsPro.Interfaces.Thumbnail;
    using LandeZa.OpticsPro.Interfaces.UI.FilmStrip;
    using LandeZa.OpticsPro.Modules;
    using LandeZa.OpticsPro.UI;
    using LandeZa.OpticsPro.UI.FilmStrip;
    using LandeZa.OpticsPro.UI.FineTune;
    using LandeZa.OpticsPro.UI.ImportTab;
    using LandeZa.OpticsPro.UI.Main;
    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using PelveNex.Extensibility;
    using PelveNex.UI.UI.Viewing;
    using GalaSoft.MvvmLight.Messaging;
    using Solvanex.Mvvm.DialogBox;
    using Solvanex.UI.DialogBox;
    using FormsMouseButtons = System.Windows.Forms.MouseButtons;
    using FormsMouseEventArgs = System.Windows.Forms.MouseEventArgs;

    /// <summary>
    /// The program's main window: the menu (<see cref="DOPMainMenu"/>), the main toolbar, the
    /// Import and Customize tabs and the film strip. Made once the services are started.
    /// </summary>
    public partial class MainWindow
    {
        private readonly IApplicationNavigationService navigationService;
        private readonly IMainWindowService mainWindowService;
        private readonly IFilmStripVisualController filmStripVisualController;
        private readonly DOPMainMenuViewModel mainMenuViewModel;
        private readonly Dictionary<ApplicationNavigationTab, TabContent> tabContents = new Dictionary<ApplicationNavigationTab, TabContent>();
        private readonly MessageHook messageHook = new MessageHook();
        private WindowState windowStateBeforeFullScreen;
        private WindowStyle windowStyleBeforeFullScreen;

        /// <summary>
        /// The film strip while docked in this window (row 4 of the main grid).
        /// </summary>
        internal DopFilmStrip dopFilmStrip;

        public MainWindow()
        {
            MainWin = this;
            InitializeComponent();

            var locator = PelveNex.Extensibility.Services.Helper.ServiceLocator();
            navigationService = locator.GetModule<IApplicationNavigationService>();
            mainWindowService = locator.GetModule<IMainWindowService>();
            filmStripVisualController = locator.GetModule<IFilmStripVisualController>();

            SetBinding(TitleProperty, new Binding("Title") { Source = mainWindowService });
            mainMenuViewModel = new DOPMainMenuViewModel();
            mainMenu.DataContext = mainMenuViewModel;

            var viewerContext = new ViewerContext(locator.GetService<ICorrectionSettingsService>(), locator.GetService<IThumbnailService>(), locator.GetModule<ICurrentFrameController>());
            ImportTab = new ImportTabItem(viewerContext, locator.GetModule<ImportTabViewModel>());
            FineTuneCtrl = new FineTuneFrame();
            AddTab(ApplicationNavigationTab.Import, ImportTab);
            AddTab(ApplicationNavigationTab.Customize, FineTuneCtrl);

            dopFilmStrip = new DopFilmStrip { DataContext = locator.GetModule<IDopFilmStripViewModel>() };
            Grid.SetRow(dopFilmStrip, 4);
            gridMainContainer.Children.Add(dopFilmStrip);
            FilmStripRow.MinHeight = FilmStripVisualController.MinFilmStripHeight;
            FilmStripRow.MaxHeight = FilmStripVisualController.MaxFilmStripHeight;
            FilmStripRow.Height = new GridLength(LandeZa.OpticsPro.Properties.Settings.Default.UserDefaultFilmStripHeight);

            messageHook.OnExternMouseWheel += OnExternMouseWheel;
            // The questions that view models ask with no window of their own (cancel an export...).
            Messenger.Default.Register<LandeZaDialogMessage>(this, message => message.ProcessCallback(LandeZaMessageBox.Show(this, message.Content, message.Caption, message.Button,
                message.Icon, message.DefaultResult, message.CancelResult, false, message.OverriddenButtonCaptions)));
            navigationService.ApplicationNavigationTabChanged += OnApplicationNavigationTabChanged;
        }

        /// <summary>
        /// Mouse presses WPF doesn't route to this window (a floating palette, the GPU viewer's
        /// WinForms control) passed on by <see cref="CallExternMouseDown"/>; a handler may mark
        /// them handled.
        /// </summary>
        public event ExternMouseDownHandler ExternMouseDown;

        /// <summary>
        /// Mouse wheel messages received by the window (e.g. over the GPU viewer).
        /// </summary>
        public event ExternMouseWheelHandler ExternMouseWheel;

        /// <summary>
        /// Mouse moves over the GPU viewer's WinForms control, which WPF doesn't see.
        /// </summary>
        public event System.Windows.Forms.MouseEventHandler ExternMouseMove;

        /// <summary>
        /// The main window, once made.
        /// </summary>
        public static MainWindow MainWin { get; private set; }

        /// <summary>
        /// True from the moment the window starts closing.
        /// </summary>
        public bool IsClosing { get; private set; }

        public ImportTabItem ImportTab { get; }

        public FineTuneFrame FineTuneCtrl { get; }

        public DopFilmStrip DopFilmStrip
        {
            get { return dopFilmStrip; }
        }

        /// <summary>
        /// The content of a tab, null for a tab this window doesn't show.
        /// </summary>
        internal TabContent GetTabContent(ApplicationNavigationTab tab)
        {
            TabContent content;
            return tabContents.TryGetValue(tab, out content) ? content : null;
        }

        public void SelectTab(ApplicationNavigationTab tab)
        {
            navigationService.SelectTab(tab);
        }

        /// <summary>
        /// Shows the tab of the given number (an <see cref="ApplicationNavigationTab"/> value).
        /// </summary>
        public void ActivatePlugin(int tab)
        {
            SelectTab((ApplicationNavigationTab)tab);
        }

        /// <summary>
        /// The View menu shows the entries of the given tab.
        /// </summary>
        public void InjectViewMenu(ApplicationNavigationTab tab)
        {
            mainMenuViewModel.CurrentTab = tab;
        }

        /// <summary>
        /// Interface maximized: the window covers the whole screen without its frame; false
        /// restores the frame and the size it had.
        /// </summary>
        public void ToggleFullScreen(bool maximized)
        {
            if (maximized)
            {
                windowStateBeforeFullScreen = WindowState;
                windowStyleBeforeFullScreen = WindowStyle;
                // Normal first: a window already maximized keeps its frame's size otherwise.
                WindowState = WindowState.Normal;
                WindowStyle = WindowStyle.None;
                WindowState = WindowState.Maximized;
            }
            else
            {
                WindowStyle = windowStyleBeforeFullScreen;
                WindowState = windowStateBeforeFullScreen;
            }
        }

        public void CallExternMouseDown(MouseButtonEventArgs e)
        {
            var position = e.GetPosition(this);
            var mouseArgs = new FormsMouseEventArgs(ToFormsMouseButtons(e.ChangedButton), e.ClickCount, (int)position.X, (int)position.Y, 0);
            var handledArgs = new HandledEventArgs();

            var handler = ExternMouseDown;
            if (handler != null)
            {
                handler(mouseArgs, handledArgs);
            }

            if (handledArgs.Handled)
            {
                e.Handled = true;
            }
        }

        public void CallExternMouseMove(FormsMouseEventArgs e)
        {
            var handler = ExternMouseMove;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private static FormsMouseButtons ToFormsMouseButtons(MouseButton button)
        {
            switch (button)
            {
                case MouseButton.Left:
                    return FormsMouseButtons.Left;
                case MouseButton.Right:
                    return FormsMouseButtons.Right;
                case MouseButton.Middle:
                    return FormsMouseButtons.Middle;
                case MouseButton.XButton1:
                    return FormsMouseButtons.XButton1;
                case MouseButton.XButton2:
                    return FormsMouseButtons.XButton2;
                default:
                    return FormsMouseButtons.None;
            }
        }

        private void AddTab(ApplicationNavigationTab tab, UserControl control)
        {
            var content = new TabContent(control);
            tabContents.Add(tab, content);
            tabContainer.Children.Add(content.Container);
        }

        private void OnApplicationNavigationTabChanged(ApplicationNavigationTab newTab)
        {
            foreach (var tabContent in tabContents)
            {
                tabContent.Value.IsVisible = tabContent.Key == newTab;
            }
        }

        private bool OnExternMouseWheel(FormsMouseEventArgs mouseArgs)
        {
            var handledArgs = new HandledEventArgs();
            var handler = ExternMouseWheel;
            if (handler != null)
            {
                handler(mouseArgs, handledArgs);
            }
            return handledArgs.Handled;
        }

        private void OnSourceInitialized(object sender, System.EventArgs e)
        {
            HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).AddHook(messageHook.WndProc);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ImportTab.ImportTabFrame.ExternalInit();
            FineTuneCtrl.ExternalInit();

            ((FilmStripVisualController)filmStripVisualController).SetOwner(this);
            filmStripVisualController.BindCommands();
            mainWindowService.BindCommands();

            SelectTab(ApplicationNavigationTab.Import);
            OnApplicationNavigationTabChanged(navigationService.CurrentTab);

            // The display profile chosen in the preferences is checked once the window shows.
            ((IccHelper)PelveNex.Extensibility.Services.Helper.ServiceLocator().GetService<IIccHelperService>()).ChangeIccPreferenceIfNeeded();
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            IsClosing = true;
        }

        private void OnClosed(object sender, System.EventArgs e)
        {
            navigationService.ApplicationNavigationTabChanged -= OnApplicationNavigationTabChanged;
            mainWindowService.UnbindCommands();
            filmStripVisualController.UnbindCommands();
        }
    }
}
