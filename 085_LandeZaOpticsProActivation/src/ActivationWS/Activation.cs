// The parts of the activation web service proxy that Reference.cs lacks (the proxy class, its
// error codes and the completed-event arguments its delegates name), written from the callers:
// ActivationHelper asks the service for a licence (Activate) or a trial licence (AskDemo). The
// service lives outside; its URL comes from the DopActivation_ActivationWS_Activation setting.
namespace LandeZa.OpticsPro.Activation.ActivationWS {
    
    
    /// <remarks/>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Web.Services.WebServiceBindingAttribute(Name="ActivationSoap", Namespace="http://activation.example/Activation")]
    public partial class Activation : global::System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public Activation() {
            // Read once per proxy, in its constructor; ActivationHelper builds a new proxy for
            // each request, so each request uses the value the settings hold at that moment.
            this.Url = global::LandeZa.OpticsPro.Activation.Properties.Settings.Default.DopActivation_ActivationWS_Activation;
        }
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://activation.example/Activation/Activate", RequestNamespace="http://activation.example/Activation", ResponseNamespace="http://activation.example/Activation", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ErrorType Activate(string licenseRequest, string activationCode, out string license) {
            // Invoke looks up the method of this class with that name to learn its parameter and
            // return types, so the string must match the method name. The values must follow the
            // parameter order. The call blocks until the answer comes, and a SOAP fault or a
            // connection failure throws; ActivationHelper turns that into GeneralError with the
            // exception attached.
            object[] results = this.Invoke("Activate", new object[] {
                        licenseRequest,
                        activationCode});
            // The results hold the return value first, then the out parameters in order, so index
            // 1 is the licence text.
            license = ((string)(results[1]));
            // The serializer has already read the code into an ErrorType by member name, so the
            // cast only unboxes it.
            return ((ErrorType)(results[0]));
        }
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://activation.example/Activation/AskDemo", RequestNamespace="http://activation.example/Activation", ResponseNamespace="http://activation.example/Activation", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ErrorType AskDemo(string licenseRequest, string email, string country, string language, bool subscribeNewsletter, out string license) {
            // Five values, in the order of the method's parameters; the newsletter flag travels as
            // an XML boolean.
            object[] results = this.Invoke("AskDemo", new object[] {
                        licenseRequest,
                        email,
                        country,
                        language,
                        subscribeNewsletter});
            // Same layout as Activate: the out licence at index 1, the code at index 0.
            license = ((string)(results[1]));
            return ((ErrorType)(results[0]));
        }
    }
    
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://activation.example/Activation")]
    public enum ErrorType {
        
        /// <remarks/>
        NoError,
        
        /// <remarks/>
        GeneralError,
        
        /// <remarks/>
        EmailWrongFormat,
        
        /// <remarks/>
        SerialWrong,
        
        /// <remarks/>
        MaxActivationReached,
        
        /// <remarks/>
        NeedCDLicense,
        
        /// <remarks/>
        TrialExpired,
    }
    
    /// <remarks/>
    public partial class GetCodeStatusCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Carries only the base error, cancellation flag and user state, with no result value; the
        /// internal constructor lets only this assembly create it.
        /// </summary>
        internal GetCodeStatusCompletedEventArgs(global::System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    
    /// <remarks/>
    public partial class LoginRegisterCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Same shape as the other completed-event arguments here: the base fields only.
        /// </summary>
        internal LoginRegisterCompletedEventArgs(global::System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    
    /// <remarks/>
    public partial class MonitorWSCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        internal MonitorWSCompletedEventArgs(global::System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    
    /// <remarks/>
    public partial class PingCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        internal PingCompletedEventArgs(global::System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    
    /// <remarks/>
    public partial class PingDataCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        internal PingDataCompletedEventArgs(global::System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    
    /// <remarks/>
    public partial class ReactivationCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        internal ReactivationCompletedEventArgs(global::System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    
    /// <remarks/>
    public partial class SendInfoCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        internal SendInfoCompletedEventArgs(global::System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    
    /// <remarks/>
    public partial class SetCodeStatusCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        internal SetCodeStatusCompletedEventArgs(global::System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
    
    /// <remarks/>
    public partial class SetCustomerProfileCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Like the others, it hands its three values straight to AsyncCompletedEventArgs and can
        /// only be created inside this assembly.
        /// </summary>
        internal SetCustomerProfileCompletedEventArgs(global::System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
}
