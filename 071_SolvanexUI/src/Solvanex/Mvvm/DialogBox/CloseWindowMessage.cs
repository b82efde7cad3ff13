using GalaSoft.MvvmLight.Messaging;

namespace Solvanex.Mvvm.DialogBox
{
    /// <summary>
    /// Asks the window registered for the sender's token to close with DialogResult.
    /// </summary>
    public class CloseWindowMessage : MessageBase
    {
        public CloseWindowMessage(bool? dialogResult)
        {
            DialogResult = dialogResult;
        }

        public bool? DialogResult { get; private set; }
    }
}
