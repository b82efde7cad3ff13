namespace PelveNex.UI.UI.Viewing.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;
    using System.Windows.Media;
    using PelveNex.UI.Interfaces;

    /// <summary>
    /// Represents a tool command descriptor.
    /// </summary>
    public class PreviewToolCommandDescriptor : IPreviewToolCommandDescriptor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PreviewToolCommandDescriptor"/> class.
        /// </summary>
        public PreviewToolCommandDescriptor()
            : this(null, null, null, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PreviewToolCommandDescriptor"/> class.
        /// </summary>
        /// <param name="icon">The command icon.</param>
        /// <param name="displayName">The command display name.</param>
        /// <param name="toolTip">The tool tip.</param>
        /// <param name="isVisibleInToolbar">Is the cmd visible in toolbar</param>
        /// <param name="order">Priority</param>
        /// <param name="gestures">The gestures associated to the command.</param>
        public PreviewToolCommandDescriptor(
            ImageSource icon,
            string displayName,
            string toolTip,
            bool isVisibleInToolbar = true,
            int order = -1,
            IEnumerable<InputGesture> gestures = null)
        {
            this.Icon = icon;
            this.Name = displayName;
            this.ToolTip = toolTip;
            this.IsVisibleInToolbar = isVisibleInToolbar;
            this.Order = order;
            this.Gestures = gestures;
        }

        /// <summary>
        /// Event associated to IsVisibleInToolbar property modification.
        /// </summary>
        public event Action<bool> IsVisibleInToolbarChanged;

        /// <summary>
        /// Gets or sets a value indicating whether the associated command is the active one.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets the icon associated to the command.
        /// </summary>
        public ImageSource Icon { get; private set; }

        /// <summary>
        /// Gets the display name of the command
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the tooltip to display in the user interface for the command.
        /// </summary>
        public string ToolTip { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the associated command is visible in the toolbar. 
        /// </summary>
        public bool IsVisibleInToolbar { get; private set; }

        /// <summary>
        /// Gets the order of the tool command in the user interface.
        /// </summary>
        public int Order { get; private set; }

        /// <summary>
        /// Gets a collection of input gestures associated to the command.
        /// </summary>
        public IEnumerable<InputGesture> Gestures { get; private set; }
    }
}
