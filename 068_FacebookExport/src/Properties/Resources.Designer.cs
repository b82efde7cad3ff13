namespace FacebookExport.Properties {
    using System;
    
    
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder.
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FacebookExport.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Action {
            get {
                return ResourceManager.GetString("Action", resourceCulture);
            }
        }
        
        public static string AlbumTitle {
            get {
                return ResourceManager.GetString("AlbumTitle", resourceCulture);
            }
        }
        
        public static string AllFriends {
            get {
                return ResourceManager.GetString("AllFriends", resourceCulture);
            }
        }
        
        public static string AuthenticateButton {
            get {
                return ResourceManager.GetString("AuthenticateButton", resourceCulture);
            }
        }
        
        public static string AuthorizeButton {
            get {
                return ResourceManager.GetString("AuthorizeButton", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string ConnectedAsEnd {
            get {
                return ResourceManager.GetString("ConnectedAsEnd", resourceCulture);
            }
        }
        
        public static string ConnectedAsStart {
            get {
                return ResourceManager.GetString("ConnectedAsStart", resourceCulture);
            }
        }
        
        public static string DefaultApplicationAlbum {
            get {
                return ResourceManager.GetString("DefaultApplicationAlbum", resourceCulture);
            }
        }
        
        public static string Everyone {
            get {
                return ResourceManager.GetString("Everyone", resourceCulture);
            }
        }
        
        public static string ExportButton {
            get {
                return ResourceManager.GetString("ExportButton", resourceCulture);
            }
        }
        
        public static string FacebookAuthentication {
            get {
                return ResourceManager.GetString("FacebookAuthentication", resourceCulture);
            }
        }
        
        public static string FacebookAuthorization {
            get {
                return ResourceManager.GetString("FacebookAuthorization", resourceCulture);
            }
        }
        
        public static string FacebookAuthorizationTooltip {
            get {
                return ResourceManager.GetString("FacebookAuthorizationTooltip", resourceCulture);
            }
        }
        
        public static string FacebookExport {
            get {
                return ResourceManager.GetString("FacebookExport", resourceCulture);
            }
        }
        
        public static string FacebookExport_Exceptions_FacebookError_AuthenticationError {
            get {
                return ResourceManager.GetString("FacebookExport.Exceptions.FacebookError.AuthenticationError", resourceCulture);
            }
        }
        
        public static string FacebookExport_Exceptions_FacebookError_FacebookInternalError {
            get {
                return ResourceManager.GetString("FacebookExport.Exceptions.FacebookError.FacebookInternalError", resourceCulture);
            }
        }
        
        public static string FacebookExport_Exceptions_FacebookError_NotConnected {
            get {
                return ResourceManager.GetString("FacebookExport.Exceptions.FacebookError.NotConnected", resourceCulture);
            }
        }
        
        public static string FacebookExport_Exceptions_FacebookError_PermissionError {
            get {
                return ResourceManager.GetString("FacebookExport.Exceptions.FacebookError.PermissionError", resourceCulture);
            }
        }
        
        public static string FacebookExport_Exceptions_FacebookError_ServiceUnavailable {
            get {
                return ResourceManager.GetString("FacebookExport.Exceptions.FacebookError.ServiceUnavailable", resourceCulture);
            }
        }
        
        public static string FacebookExport_Exceptions_FacebookError_UnknownError {
            get {
                return ResourceManager.GetString("FacebookExport.Exceptions.FacebookError.UnknownError", resourceCulture);
            }
        }
        
        public static string FacebookExport_Exceptions_FacebookError_UploadFailure {
            get {
                return ResourceManager.GetString("FacebookExport.Exceptions.FacebookError.UploadFailure", resourceCulture);
            }
        }
        
        public static string FacebookExport_Interfaces_FacebookImageFormat_Jpeg {
            get {
                return ResourceManager.GetString("FacebookExport.Interfaces.FacebookImageFormat.Jpeg", resourceCulture);
            }
        }
        
        public static string FacebookExport_Interfaces_FacebookImageFormat_Original {
            get {
                return ResourceManager.GetString("FacebookExport.Interfaces.FacebookImageFormat.Original", resourceCulture);
            }
        }
        
        public static string FacebookExportDescription {
            get {
                return ResourceManager.GetString("FacebookExportDescription", resourceCulture);
            }
        }
        
        public static string FacebookExportWindowTitle {
            get {
                return ResourceManager.GetString("FacebookExportWindowTitle", resourceCulture);
            }
        }
        
        public static string FacebookNullConfirmationCode {
            get {
                return ResourceManager.GetString("FacebookNullConfirmationCode", resourceCulture);
            }
        }
        
        public static string FacebookOptions {
            get {
                return ResourceManager.GetString("FacebookOptions", resourceCulture);
            }
        }
        
        public static string Family {
            get {
                return ResourceManager.GetString("Family", resourceCulture);
            }
        }
        
        public static string Friends {
            get {
                return ResourceManager.GetString("Friends", resourceCulture);
            }
        }
        
        public static string GoToFacebook {
            get {
                return ResourceManager.GetString("GoToFacebook", resourceCulture);
            }
        }
        
        public static string PrivacySettings {
            get {
                return ResourceManager.GetString("PrivacySettings", resourceCulture);
            }
        }
        
        public static string Private {
            get {
                return ResourceManager.GetString("Private", resourceCulture);
            }
        }
        
        public static string ProcessingOptions {
            get {
                return ResourceManager.GetString("ProcessingOptions", resourceCulture);
            }
        }
        
        public static string ProcessProgress_Cancelled {
            get {
                return ResourceManager.GetString("ProcessProgress_Cancelled", resourceCulture);
            }
        }
        
        public static string ProcessProgress_Export {
            get {
                return ResourceManager.GetString("ProcessProgress_Export", resourceCulture);
            }
        }
        
        public static string ProcessProgress_ImagesExported {
            get {
                return ResourceManager.GetString("ProcessProgress_ImagesExported", resourceCulture);
            }
        }
        
        public static string ProcessProgress_ImagesExportedPlural {
            get {
                return ResourceManager.GetString("ProcessProgress_ImagesExportedPlural", resourceCulture);
            }
        }
        
        public static string ProcessProgress_NumberOfImages {
            get {
                return ResourceManager.GetString("ProcessProgress_NumberOfImages", resourceCulture);
            }
        }
        
        public static string ProcessProgress_OneImage {
            get {
                return ResourceManager.GetString("ProcessProgress_OneImage", resourceCulture);
            }
        }
        
        public static string RawCannotBeExportedToFacebook {
            get {
                return ResourceManager.GetString("RawCannotBeExportedToFacebook", resourceCulture);
            }
        }
        
        public static string RetrievingDataFromFacebook {
            get {
                return ResourceManager.GetString("RetrievingDataFromFacebook", resourceCulture);
            }
        }
        
        public static string SignOutButton {
            get {
                return ResourceManager.GetString("SignOutButton", resourceCulture);
            }
        }
        
        public static string Tags {
            get {
                return ResourceManager.GetString("Tags", resourceCulture);
            }
        }

        public static string UserTags {
            get {
                return ResourceManager.GetString("UserTags", resourceCulture);
            }
        }
    }
}
