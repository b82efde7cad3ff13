/*
 * Exposes the application's main WPF window as one shared service. It keeps the window title in
 * step with the product name, the current list and the primary selected item, moving its Name
 * subscriptions from the old object to the new one whenever the selection changes. It also toggles
 * interface fullscreen and window visibility, brings the window forward, and binds or unbinds the
 * command groups on it. Mouse wheel and mouse down events from the window are re-raised to this
 * service's subscribers once ApplicationStarted fires. The constructor registers the startup and
 * selection handlers, and CloseService removes them. The fullscreen and visibility toggles record
 * a mode that is sent with analytics.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using LandeZa.OpticsPro.Activation.Commands;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.PluginBase.Import;
using LandeZa.OpticsPro.UI;
using LandeZa.OpticsPro.UI.Commands.NavigationCommands;
using LandeZa.OpticsPro.UI.Commands.ViewerCommands;
using LandeZa.OpticsPro.UI.Export;
using LandeZa.OpticsPro.UI.WpfCommands.ImageCommands;
using LandeZa.OpticsPro.UI.WpfCommands.IOCommands;
using LandeZa.OpticsPro.UI.WpfCommands.MainCommands;
using LandeZa.OpticsPro.UI.WpfCommands.PaletteCommands;
using LandeZa.OpticsPro.UI.WpfCommands.ProjectCommands;
using LandeZa.OpticsPro.UI.WpfCommands.WorkspaceCommands;
using Solvanex.Analytics.Attributes;
using Solvanex.Analytics.Interfaces;
using Solvanex.UI.Commands;
using PelveNex;
using PelveNex.DataBinding.Extensions;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PostSharp.Patterns.Contracts;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

namespace LandeZa.OpticsPro.Services
{
    /// <summary>
    /// Shared creation policy makes MEF hand the same instance to every importer, so title,
    /// fullscreen and visibility state is held once for the whole application.
    /// </summary>
    [Export(typeof (IService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [AnalyticsObject(Prefix="mainwindow", CreateIDGetter = "GetApplicationActionID()")]
    public class MainWindowService : IMainWindowService
    {
        /// <summary>
        /// The Description strings are the readable forms of the mode recorded in
        /// analyticsFullscreenMode.
        /// </summary>
        private enum FullscreenMode
        {            
            [System.ComponentModel.Description("Undefined")]
            None,        
            [System.ComponentModel.Description("Interface Maximized")]
            Interface,        
            [System.ComponentModel.Description("Fullscreen Viewer")]
            Viewer            
        }

        private readonly IAppStartupService appStartupService;
        private readonly IDopProductDescription productDescription;
        private readonly IDopSelectionManager selectionManager;
        /// <summary>
        /// Holds the list whose Name change is currently subscribed, so CurrentListChanged can
        /// unsubscribe exactly that object before replacing it.
        /// </summary>
        private IDopList currentList;
        /// <summary>
        /// Holds the item whose Name change is currently subscribed, and is swapped only inside the
        /// dispatched callback in PrimarySelectedItemChanged.
        /// </summary>
        private IDopItem currentPrimaryItem;
        private string title;
        /// <summary>
        /// Doubles as the visibility flag. It is true while ToggleVisibility has the window shown
        /// and false after it hides it, and while false BringToFront does nothing.
        /// </summary>
        private bool canBringToFront;
        /// <summary>
        /// Holds the last fullscreen style entered. Leaving interface fullscreen or showing the
        /// window again leaves it unchanged, so after construction it only moves from None to
        /// Interface or Viewer.
        /// </summary>
        [AnalyticsDynamicPayloadValue(nameof(analyticsFullscreenMode), null, null, null)]
        private FullscreenMode analyticsFullscreenMode;
        /// <summary>
        /// Null means no override, and TopMostWindow then reports the main window.
        /// </summary>
        private Window topMostWindow;

        [ImportingConstructor]
        public MainWindowService([NotNull] IAppStartupService appStartupService,
                                 [NotNull] IDopProductDescription productDescription,
                                 [NotNull] IDopSelectionManager selectionManager)
        {
            this.appStartupService = appStartupService;
            this.productDescription = productDescription;
            this.selectionManager = selectionManager;
            canBringToFront = true;
            analyticsFullscreenMode = FullscreenMode.None;

            // Subscribing here means selection changes update the title as soon as the service
            // exists, even before InitService sets the first title.
            RegisterEvents();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event TopMostWindowChangedHandler TopMostWindowChanged;
        public event ExternMouseWheelHandler ExternMouseWheel;
        public event ExternMouseDownHandler ExternMouseDown;

        #region IService Members

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
            UnregisterEvents();
        }

        public void InitService()
        {
            // Sets only the product part of the title. Later list and item changes rebuild it with
            // BuildMainWindowTitle.
            Title = productDescription.ProductNameAndDisplayVersion;
        }

        #endregion

        #region IMainWindowService Members

        public bool IsInterfaceMaximized { get; private set; }

        public string Title
        {
            get { return title; }
            private set
            {
                title = value;
                PropertyChanged.Notify(() => Title);
            }
        }

        public Window MainWindow
        {
            get { return Application.Current.MainWindow; }
        }

        /// <summary>
        /// The language preference of the user interface (applied at the next start).
        /// </summary>
        public string UILanguage
        {
            get { return Properties.Settings.Default.PrefsLanguage; }
            // Only changes the in-memory settings value; nothing in this class calls Save.
            set { Properties.Settings.Default.PrefsLanguage = value; }
        }

        public Window TopMostWindow
        {
            // Setting the property to null restores the fallback to the main window.
            get { return topMostWindow ?? MainWindow; }
            set
            {
                topMostWindow = value;
                // The handler is copied to a local so that an unsubscribe between the null check
                // and the call cannot make it null. Listeners get no arguments and must read
                // TopMostWindow themselves.
                var handler = TopMostWindowChanged;
                if (handler != null)
                {
                    handler();
                }
            }
        }

        public bool HasVisiblePalettes
        {
            get { return (MainWindow as MainWindow).FineTuneCtrl.HasVisiblePalettes; }
        }

        public void BeginLayoutEdit()
        {
            MainWindow.BeginInit();
        }

        public void EndLayoutEdit()
        {
            MainWindow.EndInit();
        }

        public void ToggleFullScreen()
        {
            // The flag is flipped before the window call, so the window receives the new state.
            // For example, false becomes true, the interface is maximized and Interface is
            // recorded for analytics.
            IsInterfaceMaximized = !IsInterfaceMaximized;
            (MainWindow as MainWindow).ToggleFullScreen(IsInterfaceMaximized);
            if (IsInterfaceMaximized)
            {
                analyticsFullscreenMode = FullscreenMode.Interface;
            }
        }

        public void ToggleVisibility()
        {
            // The flag starts true, so the first call hides the window and records Viewer for
            // analytics, and the second call shows it again.
            canBringToFront = !canBringToFront;
            if (canBringToFront)
            {
                MainWindow.Show();
            }
            else
            {
                MainWindow.Hide();
            }

            if (!canBringToFront)
            {
                analyticsFullscreenMode = FullscreenMode.Viewer;
            }
        }

        public void TogglePalettesVisibility()
        {
            (MainWindow as MainWindow).FineTuneCtrl.TogglePalettesVisibility();
        }

        public void BindCommands()
        {
            // Binds each command group to the main window. The BaseCommand lines below pass a name
            // to bind one named command each. UnbindCommands must list the same groups and names
            // to undo every binding.
            CommandBinder.BindCommands<ImageCommand>(MainWindow);
            CommandBinder.BindCommands<MainCommand>(MainWindow);
            CommandBinder.BindCommands<UI.WpfCommands.GeneralCommands.GeneralCommand>(MainWindow);
            CommandBinder.BindCommands<PaletteCommand>(MainWindow);
            CommandBinder.BindCommands<ProjectCommand>(MainWindow);
            CommandBinder.BindCommands<IOCommand>(MainWindow);
            CommandBinder.BindCommands<WorkspaceCommand>(MainWindow);
            CommandBinder.BindCommands<ImportPluginCommand>(MainWindow);
            CommandBinder.BindCommands<NavigationCommand>(MainWindow);
            CommandBinder.BindCommands<ActivationCommand>(MainWindow);
            CommandBinder.BindCommands<BaseZoomCommand>(MainWindow);
            CommandBinder.BindCommands<BaseCommand>(MainWindow, "ToggleShadowClippingCommand");
            CommandBinder.BindCommands<BaseCommand>(MainWindow, "ToggleHighlightClippingCommand");
            CommandBinder.BindCommands<BaseCommand>(MainWindow, "ToggleFullscreenViewerVisibilityCommand");
            CommandBinder.BindCommands<BaseCommand>(MainWindow, "RenameFileCommand");
            CommandBinder.BindCommands<BaseCommand>(MainWindow, "ApplyToolCommand");
            CommandBinder.BindCommands<BaseCommand>(MainWindow, "CloseToolCommand");
            CommandBinder.BindCommandsFromProvider<ExportCommandsViewModel>(MainWindow);
        }

        public void UnbindCommands()
        {
            CommandBinder.UnbindCommands<ImageCommand>(MainWindow);
            CommandBinder.UnbindCommands<MainCommand>(MainWindow);
            CommandBinder.UnbindCommands<UI.WpfCommands.GeneralCommands.GeneralCommand>(MainWindow);
            CommandBinder.UnbindCommands<PaletteCommand>(MainWindow);
            CommandBinder.UnbindCommands<ProjectCommand>(MainWindow);
            CommandBinder.UnbindCommands<IOCommand>(MainWindow);
            CommandBinder.UnbindCommands<WorkspaceCommand>(MainWindow);
            CommandBinder.UnbindCommands<ImportPluginCommand>(MainWindow);
            CommandBinder.UnbindCommands<NavigationCommand>(MainWindow);
            CommandBinder.UnbindCommands<ActivationCommand>(MainWindow);
            CommandBinder.UnbindCommands<BaseZoomCommand>(MainWindow);
            CommandBinder.UnbindCommands<BaseCommand>(MainWindow, "ToggleShadowClippingCommand");
            CommandBinder.UnbindCommands<BaseCommand>(MainWindow, "ToggleHighlightClippingCommand");
            CommandBinder.UnbindCommands<BaseCommand>(MainWindow, "ToggleFullscreenViewerVisibilityCommand");
            CommandBinder.UnbindCommands<BaseCommand>(MainWindow, "RenameFileCommand");
            CommandBinder.UnbindCommands<BaseCommand>(MainWindow, "ApplyToolCommand");
            CommandBinder.UnbindCommands<BaseCommand>(MainWindow, "CloseToolCommand");
            CommandBinder.UnbindCommandsFromProvider<ExportCommandsViewModel>(MainWindow);
        }
        
        /// <summary>
        /// Appends list and item names only when they are set. For example, product "P 2.1", list
        /// "Trip" and item "a.jpg" give "P 2.1 - Trip - a.jpg". With no list the result is "P 2.1 -
        /// a.jpg".
        /// </summary>
        private string BuildMainWindowTitle()
        {
            string windowTitle = productDescription.ProductNameAndDisplayVersion;
            if (selectionManager.CurrentList != null)
            {
                windowTitle += " - " + selectionManager.CurrentList.Name;
            }
            if (selectionManager.PrimarySelectedItem != null)
            {
                windowTitle += " - " + selectionManager.PrimarySelectedItem.Name;
            }
            return windowTitle;
        }

        public void BringToFront()
        {
            if (canBringToFront)
            {
                // Works on the native window handle through User32. ShowWindow always restores the
                // window maximized, and SetForegroundWindow then raises it. Both are skipped while
                // ToggleVisibility has the window hidden, so this call does not re-show it.
                var mainWindowHandle = new WindowInteropHelper(MainWindow).Handle;
                PelveNex.Interop.User32.ShowWindow(mainWindowHandle, PelveNex.Interop.User32.WindowShowStyle.ShowMaximized);
                PelveNex.Interop.User32.SetForegroundWindow(mainWindowHandle);
            }
        }

        #endregion

        public void ActivateMainWindow()
        {
            Window mainWindow = MainWindow;
            // Application.Current.MainWindow can be null, for example before any window has been
            // assigned, so focusing is skipped then.
            if(mainWindow != null)
            {
                // Makes the window itself the focused element of its focus scope, then gives it
                // keyboard focus before activating it.
                mainWindow.SetValue(FocusManager.FocusedElementProperty, mainWindow);
                Keyboard.Focus(mainWindow);
                mainWindow.Activate();
            }
        }

        private void CurrentListChanged(object sender, CurrentListChangedEventArgs args)
        {
            // Unsubscribing the old list first stops its later renames from rewriting the title
            // and releases this handler from it.
            if (currentList != null)
            {
                currentList.Unsubscribe(CurrentListPropertyChanged, i => i.Name);
            }

            currentList = args.CurrentList;

            if (currentList != null)
            {
                // The lambda selects the Name property, so only renames of the list trigger
                // CurrentListPropertyChanged.
                currentList.Subscribe(CurrentListPropertyChanged, i => i.Name);
            }

            Title = BuildMainWindowTitle();
        }

        private void CurrentListPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Title = BuildMainWindowTitle();
        }

        private void PrimarySelectedItemChanged(object sender, PrimarySelectedItemChangedEventArgs args)
        {
            // Unlike CurrentListChanged, the swap and title rebuild are queued on the dispatcher
            // and run later, using the captured args.NewPrimarySelectedItem.
            SingletonProviderBase<DispatcherHelper, IDispatcherHelper>.Instance.DispatchAsync(() =>
            {
                if (currentPrimaryItem != null)
                {
                    // Mirrors the list handling: drops the Name subscription on the previous item
                    // before replacing it.
                    currentPrimaryItem.Unsubscribe(PrimarySelectedItemPropertyChanged, i => i.Name);
                }

                currentPrimaryItem = args.NewPrimarySelectedItem;
                
                if (currentPrimaryItem != null)
                {
                    currentPrimaryItem.Subscribe(PrimarySelectedItemPropertyChanged, i => i.Name);
                }

                Title = BuildMainWindowTitle();
            });
        }

        private void PrimarySelectedItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Title = BuildMainWindowTitle();
        }
        
        private void OnExternMouseWheel(MouseEventArgs mouseArgs, HandledEventArgs handledEventArgs)
        {
            // Re-raises the window's wheel event to this service's subscribers with the same
            // HandledEventArgs instance, so a subscriber can mark it handled for the caller.
            var handler = this.ExternMouseWheel;
            if (handler != null)
                handler(mouseArgs, handledEventArgs);
        }

        private void OnExternMouseDown(MouseEventArgs mouseArgs, HandledEventArgs handledEventArgs)
        {
            // Re-raises the window's mouse down event to this service's subscribers, passing the
            // same HandledEventArgs instance on.
            var handler = this.ExternMouseDown;
            if (handler != null)
                handler(mouseArgs, handledEventArgs);
        }

        #region Events

        /// <summary>
        /// Hooks the window's mouse events when the application signals it has started, rather than
        /// in the constructor. UnregisterEvents does not remove these two handlers.
        /// </summary>
        private void OnApplicationStarted()
        {
            (MainWindow as MainWindow).ExternMouseWheel += OnExternMouseWheel;
            (MainWindow as MainWindow).ExternMouseDown += OnExternMouseDown;
        }

        private void RegisterEvents()
        {
            // Each handler added here has a matching removal in UnregisterEvents, which
            // CloseService calls.
            appStartupService.ApplicationStarted += OnApplicationStarted;
            selectionManager.CurrentListChanged += CurrentListChanged;
            selectionManager.PrimarySelectedItemChanged += PrimarySelectedItemChanged;
        }

        private void UnregisterEvents()
        {
            appStartupService.ApplicationStarted -= OnApplicationStarted;
            selectionManager.CurrentListChanged -= CurrentListChanged;
            selectionManager.PrimarySelectedItemChanged -= PrimarySelectedItemChanged;
        }

        #endregion
    }
}
