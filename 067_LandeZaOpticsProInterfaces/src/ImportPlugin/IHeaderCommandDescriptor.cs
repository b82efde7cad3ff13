/*
 * Command descriptor for a plugin header, pairing a WPF ICommand with the parameter supplied to
 * that command.
 */
namespace LandeZa.OpticsPro.Interfaces.ImportPlugin {
    using System;
    using System.Windows.Input;
    using LandeZa.OpticsPro.Interfaces.Commands;

    public interface IHeaderCommandDescriptor : ICommandDescriptor {
        ICommand Command { get; }
        Object CommandParameter { get; }
    }
}
