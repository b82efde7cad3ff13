namespace LandeZa.OpticsPro.WSStatistics {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://stat.landeza.example/Stat")]
    public enum ErrorType {
        
        /// <remarks/>
        NoError,
        
        /// <remarks/>
        BadServerBaseDirectory,
        
        /// <remarks/>
        GeneralError,
        
        /// <remarks/>
        XMLUpdatesFileParsingError,
        
        /// <remarks/>
        NoUpdateFound,
        
        /// <remarks/>
        XMLUpgradesFileParsingError,
        
        /// <remarks/>
        NoUpgradeFound,
        
        /// <remarks/>
        DatabaseCannotBeOpened,
        
        /// <remarks/>
        DatabaseCannotBeClosed,
        
        /// <remarks/>
        RequestError,
        
        /// <remarks/>
        DatabaseNotOpened,
        
        /// <remarks/>
        NoAccountFound,
        
        /// <remarks/>
        WrongPassword,
        
        /// <remarks/>
        SerialNumberNotRegistered,
        
        /// <remarks/>
        CustomerNotRegistered,
        
        /// <remarks/>
        UpdateAccountCannotBeDone,
        
        /// <remarks/>
        InvalidSerialNumber,
        
        /// <remarks/>
        ValueNotFound,
        
        /// <remarks/>
        ValueNotUpdated,
        
        /// <remarks/>
        LogNotUpdated,
        
        /// <remarks/>
        CustomerCafsListNotRegistered,
        
        /// <remarks/>
        CustomerHardwareNotRegistered,
        
        /// <remarks/>
        EmailAllreadyExist,
        
        /// <remarks/>
        MaximumActivationReached,
        
        /// <remarks/>
        InvalidLicense,
        
        /// <remarks/>
        CustomerRegistrationNeeded,
        
        /// <remarks/>
        SatGenProcessCannotBeLaunched,
        
        /// <remarks/>
        SatGenProcessTimedOut,
        
        /// <remarks/>
        BadSatGenProcessParameters,
        
        /// <remarks/>
        BadMachineID,
        
        /// <remarks/>
        BadChallengeCode,
        
        /// <remarks/>
        LicenseHasAccount,
        
        /// <remarks/>
        LicenseCDNeeded,
        
        /// <remarks/>
        ChallengeFileWriteError,
        
        /// <remarks/>
        SerialNumberStatus2,
        
        /// <remarks/>
        SerialNumberExpired,
        
        /// <remarks/>
        UnknownStatus,
        
        /// <remarks/>
        NoReactivateRight,
        
        /// <remarks/>
        WrongSerailFoundForThisAccount,
        
        /// <remarks/>
        ActivationNeededBeforeReactivation,
        
        /// <remarks/>
        FreeDemoReject,
        
        /// <remarks/>
        ProspectNotSaved,
        
        /// <remarks/>
        NoOppFoundForProductId,
        
        /// <remarks/>
        EmailWrongFormat,
        
        /// <remarks/>
        DatabaseCannotBeOpenedShop,
        
        /// <remarks/>
        SnOIDIsNull,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    public delegate void SendFilmPackUserInfoCompletedEventHandler(object sender, SendFilmPackUserInfoCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    public delegate void SendFilmPackUserInfoV2CompletedEventHandler(object sender, SendFilmPackUserInfoV2CompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    public delegate void SendOpticsProUserInfoCompletedEventHandler(object sender, SendOpticsProUserInfoCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    public delegate void SendPluginUserInfoCompletedEventHandler(object sender, SendPluginUserInfoCompletedEventArgs e);
}
