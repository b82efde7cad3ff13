using System;
using System.Windows.Forms;
using GalaSoft.MvvmLight.Messaging;

namespace Solvanex.Mvvm.DialogBox
{
    /// <summary>
    /// Carries a folder browser that the sender has set up (Dialog) to the view that shows it; on
    /// OK the view passes the chosen path to Execute.
    /// </summary>
    public class FolderBrowserDialogMessage : MessageBase
    {
        private readonly Action<string> callback;

        public FolderBrowserDialogMessage(object sender, Action<string> callback)
            : base(sender)
        {
            this.callback = callback;
            Dialog = new FolderBrowserDialog();
        }

        public FolderBrowserDialog Dialog { get; private set; }

        public DialogResult ShowDialog()
        {
            return Dialog.ShowDialog();
        }

        /// <summary>
        /// Runs the callback with the selected path; without a callback nothing happens.
        /// </summary>
        public void Execute(string selectedPath)
        {
            if (callback != null)
                callback(selectedPath);
        }
    }
}
