/*
 * Lists the activation flow's user messages as an enum whose members carry default English texts.
 * The attributes let a localized enum converter turn each member into display text.
 */
using System.ComponentModel;
using PelveNex.LocalizationHelpers;

namespace LandeZa.OpticsPro.Activation.UI
{
    /// <summary>
    /// The values are set explicitly, so reordering or inserting members doesn't change existing
    /// numbers.
    /// </summary>
    [Localizable( true )]
    [TypeConverter( typeof( LocalizedEnumConverter ) )]
    internal enum ActivationMessages
    {
        /// <summary>
        /// The text has one {0} slot, so any translation must keep that placeholder.
        /// </summary>
        [LocalizableEnum( "{0} is now activated." )]
        ActivationDone = 0,
        [LocalizableEnum( "Your application cannot be activated yet. You need to register first into the LandeZa Web site. Do you want to register?" )]
        NeedCDLicense = 1,
        [LocalizableEnum( "You've reached the maximum number of activations. Do you want to ask a new one?" )]
        MaxActivationReached = 2,
        /// <summary>
        /// The \r\n pairs split this message into three lines where it is shown.
        /// </summary>
        [LocalizableEnum( "The connection to our server failed.\r\n- Please check your Internet connection, or try again later.\r\n- Otherwise, you can activate manually using another connected computer." )]
        ServerConnectionFailed = 3,
        [LocalizableEnum( "The activation process failed: please verify your Internet connection and try again." )]
        ActivationFailed = 4,
        [LocalizableEnum( "The activation process failed: the license file you provided is invalid. Please check it and try again." )]
        WrongLicenseFile = 5,
        [LocalizableEnum( "The activation process failed: the activation code is invalid. Please verify your activation code and try again." )]
        SerialWrong = 6,
    }
}
