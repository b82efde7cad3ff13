using System;
using System.ComponentModel.Composition;
using System.Windows;
using PelveNex.UI.UI.ZoomManager;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.Interfaces.UI;
using LandeZa.OpticsPro.UI;
using LandeZa.OpticsPro.Controls.DisplayGPU;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.Modules
{
    /// <summary>
    /// Shared (one instance per container).
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    // CurrentFrameController have a sharing policy set to shared (a singleton) to make it available from AddIn
    class CurrentFrameController : ICurrentFrameController, IViewerFocusHandler, IDisposable
    {
        private readonly IApplicationNavigationService applicationNavigationService;
        private readonly IMainWindowService mainWindowService;
        private IGpuFrameBase currentFrame;
        private Action frameInitializedHandler;
        private ZoomManager currentZoomManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="CurrentFrameController" /> class.
        /// </summary>
        /// <param name="applicationNavigationService">The application navigation service.</param>
        /// <param name="mainWindowService">The main window service.</param>
        [ImportingConstructor]
        internal CurrentFrameController(
      IApplicationNavigationService applicationNavigationService,
      IMainWindowService mainWindowService)
        {
            if (applicationNavigationService == null)
                throw new ArgumentNullException("applicationNavigationService");
            if (mainWindowService == null)
                throw new ArgumentNullException("mainWindowService");
            this.applicationNavigationService = applicationNavigationService;
            this.mainWindowService = mainWindowService;
            RegisterEvents();
        }

        /// <summary>
        /// Called when [blink area as shot changed].
        /// </summary>
        /// <param name="isAshShot">if set to <c>true</c> then BlinkAreaAsShot is active, else BlinkAreaCurrent is active.</param>
        private void OnBlinkAsShotChanged(bool isAshShot)
        {
            RaiseAreaAsShotChanged(isAshShot);
        }

        /// <summary>
        /// Raises the <see cref="E:AreaAsShotChanged"/> event if the <paramref name="isAshShot"/> is set.
        /// </summary>
        /// <param name="isAshShot">if set to <c>true</c> then BlinkAreaAsShot is active, else BlinkAreaCurrent is active.</param>
        private void RaiseAreaAsShotChanged(bool isAshShot)
        {
            Action<bool> handler = this.BlinkAsShotChanged;
            if (handler != null)
                handler(isAshShot);
        }

        /// <summary>
        /// Occurs when [current frame changed].
        /// </summary>
        public event CurrentFrameChangedHandler CurrentFrameChanged;

        /// <summary>
        /// Occurs when [current zoom manager changed].
        /// </summary>
        public event CurrentZoomManagerChangedHandler CurrentZoomManagerChanged;

        /// <summary>
        /// Occurs when [current frame blink as shot changed].
        /// </summary>
        public event Action<bool> BlinkAsShotChanged;

        /// <summary>
        /// Gets or sets the current frame.
        /// </summary>
        /// <value>The current frame.</value>
        public IGpuFrameBase CurrentFrame
        {
            get
            {
                return this.currentFrame;
            }
            set
            {
                // Equality here is reference comparison. Setting the same frame again does nothing
                // and raises no event.
                if (value == this.currentFrame)
                    return;
                // The handler must be removed from the old frame before the field is replaced;
                // otherwise the old frame would keep calling this controller.
                UnregisterFrameEvents();
                this.currentFrame = value;
                RegisterFrameEvents();
                // Raise event
                this.RaiseCurrentFrameChanged();
            }
        }

        /// <summary>
        /// Gets or sets the current zoom manager.
        /// </summary>
        /// <value>The current zoom manager.</value>
        public ZoomManager CurrentZoomManager
        {
            get
            {
                return this.currentZoomManager;
            }
            set
            {
                if (value == this.currentZoomManager)
                    return;
                this.currentZoomManager = value;
                // Raise event
                this.RaiseCurrentZoomManagerChanged();
            }
        }
        /// <summary>
        /// Sets the focus to viewer.
        /// </summary>
        public void SetFocusToViewer()
        {
            // Requires a current frame whose ViewerContainer is already set.
            this.currentFrame.ViewerContainer.Control.Focus();
        }

        /// <summary>
        /// Registers the blinking of the image area.
        /// </summary>
        private void RegisterFrameEvents()
        {
            if (this.currentFrame == null)
                return;
            if (this.currentFrame.ViewerContainer != null)
                this.currentFrame.ViewerContainer.Control.BlinkAreaAsShotChanged += this.OnBlinkAsShotChanged;
            else
            {
                // The handler is declared as null first so the lambda can refer to itself and
                // remove itself after running once.
                Action handler = null;
                handler = () =>
                {
                    this.currentFrame.ViewerContainer.Control.BlinkAreaAsShotChanged += this.OnBlinkAsShotChanged;
                    this.currentFrame.Initialized -= handler;
                };
                this.frameInitializedHandler = handler;
                this.currentFrame.Initialized += handler;
            }
        }

        /// <summary>
        /// Unregisters the blinking of the image area.
        /// </summary>
        private void UnregisterFrameEvents()
        {
            if (this.currentFrame == null)
                return;
            // A frame not yet initialized still holds the handler that would register on it.
            this.currentFrame.Initialized -= this.frameInitializedHandler;
            if (this.currentFrame.ViewerContainer != null)
                this.currentFrame.ViewerContainer.Control.BlinkAreaAsShotChanged -= this.OnBlinkAsShotChanged;
        }

        private void RegisterEvents()
        {
            this.applicationNavigationService.ApplicationNavigationTabChanged += OnApplicationNavigationTabChanged;
        }
        private void UnregisterEvents()
        {
            this.applicationNavigationService.ApplicationNavigationTabChanged -= OnApplicationNavigationTabChanged;
        }

        /// <summary>
        /// Handles the <see cref="IApplicationNavigationService.ApplicationNavigationTabChanged" /> event.
        /// </summary>
        /// <param name="newTab">The new tab.</param>
        private void OnApplicationNavigationTabChanged(ApplicationNavigationTab newTab)
        {
            // The main window must be the concrete MainWindow type, because the cast throws
            // InvalidCastException otherwise.
            var mainWindow = (MainWindow)this.mainWindowService.MainWindow;
            switch (newTab)
            {
                case ApplicationNavigationTab.Import:
                    this.CurrentFrame = (mainWindow.ImportTab == null ? null : mainWindow.ImportTab.ImportTabFrame);
                    break;
                case ApplicationNavigationTab.Customize:
                    this.CurrentFrame = mainWindow.FineTuneCtrl;
                    break;
                default:
                    this.CurrentFrame = null;
                    break;
            }
            // Set after CurrentFrame, so CurrentFrameChanged is raised before
            // CurrentZoomManagerChanged. Both become null when no frame is active.
            this.CurrentZoomManager = (this.CurrentFrame == null ? null : this.CurrentFrame.ZoomManager);
        }

        /// <summary>
        /// Raises the <see cref="E:CurrentFrameChanged"/> event.
        /// </summary>
        private void RaiseCurrentFrameChanged()
        {
            CurrentFrameChangedHandler handler = this.CurrentFrameChanged;
            if (handler == null)
                return;
            handler(this.CurrentFrame);
        }

        /// <summary>
        /// Raises the <see cref="E:CurrentZoomManagerChanged"/> event.
        /// </summary>
        private void RaiseCurrentZoomManagerChanged()
        {
            CurrentZoomManagerChangedHandler handler = this.CurrentZoomManagerChanged;
            if (handler == null)
                return;
            handler(this.CurrentZoomManager);
        }


        #region IDisposable

        /// <summary>
        /// Only the navigation handler is removed here; the handler on the current frame stays
        /// attached.
        /// </summary>
        public void Dispose()
        {
            UnregisterEvents();
        }
        #endregion
    }
}
