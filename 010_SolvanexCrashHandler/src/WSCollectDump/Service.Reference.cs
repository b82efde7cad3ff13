namespace Solvanex.CrashHandler.WSCollectDump
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <remarks/>
    [GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [WebServiceBindingAttribute(Name = "WSCollectDumpSoap", Namespace = "http://activation.example/CollectDump")]
    public partial class WSCollectDump : SoapHttpClientProtocol
    {
        private System.Threading.SendOrPostCallback SendDumpInformationOperationCompleted;

        private System.Threading.SendOrPostCallback ReportCrashOperationCompleted;

        private bool useDefaultCredentialsSetExplicitly;

        /// <remarks/>
        public WSCollectDump()
        {
            this.Url = global::Solvanex.CrashHandler.Properties.Settings.Default.Dop_CrashHandler_WSCollectDump_WSCollectDump;
            if ((this.IsLocalFileSystemWebService(this.Url) == true))
            {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else
            {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        // Suppress the new keyword usage warning
#pragma warning disable 0109
        public new string Url
#pragma warning restore
        {
            get
            {
                return base.Url;
            }
            set
            {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true)
                            && (this.useDefaultCredentialsSetExplicitly == false))
                            && (this.IsLocalFileSystemWebService(value) == false)))
                {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }

        // Suppress the new keyword usage warning
#pragma warning disable 0109
        public new bool UseDefaultCredentials
#pragma warning restore
        {
            get
            {
                return base.UseDefaultCredentials;
            }
            set
            {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        public event SendDumpInformationCompletedEventHandler SendDumpInformationCompleted;

        public event ReportCrashCompletedEventHandler ReportCrashCompleted;

        /// <remarks/>
        [SoapDocumentMethodAttribute("http://activation.example/CollectDump/SendDumpInformation", RequestNamespace = "http://activation.example/CollectDump", ResponseNamespace = "http://activation.example/CollectDump", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool SendDumpInformation(string i_strDump, string i_strHeader, string i_strEmail, string i_strComment)
        {
            object[] results = this.Invoke("SendDumpInformation", new object[] { i_strDump, i_strHeader, i_strEmail, i_strComment });
            return ((bool)(results[0]));
        }

        /// <remarks/>
        public void SendDumpInformationAsync(string i_strDump, string i_strHeader, string i_strEmail, string i_strComment)
        {
            this.SendDumpInformationAsync(i_strDump, i_strHeader, i_strEmail, i_strComment, null);
        }

        /// <remarks/>
        public void SendDumpInformationAsync(string i_strDump, string i_strHeader, string i_strEmail, string i_strComment, object userState)
        {
            if ((this.SendDumpInformationOperationCompleted == null))
            {
                this.SendDumpInformationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendDumpInformationOperationCompleted);
            }
            this.InvokeAsync("SendDumpInformation", new object[] { i_strDump, i_strHeader, i_strEmail, i_strComment }, this.SendDumpInformationOperationCompleted, userState);
        }

        private void OnSendDumpInformationOperationCompleted(object arg)
        {
            if ((this.SendDumpInformationCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.SendDumpInformationCompleted(this, new SendDumpInformationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [SoapDocumentMethodAttribute("http://activation.example/CollectDump/ReportCrash", RequestNamespace = "http://activation.example/CollectDump", ResponseNamespace = "http://activation.example/CollectDump", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ErrorType ReportCrash(string platform, string product, string version, [System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")] byte[] data, out string identifier)
        {
            object[] results = this.Invoke("ReportCrash", new object[] { platform, product, version, data });
            identifier = ((string)(results[1]));
            return ((ErrorType)(results[0]));
        }

        /// <remarks/>
        public void ReportCrashAsync(string platform, string product, string version, byte[] data)
        {
            this.ReportCrashAsync(platform, product, version, data, null);
        }

        /// <remarks/>
        public void ReportCrashAsync(string platform, string product, string version, byte[] data, object userState)
        {
            if ((this.ReportCrashOperationCompleted == null))
            {
                this.ReportCrashOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReportCrashOperationCompleted);
            }
            this.InvokeAsync("ReportCrash", new object[] { platform, product, version, data }, this.ReportCrashOperationCompleted, userState);
        }

        private void OnReportCrashOperationCompleted(object arg)
        {
            if ((this.ReportCrashCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.ReportCrashCompleted(this, new ReportCrashCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        public new void CancelAsync(object userState)
        {
            base.CancelAsync(userState);
        }

        private bool IsLocalFileSystemWebService(string url)
        {
            if (((url == null)
                        || (url == string.Empty)))
            {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024)
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0)))
            {
                return true;
            }
            return false;
        }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    public partial class SendDumpInformationCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SendDumpInformationCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
            base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <remarks/>
        public bool Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    public partial class ReportCrashCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal ReportCrashCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
            base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <remarks/>
        public ErrorType Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((ErrorType)(this.results[0]));
            }
        }

        /// <remarks/>
        public string identifier
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
    }
}

#pragma warning restore 1591
