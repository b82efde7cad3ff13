namespace LandeZa.OpticsPro.WSCheckForUpdates {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://activation.landeza.example/CheckForUpdates")]
    public enum ProductID {
        
        /// <remarks/>
        Unknown,
        
        /// <remarks/>
        GartaRix_Starter,
        
        /// <remarks/>
        GartaRix_Standard,
        
        /// <remarks/>
        GartaRix_Elite,
        
        /// <remarks/>
        LandeZaFilmPack,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://activation.landeza.example/CheckForUpdates")]
    public enum ProductPlatform {
        
        /// <remarks/>
        Unknown,
        
        /// <remarks/>
        Windows32bits,
        
        /// <remarks/>
        Windows64bits,
        
        /// <remarks/>
        MacIntel32bits,
        
        /// <remarks/>
        MacIntel64bits,
        
        /// <remarks/>
        MacPPC32bits,
        
        /// <remarks/>
        MacPPC64bits,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://activation.landeza.example/CheckForUpdates")]
    public enum UpdateType {
        
        /// <remarks/>
        Manual,
        
        /// <remarks/>
        Auto,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://activation.landeza.example/CheckForUpdates")]
    public enum SupportedLanguage {
        
        /// <remarks/>
        Unknown,
        
        /// <remarks/>
        FR,
        
        /// <remarks/>
        EN,
        
        /// <remarks/>
        DE,
        
        /// <remarks/>
        JP,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://activation.landeza.example/CheckForUpdates")]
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
    public delegate void CheckForUpdateCompletedEventHandler(object sender, CheckForUpdateCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    public delegate void DoCheckForUpdatesCompletedEventHandler(object sender, DoCheckForUpdatesCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    public delegate void FindUpdateCompletedEventHandler(object sender, FindUpdateCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    public delegate void FindUpdateWithNotesCompletedEventHandler(object sender, FindUpdateWithNotesCompletedEventArgs e);
}
