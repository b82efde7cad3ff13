/*
 * Header command that opens a drop-down and exposes the nested header commands it contains as
 * Items.
 */
namespace LandeZa.OpticsPro.Interfaces.ImportPlugin {
    using System.Collections.Generic;
    using LandeZa.OpticsPro.Interfaces.Commands;

    public interface IDropDownHeaderCommandDescriptor : IHeaderCommandDescriptor, ICommandDescriptor {
        IEnumerable<IHeaderCommandDescriptor> Items { get; }
    }
}
