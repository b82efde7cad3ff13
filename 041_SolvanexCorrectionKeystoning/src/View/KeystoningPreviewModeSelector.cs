/*
 * A preview mode selector that supplies KeystoningModeButton as its UI. It keeps the first preview
 * target it receives in a static property, which the button reads, and updates the button's toggle
 * on each mode change.
 */
using System.Windows.Controls;
using PelveNex.UI.UI.Viewing.Modes;
using PelveNex.UI.Viewing.Modes;

namespace Solvanex.Correction.Keystoning.View
{
    public class KeystoningPreviewModeSelector : PreviewModeSelector
    {
        /// <summary>
        /// This is static and assigned only while null, so the first target seen wins for all
        /// selectors and buttons.
        /// </summary>
        public static IPreviewModeTarget Target { get; set; }

        protected override Control MasterBuildUIElement(IPreviewModeTarget target)
        {
            if (Target == null)
            {
                Target = target;
            }
            return new KeystoningModeButton();
        }

        protected override void InnerChangedMode(Control modeSelector, PreviewMode currentMode, IPreviewModeTarget target)
        {
            if (Target == null)
            {
                Target = target;
            }
            var mySelector = modeSelector as KeystoningModeButton;
            if (mySelector == null)
            {
                return;
            }

            mySelector.CheckForMode(currentMode);
        }

    }
}
