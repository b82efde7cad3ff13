using System.Drawing;
using System.Windows.Forms;
using GalaSoft.MvvmLight.Messaging;

namespace Solvanex.Mvvm.DialogBox
{
    /// <summary>
    /// Carries a colour dialog that the sender has set up (Dialog) to the view that shows it; on
    /// OK the view passes the chosen colour and the custom colours to Execute.
    /// </summary>
    public class ColorDialogMessage : MessageBase
    {
        public delegate void ColorDialogResultHandler(Color color, int[] customColors);

        private readonly ColorDialogResultHandler callback;

        public ColorDialogMessage(object sender, ColorDialogResultHandler callback)
            : base(sender)
        {
            this.callback = callback;
            Dialog = new ColorDialog();
        }

        public ColorDialog Dialog { get; private set; }

        /// <summary>
        /// Runs the callback with the colours; without a callback nothing happens.
        /// </summary>
        public void Execute(Color color, int[] customColors)
        {
            if (callback != null)
                callback(color, customColors);
        }
    }
}
