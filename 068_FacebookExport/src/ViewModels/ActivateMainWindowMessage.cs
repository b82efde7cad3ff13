using GalaSoft.MvvmLight.Messaging;

// Written here for the Facebook log-in, which sends it once the browser sign-in ends; nothing in
// the tree defines it. Its namespace is Dop.UI's (071) window messages, beside CloseWindowMessage:
// it belongs in 071, where the main window (062) can register for it.
namespace Solvanex.Mvvm.DialogBox
{
    /// <summary>
    /// Asks the main window to come to the front (sent without a token).
    /// </summary>
    public class ActivateMainWindowMessage : MessageBase
    {
    }
}
