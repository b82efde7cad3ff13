/*
 * Backs a color swatch that shows a ToolColor and lets the user change it. The constructor
 * subscribes to the color's change event and raises Color's property change from it, so the
 * binding follows changes made anywhere. Cleanup must run to drop that subscription. The command
 * sends a color dialog message through the default Messenger, carrying the current color and the
 * stored custom colors. The result callback writes the chosen color back to the ToolColor and
 * saves the dialog's custom colors in the application settings.
 */
namespace PelveNex.UI.UI.Tools.ColorBoxViewModel
{
    using System;
    using System.Drawing;
    using System.Windows.Media;
    using PelveNex.UI.Extensions;
    using PelveNex.UI.Properties;
    using PelveNex.UI.Serialization;
    using PelveNex.ViewModel;
    using Solvanex.Mvvm;
    using Solvanex.Mvvm.Commands;
    using Solvanex.Mvvm.DialogBox;
    using GalaSoft.MvvmLight.Messaging;

    using Messenger = GalaSoft.MvvmLight.Messaging.Messenger;
    using ColorDialogResultHandler = Solvanex.Mvvm.DialogBox.ColorDialogMessage.ColorDialogResultHandler;

    public class ColorBoxViewModel : ViewModelBase
    {
        private readonly ToolColor toolColor;

        public ColorBoxViewModel(ToolColor toolColor)
        {
            if (toolColor == null)
            {
                throw new ArgumentNullException("toolColor");
            }

            this.toolColor = toolColor;
            this.ColorDialogCommad = new RelayCommand(this.ShowColorDialog);

            this.RegisterEvents();
        }

        public override void Cleanup()
        {
            // Detaching here lets the ToolColor stop holding a reference to this view model
            // through its event.
            this.UnregisterEvents();

            base.Cleanup();
        }

        public RelayCommand ColorDialogCommad { get; private set; }

        public System.Windows.Media.Color Color
        {
            get
            {
                return this.toolColor.Color;
            }
        }

        private void RegisterEvents()
        {
            this.toolColor.ColorChanged += this.OnColorChanged;
        }

        private void UnregisterEvents()
        {
            this.toolColor.ColorChanged -= this.OnColorChanged;
        }

        private void OnColorChanged(System.Windows.Media.Color color)
        {
            this.RaisePropertyChanged(() => this.Color);
        }

        private void ShowColorDialog(object obj)
        {
            ColorDialogMessage message = new ColorDialogMessage(this, this.OnColorSelected);
            message.Dialog.AllowFullOpen = true;
            message.Dialog.FullOpen = true;
            message.Dialog.AnyColor = true;

            // The dialog works with System.Drawing colors, so the WPF color is converted going in
            // and converted back in OnColorSelected.
            message.Dialog.Color = this.toolColor.Color.ToDrawingColor();

            message.Dialog.CustomColors = this.GetCustomColors();

            Messenger.Default.Send(message, this);
        }

        private int[] GetCustomColors()
        {
            int[] customColors;

            // Falls back to a one-slot array when the setting cannot be deserialized or holds no
            // colors, so slot 0 below always exists.
            if (!SerializationHelper.TryDeserialize(Settings.Default.CustomColors, null, out customColors) || customColors.Length == 0)
            {
                // Create basic colors
                customColors = new int[1];
            }

            // Slot 0 is overwritten on every open with the tool's default color as an OLE color
            // value. The default is therefore always offered first, and whatever was saved in that
            // slot is replaced.
            customColors[0] = ColorTranslator.ToOle(this.toolColor.DefaultColor.ToDrawingColor());

            return customColors;
        }

        private void SaveCustomColors(int[] customColors)
        {
            Settings.Default.CustomColors = SerializationHelper.Serialize(customColors, null);
            Settings.Default.Save();
        }


        /// <summary>
        /// Receives the dialog's result. The custom colors are saved as the dialog returns them, so
        /// the user's edits to the custom slots come back on the next open, except slot 0, which
        /// GetCustomColors overwrites.
        /// </summary>
        private void OnColorSelected(System.Drawing.Color color, int[] customColors)
        {
            this.toolColor.Color = color.ToWindowsMediaColor();

            this.SaveCustomColors(customColors);
        }
    }
}
