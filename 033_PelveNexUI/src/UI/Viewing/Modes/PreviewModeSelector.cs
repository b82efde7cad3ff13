namespace PelveNex.UI.UI.Viewing.Modes
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;
    using PelveNex.UI.Viewing.Modes;


    /**
     * @class   PreviewModeSelector
     * 
     * @brief   The widget that let the user toggle between a list of modes
     */

    [SuppressMessage("Microsoft.Design", "CA1014:MarkAssembliesWithClsCompliant")]
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces")]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Microsoft code")]
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification="The Widgets.DLL and the LandeZaLibrary.DLL use this class, so no problems")]
    public abstract class PreviewModeSelector
    {
        /// <summary>
        /// Every control built by this selector, in creation order; used to broadcast mode changes
        /// and to ask for approval.
        /// </summary>
        private readonly List<Control> controlsList = new List<Control>();

        protected PreviewModeSelector()
        {
        }
        /// <summary>
        /// Subclasses update one built control to reflect the new current mode.
        /// </summary>
        protected abstract void InnerChangedMode(Control controlModeSelector, PreviewMode currentMode, IPreviewModeTarget target);

        protected abstract Control MasterBuildUIElement(IPreviewModeTarget target);

        /// <summary>
        /// Intanciate the control associated to this widget
        /// </summary>
        /// <param name="target">the target for the widget</param>
        /// <returns>a new instance of the widget control</returns>
        public Control BuildUIElement(IPreviewModeTarget target)
        {
            Control result = this.MasterBuildUIElement(target);
            controlsList.Add(result);
            return result;
        }

        /// <summary>
        /// Called when the current mode has changed : refresh the GUI
        /// </summary>
        /// <param name="currentMode">the new current mode</param>
        /// <param name="target">the target</param>
        public void ChangedMode(PreviewMode currentMode, IPreviewModeTarget target)
        {
            // Updates every built control, including ones no longer shown unless RemoveUIElement
            // was called.
            foreach (var control in controlsList)
            {
                this.InnerChangedMode(control, currentMode, target);
            }
        }

        /// <summary>
        /// Callback before the change of tool when the State of the selector has changed.
        /// </summary>
        /// <param name="newMode">the mode asking for activation.</param>
        /// <param name="target">the target</param>
        /// <returns>True if the change is passed/assumed</returns>
        public bool ChangingMode(PreviewMode newMode, IPreviewModeTarget target)
        {
            // Any control may veto; All stops at the first false and returns true when no controls
            // exist.
            return controlsList.All((ctrl) => this.InnerChangingMode(ctrl, newMode, target));
        }

        /// <summary>
        /// Look for an UIElement of this class using the index
        /// </summary>
        /// <param name="index">the index into the list, could be negative</param>
        /// <returns>a UIElement Item</returns>
        public Control GetControl(int index)
        {
            if (index < 0 || index >= controlsList.Count)
            {
                // Compare the index with the number of items in the 
                // collection.
                return null;
            }

            // Out of range, including negative, returns null rather than throwing.
            return controlsList[index];
        }

        /// <summary>
        /// Remove a UIElement of this class
        /// </summary>
        /// <param name="control">the element to remove</param>
        /// <returns>true if removed</returns>
        public bool RemoveUIElement(Control control)
        {
            return controlsList.Remove(control);
        }

        virtual protected bool InnerChangingMode(Control controlModeSelector, PreviewMode newMode, IPreviewModeTarget target)
        {
            return true;
        }
    }
}
