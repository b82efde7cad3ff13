/*
 * Switches between the main window and a fullscreen viewer, and is constructed with F12 as its
 * key. Entering closes the preview tool when it allows, hides an undocked filmstrip and any
 * visible palettes, and records which it hid in two flags before showing the viewer and toggling
 * the main window. Exiting reads those flags to restore the same pieces. The controllers and the
 * main window service are wrapped in Lazy, so each is created only when a command call first reads
 * its Value.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;

using PostSharp.Patterns.Contracts;

using Solvanex.Analytics.Interfaces;
using Solvanex.UI.Commands;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.Interfaces.Viewer;
using PelveNex.UI.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Preview.Viewer.Commands
{
    [ExportModuleType("ToggleFullscreenViewerVisibilityCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ToggleFullscreenViewerVisibilityCommand : BaseCommand
    {
        private readonly Lazy<IFullscreenViewerController> lazyFullscreenViewerController;
        private readonly Lazy<IFilmStripVisualController> lazyFilmStripVisualController;
        private readonly Lazy<IMainWindowService> lazyMainWindowService;
        private readonly IPreviewToolController previewToolController;
        private readonly IAnalyticsService analyticsService;

        /// <summary>
        /// Written by EnterFullscreen and read by ExitFullscreen; the early return in Enter while
        /// the viewer is visible keeps them from being overwritten mid-session.
        /// </summary>
        private bool shouldDisplayPalettesBack;
        private bool shouldDisplayFilmstripBack;

        [ImportingConstructor]
        public ToggleFullscreenViewerVisibilityCommand([NotNull]Lazy<IFullscreenViewerController> lazyFullscreenViewerController, 
            [NotNull]Lazy<IFilmStripVisualController> lazyFilmStripVisualController,
            [NotNull]Lazy<IMainWindowService> lazyMainWindowService,
            [NotNull]IPreviewToolController previewToolController, 
            [NotNull]IAnalyticsService analyticsService)
            : base(Key.F12)
        {
            this.lazyFullscreenViewerController = lazyFullscreenViewerController;
            this.lazyFilmStripVisualController = lazyFilmStripVisualController;
            this.lazyMainWindowService = lazyMainWindowService;
            this.previewToolController = previewToolController;
            this.analyticsService = analyticsService;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // A bool parameter forces the mode (true enters, false exits); any other parameter,
            // including none, becomes null and toggles on the current visibility.
            bool? show = e.Parameter as bool?;

            if (show == true || (show == null && this.lazyFullscreenViewerController.Value.IsVisible == false))
            {
                this.EnterFullscreen();
            }
            else
            {
                this.ExitFullscreen();
            }

            // Checked after the switch, so only calls that leave the viewer visible are tracked,
            // including a forced true while already fullscreen.
            if (this.lazyFullscreenViewerController.Value.IsVisible)
            {
                this.analyticsService.TrackValue("Fullscreen toggled", this.lazyMainWindowService.Value);
            }
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            // Leaving is possible whenever the viewer is shown; entering depends on the
            // controller's CanShow.
            e.CanExecute = this.lazyFullscreenViewerController.Value.IsVisible || this.lazyFullscreenViewerController.Value.CanShow;
        }

        internal void EnterFullscreen()
        {
            if (this.lazyFullscreenViewerController.Value.IsVisible)
            {
                return;
            }

            if (this.previewToolController.CanClose())
            {
                this.previewToolController.Close();
            }

            this.shouldDisplayPalettesBack = this.lazyMainWindowService.Value.HasVisiblePalettes;

            // Only a visible, undocked filmstrip is collapsed and later expanded again; a docked
            // or hidden one is left alone.
            if (this.lazyFilmStripVisualController.Value.Visibility == System.Windows.Visibility.Visible &&
                this.lazyFilmStripVisualController.Value.IsUndocked)
            {
                this.lazyFilmStripVisualController.Value.Collapse(true);
                this.shouldDisplayFilmstripBack = true;
            }
            else
            {
                this.shouldDisplayFilmstripBack = false;
            }

            // TogglePalettesVisibility flips the current state, so it is called only when palettes
            // were visible, hiding them here and showing them again on exit.
            if (this.shouldDisplayPalettesBack)
            {
                this.lazyMainWindowService.Value.TogglePalettesVisibility();
            }

            this.lazyFullscreenViewerController.Value.IsVisible = true;

            this.lazyMainWindowService.Value.ToggleVisibility();
        }

        internal void ExitFullscreen()
        {
            if (!this.lazyFullscreenViewerController.Value.IsVisible)
            {
                return;
            }

            // The flags are not cleared here; the next EnterFullscreen reassigns both before they
            // are read again.
            if (this.shouldDisplayFilmstripBack)
            {
                this.lazyFilmStripVisualController.Value.Expand(true);
            }

            if (this.shouldDisplayPalettesBack)
            {
                this.lazyMainWindowService.Value.TogglePalettesVisibility();
            }
            
            // The main window is toggled back before the viewer is hidden, the reverse of the
            // order used when entering.
            this.lazyMainWindowService.Value.ToggleVisibility();

            this.lazyFullscreenViewerController.Value.IsVisible = false;
        }
    }
}
