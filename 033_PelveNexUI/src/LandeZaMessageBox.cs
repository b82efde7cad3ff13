using PelveNex.Logger;
using System.Windows;

namespace PelveNex.UI
{
    /// <summary>
    /// Button sets offered by the application's message box; each member names its buttons in
    /// display order.
    /// </summary>
    public enum LandeZaMessageBoxButton
    {
        /// <summary>
        /// None is the default value of the enum, so an unset field means no button set.
        /// </summary>
        None,
        /// <summary>
        /// OK button.
        /// </summary>
        Ok,
        /// <summary>
        /// OK and Cancel buttons.
        /// </summary>
        OkCancel,
        /// <summary>
        /// Yes button.
        /// </summary>
        Yes,
        /// <summary>
        /// Yes and No buttons.
        /// </summary>
        YesNo,
        /// <summary>
        /// Yes, No, and Cancel buttons.
        /// </summary>
        YesNoCancel,
        /// <summary>
        /// Yes, No, and Yes to all buttons.
        /// </summary>
        YesNoYesToAll,
        /// <summary>
        /// Yes, Yes to all, No and Cancel buttons.
        /// </summary>
        YesYesToAllNoCancel,
        /// <summary>
        /// Yes, Yes to all, No, No to all and Cancel buttons.
        /// </summary>
        YesYesToAllNoNoToAllCancel,


    }

    public enum LandeZaMessageBoxImage
    {
        None,
        /// <summary>
        /// The message box contains an error symbol.
        /// </summary>
        Error,
        /// <summary>
        /// The message box contains an exclamation-point symbol.
        /// </summary>
        Exclamation,
        /// <summary>
        /// The message box contains a question-mark symbol.
        /// </summary>
        Question,
        /// <summary>
        /// The message box contains an information symbol.
        /// </summary>
        Information,
        Nok
    }

    /// <summary>
    /// Results a message box can return, one per button kind, plus None as the default value.
    /// </summary>
    public enum LandeZaMessageBoxResult
    {
        None,
        No,
        Cancel,
        Ok,
        Yes,
        YesToAll,
        NoToAll

    }
}
