/*
 * A toggle control for choosing a keystoning preview mode from a popup menu. A click syncs the
 * toggle's checked state with the current mode of the static KeystoningPreviewModeSelector.Target.
 * It then builds a context menu with one checkable item per entry in KeystoningModes.s_modes,
 * followed by a reset item. Every menu item fires one static routed command, and ModeSelelected
 * forwards the chosen mode through PreviewMode.ChangePreviewModeRoutedCommand to the shared
 * target, or to this control when there is none.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelveNex.UI;
using PelveNex.UI.UI.Viewing.Modes;
using PelveNex.UI.Viewing.Modes;

namespace Solvanex.Correction.Keystoning.View
{
    /// <summary>
    /// Interaction logic for KeystoningModeButton.xaml
    /// </summary>
    public partial class KeystoningModeButton : UserControl
    {
        /// <summary>
        /// This command is static and shared by all instances. Each instance binds it in its own
        /// CommandBindings, and the menu items set CommandTarget to this, so execution reaches the
        /// button that built the menu.
        /// </summary>
        protected static RoutedCommand KeystoningModeSelectionCommand = new RoutedCommand();

        public KeystoningModeButton()
        {
            InitializeComponent();

            // The mode objects in s_modes are shared, so each new button re-applies its own toggle
            // images to every mode.
            foreach (var keystoningMode in KeystoningModes.s_modes)
            {
                keystoningMode.Value.SetImage(PreviewModeImage.ImageReleased,Toggle.ReleasedImage);
                keystoningMode.Value.SetImage(PreviewModeImage.ImagePressed,Toggle.PressedImage);
                keystoningMode.Value.SetImage(PreviewModeImage.ImagesOver, Toggle.OverImage);
            }

            CommandBindings.Add(new CommandBinding(KeystoningModeSelectionCommand, ModeSelelected));
        }



        /// <summary>
        /// Marks the command handled. Re-selecting the mode that is already current does nothing.
        /// The reset item arrives with a null parameter and is forwarded as null.
        /// </summary>
        private void ModeSelelected(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;

            PreviewMode currentMode = null;
            var target = KeystoningPreviewModeSelector.Target;
            if (target != null)
            {
                currentMode = target.CurrentMode;
            }
            var selectedMode = (e.Parameter) as PreviewMode;

            if (currentMode != null && selectedMode == currentMode)
            {
                return;
            }

            if (target != null)
            {
                PreviewMode.ChangePreviewModeRoutedCommand.Execute(selectedMode, target);
            }
            else
            {
                PreviewMode.ChangePreviewModeRoutedCommand.Execute(selectedMode, this);
            }

           
        }

        /// <summary>
        /// Each item's header is the dictionary key and its parameter is the mode object. An item
        /// is checked only when that mode and the current mode are both non-null and equal.
        /// </summary>
        private ContextMenu BuildMenu(PreviewMode i_modeCurrent)
        {
            ContextMenu finalMenu = new ContextMenu();

            foreach (var keystoningMode in KeystoningModes.s_modes)
            {
                var menu = new MenuItem() { IsCheckable = true };
                menu.Header = keystoningMode.Key;
                menu.Command = KeystoningModeSelectionCommand;
                menu.CommandTarget = this;
                menu.CommandParameter = keystoningMode.Value;
                menu.IsChecked = (keystoningMode.Value != null) && (i_modeCurrent != null) && (i_modeCurrent == keystoningMode.Value);
                finalMenu.Items.Add(menu);
            }

            finalMenu.Items.Add(new Separator());
            {
                MenuItem menu = new MenuItem() { Header = Properties.Resources.MenuReset, Command = KeystoningModeSelectionCommand, CommandTarget = this, CommandParameter = null };
                finalMenu.Items.Add(menu);
            }

            return finalMenu;
        }

        /// <summary>
        /// Checks the toggle exactly when the given mode is one of the keystoning modes, so any
        /// other preview mode leaves it unchecked.
        /// </summary>
        public void CheckForMode(PreviewMode i_modeCheck)
        {
            bool modeFound = false;
            foreach (var mode in KeystoningModes.s_modes.Values)
            {
                if (mode == i_modeCheck)
                {
                    modeFound = true;
                    break;
                }
            }
            Toggle.IsChecked = modeFound;
        }

        /// <summary>
        /// When there is no target, the toggle's state is left unchanged and the menu opens with no
        /// item checked.
        /// </summary>
        private void Toggle_Click(object sender, RoutedEventArgs e)
        {
            PreviewMode currentMode = null;
            var target = KeystoningPreviewModeSelector.Target;
            if (target != null)
            {
                currentMode = target.CurrentMode;
                this.CheckForMode(currentMode);

            }

            var menu = BuildMenu(currentMode);
            menu.IsOpen = true;
        }
    }
}
