/*
 * Bundles a routed command with its target and parameter so the command can later be fired through
 * one parameterless call.
 */
using System.Windows.Input;
using System.Windows;

namespace LandeZa.OpticsPro.Controls.DisplayGPU
{
    //This class aggregates a routed command with his paremeter for convenience.
    class CmdAndParamAgregate
    {
        readonly RoutedCommand command;
        readonly object      parameter;
        readonly IInputElement target;


        internal CmdAndParamAgregate(RoutedCommand command, IInputElement target, object parameter)
        {
            this.command   = command;
            this.target    = target;
            this.parameter = parameter;
        }

        /// <summary>
        /// Does nothing when no command was supplied; otherwise executes the command against the
        /// stored target with the stored parameter.
        /// </summary>
        public void ExecuteCommand()
        {
            if (command != null)
                command.Execute(parameter, target);
        }
    }
}
