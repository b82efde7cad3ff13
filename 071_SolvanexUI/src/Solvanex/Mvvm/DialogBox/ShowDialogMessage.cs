using System;
using GalaSoft.MvvmLight.Messaging;

namespace Solvanex.Mvvm.DialogBox
{
    /// <summary>
    /// Carries a dialog that the sender has set up (Instance) to the view that shows it; the view
    /// passes the outcome to Execute, which hands the dialog and the outcome to the callback.
    /// </summary>
    public class ShowDialogMessage<TDialog, TResult> : MessageBase
        where TDialog : new()
    {
        private readonly Action<TDialog, TResult> callback;

        public ShowDialogMessage(object sender, Action<TDialog, TResult> callback)
            : base(sender)
        {
            this.callback = callback;
            Instance = new TDialog();
        }

        /// <summary>
        /// The dialog, created with the message so that the sender can set it up before sending.
        /// </summary>
        public TDialog Instance { get; private set; }

        /// <summary>
        /// Runs the callback with the dialog and result; without a callback nothing happens.
        /// </summary>
        public void Execute(TResult result)
        {
            if (callback != null)
                callback(Instance, result);
        }
    }

    /// <summary>
    /// A file dialog message: the outcome is the chosen file name, or null when cancelled.
    /// </summary>
    public class ShowDialogMessage<TDialog> : ShowDialogMessage<TDialog, string>
        where TDialog : new()
    {
        public ShowDialogMessage(object sender, Action<TDialog, string> callback)
            : base(sender, callback)
        {
        }
    }
}
