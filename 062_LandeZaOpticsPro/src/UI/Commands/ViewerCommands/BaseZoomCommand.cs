/*
 * Provides keyboard zoom for the viewer. Each subclass fixes a wheel-delta step and a key gesture.
 * Executing the command finds the zoom manager for the current application tab and passes the step
 * to a scale helper, as if the mouse wheel had turned. Only the Import and Customize tabs resolve
 * a manager.
 */
using System;
using System.Windows.Input;
using PelveNex.UI.UI;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.UI.UI.ZoomManager;
using LandeZa.OpticsPro.UI;
using System.Windows;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.UI.Commands.ViewerCommands
{
    [ExportModuleType]
    public abstract class BaseZoomCommand : ViewerCommand
    {
    protected readonly IApplicationNavigationService applicationNavigationService;
                
        /// <summary>
        /// One scale helper per command instance, created in the constructor.
        /// </summary>
        protected readonly ZoomManagerScaleHelper scaleHelper;

        private readonly int zoomFactorStep;


        protected BaseZoomCommand(IApplicationNavigationService applicationNavigationService, int zoomFactorStep,Key key, ModifierKeys modifier)
            :base(key, modifier)
        {
            if (applicationNavigationService == null)
                throw new ArgumentNullException("applicationNavigationService");

            this.zoomFactorStep = zoomFactorStep;

            this.applicationNavigationService = applicationNavigationService;

            this.scaleHelper = new ZoomManagerScaleHelper();

        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            ZoomManager zoomManager = this.GetZoomManager();
            // On tabs other than import and fine-tune, the zoom manager is null and nothing is
            // zoomed.
            if (zoomManager != null)
            {
                // The sign of the step sets the direction: ZoomInCommand passes 120 and
                // ZoomOutCommand passes -120.
                this.scaleHelper.SetWheelDelta(zoomManager, zoomFactorStep);
            }
        }

        protected ZoomManager GetZoomManager()
        {
            switch (this.applicationNavigationService.CurrentTab)
            {
                case ApplicationNavigationTab.Import:
                    // Both cases cast the application's main window to MainWindow, so they throw
                    // if another window type is the main window.
                    return ((MainWindow)Application.Current.MainWindow).ImportTab.ImportTabFrame.ZoomManager;
                case ApplicationNavigationTab.Customize:
                    return ((MainWindow)Application.Current.MainWindow).FineTuneCtrl.ZoomManager;
                default:
                    return null;
            }
        }
    }
}
