using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.GPU;
using PelveNex.UI.UI.GPU;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Modes;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.Viewing.Modes;

namespace PelveNex.UI.Interfaces
{
    using Color = System.Windows.Media.Color;
    /// <summary>
    /// A tool acting on the preview
    /// </summary>
    [ExportModuleType]
    public interface IPreviewTool : ISharedModule, IModuleBase, IExtension
    {
        /// <summary>
        /// Occurs when the active state changes
        /// </summary>
        event Action<IPreviewTool> IsActiveChanged;

        /// <summary>
        /// Gets the command descriptor
        /// </summary>
        IPreviewToolCommandDescriptor CommandDescriptor { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the tool is available
        /// </summary>
        bool IsAvailable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the tool is active
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// Gets a value indicating whether the tool must be validated before changing
        /// </summary>
        bool MustBeValidatedBeforeChanging { get; }

        /// <summary>
        /// Gets a value indicating whether the tool affects the tool control bar
        /// </summary>
        bool AffectsToolControlBar { get; }

        /// <summary>
        /// Gets a value indicating whether the tool is a live preview tool
        /// </summary>
        bool IsLivePreviewTool { get; }

        /// <summary>
        /// Gets the required preview mode
        /// </summary>
        PreviewMode RequiredMode { get; }

        /// <summary>
        /// Checks whether the mode is compatible
        /// </summary>
        /// <param name="mode">The preview mode</param>
        /// <returns>True if compatible</returns>
        bool IsModeCompatible(PreviewMode mode);

        /// <summary>
        /// Checks whether the area is active for a mode element
        /// </summary>
        /// <param name="modeDescription">The mode element</param>
        /// <returns>True if active</returns>
        bool IsAreaActiveForModeElement(ModeDescriptorElement modeDescription);

        /// <summary>
        /// Checks whether the area is active for a mode element
        /// </summary>
        /// <param name="modeDescription">The mode element</param>
        /// <param name="isSplitView">Whether the view is split</param>
        /// <returns>True if active</returns>
        bool IsAreaActiveForModeElement(ModeDescriptorElement modeDescription, bool isSplitView);

        /// <summary>
        /// Called when the item changed
        /// </summary>
        /// <param name="context">The tool context</param>
        /// <returns>The new tool context</returns>
        PreviewToolContext OnItemChanged(PreviewToolContext context);

        /// <summary>
        /// Called when the area changed
        /// </summary>
        /// <param name="context">The tool context</param>
        /// <returns>The new tool context</returns>
        PreviewToolContext OnAreaChanged(PreviewToolContext context);

        /// <summary>
        /// Creates a context for a display area
        /// </summary>
        /// <param name="area">The display area</param>
        /// <returns>The tool context</returns>
        PreviewToolContext CreateContext(DisplayArea area);

        /// <summary>
        /// Gets the tool control bar
        /// </summary>
        /// <returns>The tool control bar</returns>
        FrameworkElement GetToolControlBar();

        /// <summary>
        /// Previews the changes
        /// </summary>
        /// <param name="context">The tool context</param>
        /// <param name="ctrl">The GPU control</param>
        /// <returns>Whether the operation succeeded</returns>
        bool PreviewChanges(PreviewToolContext context, GpuControl ctrl);

        /// <summary>
        /// Reverts the changes
        /// </summary>
        /// <param name="context">The tool context</param>
        /// <param name="ctrl">The GPU control</param>
        /// <returns>Whether the operation succeeded</returns>
        bool RevertChanges(PreviewToolContext context, GpuControl ctrl);

        /// <summary>
        /// Closes the tool
        /// </summary>
        /// <param name="context">The tool context</param>
        /// <param name="ctrl">The GPU control</param>
        /// <returns>Whether the operation succeeded</returns>
        bool CloseTool(PreviewToolContext context, GpuControl ctrl);

        /// <summary>
        /// Applies the tool
        /// </summary>
        /// <param name="context">The tool context</param>
        /// <param name="ctrl">The GPU control</param>
        /// <returns>Whether the operation succeeded</returns>
        bool ApplyTool(PreviewToolContext context, GpuControl ctrl);

        /// <summary>
        /// Checks whether the changes can be previewed
        /// </summary>
        /// <param name="context">The tool context</param>
        /// <returns>True if possible</returns>
        bool CanPreviewChanges(PreviewToolContext context);

        /// <summary>
        /// Checks whether the changes can be reverted
        /// </summary>
        /// <param name="context">The tool context</param>
        /// <returns>True if possible</returns>
        bool CanRevertChanges(PreviewToolContext context);

        /// <summary>
        /// Checks whether the tool can be closed
        /// </summary>
        /// <param name="context">The tool context</param>
        /// <returns>True if possible</returns>
        bool CanCloseTool(PreviewToolContext context);

        /// <summary>
        /// Checks whether the tool can be applied
        /// </summary>
        /// <param name="context">The tool context</param>
        /// <returns>True if possible</returns>
        bool CanApplyTool(PreviewToolContext context);

        /// <summary>
        /// Called before the post rendering
        /// </summary>
        /// <returns>Whether the operation succeeded</returns>
        bool PostRenderBefore();

        /// <summary>
        /// Renders before the area in the context
        /// </summary>
        /// <param name="colBkg">The background color</param>
        /// <param name="area">The display area</param>
        /// <param name="context">The tool context</param>
        /// <param name="gpuConnection">The GPU connection</param>
        /// <param name="ctrl">The GPU control</param>
        /// <returns>Whether the operation succeeded</returns>
        bool PreRenderAreaInContext(Color colBkg, DisplayArea area, PreviewToolContext context, Connection gpuConnection, GpuControl ctrl);

        /// <summary>
        /// Renders after the area in the context
        /// </summary>
        /// <param name="colBkg">The background color</param>
        /// <param name="area">The display area</param>
        /// <param name="context">The tool context</param>
        /// <param name="gpuConnectionConnection">The GPU connection</param>
        /// <param name="ctrl">The GPU control</param>
        /// <returns>Whether the operation succeeded</returns>
        bool PostRenderAreaInContext(Color colBkg, DisplayArea area, PreviewToolContext context, Connection gpuConnectionConnection, GpuControl ctrl);

        /// <summary>
        /// Handles a key down
        /// </summary>
        /// <param name="context">The tool context</param>
        /// <param name="key">The key</param>
        /// <param name="ctrl">The GPU control</param>
        /// <returns>Whether the event was handled</returns>
        bool KeyDown(PreviewToolContext context, Key key, GpuControl ctrl);

        /// <summary>
        /// Handles a preview key down
        /// </summary>
        /// <param name="context">The tool context</param>
        /// <param name="key">The key</param>
        /// <param name="ctrl">The GPU control</param>
        /// <returns>Whether the event was handled</returns>
        bool PreviewKeyDown(PreviewToolContext context, Key key, GpuControl ctrl);

        /// <summary>
        /// Handles a key up
        /// </summary>
        /// <param name="context">The tool context</param>
        /// <param name="key">The key</param>
        /// <param name="ctrl">The GPU control</param>
        /// <returns>Whether the event was handled</returns>
        bool KeyUp(PreviewToolContext context, Key key, GpuControl ctrl);

        /// <summary>
        /// Handles a mouse down in the context
        /// </summary>
        /// <param name="context">The tool context</param>
        /// <param name="point">The mouse position</param>
        /// <param name="area">The display area</param>
        /// <param name="button">The mouse button</param>
        /// <returns>Whether the event was handled</returns>
        bool DownContext(PreviewToolContext context, Point point, DisplayArea area, System.Windows.Forms.MouseButtons button);

        /// <summary>
        /// Handles a mouse down
        /// </summary>
        /// <param name="mousePoint">The mouse position</param>
        /// <param name="area">The display area</param>
        /// <param name="context">The tool context</param>
        /// <param name="ctrl">The GPU control</param>
        /// <returns>Whether the event was handled</returns>
        bool MouseDown(Point mousePoint, DisplayArea area, PreviewToolContext context, GpuControl ctrl);

        /// <summary>
        /// Handles a mouse move
        /// </summary>
        /// <param name="mousePoint">The mouse position</param>
        /// <param name="area">The display area</param>
        /// <param name="context">The tool context</param>
        /// <param name="control">The GPU control</param>
        /// <returns>Whether the event was handled</returns>
        bool MouseMove(Point mousePoint, DisplayArea area, PreviewToolContext context, GpuControl control);

        /// <summary>
        /// Handles a mouse up
        /// </summary>
        /// <param name="mousePoint">The mouse position</param>
        /// <param name="area">The display area</param>
        /// <param name="context">The tool context</param>
        /// <param name="ctrl">The GPU control</param>
        /// <returns>Whether the event was handled</returns>
        bool MouseUp(Point mousePoint, DisplayArea area, PreviewToolContext context, GpuControl ctrl);

        /// <summary>
        /// Handles a mouse click
        /// </summary>
        /// <param name="context">The tool context</param>
        /// <param name="pt">The mouse position</param>
        /// <param name="area">The display area</param>
        /// <param name="button">The mouse button</param>
        /// <returns>Whether the event was handled</returns>
        bool MouseClick(PreviewToolContext context, Point pt, DisplayArea area, System.Windows.Forms.MouseButtons button);

        /// <summary>
        /// Handles a mouse double click
        /// </summary>
        /// <param name="context">The tool context</param>
        /// <param name="pt">The mouse position</param>
        /// <param name="area">The display area</param>
        /// <param name="button">The mouse button</param>
        /// <returns>Whether the event was handled</returns>
        bool MouseDoubleClick(PreviewToolContext context, Point pt, DisplayArea area, System.Windows.Forms.MouseButtons button);

        /// <summary>
        /// Handles a mouse wheel
        /// </summary>
        /// <param name="context">The tool context</param>
        /// <param name="area">The display area</param>
        /// <param name="delta">The wheel delta</param>
        /// <returns>Whether the event was handled</returns>
        bool MouseWheel(PreviewToolContext context, DisplayArea area, int delta);

        /// <summary>
        /// Gets the cursor
        /// </summary>
        /// <param name="gpuControl">The GPU control</param>
        /// <param name="area">The display area</param>
        /// <param name="mousePoint">The mouse position</param>
        /// <param name="context">The tool context</param>
        /// <returns>The cursor</returns>
        System.Windows.Forms.Cursor GetCursor(GpuControl gpuControl, DisplayArea area, Point mousePoint, PreviewToolContext context);
    }
}
