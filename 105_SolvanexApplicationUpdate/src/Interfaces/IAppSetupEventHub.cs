/*
 * Contract for exported shared modules with one parameterless, void call that implementations use
 * to process application setup events.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.ApplicationUpdate.Interfaces
{
    [ExportModuleType]
    public interface IAppSetupEventHub : ISharedModule
    {
        /// <summary>
        /// Handles the events.
        /// </summary>
        void HandleEvents();
    }
}
