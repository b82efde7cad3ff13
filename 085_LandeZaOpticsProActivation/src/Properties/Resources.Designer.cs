namespace LandeZa.OpticsPro.Activation.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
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
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LandeZa.OpticsPro.Activation.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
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
        
        /// <summary>
        ///   Looks up a localized string similar to Go to {0} website for more details and upgrade options.
        /// </summary>
        public static string ChooseProductLaunchDemo {
            get {
                return ResourceManager.GetString("ChooseProductLaunchDemo", resourceCulture);
            }
        }
        
        public static string ClockTampering_InvalidLicense {
            get {
                return ResourceManager.GetString("ClockTampering_InvalidLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your system is out of date.
        /// </summary>
        public static string ClockTampering_Message {
            get {
                return ResourceManager.GetString("ClockTampering_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switch to a {0} licence and discover this product&apos;s outstanding features.
        ///
        ///Do you want to choose another product?
        ///.
        /// </summary>
        public static string ConfirmProductSwitchDemoElite {
            get {
                return ResourceManager.GetString("ConfirmProductSwitchDemoElite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switch to a {0} licence and discover this product&apos;s outstanding features.
        ///
        ///Do you want to choose another product?
        ///.
        /// </summary>
        public static string ConfirmProductSwitchDemoEssential {
            get {
                return ResourceManager.GetString("ConfirmProductSwitchDemoEssential", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy licence request to clipboard.
        /// </summary>
        public static string CopyLicenseCmdTemplate {
            get {
                return ResourceManager.GetString("CopyLicenseCmdTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Demo Expired.
        /// </summary>
        public static string DemoExpired {
            get {
                return ResourceManager.GetString("DemoExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Demo, 1 remaining day.
        /// </summary>
        public static string DemoRemainingDay {
            get {
                return ResourceManager.GetString("DemoRemainingDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Demo, {0} remaining days.
        /// </summary>
        public static string DemoRemainingDays {
            get {
                return ResourceManager.GetString("DemoRemainingDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Activated.
        /// </summary>
        public static string LandeZa_OpticsPro_Activation_UI_ActivationMessages_ActivationDone {
            get {
                return ResourceManager.GetString("LandeZa.OpticsPro.Activation.UI.ActivationMessages.ActivationDone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This license has reached its maximum number of activations.
        ///
        ///To activate it on this machine, go to LandeZa Software Activation and request a &quot;Revoke&quot; operation.
        ///.
        /// </summary>
        public static string LandeZa_OpticsPro_Activation_UI_ActivationMessages_MaxActivationReached {
            get {
                return ResourceManager.GetString("LandeZa.OpticsPro.Activation.UI.ActivationMessages.MaxActivationReached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your product is not compatible with your computer as it was not supplied on CD nor directly downloaded from the LandeZa download site.
        ///
        ///Please download your software from the LandeZa download site and activate again..
        /// </summary>
        public static string LandeZa_OpticsPro_Activation_UI_ActivationMessages_NeedCDLicense {
            get {
                return ResourceManager.GetString("LandeZa.OpticsPro.Activation.UI.ActivationMessages.NeedCDLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wrong serial number. Please check that you typed it in correctly (Warning, the alphanumerical codes contain no letter O).
        ///
        ///If you purchased your software by mail order and do not know your serial number, an email was sent to you when your software was shipped. If you cannot find it, it is also included with your backup DVD. Please contact your dealer if you need assistance..
        /// </summary>
        public static string LandeZa_OpticsPro_Activation_UI_ActivationMessages_SerialWrong {
            get {
                return ResourceManager.GetString("LandeZa.OpticsPro.Activation.UI.ActivationMessages.SerialWrong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server Connection Failed.
        /// </summary>
        public static string LandeZa_OpticsPro_Activation_UI_ActivationMessages_ServerConnectionFailed {
            get {
                return ResourceManager.GetString("LandeZa.OpticsPro.Activation.UI.ActivationMessages.ServerConnectionFailed", resourceCulture);
            }
        }
        
        public static string LandeZa_OpticsPro_Activation_UI_ActivationMessages_WrongLicenseFile {
            get {
                return ResourceManager.GetString("LandeZa.OpticsPro.Activation.UI.ActivationMessages.WrongLicenseFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter a valid email address.
        /// </summary>
        public static string LandeZa_OpticsPro_Activation_UI_TrialMessages_MailBadAddress {
            get {
                return ResourceManager.GetString("LandeZa.OpticsPro.Activation.UI.TrialMessages.MailBadAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You need to enter an email address to get a demo license..
        /// </summary>
        public static string LandeZa_OpticsPro_Activation_UI_TrialMessages_MailEmpty {
            get {
                return ResourceManager.GetString("LandeZa.OpticsPro.Activation.UI.TrialMessages.MailEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The demo License file you received could not be created.
        ///
        ///Please check that you have read/write access in the folder &quot;&lt;UserFolder&gt;\LandeZa-OpticsPro&quot;..
        /// </summary>
        public static string LandeZa_OpticsPro_Activation_UI_TrialMessages_ResponseFileCreationError {
            get {
                return ResourceManager.GetString("LandeZa.OpticsPro.Activation.UI.TrialMessages.ResponseFileCreationError", resourceCulture);
            }
        }
        
        public static string LandeZa_OpticsPro_Activation_UI_TrialMessages_ServerConnectionFailed {
            get {
                return ResourceManager.GetString("LandeZa.OpticsPro.Activation.UI.TrialMessages.ServerConnectionFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The demo License file you received could not be created.
        ///
        ///Please try again..
        /// </summary>
        public static string LandeZa_OpticsPro_Activation_UI_TrialMessages_TempFileCreationError {
            get {
                return ResourceManager.GetString("LandeZa.OpticsPro.Activation.UI.TrialMessages.TempFileCreationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Demo Licence Created.
        /// </summary>
        public static string LandeZa_OpticsPro_Activation_UI_TrialMessages_TrialDone {
            get {
                return ResourceManager.GetString("LandeZa.OpticsPro.Activation.UI.TrialMessages.TrialDone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your demo license is expired. If you want to evaluate the software further, please run this Demo again starting at stage 1..
        /// </summary>
        public static string LandeZa_OpticsPro_Activation_UI_TrialMessages_TrialExpired {
            get {
                return ResourceManager.GetString("LandeZa.OpticsPro.Activation.UI.TrialMessages.TrialExpired", resourceCulture);
            }
        }
        
        public static string LandeZa_OpticsPro_Activation_UI_TrialMessages_UnknownError {
            get {
                return ResourceManager.GetString("LandeZa.OpticsPro.Activation.UI.TrialMessages.UnknownError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nik Collection by LandeZa FilmPack.
        /// </summary>
        public static string LandeZaFilmPackDisplayName {
            get {
                return ResourceManager.GetString("LandeZaFilmPackDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LandeZa ViewPoint 2.
        /// </summary>
        public static string LandeZaViewPointDisplayName {
            get {
                return ResourceManager.GetString("LandeZaViewPointDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SIKEDI.
        /// </summary>
        public static string FilmPackProductCode {
            get {
                return ResourceManager.GetString("FilmPackProductCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (Demo Request - Product: {0} - Version: {1} - HostId: {2}).
        /// </summary>
        public static string LicenseDemoRequestTemplate {
            get {
                return ResourceManager.GetString("LicenseDemoRequestTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (Product: {0} - Version: {1} - HostId: {2}).
        /// </summary>
        public static string LicenseRequestTemplate {
            get {
                return ResourceManager.GetString("LicenseRequestTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (Product: {0} - Version: {1} - HostId: {2} - ActivationCode: {3}).
        /// </summary>
        public static string LicenseRequestTemplateManual {
            get {
                return ResourceManager.GetString("LicenseRequestTemplateManual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string ManualActivationCancelButton {
            get {
                return ResourceManager.GetString("ManualActivationCancelButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No internet access solution.
        /// </summary>
        public static string ManualActivationLink {
            get {
                return ResourceManager.GetString("ManualActivationLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save licence request in a file.
        /// </summary>
        public static string ManualActivationSaveButton {
            get {
                return ResourceManager.GetString("ManualActivationSaveButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to STEP 1 - Create a file which contains the Licence request.
        /// </summary>
        public static string ManualActivationStep1 {
            get {
                return ResourceManager.GetString("ManualActivationStep1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You will need to attach this file in the next step. Please make sure you choose to SAVE the file.
        /// </summary>
        public static string ManualActivationStep1Explain1 {
            get {
                return ResourceManager.GetString("ManualActivationStep1Explain1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Once you click on &apos;Save Licence Request&apos;, you will see the message &apos;Save the file&apos;, corresponding to the default location on disk used by your browse. Click on the &apos;Save&apos; button. You should see a confirmation of the file name, then click on &apos;OK&apos;..
        /// </summary>
        public static string ManualActivationStep1Explain2 {
            get {
                return ResourceManager.GetString("ManualActivationStep1Explain2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to STEP 2 - Send the Licence request file.
        /// </summary>
        public static string ManualActivationStep2 {
            get {
                return ResourceManager.GetString("ManualActivationStep2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attach the “Licence request file” you saved previously in step 1 to an email, you can also copy &amp; paste its content in the email..
        /// </summary>
        public static string ManualActivationStep2Explain1 {
            get {
                return ResourceManager.GetString("ManualActivationStep2Explain1", resourceCulture);
            }
        }
        
        public static string ManualActivationStep2Explain2 {
            get {
                return ResourceManager.GetString("ManualActivationStep2Explain2", resourceCulture);
            }
        }
        
        public static string ManualActivationStep2Link {
            get {
                return ResourceManager.GetString("ManualActivationStep2Link", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to STEP 3 - Retrieve your licence file.
        /// </summary>
        public static string ManualActivationStep3 {
            get {
                return ResourceManager.GetString("ManualActivationStep3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drag &amp; drop the &apos;.lice&apos; file you should shortly receive into the area below, or click on &apos;Select licence file&apos;..
        /// </summary>
        public static string ManualActivationStep3Explain1 {
            get {
                return ResourceManager.GetString("ManualActivationStep3Explain1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send licence request file.
        /// </summary>
        public static string ManualActivationSubmitButton {
            get {
                return ResourceManager.GetString("ManualActivationSubmitButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LANDEZA ViewPoint 2 Software.
        /// </summary>
        public static string OpticsProVPBundle {
            get {
                return ResourceManager.GetString("OpticsProVPBundle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {1} Demo.
        /// </summary>
        public static string ProductVariation_Demo {
            get {
                return ResourceManager.GetString("ProductVariation_Demo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} {1} ELITE Edition.
        /// </summary>
        public static string ProductVariation_Elite {
            get {
                return ResourceManager.GetString("ProductVariation_Elite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} {1} ESSENTIAL Edition.
        /// </summary>
        public static string ProductVariation_Essential {
            get {
                return ResourceManager.GetString("ProductVariation_Essential", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to already activated.
        /// </summary>
        public static string ReactivationLink {
            get {
                return ResourceManager.GetString("ReactivationLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Country/Region.
        /// </summary>
        public static string RegisterTrialCountry {
            get {
                return ResourceManager.GetString("RegisterTrialCountry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email address.
        /// </summary>
        public static string RegisterTrialEmail {
            get {
                return ResourceManager.GetString("RegisterTrialEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Registering allows LandeZa Software to send you updates on feature changes, new products, discounts, etc. If you register already at this stage then you do not need to separately register when you receive your full (non-trial) activation key. If you prefer not to register now then just press the &quot;Ok&quot; button.
        ///
        ///The country selection allows you to receive details about partner offers that would apply in your region.
        ///
        ///Please note that your personal details will remain confidential. LandeZa Software will hold these details in a database which will NEVER be provided to third parties. The data will be held [...]
        /// </summary>
        public static string RegisterTrialExplanation {
            get {
                return ResourceManager.GetString("RegisterTrialExplanation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string RegisterTrialOkButton {
            get {
                return ResourceManager.GetString("RegisterTrialOkButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Receive News from LandeZa Software..
        /// </summary>
        public static string RegisterTrialReceiveNews {
            get {
                return ResourceManager.GetString("RegisterTrialReceiveNews", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (Product Registration).
        /// </summary>
        public static string RegistrationLink {
            get {
                return ResourceManager.GetString("RegistrationLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shop on LandeZa store.
        /// </summary>
        public static string ShopLink {
            get {
                return ResourceManager.GetString("ShopLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK, activate.
        /// </summary>
        public static string TryActivateActivateButton {
            get {
                return ResourceManager.GetString("TryActivateActivateButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Activate this product.
        /// </summary>
        public static string TryActivateActivateOption {
            get {
                return ResourceManager.GetString("TryActivateActivateOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ok, I have a full version of this product. I will activate it now.
        /// </summary>
        public static string TryActivateActivationMessage {
            get {
                return ResourceManager.GetString("TryActivateActivationMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ok, I buy a license.
        /// </summary>
        public static string TryActivateBuyButton {
            get {
                return ResourceManager.GetString("TryActivateBuyButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ok, I buy a license. Continue this demo until I receive it via email or courier delivery.
        /// </summary>
        public static string TryActivateBuyMessage {
            get {
                return ResourceManager.GetString("TryActivateBuyMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string TryActivateCancelButton {
            get {
                return ResourceManager.GetString("TryActivateCancelButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try it 10 days.
        /// </summary>
        public static string TryActivateDemoMessage {
            get {
                return ResourceManager.GetString("TryActivateDemoMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 10 days demo.
        /// </summary>
        public static string TryActivateExpiredMessage {
            get {
                return ResourceManager.GetString("TryActivateExpiredMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Welcome,
        ///Thank you for choosing {0}.
        ///You may either activate this software (full user license), or start a 10 day demonstration period.
        ///If you start your activation this dialog will not appear again for software version {0}.x
        ///If you start the demonstration, then this dialog will re-appear (with the default option &apos;Activate&apos;)  each time you use the software..
        /// </summary>
        public static string TryActivateHeadline {
            get {
                return ResourceManager.GetString("TryActivateHeadline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  Your version of OpticsPro is not yet activated or licensed.
        ///This version expires after {0} days of use.
        ///For more details about this you should consult the documentation..
        /// </summary>
        public static string TryActivateRemainingDays {
            get {
                return ResourceManager.GetString("TryActivateRemainingDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK, try 10 days.
        /// </summary>
        public static string TryActivateTryButton {
            get {
                return ResourceManager.GetString("TryActivateTryButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try this product for 10 days.
        /// </summary>
        public static string TryActivateTryOption {
            get {
                return ResourceManager.GetString("TryActivateTryOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SIEPEI.
        /// </summary>
        public static string ViewPointProductCode {
            get {
                return ResourceManager.GetString("ViewPointProductCode", resourceCulture);
            }
        }
    }
}
