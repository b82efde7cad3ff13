using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace PelveNex.UI.Interfaces
{
    /// <summary>
    /// Controls the current preview tool
    /// </summary>
    [ExportModuleType]
    public interface IPreviewToolController : ISharedModule, IModuleBase, IExtension
    {
        /// <summary>
        /// Occurs when the preview tool changes
        /// </summary>
        event PreviewToolChangedEventHandler PreviewToolChanged;

        /// <summary>
        /// Previews the changes
        /// </summary>
        void PreviewChanges();

        /// <summary>
        /// Reverts the changes
        /// </summary>
        void RevertChanges();

        /// <summary>
        /// Closes the tool
        /// </summary>
        void Close();

        /// <summary>
        /// Applies the tool
        /// </summary>
        void Apply();

        /// <summary>
        /// Checks whether the changes can be previewed
        /// </summary>
        /// <returns>True if possible</returns>
        bool CanPreviewChanges();

        /// <summary>
        /// Checks whether the changes can be reverted
        /// </summary>
        /// <returns>True if possible</returns>
        bool CanRevertChanges();

        /// <summary>
        /// Checks whether the tool can be closed
        /// </summary>
        /// <returns>True if possible</returns>
        bool CanClose();

        /// <summary>
        /// Checks whether the tool can be applied
        /// </summary>
        /// <returns>True if possible</returns>
        bool CanApply();
    }
}
