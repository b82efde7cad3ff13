/*
 * Exports a shared zoom-out command on Ctrl with the keypad minus key. It passes a wheel delta of
 * -120, so BaseZoomCommand zooms in the opposite direction from ZoomInCommand.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.UI.Commands.ViewerCommands
{
    [ExportModuleType("ZoomOutCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ZoomOutCommand : BaseZoomCommand
    {
        #region constructors

        [ImportingConstructor]
        public ZoomOutCommand(IApplicationNavigationService applicationNavigationService)
            : base(applicationNavigationService, -120,  Key.Subtract, ModifierKeys.Control)
        {
           
        }

        #endregion
    }
}
