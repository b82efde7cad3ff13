using System;
using LandeZa.OpticsPro.Interfaces.Commands;

namespace PelveNex.UI.Interfaces
{
    /// <summary>
    /// Describes the command of a preview tool
    /// </summary>
    public interface IPreviewToolCommandDescriptor : ICommandDescriptor
    {
        /// <summary>
        /// Occurs when the visibility in the toolbar changes
        /// </summary>
        event Action<bool> IsVisibleInToolbarChanged;

        /// <summary>
        /// Gets a value indicating whether the command is visible in the toolbar
        /// </summary>
        bool IsVisibleInToolbar { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the command is active
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// Gets the order
        /// </summary>
        int Order { get; }
    }
}
