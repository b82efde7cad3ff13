using System;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.CafManagement
{
    /// <summary>
    /// Keeps the CAF list database current from the update web-service.
    /// </summary>
    [ExportModuleType]
    public interface ICafListUpdater : ISharedModule
    {
        /// <summary>
        /// Raised after each update attempt; true when the CAF list was replaced.
        /// </summary>
        event Action<bool> Updated;

        /// <summary>
        /// Checks for a newer CAF list and installs it in the background.
        /// </summary>
        void UpdateAsync();
    }
}
