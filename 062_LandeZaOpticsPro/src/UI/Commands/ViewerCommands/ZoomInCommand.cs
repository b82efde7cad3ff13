/*
 * Exports a shared zoom-in command on Ctrl with the numeric keypad plus key. BaseZoomCommand does
 * the work, and the step of 120 it passes is the size of one standard mouse-wheel notch.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.UI.UI.ZoomManager;
using LandeZa.OpticsPro.UI;

namespace LandeZa.OpticsPro.UI.Commands.ViewerCommands
{
    [ExportModuleType("ZoomInCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ZoomInCommand : BaseZoomCommand
    {
        #region constructors


        [ImportingConstructor]
        public ZoomInCommand(IApplicationNavigationService applicationNavigationService)
            : base(applicationNavigationService, 120,Key.Add, ModifierKeys.Control)
        {
        }


        #endregion
    }
}
