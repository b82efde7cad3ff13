// The parts of the update-check web service proxy that Reference.cs lacks (the proxy class and the
// completed-event arguments its delegates name), written from the callers: Helper/DownloadHelper
// asks for a newer program version with its release notes (FindUpdateWithNotes), the
// CheckForUpdatesWrapper module (used by the CAF list updater) for a newer version of a product
// (FindUpdate). The service lives outside; its URL comes from the WSCheckForUpdatesUrl setting.
namespace LandeZa.OpticsPro.WSCheckForUpdates {
    
    
    /// <remarks/>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Web.Services.WebServiceBindingAttribute(Name="CheckForUpdatesSoap", Namespace="http://activation.landeza.example/CheckForUpdates")]
    public partial class CheckForUpdates : global::System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public CheckForUpdates() {
            // The endpoint is read from application settings when the proxy is built; assigning
            // Url on an instance afterwards redirects only that instance's calls.
            this.Url = global::LandeZa.OpticsPro.Properties.Settings.Default.WSCheckForUpdatesUrl;
        }
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://activation.landeza.example/CheckForUpdates/FindUpdate", RequestNamespace="http://activation.landeza.example/CheckForUpdates", ResponseNamespace="http://activation.landeza.example/CheckForUpdates", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ErrorType FindUpdate(string product, string os, string version, out string newVersion, out string downloadUrl, out string message, out UpdateType updateType) {
            // Invoke sends a wrapped document/literal SOAP request with the three inputs in this
            // order. It returns the reply's parts as an array: the method's return value first,
            // then the out values in declaration order. A transport or SOAP fault surfaces as an
            // exception from Invoke before any out parameter is set.
            object[] results = this.Invoke("FindUpdate", new object[] {
                        product,
                        os,
                        version});
            // Index 0 holds the ErrorType return, so the four out values are read from indexes 1
            // to 4, in the order they are declared.
            newVersion = ((string)(results[1]));
            downloadUrl = ((string)(results[2]));
            message = ((string)(results[3]));
            updateType = ((UpdateType)(results[4]));
            return ((ErrorType)(results[0]));
        }
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://activation.landeza.example/CheckForUpdates/FindUpdateWithNotes", RequestNamespace="http://activation.landeza.example/CheckForUpdates", ResponseNamespace="http://activation.landeza.example/CheckForUpdates", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ErrorType FindUpdateWithNotes(string product, string os, string version, string language, bool silent, out string newVersion, out string downloadUrl, out string releaseNotesB64) {
            // The request has the same shape as FindUpdate but adds the language and the silent
            // flag, giving five inputs in this order; the reply has three out values after the
            // return.
            object[] results = this.Invoke("FindUpdateWithNotes", new object[] {
                        product,
                        os,
                        version,
                        language,
                        silent});
            newVersion = ((string)(results[1]));
            downloadUrl = ((string)(results[2]));
            // The release notes are returned undecoded, exactly as the service sent them, so
            // turning them into text is left to the caller.
            releaseNotesB64 = ((string)(results[3]));
            // The ErrorType at index 0 is returned last, after every out parameter has been
            // assigned, as C# requires before a normal return.
            return ((ErrorType)(results[0]));
        }
    }
    
    /// <remarks/>
    public partial class CheckForUpdateCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Each completed-event arguments class only forwards the exception, the cancel flag and
        /// the user state to AsyncCompletedEventArgs and carries no result values. Its constructor
        /// is internal, so only code in this assembly creates one.
        /// </summary>
        internal CheckForUpdateCompletedEventArgs(global::System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    
    /// <remarks/>
    public partial class DoCheckForUpdatesCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        internal DoCheckForUpdatesCompletedEventArgs(global::System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    
    /// <remarks/>
    public partial class FindUpdateCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        internal FindUpdateCompletedEventArgs(global::System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    
    /// <remarks/>
    public partial class FindUpdateWithNotesCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Like the others, this class carries no result, so a handler learns of failure only
        /// through Error or Cancelled.
        /// </summary>
        internal FindUpdateWithNotesCompletedEventArgs(global::System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
}
