namespace LandeZa.OpticsPro.Activation.ActivationWS {
    
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    public delegate void GetCodeStatusCompletedEventHandler(object sender, GetCodeStatusCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://activation.example/Activation")]
    public enum ImageFormat {
        
        /// <remarks/>
        Unknown,
        
        /// <remarks/>
        OnlyRaw,
        
        /// <remarks/>
        MostlyRaw,
        
        /// <remarks/>
        OnlyJPeg,
        
        /// <remarks/>
        MostlyJPeg,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    public delegate void LoginRegisterCompletedEventHandler(object sender, LoginRegisterCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    public delegate void MonitorWSCompletedEventHandler(object sender, MonitorWSCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://activation.example/Activation")]
    public enum OperatingSystem {
        
        /// <remarks/>
        Unknown,
        
        /// <remarks/>
        WinXP,
        
        /// <remarks/>
        Vista,
        
        /// <remarks/>
        Seven,
        
        /// <remarks/>
        Panther,
        
        /// <remarks/>
        Tiger,
        
        /// <remarks/>
        Leopard,
        
        /// <remarks/>
        SnowLeopard,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    public delegate void PingCompletedEventHandler(object sender, PingCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    public delegate void PingDataCompletedEventHandler(object sender, PingDataCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://activation.example/Activation")]
    public enum ProductID {
        
        /// <remarks/>
        Unknown,
        
        /// <remarks/>
        LandeZaOpticsPro_Starter,
        
        /// <remarks/>
        LandeZaOpticsPro_Standard,
        
        /// <remarks/>
        LandeZaOpticsPro_Elite,
        
        /// <remarks/>
        LandeZaFilmPack,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://activation.example/Activation")]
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
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    public delegate void ReactivationCompletedEventHandler(object sender, ReactivationCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    public delegate void SendInfoCompletedEventHandler(object sender, SendInfoCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    public delegate void SetCodeStatusCompletedEventHandler(object sender, SetCodeStatusCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    public delegate void SetCustomerProfileCompletedEventHandler(object sender, SetCustomerProfileCompletedEventArgs e);
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://activation.example/Activation")]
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
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://activation.example/Activation")]
    public enum UserGender {
        
        /// <remarks/>
        Mr,
        
        /// <remarks/>
        Mrs,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://activation.example/Activation")]
    public enum WorkType {
        
        /// <remarks/>
        Unknown,
        
        /// <remarks/>
        Professional,
        
        /// <remarks/>
        Amateur,
    }
}
