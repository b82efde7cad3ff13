namespace PelveNex.UI.UI.Viewing.Tools
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Commands;
    using LandeZa.OpticsPro.Interfaces.Preview;
    using PelveNex.Extensibility;
    using PelveNex.GPU;
    using PelveNex.UI.Interfaces;
    using PelveNex.UI.Properties;
    using PelveNex.UI.UI.GPU;
    using PelveNex.UI.UI.Viewing.Display;
    using PelveNex.UI.UI.Viewing.Modes;
    using PelveNex.UI.Viewing.Modes;
    using PelveNex.UI.Viewing.Tools;
    using PostSharp.Patterns.Model;

    /// <summary>
    /// PreviewTool is the base class for all the Preview Tools
    /// </summary>
    public abstract class PreviewTool : IPreviewTool
    {
        /// <summary>
        /// The routed event corresponding to PreviewTool.PreviewMouseMoveRoutedEvent
        /// </summary>
        public static readonly RoutedEvent PreviewToolRoutedEvent =
            EventManager.RegisterRoutedEvent("PreviewToolEvent", RoutingStrategy.Bubble, typeof(PreviewToolRoutedEventHandler), typeof(PreviewTool));

        /// <summary>
        /// The routed event corresponding to the open of doublon rollout due to event on tool button or keyboard.
        /// </summary>
        public static readonly RoutedEvent RollupDoublonOpenRoutedEvent = EventManager.RegisterRoutedEvent(
            "RollupDoublonOpen", RoutingStrategy.Tunnel, typeof(RoutedEventHandler), typeof(PreviewTool));

        /// <summary>
        /// Raised before RollupDoublonOpenRoutedEvent, which follows only when no handler marks this one handled.
        /// </summary>
        public static readonly RoutedEvent PreviewRollupDoublonOpenRoutedEvent = EventManager.RegisterRoutedEvent(
            "PreviewRollupDoublonOpen", RoutingStrategy.Tunnel, typeof(RoutedEventHandler), typeof(PreviewTool));

        /// <summary>
        /// Resets a tool (the command parameter) on the target.
        /// </summary>
        public static readonly RoutedCommand ResetPreviewToolRoutedCommand = new RoutedCommand("ResetPreviewTool", typeof(PreviewTool));

        /// <summary>
        /// Fixed at construction and exposed as RequiredMode.
        /// </summary>
        private readonly PreviewMode modeRequired;
        /// <summary>
        /// The routed commands are static, so one instance per command is shared by every tool;
        /// bindings are told apart by the tool that handles them.
        /// </summary>
        private static readonly RoutedCommand changeToolCommand = new RoutedCommand();

        private static readonly RoutedCommand previewChangesCommand = new RoutedCommand();
        private static readonly RoutedCommand revertChangesCommand = new RoutedCommand();
        private static readonly RoutedCommand closeToolCommand = new RoutedCommand();


        private static readonly RoutedCommand applyToolCommand = new RoutedCommand();

        private bool isActive;
        private GpuControl gpuControl;
        /// <summary>
        /// Defaults to true, so the context is rebuilt when the displayed item changes unless a
        /// tool turns this off.
        /// </summary>
        private bool itemDependant = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="PreviewTool"/> class.
        /// </summary>
        /// <param name="modeRequired">The mode required by the tool</param>
        protected PreviewTool(PreviewMode modeRequired)
        {
            this.modeRequired = modeRequired;
        }

        /// <summary>
        /// Event to impact view active modification.
        /// </summary>
        public event Action<IPreviewTool> IsActiveChanged;

        /// <summary>
        /// Gets the description of the command associated to the tool
        /// </summary>
        public abstract IPreviewToolCommandDescriptor CommandDescriptor { get; }

        /// <summary>
        /// Gets a value indicating whether the tool affects the tool control bar.
        /// </summary>
        public abstract bool AffectsToolControlBar { get; }

        /// <summary>
        /// Gets the tool control bar associated to the tool.
        /// </summary>
        /// <returns>The tool control bar.</returns>
        public abstract FrameworkElement GetToolControlBar();

        /// <summary>
        /// Gets a value indicating whether the tool can be used.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is available; otherwise, <c>false</c>.
        /// </value>
        public bool IsAvailable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is activated.
        /// </summary>
        /// <value><c>true</c> if this instance is activated; otherwise, <c>false</c>.</value>
        public virtual bool IsActive
        {
            get
            {
                return this.isActive;
            }

            set
            {
                // The event fires only on a real state change, so setting the same value again is
                // silent.
                if (this.isActive != value)
                {
                    this.isActive = value;
                    this.RaiseIsActiveChanged();
                }
            }
        }

        /// <summary>
        /// Gets the change tool command.
        /// </summary>
        /// <value>The change tool command.</value>
        public static RoutedCommand ChangeToolCommand
        {
            get
            {
                return changeToolCommand;
            }
        }

        /// <summary>
        /// Gets the preview changes command.
        /// </summary>
        /// <value>The preview changes command.</value>
        public static RoutedCommand PreviewChangesCommand
        {
            get
            {
                return previewChangesCommand;
            }    
        }

        /// <summary>
        /// Gets the revert changes command.
        /// </summary>
        /// <value>The revert changes command.</value>
        public static RoutedCommand RevertChangesCommand
        {
            get
            {
                return revertChangesCommand;
            }    
        }

        /// <summary>
        /// Gets the close tool command.
        /// </summary>
        /// <value>The close tool command.</value>
        public static RoutedCommand CloseToolCommand
        {
            get
            {
                return closeToolCommand;
            }    
        }

        /// <summary>
        /// Gets the finalize tool command.
        /// </summary>
        /// <value>The finalize tool command.</value>
        public static RoutedCommand ApplyToolCommand
        {
            get
            {
                return applyToolCommand;
            }    
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="PreviewTool"/> must be validated before changing.
        /// </summary>
        public virtual bool MustBeValidatedBeforeChanging
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this tool is a live preview tool.
        /// </summary>
        /// <value>
        /// <c>true</c> if this is a live preview tool; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsLivePreviewTool
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is item dependant.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is item dependant; otherwise, <c>false</c>.
        /// </value>
        public bool ItemDependant
        {
            get
            {
                return this.itemDependant;
            }

            set
            {
                this.itemDependant = value;
            }
        }

        /// <summary>
        /// Gets or sets the tool's unique name.
        /// </summary>  
        public string Name
        {
            get; 
            set;
        }

        /// <summary>
        /// Gets the required PreviewMode for this tool.
        /// </summary>
        /// <value>
        /// The required mode.
        /// </value>
        public PreviewMode RequiredMode
        {
            get
            {
                return this.modeRequired;
            }
        }

        /// <summary>
        /// Tests of  mouse it in the control bounds, to determine if the tool may be shown 
        /// calls entered without mouse (keyboard) we will use the last know mouse position
        /// </summary>
        /// <returns>Mouse is over the client area of the control</returns>
        protected bool IsMouseOverControl()
        {
            if (this.gpuControl != null)
            {
                // Cursor.Position is in screen coordinates and has to be mapped to client space
                // before the bounds test. This works for calls made from the keyboard, which carry
                // no mouse point.
                var mousePoint = this.gpuControl.PointToClient(System.Windows.Forms.Cursor.Position);
                return this.gpuControl.DisplayRectangle.Contains(mousePoint);
            }

            return false;
        }

        /// <summary>
        /// Creates the context of the specified tool.
        /// </summary>
        /// <param name="area">The area.</param>
        /// <returns>The PreviewToolContext</returns>
        [MustCallBase]
        public virtual PreviewToolContext CreateContext(DisplayArea area)
        {       
            return new PreviewToolContext(area);        
        }

        /// <summary>
        /// Called if the left mouse button is down and he tool is subscribed in the right mode
        /// If this tool is not responsible for tracking do nothing (currrent, ret <c>true</c>, don't reinit the context as the tool active),
        /// if there is not tracking is associated with this tool, but any of the tools take the initiative, we initialize a tracking on this tool. 
        /// By returning the context that is associated with but if we return <c>false</c>,, call no other tools for this context will be initialized.
        /// </summary>
        /// <param name="context">The tool context</param>
        /// <param name="point">The point down</param>
        /// <param name="area">The display area</param>
        /// <param name="button">Mouse button pressed</param>
        /// <returns><c>true</c> if the tool take the tracking, otherwise <c>false</c></returns>
        [MustCallBase]
        public virtual bool DownContext(PreviewToolContext context, Point point, DisplayArea area, System.Windows.Forms.MouseButtons button)
        {
            // A null context means no tracking can start, so the tool declines.
            if (context == null)
            {
                return false;
            }

            context.PtDown = point;
            context.AreaDown = area;
            context.MouseButton = button;
            // A middle-button press does not count as a click, so the tooltip hint stays visible
            // while the view is panned with the middle button.
            if (button != System.Windows.Forms.MouseButtons.Middle)
            {
               context.NoClickYet = false;
            }

            return true;
        }

        /// <summary>
        /// Gets the cursor associated with the mouse position and active display area.
        /// </summary>
        /// <param name="gpuControl">The GPU control.</param>
        /// <param name="area">The area.</param>
        /// <param name="mousePoint">The mouse point.</param>
        /// <param name="context">The context.</param>
        /// <returns>The cursor corresponding to the associated tool, Cursors.Arrow by default or null if the tool doesn't use the cursor</returns>
        public virtual  System.Windows.Forms.Cursor GetCursor(GpuControl gpuControl, DisplayArea area, Point mousePoint, PreviewToolContext context)
         {
             // Null means the tool leaves the cursor alone, not that it asks for the arrow cursor.
             return null;
         }
   
        /// <summary>
        /// Register Event that is hinder and is processed by this tool.
        /// This due to override hinder system that in this case user may
        /// temporarily select a tool by lock it. It is required in order
        /// to receive event as keys.
        /// </summary>
        /// <param name="context">The context of the tool.</param>
        /// <param name="tracking">True if position changed</param>
        /// <returns><value>true</value> if the Event was managed correctly, otherwise <value>false</value></returns>
        public virtual bool HandleRoutedEvent(PreviewToolContext context, bool tracking)
        {
            return false;
        }

        /// <summary>
        /// Determines whether [is area active for mode element] [the specified mode description].
        /// </summary>
        /// <param name="modeDescription">The mode description.</param>
        /// <returns>
        ///   <c>true</c> if [is area active for mode element] [the specified mode description]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsAreaActiveForModeElement(ModeDescriptorElement modeDescription)
        {
            return true;
        }

        /// <summary>
        /// Determines whether [is area active for mode element] [the specified mode description].
        /// </summary>
        /// <param name="modeDescription">The mode description.</param>
        /// <param name="isSplitView">is the display area in a multi area split mode</param>
        /// <returns>
        ///   <c>true</c> if [is area active for mode element] [the specified mode description]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsAreaActiveForModeElement(ModeDescriptorElement modeDescription, bool isSplitView)
        {
            return this.IsAreaActiveForModeElement(modeDescription);
        }
        
        /// <summary>
        /// Determines whether [is area active for tool] [the specified mode].
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <param name="area">The area.</param>
        /// <returns>
        ///   <c>true</c> if [is area active for tool] [the specified mode]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsAreaActiveForTool(PreviewMode mode, DisplayArea area)
        {
            try
            {
                // Any exception while reading the area, including a null area, is treated as "not
                // active" rather than passed on.
                return this.IsAreaActiveForModeElement(area.ModeDescriptorElement, area.MultiAreaMode);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether [is mode compatible] [the specified mode].
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <returns>
        ///   <c>true</c> if [is mode compatible] [the specified mode]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsModeCompatible(PreviewMode mode)
        {
            // A mode is compatible as soon as one of its elements is active for the tool; a mode
            // with no elements is never compatible.
            return mode.ModeDescription.Any(this.IsAreaActiveForModeElement);
        }

        /// <summary>
        /// Manages a Key Down on keyboard by the tool, this event will only be called if the tool is subscribed with proper mode settings
        /// currently default management in based on key is backspace, mor work will be requiered for more key bind.
        /// </summary>
        /// <param name="context">The context of the current tool.</param>
        /// <param name="key">The key to be processed.</param>
        /// <param name="ctrl">The ctrl.</param>
        /// <returns><value>true</value> if the KeyDown message have been processed by the View</returns>  
        [MustCallBase]
        public virtual bool KeyDown(PreviewToolContext context, Key key, GpuControl ctrl)
        {
            // Backspace reverts changes by default. The key counts as handled only if the revert
            // reports that it managed it.
            return key == Key.Back && this.RevertChanges(context, ctrl);
        }
        
        /// <summary>
        /// Handles the preview key down event if the key must be used by the tool before of NavigationMove tool
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="key">The key.</param>
        /// <param name="ctrl">The ctrl.</param>
        /// <returns>true if the event is used, otherwise false.</returns>        
        [MustCallBase]
        public virtual bool PreviewKeyDown(PreviewToolContext context, Key key, GpuControl ctrl)
        {
            return false;
        }

        /// <summary>
        /// Manages a Key Up on keyboard by the tool, this event will only be called if the tool is subscribed with proper mode settings, nothing by default.
        /// </summary>
        /// <param name="context">The context of the tool.</param>
        /// <param name="key">The key pressed.</param>
        /// <param name="ctrl">The ctrl.</param>
        /// <returns><value>true</value> if the KeyDown message have been processed by the View</returns>    
        [MustCallBase]
        public virtual bool KeyUp(PreviewToolContext context, Key key, GpuControl ctrl)
        {
            return false;
        }

        /// <summary>
        /// Mouse button down.
        /// </summary>
        /// <param name="mousePoint">The mouse point.</param>
        /// <param name="area">The area.</param>
        /// <param name="context">The context.</param>
        /// <param name="ctrl">The ctrl.</param>
        /// <returns><value>true</value> if the MouseDown event is processed</returns>
        public virtual bool MouseDown(Point mousePoint, DisplayArea area, PreviewToolContext context, GpuControl ctrl)
        {
            return true;
        }

        /// <summary>
        /// Mouse move.
        /// </summary>
        /// <param name="mousePoint">The mouse point.</param>
        /// <param name="area">The area.</param>
        /// <param name="context">The context.</param>
        /// <param name="control">The control.</param>
        /// <returns><value>false</value> if no area is tracked and the hovered area is not active for the tool, otherwise <value>true</value></returns>
        public virtual bool MouseMove(Point mousePoint, DisplayArea area, PreviewToolContext context, GpuControl control)
        {
            // While an area is being tracked after a mouse down, moves are accepted even over
            // inactive areas. The context must not be null here, unlike in MouseUp.
            if (context.AreaDown == null && area != null && !this.IsAreaActiveForModeElement(area.ModeDescriptorElement, area.MultiAreaMode))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mouse button up.
        /// </summary>
        /// <param name="mousePoint">The mouse point.</param>
        /// <param name="area">The area.</param>
        /// <param name="context">The context.</param>
        /// <param name="ctrl">The ctrl.</param>
        /// <returns><value>true</value> if the MouseUp event is processed</returns>
        public virtual bool MouseUp(Point mousePoint, DisplayArea area, PreviewToolContext context, GpuControl ctrl)
        {
            if (context != null)
            {
                // Clearing the button marks the end of the drag started in DownContext.
                context.MouseButton = System.Windows.Forms.MouseButtons.None;
            }

            return true;
        }

        /// <summary>
        /// Mouse button click.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="pt">The pt.</param>
        /// <param name="area">The area.</param>
        /// <param name="button">The button.</param>
        /// <returns><value>true</value> if the MouseButtonClick event is processed </returns>    
        [MustCallBase]
        public virtual bool MouseClick(PreviewToolContext context, Point pt, DisplayArea area, System.Windows.Forms.MouseButtons button)
        {
            return true;
        }

        /// <summary>
        /// Mouse button double click.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="pt">The pt.</param>
        /// <param name="area">The area.</param>
        /// <param name="button">The button.</param>
        /// <returns><value>true</value>if the MouseButtonDoubleClick event is processed </returns>
        [MustCallBase]
        public virtual bool MouseDoubleClick(PreviewToolContext context, Point pt, DisplayArea area, System.Windows.Forms.MouseButtons button)
        {
            return true;
        }

        /// <summary>
        /// Event to manage when mouse Wheel is detected.
        /// </summary>
        /// <param name="context">The context of the tool.</param>
        /// <param name="area">The area.</param>
        /// <param name="delta">The wheel delta.</param>
        /// <returns><value>true</value> if the MouseWheel event is processed</returns>
        [MustCallBase]
        public virtual bool MouseWheel(PreviewToolContext context, DisplayArea area, int delta)
        {
            return false;
        }

        /// <summary>
        /// Called when the area changed.
        /// </summary>
        /// <param name="context">The context of the tool.</param>
        /// <returns>The new context</returns>
        [MustCallBase]
        public virtual PreviewToolContext OnAreaChanged(PreviewToolContext context)
        {
            return this.UpdateContext(context);
        }

        /// <summary>
        /// Called when the item displayed changed.
        /// </summary>
        /// <param name="context">The context of the tool.</param>
        /// <returns>the new context.</returns>
        [MustCallBase]
        public virtual PreviewToolContext OnItemChanged(PreviewToolContext context)
        {
            return this.ChangeContextItem(context);
        }

        /// <summary>
        /// Post-rendering in context.
        /// </summary>
        /// <param name="colBkg">The image background color.</param>
        /// <param name="area">The display area.</param>
        /// <param name="context">The context of the tool.</param>
        /// <param name="gpuConnectionConnection">The GPU device.</param>
        /// <param name="ctrl">The ctrl.</param>
        /// <returns>true if managed, otherwise false</returns>
        [MustCallBase]
        public virtual bool PostRenderAreaInContext(Color colBkg, DisplayArea area, PreviewToolContext context, PelveNex.GPU.Connection gpuConnectionConnection, GpuControl ctrl)
        {
            // The last control rendered with is kept so that IsMouseOverControl and
            // InvalidateGpuControl can use it later.
            this.gpuControl = ctrl;
  
            // draw Tooltip texture
            if (context.DisplayNoClickTooltip &&
                this.IsAreaActiveForModeElement(area.ModeDescriptorElement, area.MultiAreaMode))
            {
                // ensure tooltip text is up-to-date and verify texture is ready
                System.Windows.Rect tooltipTextureRect = context.UpdateTooltipRect();
                
                PelveNex.GPU.Texture toolTipTexture = context.ToolTipTexture;
                if (toolTipTexture != null)
                {
				  // compute position for text
                    Vector2D tooltipTransform = new Vector2D((float)tooltipTextureRect.X, (float)tooltipTextureRect.Y);
				
                    // get viewer informations position
                    if (area.IsInfoOn || area.MultiAreaMode)
                    {
                        // move tooltip down
                        tooltipTransform.y += 25;
                    }

                    // draw the texture that contains the tooltip
                    gpuConnectionConnection.DrawSprite(toolTipTexture, new Transform2D(tooltipTransform));
                }
            }

            // Drawing the tooltip does not count as handling, so derived tools still do their own
            // post-rendering.
            return false;
        }

        /// <summary>
        /// Post-rendering before any area.
        /// </summary>
        /// <returns>true if managed, otherwise false</returns>
        [MustCallBase]
        public virtual bool PostRenderBefore()
        {   
            return false;
        }

        /// <summary>
        /// Pre-Rendering in context.
        /// </summary>
        /// <param name="colBkg">The image background color.</param>
        /// <param name="area">The display area.</param>
        /// <param name="context">The context of the tool.</param>
        /// <param name="gpuConnection">The GPU device.</param>
        /// <param name="ctrl">The ctrl.</param>       
        /// <returns>true if managed, otherwise false </returns>
        [MustCallBase]
        public virtual bool PreRenderAreaInContext(Color colBkg, DisplayArea area, PreviewToolContext context, PelveNex.GPU.Connection gpuConnection, GpuControl ctrl)
        {
            return false;
        }

        /// <summary>
        /// Called when the tool should preview the changes it applies.
        /// PreviewMode should be handled in this method.
        /// </summary>
        /// <param name="context">The context of the tool.</param>  
        /// <param name="ctrl">The ctrl.</param>
        /// <returns> <value>true</value>true if managed, otherwise <value>false</value>.</returns>
        [MustCallBase]
        public virtual bool PreviewChanges(PreviewToolContext context, GpuControl ctrl)
        {
            return false;
        }

        /// <summary>
        /// Called when the tool should revert the changes it applied.
        /// </summary>
        /// <param name="context">The context of the tool.</param>            
        /// <param name="ctrl">The ctrl.</param>
        /// <returns> <value>true</value>true if managed, otherwise <value>false</value>.</returns>
        [MustCallBase]
        public virtual bool RevertChanges(PreviewToolContext context, GpuControl ctrl)
        {
            return false;
        }

        /// <summary>
        /// Called when the tool will be closed.
        /// </summary>
        /// <param name="context">The context of the tool.</param>  
        /// <param name="ctrl">The ctrl.</param>
        /// <returns> <value>true</value>true if managed, otherwise <value>false</value>.</returns>
        [MustCallBase]
        public virtual bool CloseTool(PreviewToolContext context, GpuControl ctrl)
        {
            return false;
        }

        /// <summary>
        /// Called when the tool should apply the changes it has to apply.
        /// </summary>
        /// <param name="context">The context of the tool.</param>  
        /// <param name="ctrl">The ctrl.</param>
        /// <returns> <value>true</value>true if managed, otherwise <value>false</value>.</returns>
        [MustCallBase]
        public virtual bool ApplyTool(PreviewToolContext context, GpuControl ctrl)
        {
            return false;
        }

        /// <summary>
        /// Called to determine whether the tool can preview the changes.
        /// </summary>
        /// <param name="context">The context of the tool.</param>
        /// <returns>true if the changes can be previewed, otherwise false.</returns>
        [MustCallBase]
        public virtual bool CanPreviewChanges(PreviewToolContext context)
        {
            return true;
        }

        /// <summary>
        /// Called to determine whether the tool can revert the changes.
        /// </summary>
        /// <param name="context">The context of the tool.</param>
        /// <returns>true if the changes can be reverted, otherwise false.</returns>
        [MustCallBase]
        public virtual bool CanRevertChanges(PreviewToolContext context)
        {
            return true;
        }

        /// <summary>
        /// Called to determine whether the tool can be closed.
        /// </summary>
        /// <param name="context">The context of the tool.</param>
        /// <returns>true if the tool can be closed, otherwise false.</returns>
        [MustCallBase]
        public virtual bool CanCloseTool(PreviewToolContext context)
        {
            return true;
        }

        /// <summary>
        /// Called to determine whether the tool can be applied.
        /// </summary>
        /// <param name="context">The context of the tool.</param>
        /// <returns>true if the tool can be applied, otherwise false.</returns>
        [MustCallBase]
        public virtual bool CanApplyTool(PreviewToolContext context)
        {
            return true;
        }

        /// <summary>
        /// Change context when item change.
        /// </summary>
        /// <param name="context">The context of the tool.</param>
        /// <returns>The new context</returns>
        [MustCallBase]
        protected virtual PreviewToolContext ChangeContextItem(PreviewToolContext context)
        {
            // A tool that does not depend on the item keeps its context, including any tracking
            // state, across item changes.
            if (!this.itemDependant)
            {
                // if the tool is not dependant on the image source, keep the same tool context.
                return context;
            }

            if (context == null)
            {
                return null;
            }

            // The rebuilt context keeps only the area and the no-click flag; tooltip text, points
            // and button state are lost.
            var newContext = this.CreateContext(context.AreaDown);
            if (newContext != null)
            {
                // keep "no click" status
                newContext.NoClickYet = context.NoClickYet;
            }

            return newContext;
        }

        /// <summary>
        /// Updates the context during preview change.
        /// </summary>
        /// <param name="context">The context of the tool.</param>
        /// <returns>the new context</returns>
        [MustCallBase]
        protected virtual PreviewToolContext UpdateContext(PreviewToolContext context)
        {
            // Unlike ChangeContextItem, this method does not check for null, so both the context
            // passed in and the one CreateContext returns must be non-null.
            PreviewToolContext newContext = this.CreateContext(context.AreaDown);
          
            // keep "no click" status
            newContext.NoClickYet = context.NoClickYet;
            return newContext;
        }

        /// <summary>
        /// Invalidates the GPU control.
        /// </summary>
        protected void InvalidateGpuControl()
        {
            if (this.gpuControl != null)
            {
                this.gpuControl.Invalidate();
            }
        }

        private void RaiseIsActiveChanged()
        {
            var handler = this.IsActiveChanged;
            if (handler != null)
            {
                handler(this);
            }
        }

        /// <summary>
        /// Represents the method that will handle texture on the current context preview tool.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">An <see cref="PreviewToolRoutedEventArgs"/> that contains the event data.</param>
        public delegate void PreviewToolRoutedEventHandler(object sender, PreviewToolRoutedEventArgs e);

        /// <summary>
        /// Delegate sent by each tool to indicate if the given command can be executed.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>true if the command can be executed, otherwise false.</returns>
        /// <remarks>To avoid the allocation of many delegates we reference this method in all tools</remarks>
        public delegate bool ToolCanExecuteHandler(PreviewToolContext context);

        /// <summary>
        /// Delegate sent by each tool to execute a given command.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="ctrl">The ctrl.</param>
        /// <returns>true if managed, otherwise false.</returns>
        /// <remarks>To avoid the allocation of many delegates we reference this method in all tools</remarks>
        public delegate bool ToolExecuteHandler(PreviewToolContext context, GpuControl ctrl);
    }
}
