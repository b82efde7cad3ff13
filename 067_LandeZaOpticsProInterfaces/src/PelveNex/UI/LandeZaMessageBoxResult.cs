using System;

namespace PelveNex.UI
{
    /// <summary>
    /// Enum des valeurs de retour possibles de la LandeZaMessageBox.
    /// </summary>
    public enum LandeZaMessageBoxResult
    {
        /// <summary>
        /// None equals zero, so an uninitialised result reads as None rather than Cancel.
        /// </summary>
        None,
        No,
        Cancel,
        Ok,
        Yes,
        YesToAll,
        NoToAll,
        Abort,
        Retry,
        Ignore
    }
}
