/*
 * Lists the outcomes an update, upgrade, licensing or registration check can report, covering
 * server, XML parsing, database, account, serial number, activation, challenge and shop failures.
 */
namespace LandeZa.OpticsPro.Interfaces
{
    public enum CheckForUpdateResult
    {
        /// <summary>
        /// NoError is the first member and so has the value 0, which means a default-initialized
        /// result reads as success.
        /// </summary>
        NoError,
        BadServerBaseDirectory,
        GeneralError,
        XMLUpdatesFileParsingError,
        NoUpdateFound,
        XMLUpgradesFileParsingError,
        NoUpgradeFound,
        DatabaseCannotBeOpened,
        DatabaseCannotBeClosed,
        RequestError,
        DatabaseNotOpened,
        NoAccountFound,
        WrongPassword,
        SerialNumberNotRegistered,
        CustomerNotRegistered,
        UpdateAccountCannotBeDone,
        InvalidSerialNumber,
        ValueNotFound,
        ValueNotUpdated,
        LogNotUpdated,
        CustomerCafsListNotRegistered,
        CustomerHardwareNotRegistered,
        EmailAllreadyExist,
        MaximumActivationReached,
        InvalidLicense,
        CustomerRegistrationNeeded,
        /// <summary>
        /// These three members cover the SatGen process failing to launch, timing out, or receiving
        /// bad parameters.
        /// </summary>
        SatGenProcessCannotBeLaunched,
        SatGenProcessTimedOut,
        BadSatGenProcessParameters,
        BadMachineID,
        BadChallengeCode,
        LicenseHasAccount,
        LicenseCDNeeded,
        ChallengeFileWriteError,
        SerialNumberStatus2,
        SerialNumberExpired,
        UnknownStatus,
        NoReactivateRight,
        WrongSerailFoundForThisAccount,
        ActivationNeededBeforeReactivation,
        FreeDemoReject,
        ProspectNotSaved,
        NoOppFoundForProductId,
        EmailWrongFormat,
        DatabaseCannotBeOpenedShop,
        SnOIDIsNull
    }
}
