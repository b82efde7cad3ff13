/*
 * Lists the trial and demo flow's user messages as an enum with default English texts. It uses the
 * same localization attributes as the activation messages.
 */
using System.ComponentModel;
using PelveNex.LocalizationHelpers;

namespace LandeZa.OpticsPro.Activation.UI
{
    [ Localizable( true ) ]
    [ TypeConverter( typeof( LocalizedEnumConverter ) ) ]
    internal enum TrialMessages
    {
        /// <summary>
        /// The text has one {0} slot for the error code, so translations must keep the placeholder.
        /// </summary>
        [ LocalizableEnum( "The activation process failed: the Error Code is {0}. Please report it to support." ) ]
        UnknownError = 0,

        [ LocalizableEnum( "Error while creating Temporary file." ) ]
        TempFileCreationError = 1,

        [ LocalizableEnum( "Can not write License Request File." ) ]
        RequestFileCreationError = 2,

        [ LocalizableEnum( "Can not write License Response File." ) ]
        ResponseFileCreationError = 3,

        [ LocalizableEnum( "Your E-mail address can not be empty!" ) ]
        MailEmpty = 4,

        [ LocalizableEnum( "Your E-mail address seems to be wrong. You may have misspelled it!" ) ]
        MailBadAddress = 5,

        /// <summary>
        /// This text takes two arguments in order: {0} is the day count that precedes "-day", and
        /// {1} is what the trial is of.
        /// </summary>
        [ LocalizableEnum( "You may now use your {0}-day trial version of {1}!" ) ]
        TrialDone = 6,

        [ LocalizableEnum( "You have already used your demo period on this computer." ) ]
        TrialExpired = 7,

        [ LocalizableEnum( "The activation process failed.\r\nPlease, try again later." ) ]
        TrialFailed = 8,

        /// <summary>
        /// The member name matches one in ActivationMessages, but this enum is separate, with its
        /// own value (9, not 3) and shorter text.
        /// </summary>
        [ LocalizableEnum( "The connection to our server failed. Please check your Internet connection, or try again later." ) ]
        ServerConnectionFailed = 9,
      }
}
