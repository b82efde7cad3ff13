using System;

namespace PelveNex.UI
{
    /// <summary>
    /// Enum de valeurs possibles pour le champs Image de la LandeZaMessageBox.
    /// </summary>
    public enum LandeZaMessageBoxImage
    {
        /// <summary>
        /// None is first and so equals zero, the default for an unset field.
        /// </summary>
        None,
        Error,
        Exclamation,
        Question,
        Information,
        Nok,
        Warning
    }
}
