using System;

namespace PelveNex.UI
{
    /// <summary>
    /// Enum de valeurs possibles pour le champs Button de la LandeZaMessageBox.
    /// </summary>
    public enum LandeZaMessageBoxButton
    {
        /// <summary>
        /// No explicit values are set, so each member's number follows its position; inserting or
        /// reordering members changes the stored numbers.
        /// </summary>
        None,
        Ok,
        OkCancel,
        Yes,
        YesNo,
        YesNoCancel,
        YesNoYesToAll,
        YesYesToAllNoCancel,
        YesYesToAllNoNoToAllCancel,
        AbortRetryIgnore,
        RetryCancel,
        YesCancel
    }
}
