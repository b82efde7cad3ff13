/*
 * Exported shared-module contract that creates a PreviewToolViewModel for a given IPreviewTool.
 */
using PelveNex.Extensibility.Attributes;
using PelveNex.UI.Interfaces;
using PelveNex.UI.Mvvm;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.Common.Interfaces
{
    [ExportModuleType]
    public interface IPreviewToolViewModelFactory : PelveNex.Extensibility.ISharedModule
    {
        PreviewToolViewModel Create(IPreviewTool previewTool);
    }
}
