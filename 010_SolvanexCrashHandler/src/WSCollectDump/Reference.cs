namespace Solvanex.CrashHandler.WSCollectDump {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    public delegate void ReportCrashCompletedEventHandler(object sender, ReportCrashCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    public delegate void SendDumpInformationCompletedEventHandler(object sender, SendDumpInformationCompletedEventArgs e);
}
