namespace LandeZa.OpticsPro.Properties {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LandeZa.OpticsPro.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressource à l'aide de cette classe de ressource fortement typée.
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
        ///   Recherche une chaîne localisée semblable à Abandonner.
        /// </summary>
        public static string Abort {
            get {
                return ResourceManager.GetString("Abort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ajouter sélection au projet.
        /// </summary>
        public static string AddSelectionToProject {
            get {
                return ResourceManager.GetString("AddSelectionToProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Avancé.
        /// </summary>
        public static string Advanced {
            get {
                return ResourceManager.GetString("Advanced", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Collection.
        /// </summary>
        public static string Album {
            get {
                return ResourceManager.GetString("Album", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Collections.
        /// </summary>
        public static string Albums {
            get {
                return ResourceManager.GetString("Albums", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Langue de l&apos;application.
        /// </summary>
        public static string ApplicationLanguage {
            get {
                return ResourceManager.GetString("ApplicationLanguage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Appliquer.
        /// </summary>
        public static string Apply {
            get {
                return ResourceManager.GetString("Apply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Appliquer les préréglages de modes de scène automatiquement.
        /// </summary>
        public static string AutoApplySceneModePresets {
            get {
                return ResourceManager.GetString("AutoApplySceneModePresets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Prendre en compte automatiquement les fichier sidecar au chargement des images.
        /// </summary>
        public static string AutomaticallyLoadSidecar {
            get {
                return ResourceManager.GetString("AutomaticallyLoadSidecar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Disponible.
        /// </summary>
        public static string Available {
            get {
                return ResourceManager.GetString("Available", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Retour.
        /// </summary>
        public static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Des erreurs ou avertissements sont survenus lors de l&apos;export.
        /// </summary>
        public static string BatchError {
            get {
                return ResourceManager.GetString("BatchError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Il y a des erreurs ou des problèmes lors du traitement,
        ///sauvez ou ignorez les fichiers en erreur..
        /// </summary>
        public static string BatchError_Generic {
            get {
                return ResourceManager.GetString("BatchError_Generic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Il y a des erreurs ou des avertissements qui sont survenus lors du traitement des images, vous devez soit sauvegarder le résultat ou ignorer la tâche en erreur..
        /// </summary>
        public static string BatchError_Save {
            get {
                return ResourceManager.GetString("BatchError_Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Il y a des erreurs ou des avertissements lors du traitement.
        ///Cliquez sur &apos;voir le journal&apos; pour plus d&apos;informations..
        /// </summary>
        public static string BatchError_Skip {
            get {
                return ResourceManager.GetString("BatchError_Skip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à This error can be caused by several reasons:
        ///(1) The hardware is not GPU-capable.
        ///(2) Latest drivers for your processor are not installed (on notebook and desktop) or your graphic card manufacturer maintains two sets of drivers, one for video game (newest one) and the other one for simple windows user interface (the one you need to install). So it is mandatory to check that you installed the latest driver.
        ///(3) If using a notebook with multiple GPUs, then check that special graphics con [rest of string was truncated]&quot;;.
        /// </summary>
        public static string BatchIdle {
            get {
                return ResourceManager.GetString("BatchIdle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aucun fichier n&apos;a encore été traité, l&apos;export n&apos;a pas pu se faire..
        /// </summary>
        public static string BatchNoToProcess {
            get {
                return ResourceManager.GetString("BatchNoToProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Terminé.
        /// </summary>
        public static string BatchProcessed {
            get {
                return ResourceManager.GetString("BatchProcessed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Traitement en cours.
        /// </summary>
        public static string BatchProcessing {
            get {
                return ResourceManager.GetString("BatchProcessing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Données lentille + appareil.
        /// </summary>
        public static string Bokeh {
            get {
                return ResourceManager.GetString("Bokeh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ouverture.
        /// </summary>
        public static string BoxAperture {
            get {
                return ResourceManager.GetString("BoxAperture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Boîtier.
        /// </summary>
        public static string BoxBody {
            get {
                return ResourceManager.GetString("BoxBody", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Module LandeZa.
        /// </summary>
        public static string BoxLandeZaModule {
            get {
                return ResourceManager.GetString("BoxLandeZaModule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Correction d&apos;Exposition.
        /// </summary>
        public static string BoxExposureBias {
            get {
                return ResourceManager.GetString("BoxExposureBias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mode.
        /// </summary>
        public static string BoxExposureProgram {
            get {
                return ResourceManager.GetString("BoxExposureProgram", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Durée d&apos;Exposition.
        /// </summary>
        public static string BoxExposureTime {
            get {
                return ResourceManager.GetString("BoxExposureTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Flash.
        /// </summary>
        public static string BoxFlash {
            get {
                return ResourceManager.GetString("BoxFlash", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Focale.
        /// </summary>
        public static string BoxFocal {
            get {
                return ResourceManager.GetString("BoxFocal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Propriétés de l&apos;image.
        /// </summary>
        public static string BoxImageProperties {
            get {
                return ResourceManager.GetString("BoxImageProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sensibilité.
        /// </summary>
        public static string BoxISO {
            get {
                return ResourceManager.GetString("BoxISO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Objectif.
        /// </summary>
        public static string BoxLens {
            get {
                return ResourceManager.GetString("BoxLens", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mode de mesure.
        /// </summary>
        public static string BoxMeteringMode {
            get {
                return ResourceManager.GetString("BoxMeteringMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nom.
        /// </summary>
        public static string BoxName {
            get {
                return ResourceManager.GetString("BoxName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Chemin d&apos;accès.
        /// </summary>
        public static string BoxPath {
            get {
                return ResourceManager.GetString("BoxPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Statut de traitement.
        /// </summary>
        public static string BoxProcessingStatus {
            get {
                return ResourceManager.GetString("BoxProcessingStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Données RAW.
        /// </summary>
        public static string BoxRAW {
            get {
                return ResourceManager.GetString("BoxRAW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à RGB.
        /// </summary>
        public static string BoxRGB {
            get {
                return ResourceManager.GetString("BoxRGB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Date de prise de vue.
        /// </summary>
        public static string BoxShotDate {
            get {
                return ResourceManager.GetString("BoxShotDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Taille.
        /// </summary>
        public static string BoxSize {
            get {
                return ResourceManager.GetString("BoxSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Type.
        /// </summary>
        public static string BoxType {
            get {
                return ResourceManager.GetString("BoxType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Version.
        /// </summary>
        public static string Build {
            get {
                return ResourceManager.GetString("Build", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En cours d&apos;installation :.
        /// </summary>
        public static string Building {
            get {
                return ResourceManager.GetString("Building", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à LandeZa possède d&apos;autres modules pour cet objectif&#xD;&#xA;{0}&#xD;&#xA;Il vous est recommandé de télécharger le ou les plus appropriés..
        /// </summary>
        public static string Caf_MoreElligibleAbsentModule {
            get {
                return ResourceManager.GetString("Caf_MoreElligibleAbsentModule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Terminer.
        /// </summary>
        public static string Caf_Ok {
            get {
                return ResourceManager.GetString("Caf_Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L’objectif n’est pas disponible dans la base de données ou n&apos;est pas composé.
        /// </summary>
        public static string Caf_UnknowLens {
            get {
                return ResourceManager.GetString("Caf_UnknowLens", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Non Répondu ?.
        /// </summary>
        public static string CafNotAnswered {
            get {
                return ResourceManager.GetString("CafNotAnswered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Choisissez le ou les familles d&apos;appareils photos sur lesquels vous souhaitez pouvoir utiliser vos modules LandeZa Optics Pro.
        /// </summary>
        public static string CameraBodies {
            get {
                return ResourceManager.GetString("CameraBodies", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Appareil photo.
        /// </summary>
        public static string CameraBody {
            get {
                return ResourceManager.GetString("CameraBody", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Appareil photo_menu.
        /// </summary>
        public static string CameraBody_menu {
            get {
                return ResourceManager.GetString("CameraBody_menu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Annuler.
        /// </summary>
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à The modules download and installation are not over. Are you sure you want to cancel the process?.
        /// </summary>
        public static string CancelDownloadConfirmation {
            get {
                return ResourceManager.GetString("CancelDownloadConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Downloading modules.
        /// </summary>
        public static string CancelDownloadConfirmation_Title {
            get {
                return ResourceManager.GetString("CancelDownloadConfirmation_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer.
        /// </summary>
        public static string CanDelete {
            get {
                return ResourceManager.GetString("CanDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Les réglages ne peuvent être remis à la valeur d&apos;origine lorsque le curseur de la souris est placé sur le bouton.
        /// </summary>
        public static string CannotResetSettingsTooltip {
            get {
                return ResourceManager.GetString("CannotResetSettingsTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à demande de confirmation .
        /// </summary>
        public static string ChooseProductLaunchDemo {
            get {
                return ResourceManager.GetString("ChooseProductLaunchDemo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Fermer.
        /// </summary>
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Comparer.
        /// </summary>
        public static string Compare {
            get {
                return ResourceManager.GetString("Compare", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Un processus d&apos;export est en cours, souhaitez-vous vraiment quitter LandeZa OPtics Pro ?.
        /// </summary>
        public static string ConfirmQuitIfBatchRunning {
            get {
                return ResourceManager.GetString("ConfirmQuitIfBatchRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Recommencer.
        /// </summary>
        public static string Continue {
            get {
                return ResourceManager.GetString("Continue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Copie de.
        /// </summary>
        public static string CopyOf {
            get {
                return ResourceManager.GetString("CopyOf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Réglage.
        /// </summary>
        public static string CorrectionSetting {
            get {
                return ResourceManager.GetString("CorrectionSetting", resourceCulture);
            }
        }
        
        public static string Crash_email {
            get {
                return ResourceManager.GetString("Crash_email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Création d&apos;un répertoire.
        /// </summary>
        public static string CreateDirectory {
            get {
                return ResourceManager.GetString("CreateDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Créer projet depuis la sélection.
        /// </summary>
        public static string CreateProjectFromCurrentSelection {
            get {
                return ResourceManager.GetString("CreateProjectFromCurrentSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Création du projet &quot;{0}&quot; en cours ({1} fichier{2})….
        /// </summary>
        public static string CreatingProjectDescription {
            get {
                return ResourceManager.GetString("CreatingProjectDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Création du projet en cours.
        /// </summary>
        public static string CreatingProjectTitle {
            get {
                return ResourceManager.GetString("CreatingProjectTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Date de création.
        /// </summary>
        public static string CreationDate {
            get {
                return ResourceManager.GetString("CreationDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Taille actuelle du cache.
        /// </summary>
        public static string CurrentCacheSize {
            get {
                return ResourceManager.GetString("CurrentCacheSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Base de données.
        /// </summary>
        public static string Database {
            get {
                return ResourceManager.GetString("Database", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Exporter la base de données LandeZa.
        /// </summary>
        public static string DatabaseExportDialogTitle {
            get {
                return ResourceManager.GetString("DatabaseExportDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Veuillez sélectionner votre dossier de base de données LandeZa.
        /// </summary>
        public static string DatabaseFolderBrowserDesc {
            get {
                return ResourceManager.GetString("DatabaseFolderBrowserDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à la base de données est corrompue ou plus récente que l&apos;application..
        /// </summary>
        public static string DatabaseGreaterVersionError {
            get {
                return ResourceManager.GetString("DatabaseGreaterVersionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Importer des réglages depuis une base de données LandeZa.
        /// </summary>
        public static string DatabaseImportDialogTitle {
            get {
                return ResourceManager.GetString("DatabaseImportDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à LandeZa Optics Pro v7 a détecté une base de données résiduelle de LandeZa Optic Pro v6 (n°{0}).
        ///
        ///Souhaitez-vous l&apos;importer pour récupérer vos données (réglages, ratings, couleurs,…) ?.
        /// </summary>
        public static string DatabaseImportV6 {
            get {
                return ResourceManager.GetString("DatabaseImportV6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à problème détecté au chargement de la base de données..
        /// </summary>
        public static string DatabaseLoadingError {
            get {
                return ResourceManager.GetString("DatabaseLoadingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Restauration de la base de données.
        /// </summary>
        public static string DatabaseRestoreGreaterVersionError {
            get {
                return ResourceManager.GetString("DatabaseRestoreGreaterVersionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La base de données a été migrée avec succès..
        ///Souhaitez-vous redémarrer LandeZa Optics Pro maintenant?.
        /// </summary>
        public static string DatabaseVersionError {
            get {
                return ResourceManager.GetString("DatabaseVersionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Date.
        /// </summary>
        public static string Date {
            get {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur s&apos;est produite lors de l&apos;export de la base de données..
        /// </summary>
        public static string DBExportFailed {
            get {
                return ResourceManager.GetString("DBExportFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;export de la base de données a réussi..
        /// </summary>
        public static string DBExportSucceeded {
            get {
                return ResourceManager.GetString("DBExportSucceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur s&apos;est produite lors de l&apos;import de la base de données..
        /// </summary>
        public static string DBImportFailed {
            get {
                return ResourceManager.GetString("DBImportFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;import de la base de données a réussi..
        /// </summary>
        public static string DBImportSucceeded {
            get {
                return ResourceManager.GetString("DBImportSucceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;import remplacera votre base de données actuelle..
        ///Si vous souhaitez économiser votre base de données actuelle, vous devriez d&apos;abord l&apos;exporter et procéder ensuite à  l&apos;import.
        ///Souhaitez-vous continuer?.
        /// </summary>
        public static string DBImportWarningMsg {
            get {
                return ResourceManager.GetString("DBImportWarningMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Base de données LandeZa {0}|data.db|Archives LandeZa {0}|*.zip.
        /// </summary>
        public static string DBMan_OpenDBFileFilterFmt {
            get {
                return ResourceManager.GetString("DBMan_OpenDBFileFilterFmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Version de la base de données.
        /// </summary>
        public static string DBVersion {
            get {
                return ResourceManager.GetString("DBVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Description.
        /// </summary>
        public static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Détails.
        /// </summary>
        public static string Details {
            get {
                return ResourceManager.GetString("Details", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Dimensions.
        /// </summary>
        public static string Dimensions {
            get {
                return ResourceManager.GetString("Dimensions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Dimensions_menu.
        /// </summary>
        public static string Dimensions_menu {
            get {
                return ResourceManager.GetString("Dimensions_menu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ne plus demander.
        /// </summary>
        public static string DontAskAgain {
            get {
                return ResourceManager.GetString("DontAskAgain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Assignez une note de 1 à 5 étoiles à votre image, utilisez le symbole moins pour retirer la note..
        /// </summary>
        public static string DopRatingToolTip {
            get {
                return ResourceManager.GetString("DopRatingToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Toujours appliquer les modules LandeZa associés à chaque image.
        /// </summary>
        public static string DownloadCAF_EnableAuto {
            get {
                return ResourceManager.GetString("DownloadCAF_EnableAuto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Les modules ont été téléchargés avec succès et sont installés dès maintenant dans LandeZa Optics Pro.
        /// </summary>
        public static string DownloadEndedWithoutErrors {
            get {
                return ResourceManager.GetString("DownloadEndedWithoutErrors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Updater.
        /// </summary>
        public static string DownloadFreeUpdate {
            get {
                return ResourceManager.GetString("DownloadFreeUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à téléchargement en cours....
        /// </summary>
        public static string Downloading {
            get {
                return ResourceManager.GetString("Downloading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Modifier l&apos;image de référence lorsque vos réglages sortent du gamut Rec.2020..
        /// </summary>
        public static string DropDownReferenceImage {
            get {
                return ResourceManager.GetString("DropDownReferenceImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Live Review Reference Image.
        /// </summary>
        public static string DropDownReferenceImageLabel {
            get {
                return ResourceManager.GetString("DropDownReferenceImageLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à LandeZa Academy.
        /// </summary>
        public static string LandeZaAcademy {
            get {
                return ResourceManager.GetString("LandeZaAcademy", resourceCulture);
            }
        }
        
        public static string LandeZaAcademyUrl {
            get {
                return ResourceManager.GetString("LandeZaAcademyUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Retrouvez LandeZa sur Facebook.
        /// </summary>
        public static string LandeZaOnFacebook {
            get {
                return ResourceManager.GetString("LandeZaOnFacebook", resourceCulture);
            }
        }
        
        public static string LandeZaOnFacebookURL {
            get {
                return ResourceManager.GetString("LandeZaOnFacebookURL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Suivez LandeZa sur Twitter!.
        /// </summary>
        public static string LandeZaOnTwitter {
            get {
                return ResourceManager.GetString("LandeZaOnTwitter", resourceCulture);
            }
        }
        
        public static string LandeZaOnTwitterURL {
            get {
                return ResourceManager.GetString("LandeZaOnTwitterURL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Coordonnées du point central.
        /// </summary>
        public static string EdgeOffset {
            get {
                return ResourceManager.GetString("EdgeOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à vers le dossier {0}.
        /// </summary>
        public static string Editing_CopyFileDestinationInfo {
            get {
                return ResourceManager.GetString("Editing_CopyFileDestinationInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à la copie du fichier [{0}] a échoué.
        ///
        ///Vérifiez que le répertoire de destination isnate pas protégé en écriture.  LandeZa Optics Pro ne peut pas copier un fichier où l&apos;utilisateur n&apos;en a pas l&apos;autorisation..
        /// </summary>
        public static string Editing_CopyFileFailureSummary1 {
            get {
                return ResourceManager.GetString("Editing_CopyFileFailureSummary1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La copie a échouée sur {0} fichiers..
        /// </summary>
        public static string Editing_CopyFileFailureSummaryN {
            get {
                return ResourceManager.GetString("Editing_CopyFileFailureSummaryN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Copie des fichiers en cours... {0}%.
        /// </summary>
        public static string Editing_CopyFileProgress {
            get {
                return ResourceManager.GetString("Editing_CopyFileProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à soit {0} {2} sur {1} {3}.
        /// </summary>
        public static string Editing_CopyFileProgressSize {
            get {
                return ResourceManager.GetString("Editing_CopyFileProgressSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Copie des fichiers en cours....
        /// </summary>
        public static string Editing_CopyFileProgressTitle {
            get {
                return ResourceManager.GetString("Editing_CopyFileProgressTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à depuis le dossier {0}.
        /// </summary>
        public static string Editing_CopyFileSourceInfo {
            get {
                return ResourceManager.GetString("Editing_CopyFileSourceInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à copié avec succès..
        /// </summary>
        public static string Editing_CopyFileSuccessSummary {
            get {
                return ResourceManager.GetString("Editing_CopyFileSuccessSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Création d&apos;un répertoire.
        /// </summary>
        public static string Editing_CreateFolder {
            get {
                return ResourceManager.GetString("Editing_CreateFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Impossible de créer un dossier à l&apos;emplacement indiqué.
        ///.
        /// </summary>
        public static string Editing_CreateFolderFailedNoPermission {
            get {
                return ResourceManager.GetString("Editing_CreateFolderFailedNoPermission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à la suppression du fichier [{0}] a échoué.
        ///
        ///Vérifiez que le répertoire de destination isnate pas protégé en écriture.  LandeZa Optics Pro ne peut pas copier un fichier où l&apos;utilisateur n&apos;en a pas l&apos;autorisation..
        /// </summary>
        public static string Editing_DeleteFileFailureSummary1 {
            get {
                return ResourceManager.GetString("Editing_DeleteFileFailureSummary1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La suppression a échouée sur {0} fichiers..
        /// </summary>
        public static string Editing_DeleteFileFailureSummaryN {
            get {
                return ResourceManager.GetString("Editing_DeleteFileFailureSummaryN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Suppression des fichiers en cours... {0}%.
        /// </summary>
        public static string Editing_DeleteFileProgress {
            get {
                return ResourceManager.GetString("Editing_DeleteFileProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à soit {0} {2} sur {1} {3}.
        /// </summary>
        public static string Editing_DeleteFileProgressSize {
            get {
                return ResourceManager.GetString("Editing_DeleteFileProgressSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Suppression des fichiers en cours....
        /// </summary>
        public static string Editing_DeleteFileProgressTitle {
            get {
                return ResourceManager.GetString("Editing_DeleteFileProgressTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à la suppression des fichiers a réussi..
        /// </summary>
        public static string Editing_DeleteFileSuccessSummary {
            get {
                return ResourceManager.GetString("Editing_DeleteFileSuccessSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Durée: {0} d {1} h {2} m {3} s.
        /// </summary>
        public static string Editing_FileProgressTime {
            get {
                return ResourceManager.GetString("Editing_FileProgressTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à vers le dossier {0}.
        /// </summary>
        public static string Editing_MoveFileDestinationInfo {
            get {
                return ResourceManager.GetString("Editing_MoveFileDestinationInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à le déplacement du fichier [{0}] a échoué.
        ///
        ///Vérifiez que le répertoire de destination isnate pas protégé en écriture.  LandeZa Optics Pro ne peut pas déplacer un fichier où l&apos;utilisateur n&apos;en a pas l&apos;autorisation..
        /// </summary>
        public static string Editing_MoveFileFailureSummary1 {
            get {
                return ResourceManager.GetString("Editing_MoveFileFailureSummary1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le déplacement a échoué sur {0} fichiers..
        /// </summary>
        public static string Editing_MoveFileFailureSummaryN {
            get {
                return ResourceManager.GetString("Editing_MoveFileFailureSummaryN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Déplacement des fichiers en cours... {0}%.
        /// </summary>
        public static string Editing_MoveFileProgress {
            get {
                return ResourceManager.GetString("Editing_MoveFileProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à soit {0} {2} sur {1} {3}.
        /// </summary>
        public static string Editing_MoveFileProgressSize {
            get {
                return ResourceManager.GetString("Editing_MoveFileProgressSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Déplacement des fichiers en cours....
        /// </summary>
        public static string Editing_MoveFileProgressTitle {
            get {
                return ResourceManager.GetString("Editing_MoveFileProgressTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à depuis le dossier {0}.
        /// </summary>
        public static string Editing_MoveFileSourceInfo {
            get {
                return ResourceManager.GetString("Editing_MoveFileSourceInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à déplacement avec succès..
        /// </summary>
        public static string Editing_MoveFileSuccessSummary {
            get {
                return ResourceManager.GetString("Editing_MoveFileSuccessSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nouveau répertoire.
        /// </summary>
        public static string Editing_NewFolderName {
            get {
                return ResourceManager.GetString("Editing_NewFolderName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Renommer le fichier.
        /// </summary>
        public static string Editing_RenameFile {
            get {
                return ResourceManager.GetString("Editing_RenameFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Renommer le dossier.
        /// </summary>
        public static string Editing_RenameFolder {
            get {
                return ResourceManager.GetString("Editing_RenameFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Impossible de renommer le dossier à l&apos;emplacement indiqué.
        ///.
        /// </summary>
        public static string Editing_RenameFolderFailedNoPermission {
            get {
                return ResourceManager.GetString("Editing_RenameFolderFailedNoPermission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le répertoire de destination contient déjà un fichier avec le même nom..
        /// </summary>
        public static string EditingError_CopyFailed_FileAlreadyExists {
            get {
                return ResourceManager.GetString("EditingError_CopyFailed_FileAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Un fichier avec le même nom existe déjà dans le répertoire.
        /// </summary>
        public static string EditingError_FileAlreadyExists {
            get {
                return ResourceManager.GetString("EditingError_FileAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le nom de fichier est trop long.
        ///Utilisez un nom plus court..
        /// </summary>
        public static string EditingError_FileNameTooLong {
            get {
                return ResourceManager.GetString("EditingError_FileNameTooLong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Un dossier avec le même nom existe déjà dans le répertoire.
        /// </summary>
        public static string EditingError_FolderAlreadyExists {
            get {
                return ResourceManager.GetString("EditingError_FolderAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Impossible de copier le fichier. Le répertoire de destination n&apos;est pas accessible en écriture..
        /// </summary>
        public static string EditingError_GenericCreateFailed {
            get {
                return ResourceManager.GetString("EditingError_GenericCreateFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Impossible de renommer le fichier.
        ///Vérifiez que la nouvelle valeur ne contient pas de caractère spécial ( : | / &lt; &gt; ? * &quot;)..
        /// </summary>
        public static string EditingError_GenericRenameFileFailed {
            get {
                return ResourceManager.GetString("EditingError_GenericRenameFileFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Impossible de renommer le dossier.
        ///Vérifiez que la nouvelle valeur ne contient pas de caractère spécial ( : | / &lt; &gt; ? * &quot;)..
        /// </summary>
        public static string EditingError_GenericRenameFolderFailed {
            get {
                return ResourceManager.GetString("EditingError_GenericRenameFolderFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Un fichier avec le même nom existe déjà dans le répertoire de destination..
        /// </summary>
        public static string EditingError_MoveFailed_FileAlreadyExists {
            get {
                return ResourceManager.GetString("EditingError_MoveFailed_FileAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le nom de fichier contient les caractères spéciaux suivants : / \ : * ? &quot; &lt; &gt; |.
        ///Utilisez des caractères alphanumériques..
        /// </summary>
        public static string EditingError_RenameInvalidCharacters {
            get {
                return ResourceManager.GetString("EditingError_RenameInvalidCharacters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Caractéristique disponible uniquement dans LandeZa Optics Pro ELITE.
        /// </summary>
        public static string EliteFeatureToolTip {
            get {
                return ResourceManager.GetString("EliteFeatureToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vider le Cache.
        /// </summary>
        public static string EmptyCacheNow {
            get {
                return ResourceManager.GetString("EmptyCacheNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur.
        /// </summary>
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Auteur.
        /// </summary>
        public static string ExifAuthor {
            get {
                return ResourceManager.GetString("ExifAuthor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Copyright.
        /// </summary>
        public static string ExifCopyright {
            get {
                return ResourceManager.GetString("ExifCopyright", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Date et Heure.
        /// </summary>
        public static string ExifDateTime {
            get {
                return ResourceManager.GetString("ExifDateTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Infos lentille Landeza.
        /// </summary>
        public static string ExifLandezaLensInfo {
            get {
                return ResourceManager.GetString("ExifLandezaLensInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Temps d&apos;exposition.
        /// </summary>
        public static string ExifExposureTime {
            get {
                return ResourceManager.GetString("ExifExposureTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Flash.
        /// </summary>
        public static string ExifFlash {
            get {
                return ResourceManager.GetString("ExifFlash", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Valeur du Flou.
        /// </summary>
        public static string ExifFNumber {
            get {
                return ResourceManager.GetString("ExifFNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Focale.
        /// </summary>
        public static string ExifFocalLengh {
            get {
                return ResourceManager.GetString("ExifFocalLengh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vitesse ISO.
        /// </summary>
        public static string ExifIsoSpeedRating {
            get {
                return ResourceManager.GetString("ExifIsoSpeedRating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Dimensions JPEG.
        /// </summary>
        public static string ExifJpegDimensions {
            get {
                return ResourceManager.GetString("ExifJpegDimensions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Fabricant.
        /// </summary>
        public static string ExifMaker {
            get {
                return ResourceManager.GetString("ExifMaker", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Modèle.
        /// </summary>
        public static string ExifModel {
            get {
                return ResourceManager.GetString("ExifModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Assignez une note de 1 à 5 étoiles à votre image (ne sera pas exportée en mode batch), utilisez le symbole moins pour retirer la note .
        /// </summary>
        public static string ExifRatingToolTip {
            get {
                return ResourceManager.GetString("ExifRatingToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Quitter.
        /// </summary>
        public static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Annuler tout.
        /// </summary>
        public static string Export_CancelAll {
            get {
                return ResourceManager.GetString("Export_CancelAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Durée totale des exports.
        /// </summary>
        public static string Export_ElapsedTime {
            get {
                return ResourceManager.GetString("Export_ElapsedTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à {0} sur {1}.
        /// </summary>
        public static string Export_ExportsDoneCount {
            get {
                return ResourceManager.GetString("Export_ExportsDoneCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Dop Export Preset file|*.dxoep.
        /// </summary>
        public static string ExportPreset_Filter {
            get {
                return ResourceManager.GetString("ExportPreset_Filter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Export de modèles LandeZa.
        /// </summary>
        public static string ExportPresetTitle {
            get {
                return ResourceManager.GetString("ExportPresetTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Extension.
        /// </summary>
        public static string Extension {
            get {
                return ResourceManager.GetString("Extension", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F.
        /// </summary>
        public static string F {
            get {
                return ResourceManager.GetString("F", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nom du fichier.
        /// </summary>
        public static string FileName {
            get {
                return ResourceManager.GetString("FileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Gestionnaire de fichiers.
        /// </summary>
        public static string FileSystem {
            get {
                return ResourceManager.GetString("FileSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Etes-vous sûr de vouloir supprimer les {0} copies ?.
        /// </summary>
        public static string FileSystem_DeleteMultipleCopies_Warning {
            get {
                return ResourceManager.GetString("FileSystem_DeleteMultipleCopies_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Etes-vous sûr de vouloir supprimer les {0} fichiers ?.
        /// </summary>
        public static string FileSystem_DeleteMultipleFiles_Warning {
            get {
                return ResourceManager.GetString("FileSystem_DeleteMultipleFiles_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Etes-vous sûr de vouloir supprimer la copie {0} ?.
        /// </summary>
        public static string FileSystem_DeleteSingleCopy_Warning {
            get {
                return ResourceManager.GetString("FileSystem_DeleteSingleCopy_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Etes-vous sûr de vouloir supprimer le fichier &quot;{0}&quot; ?.
        /// </summary>
        public static string FileSystem_DeleteSingleFile_Warning {
            get {
                return ResourceManager.GetString("FileSystem_DeleteSingleFile_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Créer un instantané.
        /// </summary>
        public static string FilmStrip_CreateSnapshot {
            get {
                return ResourceManager.GetString("FilmStrip_CreateSnapshot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Informations.
        /// </summary>
        public static string FilmStrip_ImageInfo {
            get {
                return ResourceManager.GetString("FilmStrip_ImageInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à éléments.
        /// </summary>
        public static string FilmStrip_ItemsCount {
            get {
                return ResourceManager.GetString("FilmStrip_ItemsCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Bande-film.
        /// </summary>
        public static string FilmStrip_PrefTabName {
            get {
                return ResourceManager.GetString("FilmStrip_PrefTabName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La bande film est vide..
        ///Désactivez les filtres en cas d&apos;erreur..
        /// </summary>
        public static string FilmStripEmptyMessage {
            get {
                return ResourceManager.GetString("FilmStripEmptyMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Images non optimisées.
        /// </summary>
        public static string FilterBadImages {
            get {
                return ResourceManager.GetString("FilterBadImages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Images crées dans LandeZa.
        /// </summary>
        public static string FilterLandeZaCreatedImages {
            get {
                return ResourceManager.GetString("FilterLandeZaCreatedImages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Filtrer par extension :.
        /// </summary>
        public static string FilteredExtensions {
            get {
                return ResourceManager.GetString("FilteredExtensions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Filtrer les images indexées.
        /// </summary>
        public static string FilterImages {
            get {
                return ResourceManager.GetString("FilterImages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Filtrer par ISO.
        /// </summary>
        public static string FilterIsoSpeed {
            get {
                return ResourceManager.GetString("FilterIsoSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Filtrer images choisies.
        /// </summary>
        public static string FilterPicked {
            get {
                return ResourceManager.GetString("FilterPicked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Filtrer images traitées avec erreurs.
        /// </summary>
        public static string FilterProcessingDoneError {
            get {
                return ResourceManager.GetString("FilterProcessingDoneError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Filtrer images traitées correctement.
        /// </summary>
        public static string FilterProcessingDoneOk {
            get {
                return ResourceManager.GetString("FilterProcessingDoneOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Filtrer images traitées en cours ou mises en attente.
        /// </summary>
        public static string FilterProcessingRunning {
            get {
                return ResourceManager.GetString("FilterProcessingRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Filtrer images en attente.
        /// </summary>
        public static string FilterProcessingWaiting {
            get {
                return ResourceManager.GetString("FilterProcessingWaiting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Filtrer par note.
        /// </summary>
        public static string FilterRating {
            get {
                return ResourceManager.GetString("FilterRating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Afficher les images en RAW.
        /// </summary>
        public static string FilterRAW {
            get {
                return ResourceManager.GetString("FilterRAW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Filtrer images rejetées.
        /// </summary>
        public static string FilterRejected {
            get {
                return ResourceManager.GetString("FilterRejected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Afficher les images en RGB.
        /// </summary>
        public static string FilterRGB {
            get {
                return ResourceManager.GetString("FilterRGB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Filtrer les images.
        /// </summary>
        public static string Filters {
            get {
                return ResourceManager.GetString("Filters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Filtrer images non identifiées.
        /// </summary>
        public static string FilterUntagged {
            get {
                return ResourceManager.GetString("FilterUntagged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Masquer les copies virtuelles.
        /// </summary>
        public static string FilterVirtualCopyIndex {
            get {
                return ResourceManager.GetString("FilterVirtualCopyIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Réglages avancés.
        /// </summary>
        public static string FineTuneFrame {
            get {
                return ResourceManager.GetString("FineTuneFrame", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Terminer.
        /// </summary>
        public static string Finish {
            get {
                return ResourceManager.GetString("Finish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Taille écran.
        /// </summary>
        public static string Fit {
            get {
                return ResourceManager.GetString("Fit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Echec de la correction.
        /// </summary>
        public static string FixImagePathLabel {
            get {
                return ResourceManager.GetString("FixImagePathLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Assigner le Choix.
        /// </summary>
        public static string FlagAsPicked {
            get {
                return ResourceManager.GetString("FlagAsPicked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Assigner l&apos;image Rejetée.
        /// </summary>
        public static string FlagAsReject {
            get {
                return ResourceManager.GetString("FlagAsReject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ne pas marquer l&apos;image.
        /// </summary>
        public static string FlagAsUntag {
            get {
                return ResourceManager.GetString("FlagAsUntag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Choix/Rejet.
        /// </summary>
        public static string FlagLabel {
            get {
                return ResourceManager.GetString("FlagLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Toujours traiter les images RAW multiples en mode LandeZa Prime HQ.
        /// </summary>
        public static string ForcePrimeOnSuperRAW {
            get {
                return ResourceManager.GetString("ForcePrimeOnSuperRAW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Plein écran.
        /// </summary>
        public static string FullscreenToolbarTooltip {
            get {
                return ResourceManager.GetString("FullscreenToolbarTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Général.
        /// </summary>
        public static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Renommer.
        /// </summary>
        public static string GeneralRenameLabel {
            get {
                return ResourceManager.GetString("GeneralRenameLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur lors du chargement du dossier de l&apos;image.
        /// </summary>
        public static string GenericFolderContentLoadingError {
            get {
                return ResourceManager.GetString("GenericFolderContentLoadingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Visitez la FAQ sur le site LandeZa pour plus d&apos;informations et de l&apos;aide.
        /// </summary>
        public static string GPU_InitializationError_URLQuestion {
            get {
                return ResourceManager.GetString("GPU_InitializationError_URLQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Première photo.
        /// </summary>
        public static string GPUFrameBase_FirstSelected {
            get {
                return ResourceManager.GetString("GPUFrameBase_FirstSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Dernière photo.
        /// </summary>
        public static string GPUFrameBase_LastSelected {
            get {
                return ResourceManager.GetString("GPUFrameBase_LastSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Afficher la prochaine photo.
        /// </summary>
        public static string GPUFrameBase_NextSelected {
            get {
                return ResourceManager.GetString("GPUFrameBase_NextSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Modèle.
        /// </summary>
        public static string GPUFrameBase_PresetSelectorLabel {
            get {
                return ResourceManager.GetString("GPUFrameBase_PresetSelectorLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Afficher la photo précédente.
        /// </summary>
        public static string GPUFrameBase_PreviousSelected {
            get {
                return ResourceManager.GetString("GPUFrameBase_PreviousSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le traitement sur carte graphique est automatiquement désactivé.
        ///
        ///LandeZa Optics Pro fonctionne en 64-bit, or vous utilisez une version 32-bit de Windows.
        ///Afin de profiter des performances du traitement sur carte graphique, installez la version 64-bit de Windows..
        /// </summary>
        public static string GPUProcessingDisabledOn32BitOS {
            get {
                return ResourceManager.GetString("GPUProcessingDisabledOn32BitOS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Grille.
        /// </summary>
        public static string GridOverlay {
            get {
                return ResourceManager.GetString("GridOverlay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aide.
        /// </summary>
        public static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Miniatures.
        /// </summary>
        public static string IconView {
            get {
                return ResourceManager.GetString("IconView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à ID.
        /// </summary>
        public static string Id {
            get {
                return ResourceManager.GetString("Id", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ignorer.
        /// </summary>
        public static string Ignore {
            get {
                return ResourceManager.GetString("Ignore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Image : {0}.
        /// </summary>
        public static string Image {
            get {
                return ResourceManager.GetString("Image", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Peut-être.
        /// </summary>
        public static string ImageProcessingStatusMaybe {
            get {
                return ResourceManager.GetString("ImageProcessingStatusMaybe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Non.
        /// </summary>
        public static string ImageProcessingStatusNo {
            get {
                return ResourceManager.GetString("ImageProcessingStatusNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Oui.
        /// </summary>
        public static string ImageProcessingStatusYes {
            get {
                return ResourceManager.GetString("ImageProcessingStatusYes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à images.
        /// </summary>
        public static string ImagesCount {
            get {
                return ResourceManager.GetString("ImagesCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La base de données n&apos;a pas pu être sauvegardée avant l&apos;import..
        /// </summary>
        public static string ImportBackupFailed {
            get {
                return ResourceManager.GetString("ImportBackupFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Import annulé..
        /// </summary>
        public static string ImportCancelled {
            get {
                return ResourceManager.GetString("ImportCancelled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La création d&apos;une base de données temporaire pour l&apos;import a échoué..
        /// </summary>
        public static string ImportCannotCreateTemporaryDatabase {
            get {
                return ResourceManager.GetString("ImportCannotCreateTemporaryDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;ouverture de la base de données temporaire pour l&apos;import a échoué..
        /// </summary>
        public static string ImportCannotOpenTemporaryDatabase {
            get {
                return ResourceManager.GetString("ImportCannotOpenTemporaryDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Impossible d&apos;écraser la base de données actuelle..
        /// </summary>
        public static string ImportCannotReplaceDatabase {
            get {
                return ResourceManager.GetString("ImportCannotReplaceDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Base de données corrompue : {0}.
        /// </summary>
        public static string ImportCorruptedDatabase {
            get {
                return ResourceManager.GetString("ImportCorruptedDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur s&apos;est produite lors de l&apos;import. 
        ///
        ///Un fichier de base de données corrompu ou trop récent peut être en cause..
        /// </summary>
        public static string ImportDatabase_Failure {
            get {
                return ResourceManager.GetString("ImportDatabase_Failure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;import depuis une autre base de données a réussi..
        ///
        ///Pour éviter de corrompre cette base de données, veuillez redémarrer LandeZa OPtics Pro maintenant..
        /// </summary>
        public static string ImportDatabase_Success {
            get {
                return ResourceManager.GetString("ImportDatabase_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Base de données absente..
        /// </summary>
        public static string ImportDatabaseNotFound {
            get {
                return ResourceManager.GetString("ImportDatabaseNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Importer des modèles LandeZa.
        /// </summary>
        public static string ImportPresetTitle {
            get {
                return ResourceManager.GetString("ImportPresetTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le fichier chargé n&apos;est pas reconnu comme une base de données LandeZa..
        /// </summary>
        public static string ImportUnknownError {
            get {
                return ResourceManager.GetString("ImportUnknownError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une base de données LandeZa Optics Pro v6 a été trouvée mais la base de données v7 n&apos;est pas vide. Veuillez choisir une base v7 vide avant de lancer l&apos;assistant d&apos;installation..
        /// </summary>
        public static string ImportV6DB_V7DBNotEmpty {
            get {
                return ResourceManager.GetString("ImportV6DB_V7DBNotEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Afficher les infos de l&apos;image.
        /// </summary>
        public static string InfoOverlay {
            get {
                return ResourceManager.GetString("InfoOverlay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Installation.
        /// </summary>
        public static string Install {
            get {
                return ResourceManager.GetString("Install", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Téléchargez les modules LandeZa manquants pour pouvoir corriger vos images..
        /// </summary>
        public static string InstalledModules_InstallLandeZaModules {
            get {
                return ResourceManager.GetString("InstalledModules_InstallLandeZaModules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Non supporté par cette version.
        /// </summary>
        public static string InstalledModules_NotSupportedByThisEdition {
            get {
                return ResourceManager.GetString("InstalledModules_NotSupportedByThisEdition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Besoin de mise à jour.
        /// </summary>
        public static string InstalledModules_UpdateRequired {
            get {
                return ResourceManager.GetString("InstalledModules_UpdateRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Modules LandeZa disponibles.
        /// </summary>
        public static string InstalledModules_ValidLandeZaModules {
            get {
                return ResourceManager.GetString("InstalledModules_ValidLandeZaModules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Paramètres internationaux.
        /// </summary>
        public static string International {
            get {
                return ResourceManager.GetString("International", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à ISO Standard.
        /// </summary>
        public static string IsoStandardFilter {
            get {
                return ResourceManager.GetString("IsoStandardFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à ISO Ultra.
        /// </summary>
        public static string IsoUltraFilter {
            get {
                return ResourceManager.GetString("IsoUltraFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Lentille.
        /// </summary>
        public static string Lens {
            get {
                return ResourceManager.GetString("Lens", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Objectif_menu.
        /// </summary>
        public static string Lens_menu {
            get {
                return ResourceManager.GetString("Lens_menu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Lightroom.
        /// </summary>
        public static string Lightroom {
            get {
                return ResourceManager.GetString("Lightroom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Chargement.
        /// </summary>
        public static string Loading_Txt {
            get {
                return ResourceManager.GetString("Loading_Txt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Initial Check.
        /// </summary>
        public static string MainWindow_DisplayICCInitialCheck {
            get {
                return ResourceManager.GetString("MainWindow_DisplayICCInitialCheck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Métrologie.
        /// </summary>
        public static string Measurements {
            get {
                return ResourceManager.GetString("Measurements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mo.
        /// </summary>
        public static string MegaByteAcronym {
            get {
                return ResourceManager.GetString("MegaByteAcronym", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à A propos de LandeZa Optics Pro....
        /// </summary>
        public static string MenuAboutGartaRix {
            get {
                return ResourceManager.GetString("MenuAboutGartaRix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vérifier les mises à jour....
        /// </summary>
        public static string MenuCheckForUpdates {
            get {
                return ResourceManager.GetString("MenuCheckForUpdates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Copier les réglages.
        /// </summary>
        public static string MenuContext_Thumbnail_CPA_Apply {
            get {
                return ResourceManager.GetString("MenuContext_Thumbnail_CPA_Apply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer les réglages.
        /// </summary>
        public static string MenuContext_Thumbnail_CPA_Remove {
            get {
                return ResourceManager.GetString("MenuContext_Thumbnail_CPA_Remove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Télécharger FilmPack.com....
        /// </summary>
        public static string MenuLandeZaFilmPack {
            get {
                return ResourceManager.GetString("MenuLandeZaFilmPack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Télécharger les modules LandeZa....
        /// </summary>
        public static string MenuLandeZaModules {
            get {
                return ResourceManager.GetString("MenuLandeZaModules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Activation de LandeZa Optics Pro....
        /// </summary>
        public static string MenuGartaRixActivation {
            get {
                return ResourceManager.GetString("MenuGartaRixActivation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Télécharger ViewPoint.com….
        /// </summary>
        public static string MenuLandeZaViewPoint {
            get {
                return ResourceManager.GetString("MenuLandeZaViewPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Edit.
        /// </summary>
        public static string MenuEdit {
            get {
                return ResourceManager.GetString("MenuEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Copier.
        /// </summary>
        public static string MenuEdit_Copy {
            get {
                return ResourceManager.GetString("MenuEdit_Copy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Couper.
        /// </summary>
        public static string MenuEdit_Cut {
            get {
                return ResourceManager.GetString("MenuEdit_Cut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Coller.
        /// </summary>
        public static string MenuEdit_Paste {
            get {
                return ResourceManager.GetString("MenuEdit_Paste", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Préférences....
        /// </summary>
        public static string MenuEdit_Preferences {
            get {
                return ResourceManager.GetString("MenuEdit_Preferences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Refaire.
        /// </summary>
        public static string MenuEdit_Redo {
            get {
                return ResourceManager.GetString("MenuEdit_Redo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Rafraîchir.
        /// </summary>
        public static string MenuEdit_Refresh {
            get {
                return ResourceManager.GetString("MenuEdit_Refresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Remettre les curseurs à zéro.
        /// </summary>
        public static string MenuEdit_ResetSettings {
            get {
                return ResourceManager.GetString("MenuEdit_ResetSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Tout sélectionner.
        /// </summary>
        public static string MenuEdit_SelectAll {
            get {
                return ResourceManager.GetString("MenuEdit_SelectAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Copier.
        /// </summary>
        public static string MenuEdit_Thumbnail_CPA_Copy {
            get {
                return ResourceManager.GetString("MenuEdit_Thumbnail_CPA_Copy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Coller.
        /// </summary>
        public static string MenuEdit_Thumbnail_CPA_Paste {
            get {
                return ResourceManager.GetString("MenuEdit_Thumbnail_CPA_Paste", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Annuler.
        /// </summary>
        public static string MenuEdit_Undo {
            get {
                return ResourceManager.GetString("MenuEdit_Undo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à File.
        /// </summary>
        public static string MenuFile {
            get {
                return ResourceManager.GetString("MenuFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Base de données.
        /// </summary>
        public static string MenuFile_Database {
            get {
                return ResourceManager.GetString("MenuFile_Database", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Exporter....
        /// </summary>
        public static string MenuFile_DatabaseExport {
            get {
                return ResourceManager.GetString("MenuFile_DatabaseExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Importer....
        /// </summary>
        public static string MenuFile_DatabaseImport {
            get {
                return ResourceManager.GetString("MenuFile_DatabaseImport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Rétablir....
        /// </summary>
        public static string MenuFile_DatabaseRestore {
            get {
                return ResourceManager.GetString("MenuFile_DatabaseRestore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Quitter.
        /// </summary>
        public static string MenuFile_Exit {
            get {
                return ResourceManager.GetString("MenuFile_Exit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Exporter une image pour un profil ICC....
        /// </summary>
        public static string MenuFile_ExportImageForICCProfile {
            get {
                return ResourceManager.GetString("MenuFile_ExportImageForICCProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Convertir l&apos;image RAW ICC en image LANDEZARealistic…
        /// </summary>
        public static string MenuFile_ExportImageForICCProfile_LANDEZARealistic {
            get {
                return ResourceManager.GetString("MenuFile_ExportImageForICCProfile_LANDEZARealistic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Export image RAW ICC en linéaire…
        /// </summary>
        public static string MenuFile_ExportImageForICCProfile_LinearRAW {
            get {
                return ResourceManager.GetString("MenuFile_ExportImageForICCProfile_LinearRAW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nouveau projet....
        /// </summary>
        public static string MenuFile_NewProject {
            get {
                return ResourceManager.GetString("MenuFile_NewProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ouvrir projet....
        /// </summary>
        public static string MenuFile_OpenProject {
            get {
                return ResourceManager.GetString("MenuFile_OpenProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Emplacements récents.
        /// </summary>
        public static string MenuFile_RecentLocations {
            get {
                return ResourceManager.GetString("MenuFile_RecentLocations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sidecar.
        /// </summary>
        public static string MenuFile_Sidecars {
            get {
                return ResourceManager.GetString("MenuFile_Sidecars", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Exporter....
        /// </summary>
        public static string MenuFile_SidecarsExport {
            get {
                return ResourceManager.GetString("MenuFile_SidecarsExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Importer....
        /// </summary>
        public static string MenuFile_SidecarsImport {
            get {
                return ResourceManager.GetString("MenuFile_SidecarsImport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Activation de LandeZa FilmPack....
        /// </summary>
        public static string MenuFilmPackActivation {
            get {
                return ResourceManager.GetString("MenuFilmPackActivation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Activation de {0}....
        /// </summary>
        public static string MenuGenericActivationFmt {
            get {
                return ResourceManager.GetString("MenuGenericActivationFmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Lancer la démo de {0}....
        /// </summary>
        public static string MenuGenericLaunchDemoFmt {
            get {
                return ResourceManager.GetString("MenuGenericLaunchDemoFmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Éxécuter la version démo de {0}....
        /// </summary>
        public static string MenuGenericSwitchDemoFmt {
            get {
                return ResourceManager.GetString("MenuGenericSwitchDemoFmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Passer à {0} ....
        /// </summary>
        public static string MenuGenericUpgradeTo {
            get {
                return ResourceManager.GetString("MenuGenericUpgradeTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aide.
        /// </summary>
        public static string MenuHelp {
            get {
                return ResourceManager.GetString("MenuHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aide locale....
        /// </summary>
        public static string MenuLocalHelp {
            get {
                return ResourceManager.GetString("MenuLocalHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aide en ligne....
        /// </summary>
        public static string MenuOnlineHelp {
            get {
                return ResourceManager.GetString("MenuOnlineHelp", resourceCulture);
            }
        }
        
        public static string MenuOnlineHelpURL {
            get {
                return ResourceManager.GetString("MenuOnlineHelpURL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Support en ligne....
        /// </summary>
        public static string MenuOnlineSupport {
            get {
                return ResourceManager.GetString("MenuOnlineSupport", resourceCulture);
            }
        }
        
        public static string MenuOnlineSupportURL {
            get {
                return ResourceManager.GetString("MenuOnlineSupportURL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nom et emplacement des fichiers d&apos;aide de LandeZa Optics....
        /// </summary>
        public static string MenuOpenHelpPath {
            get {
                return ResourceManager.GetString("MenuOpenHelpPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ambiguités.
        /// </summary>
        public static string MenuProject_Ambiguities {
            get {
                return ResourceManager.GetString("MenuProject_Ambiguities", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Télécharger LandeZa Modules pour {0} sur localisation sélectionnée....
        /// </summary>
        public static string MenuProject_DownloadCAF {
            get {
                return ResourceManager.GetString("MenuProject_DownloadCAF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Dupliquer.
        /// </summary>
        public static string MenuProject_DuplicateImage {
            get {
                return ResourceManager.GetString("MenuProject_DuplicateImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Image.
        /// </summary>
        public static string MenuProject_Image {
            get {
                return ResourceManager.GetString("MenuProject_Image", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Informations.
        /// </summary>
        public static string MenuProject_ImageInformation {
            get {
                return ResourceManager.GetString("MenuProject_ImageInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Raccourcis clavier....
        /// </summary>
        public static string MenuShortcuts {
            get {
                return ResourceManager.GetString("MenuShortcuts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Passer à LandeZa ELITE....
        /// </summary>
        public static string MenuUpgradeToDOPElite {
            get {
                return ResourceManager.GetString("MenuUpgradeToDOPElite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Affichage.
        /// </summary>
        public static string MenuView {
            get {
                return ResourceManager.GetString("MenuView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ancrer le panneau des fichiers.
        /// </summary>
        public static string MenuView_DockFilmstrip {
            get {
                return ResourceManager.GetString("MenuView_DockFilmstrip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aller vers l&apos;onglet {0}.
        /// </summary>
        public static string MenuView_GotoTabFmt {
            get {
                return ResourceManager.GetString("MenuView_GotoTabFmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Afficher les dossiers.
        /// </summary>
        public static string MenuView_Import_Browser {
            get {
                return ResourceManager.GetString("MenuView_Import_Browser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Live Review.
        /// </summary>
        public static string MenuView_LiveReview {
            get {
                return ResourceManager.GetString("MenuView_LiveReview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Désancrer le panneau des fichiers.
        /// </summary>
        public static string MenuView_UndockFilmstrip {
            get {
                return ResourceManager.GetString("MenuView_UndockFilmstrip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Activation de LandeZa ViewPoint.com....
        /// </summary>
        public static string MenuViewPointActivation {
            get {
                return ResourceManager.GetString("MenuViewPointActivation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Visiter le site internet de LandeZa....
        /// </summary>
        public static string MenuVisitWebSite {
            get {
                return ResourceManager.GetString("MenuVisitWebSite", resourceCulture);
            }
        }
        
        public static string MenuVisitWebsiteURL {
            get {
                return ResourceManager.GetString("MenuVisitWebsiteURL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Atelier.
        /// </summary>
        public static string MenuWorkspace {
            get {
                return ResourceManager.GetString("MenuWorkspace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Un projet du même nom existe déjà, veuillez choisir un autre nom..
        /// </summary>
        public static string Message_ProjectName_AlreadyExists {
            get {
                return ResourceManager.GetString("Message_ProjectName_AlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à manquant.
        /// </summary>
        public static string Missing_Txt {
            get {
                return ResourceManager.GetString("Missing_Txt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Coupé.
        /// </summary>
        public static string ModeAfter {
            get {
                return ResourceManager.GetString("ModeAfter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Avant/Après.
        /// </summary>
        public static string ModeBeforeAfter {
            get {
                return ResourceManager.GetString("ModeBeforeAfter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Disponible.
        /// </summary>
        public static string Module_Available {
            get {
                return ResourceManager.GetString("Module_Available", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sélectionner les boîtiers….
        /// </summary>
        public static string Module_CameraBodiesSelection {
            get {
                return ResourceManager.GetString("Module_CameraBodiesSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Télécharger les Modules….
        /// </summary>
        public static string Module_DownloadModules {
            get {
                return ResourceManager.GetString("Module_DownloadModules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Installé.
        /// </summary>
        public static string Module_Installed {
            get {
                return ResourceManager.GetString("Module_Installed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sélectionner les objectifs….
        /// </summary>
        public static string Module_LensBodiesSelection {
            get {
                return ResourceManager.GetString("Module_LensBodiesSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Résumé.
        /// </summary>
        public static string Module_Summary {
            get {
                return ResourceManager.GetString("Module_Summary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Choix des Modules LandeZa.
        /// </summary>
        public static string ModuleAmbiguity_LANDEZAModuleAmbiguities {
            get {
                return ResourceManager.GetString("ModuleAmbiguity_LANDEZAModuleAmbiguities", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Toutes marques.
        /// </summary>
        public static string ModuleInstaller_AllBrands {
            get {
                return ResourceManager.GetString("ModuleInstaller_AllBrands", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Marque.
        /// </summary>
        public static string ModuleInstaller_Brand {
            get {
                return ResourceManager.GetString("ModuleInstaller_Brand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sélection des boîtiers d&apos;appareils photos.
        /// </summary>
        public static string ModuleInstaller_CameraBodySelection {
            get {
                return ResourceManager.GetString("ModuleInstaller_CameraBodySelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Téléchargement :.
        /// </summary>
        public static string ModuleInstaller_Downloading {
            get {
                return ResourceManager.GetString("ModuleInstaller_Downloading", resourceCulture);
            }
        }
        
        public static string ModuleInstaller_Explaination {
            get {
                return ResourceManager.GetString("ModuleInstaller_Explaination", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sélectionner les modules à télécharger….
        /// </summary>
        public static string ModuleInstaller_ExplainModules {
            get {
                return ResourceManager.GetString("ModuleInstaller_ExplainModules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Eléments.
        /// </summary>
        public static string ModuleInstaller_Items {
            get {
                return ResourceManager.GetString("ModuleInstaller_Items", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Module objectif.
        /// </summary>
        public static string ModuleInstaller_LensModule {
            get {
                return ResourceManager.GetString("ModuleInstaller_LensModule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sélection du module objectif.
        /// </summary>
        public static string ModuleInstaller_LensModuleHeader {
            get {
                return ResourceManager.GetString("ModuleInstaller_LensModuleHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Module Installer.
        /// </summary>
        public static string ModuleInstaller_Title {
            get {
                return ResourceManager.GetString("ModuleInstaller_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à ModuleRoadmap.
        /// </summary>
        public static string ModuleRoadmap {
            get {
                return ResourceManager.GetString("ModuleRoadmap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Suggérez un module.
        /// </summary>
        public static string ModuleSuggest {
            get {
                return ResourceManager.GetString("ModuleSuggest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Modèles de réglages.
        /// </summary>
        public static string MoreProjects {
            get {
                return ResourceManager.GetString("MoreProjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Fichiers Exportés.
        /// </summary>
        public static string Multiproof_OutputImages {
            get {
                return ResourceManager.GetString("Multiproof_OutputImages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Copie {0}( #{1}).
        /// </summary>
        public static string Multiproof_ProofItem_Format {
            get {
                return ResourceManager.GetString("Multiproof_ProofItem_Format", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Copies virtuelles.
        /// </summary>
        public static string Multiproof_VirtualCopies {
            get {
                return ResourceManager.GetString("Multiproof_VirtualCopies", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ma palette.
        /// </summary>
        public static string MyPalette {
            get {
                return ResourceManager.GetString("MyPalette", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nom.
        /// </summary>
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Suivant.
        /// </summary>
        public static string Next {
            get {
                return ResourceManager.GetString("Next", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Non.
        /// </summary>
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aucun projet.
        /// </summary>
        public static string NoProject {
            get {
                return ResourceManager.GetString("NoProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Pas de fichier sidecar chargé .
        /// </summary>
        public static string NoSidecarFileLoaded {
            get {
                return ResourceManager.GetString("NoSidecarFileLoaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Non disponible.
        /// </summary>
        public static string NotAvailable {
            get {
                return ResourceManager.GetString("NotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mémoire insuffisante pour exporter le fichier JPEG..
        ///Vous pouvez :
        ///- Enlever d&apos;autres fichiers de la liste d&apos;export et recommencer
        ///- Arrêter tous les autres programmes ouverts (sauf LandeZa Optics) pour libérer de la mémoire et recommencer
        ///- Passer à Windows 64-bit ou Mac 64-bit qui autorise un usage plus important de mémoire..
        /// </summary>
        public static string NotEnoughMemory_ForJPEG {
            get {
                return ResourceManager.GetString("NotEnoughMemory_ForJPEG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mémoire insuffisante pour exporter le fichier RAW..
        ///Vous pouvez :
        ///- Enlever d&apos;autres fichiers de la liste d&apos;export et recommencer
        ///- Arrêter tous les autres programmes ouverts (sauf LandeZa Optics) pour libérer de la mémoire et recommencer
        ///- Passer à Windows 64-bit ou Mac 64-bit qui autorise un usage plus important de mémoire..
        /// </summary>
        public static string NotEnoughMemory_ForRaw {
            get {
                return ResourceManager.GetString("NotEnoughMemory_ForRaw", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mémoire insuffisante pour exporter le fichier TIFF 16 bits..
        ///Vous pouvez :
        ///- Enlever d&apos;autres fichiers de la liste d&apos;export et recommencer
        ///- Arrêter tous les autres programmes ouverts (sauf LandeZa Optics) pour libérer de la mémoire et recommencer
        ///- Passer à Windows 64-bit ou Mac 64-bit qui autorise un usage plus important de mémoire..
        /// </summary>
        public static string NotEnoughMemory_ForTIFF16 {
            get {
                return ResourceManager.GetString("NotEnoughMemory_ForTIFF16", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mémoire insuffisante pour exporter le fichier TIFF 8 bits..
        ///Vous pouvez :
        ///- Enlever d&apos;autres fichiers de la liste d&apos;export et recommencer
        ///- Arrêter tous les autres programmes ouverts (sauf LandeZa Optics) pour libérer de la mémoire et recommencer
        ///- Passer à Windows 64-bit ou Mac 64-bit qui autorise un usage plus important de mémoire..
        /// </summary>
        public static string NotEnoughMemory_ForTIFF8 {
            get {
                return ResourceManager.GetString("NotEnoughMemory_ForTIFF8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une nouvelle version de LandeZa Optics Pro est disponible.
        ///Souhaitez-vous qu&apos;elle soit téléchargée ?.
        /// </summary>
        public static string NotificationUpdateText {
            get {
                return ResourceManager.GetString("NotificationUpdateText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Non pour tous.
        /// </summary>
        public static string NoToAll {
            get {
                return ResourceManager.GetString("NoToAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ok.
        /// </summary>
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à fichier XSidecar créé.
        /// </summary>
        public static string OneSidecarFileCreated {
            get {
                return ResourceManager.GetString("OneSidecarFileCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à fichier XSidecar chargé : .
        /// </summary>
        public static string OneSidecarFileLoaded {
            get {
                return ResourceManager.GetString("OneSidecarFileLoaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une image de type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap open_hand_curseur {
            get {
                object obj = ResourceManager.GetObject("open_hand_curseur", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ouvrir dans l&apos;explorateur.
        /// </summary>
        public static string OpenInExplorer {
            get {
                return ResourceManager.GetString("OpenInExplorer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ouvrir avec....
        /// </summary>
        public static string OpenInputWith {
            get {
                return ResourceManager.GetString("OpenInputWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ouvrir avec....
        /// </summary>
        public static string OpenOutputsWith {
            get {
                return ResourceManager.GetString("OpenOutputsWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ouvrir avec&quot;.
        /// </summary>
        public static string OpenWith {
            get {
                return ResourceManager.GetString("OpenWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ouvrir l&apos;image transformée n&apos;est pas possible, veuillez d&apos;abord transformer cette image….
        /// </summary>
        public static string OpenWith_NoOutput {
            get {
                return ResourceManager.GetString("OpenWith_NoOutput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une ressource localisée du type System.Byte[].
        /// </summary>
        public static byte[] OpticsProDBv7 {
            get {
                object obj = ResourceManager.GetObject("OpticsProDBv7", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à LandeZa Optics Pro va redémarrer à la suite du changement de système d&apos;exploitation. Appuyez sur [Annuler] pour revenir en arrière..
        /// </summary>
        public static string OpticsProWillBeRestarted {
            get {
                return ResourceManager.GetString("OpticsProWillBeRestarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La qualité JPEG doit avoir une valeur comprise entre 1 et 100..
        /// </summary>
        public static string OutputSettingsErrorWrongJPEGQuality {
            get {
                return ResourceManager.GetString("OutputSettingsErrorWrongJPEGQuality", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Masquer.
        /// </summary>
        public static string Palette_Menu_Collapse {
            get {
                return ResourceManager.GetString("Palette_Menu_Collapse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Créer une palette utilisateur….
        /// </summary>
        public static string Palette_Menu_CreateUserPalette {
            get {
                return ResourceManager.GetString("Palette_Menu_CreateUserPalette", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer cette palette utilisateur….
        /// </summary>
        public static string Palette_Menu_DeleteUserPalette {
            get {
                return ResourceManager.GetString("Palette_Menu_DeleteUserPalette", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ancrer la palette à gauche.
        /// </summary>
        public static string Palette_Menu_DockLeft {
            get {
                return ResourceManager.GetString("Palette_Menu_DockLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ancrer la palette à droite.
        /// </summary>
        public static string Palette_Menu_DockRight {
            get {
                return ResourceManager.GetString("Palette_Menu_DockRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Déplacer la palette vers le bas.
        /// </summary>
        public static string Palette_Menu_Down {
            get {
                return ResourceManager.GetString("Palette_Menu_Down", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Afficher.
        /// </summary>
        public static string Palette_Menu_Expand {
            get {
                return ResourceManager.GetString("Palette_Menu_Expand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Déplacer la palette en mode libre.
        /// </summary>
        public static string Palette_Menu_Float {
            get {
                return ResourceManager.GetString("Palette_Menu_Float", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Cacher cette palette.
        /// </summary>
        public static string Palette_Menu_Hide {
            get {
                return ResourceManager.GetString("Palette_Menu_Hide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Renommer cette palette utilisateur….
        /// </summary>
        public static string Palette_Menu_RenameUserPalette {
            get {
                return ResourceManager.GetString("Palette_Menu_RenameUserPalette", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Déplacer la palette vers le haut.
        /// </summary>
        public static string Palette_Menu_Up {
            get {
                return ResourceManager.GetString("Palette_Menu_Up", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le nom ne doit pas être vide..
        /// </summary>
        public static string Palette_Rename_EmptyNameError {
            get {
                return ResourceManager.GetString("Palette_Rename_EmptyNameError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le nom est déjà utilisé, veuillez en choisir un autre..
        /// </summary>
        public static string Palette_Rename_ExisitingWarning {
            get {
                return ResourceManager.GetString("Palette_Rename_ExisitingWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nom.
        /// </summary>
        public static string Palette_Rename_Name {
            get {
                return ResourceManager.GetString("Palette_Rename_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nom utilisateur de votre palette.
        /// </summary>
        public static string Palette_Rename_Title {
            get {
                return ResourceManager.GetString("Palette_Rename_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Couleur.
        /// </summary>
        public static string PaletteColor {
            get {
                return ResourceManager.GetString("PaletteColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Personnaliser.
        /// </summary>
        public static string PaletteCustom {
            get {
                return ResourceManager.GetString("PaletteCustom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Netteté.
        /// </summary>
        public static string PaletteDetail {
            get {
                return ResourceManager.GetString("PaletteDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Outils essentiels.
        /// </summary>
        public static string PaletteEssentialTools {
            get {
                return ResourceManager.GetString("PaletteEssentialTools", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Exif.
        /// </summary>
        public static string PaletteEXIF {
            get {
                return ResourceManager.GetString("PaletteEXIF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Film.
        /// </summary>
        public static string PaletteFilmPack {
            get {
                return ResourceManager.GetString("PaletteFilmPack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Géométrie.
        /// </summary>
        public static string PaletteGeometry {
            get {
                return ResourceManager.GetString("PaletteGeometry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Histogramme.
        /// </summary>
        public static string PaletteHistogram {
            get {
                return ResourceManager.GetString("PaletteHistogram", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Lumière.
        /// </summary>
        public static string PaletteLight {
            get {
                return ResourceManager.GetString("PaletteLight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Outils de déplacement et de zoom.
        /// </summary>
        public static string PaletteMoveZoom {
            get {
                return ResourceManager.GetString("PaletteMoveZoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Préréglages.
        /// </summary>
        public static string PalettePresets {
            get {
                return ResourceManager.GetString("PalettePresets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Palette utilisée.
        /// </summary>
        public static string Palettes_MenuHeader {
            get {
                return ResourceManager.GetString("Palettes_MenuHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Afficher/Cacher toutes les palettes.
        /// </summary>
        public static string PalettesShowHideAll {
            get {
                return ResourceManager.GetString("PalettesShowHideAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Point de vue.
        /// </summary>
        public static string PaletteViewPoint {
            get {
                return ResourceManager.GetString("PaletteViewPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Chemin d&apos;accès.
        /// </summary>
        public static string Path {
            get {
                return ResourceManager.GetString("Path", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Pause.
        /// </summary>
        public static string Pause {
            get {
                return ResourceManager.GetString("Pause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à 100%.
        /// </summary>
        public static string Percent100 {
            get {
                return ResourceManager.GetString("Percent100", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Performance.
        /// </summary>
        public static string Performance {
            get {
                return ResourceManager.GetString("Performance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Photo.
        /// </summary>
        public static string Photo {
            get {
                return ResourceManager.GetString("Photo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Phtotshop.
        /// </summary>
        public static string Photoshop {
            get {
                return ResourceManager.GetString("Photoshop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Glisser-déplacer ici vos outils favoris en provenance des autres palettes.
        /// </summary>
        public static string PleaseDragYourFavoriteControlsHere {
            get {
                return ResourceManager.GetString("PleaseDragYourFavoriteControlsHere", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Paramètres de l&apos;Application.
        /// </summary>
        public static string Preference_ApplicationPreferences {
            get {
                return ResourceManager.GetString("Preference_ApplicationPreferences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Paramètres de correction.
        /// </summary>
        public static string Preference_CorrectionSettings {
            get {
                return ResourceManager.GetString("Preference_CorrectionSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ce préréglage est utilisé par défaut pour toute nouvelle image RAW ouverte..
        /// </summary>
        public static string Preference_DefaultPresetExplanation {
            get {
                return ResourceManager.GetString("Preference_DefaultPresetExplanation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Préréglage par défaut pour toute image RAW.
        /// </summary>
        public static string Preference_DefaultPresetForRAWImages {
            get {
                return ResourceManager.GetString("Preference_DefaultPresetForRAWImages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Préréglage par défaut pour toute image TIFF, JPEG ou DNG..
        /// </summary>
        public static string Preference_DefaultPresetForRGBImages {
            get {
                return ResourceManager.GetString("Preference_DefaultPresetForRGBImages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Base de données LandeZa.
        /// </summary>
        public static string Preference_LandeZaDataBase {
            get {
                return ResourceManager.GetString("Preference_LandeZaDataBase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Performance.
        /// </summary>
        public static string Preference_Performance_DisplayAndProcess {
            get {
                return ResourceManager.GetString("Preference_Performance_DisplayAndProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Affichage et Traitement.
        /// </summary>
        public static string Preference_Processing {
            get {
                return ResourceManager.GetString("Preference_Processing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Toujours désactiver.
        /// </summary>
        public static string Preferences_AlwaysOff {
            get {
                return ResourceManager.GetString("Preferences_AlwaysOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Toujours activer.
        /// </summary>
        public static string Preferences_AlwaysOn {
            get {
                return ResourceManager.GetString("Preferences_AlwaysOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à J&apos;autorise LandeZa Labs à effectuer des recherches sur les performances puis à publier les résultats..
        /// </summary>
        public static string Preferences_AuthorizeToCollectData {
            get {
                return ResourceManager.GetString("Preferences_AuthorizeToCollectData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à en ne divulguant pas des données privées..
        /// </summary>
        public static string Preferences_AuthorizeToCollectData_End {
            get {
                return ResourceManager.GetString("Preferences_AuthorizeToCollectData_End", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En savoir plus sur notre méthodologie.
        /// </summary>
        public static string Preferences_AuthorizeToCollectData_Link {
            get {
                return ResourceManager.GetString("Preferences_AuthorizeToCollectData_Link", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Emplacement de la base de données.
        /// </summary>
        public static string Preferences_BDDBrowser {
            get {
                return ResourceManager.GetString("Preferences_BDDBrowser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Choisir un emplacement pour la base de données.
        /// </summary>
        public static string Preferences_BDDFolder {
            get {
                return ResourceManager.GetString("Preferences_BDDFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Commun.
        /// </summary>
        public static string Preferences_COMMON_header {
            get {
                return ResourceManager.GetString("Preferences_COMMON_header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Couleur d&apos; arrière-plan (image recadrée).
        /// </summary>
        public static string Preferences_display_background {
            get {
                return ResourceManager.GetString("Preferences_display_background", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Taille de la grille.
        /// </summary>
        public static string Preferences_display_gridsize {
            get {
                return ResourceManager.GetString("Preferences_display_gridsize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Afficher la boîte de dialogue au démarrage pour choisir le module.
        /// </summary>
        public static string Preferences_DisplayModuleDialogBox {
            get {
                return ResourceManager.GetString("Preferences_DisplayModuleDialogBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Options d&apos;affichage.
        /// </summary>
        public static string Preferences_DisplayOptions {
            get {
                return ResourceManager.GetString("Preferences_DisplayOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Autoriser LandeZa Optics Pro à chercher des mises à jour dans Internet..
        /// </summary>
        public static string Preferences_General_AutoUpdate {
            get {
                return ResourceManager.GetString("Preferences_General_AutoUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Utiliser le traitement sur carte graphique..
        /// </summary>
        public static string Preferences_General_GPUAcc {
            get {
                return ResourceManager.GetString("Preferences_General_GPUAcc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Gestion Couleur.
        /// </summary>
        public static string Preferences_General_ICC {
            get {
                return ResourceManager.GetString("Preferences_General_ICC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Export des images avec ICC.
        /// </summary>
        public static string Preferences_General_ICC_ARGB {
            get {
                return ResourceManager.GetString("Preferences_General_ICC_ARGB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Profil Affichage.
        /// </summary>
        public static string Preferences_General_ICC_Profile {
            get {
                return ResourceManager.GetString("Preferences_General_ICC_Profile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Forcer le profil vers la couleur standard d&apos;Internet sRGB.
        /// </summary>
        public static string Preferences_General_ICC_sRGB {
            get {
                return ResourceManager.GetString("Preferences_General_ICC_sRGB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ce profil n&apos;est pas valable, veuillez choisir un profil ICC _displayICC du type RGB (TRC g=2.2 ou sRGB)..
        /// </summary>
        public static string Preferences_General_Invalid_ICC_Profile {
            get {
                return ResourceManager.GetString("Preferences_General_Invalid_ICC_Profile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Utiliser OpenCL.
        /// </summary>
        public static string Preferences_General_OpenCLAcc {
            get {
                return ResourceManager.GetString("Preferences_General_OpenCLAcc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à OpenCL n&apos;est pas disponible sur votre machine. Veuillez installer le bon pilote pour votre carte graphique ou vérifier votre carte..
        /// </summary>
        public static string Preferences_General_OpenCLNotAvailable {
            get {
                return ResourceManager.GetString("Preferences_General_OpenCLNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Attention — l&apos;utilisation d&apos;OpenCL peut provoquer une baisse de vitesse importante dans la version 64 bits..
        /// </summary>
        public static string Preferences_General_OpenCLSlowerWarning {
            get {
                return ResourceManager.GetString("Preferences_General_OpenCLSlowerWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Profil d&apos;affichage non valable&quot; et Voulez-vous ré-utiliser le précédent profil &apos;sRGB Built-in&apos; que LandeZa a défini comme affichage par défaut ?.
        /// </summary>
        public static string Preferences_InvalidDisplayICC_Question {
            get {
                return ResourceManager.GetString("Preferences_InvalidDisplayICC_Question", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à LandeZa Optics Pro doit être redémarré pour que ce changement soit pris en compte..
        /// </summary>
        public static string Preferences_NeedRestart {
            get {
                return ResourceManager.GetString("Preferences_NeedRestart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Activer le mode &apos;survol au libre&apos; dans le réglage de zoom sans clic.
        /// </summary>
        public static string Preferences_OnFlyOver {
            get {
                return ResourceManager.GetString("Preferences_OnFlyOver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Si vous disposez d&apos;une carte graphique compatible&#xD;&#xA;vous pouvez obtenir un aperçu de vos modifications plus rapidement.&#xD;&#xA;(Carte GPU, OpenCL) Lors des modifications en temps réel, vous pouvez perdre&#xD;&#xA;quelques paramètres d&apos;affichage en termes de netteté ou de détails.&#xD;&#xA;Toutefois, pour profiter au mieux de votre carte graphique, veuillez vous assurer que votre ordinateur est compatible en annexe ou cliquant sur le bouton GPU..
        /// </summary>
        public static string Preferences_Performance_Advise {
            get {
                return ResourceManager.GetString("Preferences_Performance_Advise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Cache.
        /// </summary>
        public static string Preferences_Performances_CacheCategory {
            get {
                return ResourceManager.GetString("Preferences_Performances_CacheCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Emplacement du cache.
        /// </summary>
        public static string Preferences_Performances_CacheLocationPath {
            get {
                return ResourceManager.GetString("Preferences_Performances_CacheLocationPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sélectionnez la taille du cache sur le disque (Go).
        /// </summary>
        public static string Preferences_Performances_CacheSize {
            get {
                return ResourceManager.GetString("Preferences_Performances_CacheSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Cache actuellement utilisé à l&apos;emplacement indiqué.
        /// </summary>
        public static string Preferences_Performances_CurrentCacheSize {
            get {
                return ResourceManager.GetString("Preferences_Performances_CurrentCacheSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Performance.
        /// </summary>
        public static string Preferences_Performances_TabName {
            get {
                return ResourceManager.GetString("Preferences_Performances_TabName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Préparer.
        /// </summary>
        public static string Preferences_PREPARE_header {
            get {
                return ResourceManager.GetString("Preferences_PREPARE_header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Générer des fichier XSidecar.
        /// </summary>
        public static string Preferences_PreserveXmpData {
            get {
                return ResourceManager.GetString("Preferences_PreserveXmpData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Projet.
        /// </summary>
        public static string Preferences_PROJECT_header {
            get {
                return ResourceManager.GetString("Preferences_PROJECT_header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Miniature de l&apos;image.
        /// </summary>
        public static string Preferences_ShowThumbnailDelete {
            get {
                return ResourceManager.GetString("Preferences_ShowThumbnailDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Modules LandeZa.
        /// </summary>
        public static string Preferences_ShowThumbnailLandezaModule {
            get {
                return ResourceManager.GetString("Preferences_ShowThumbnailLandezaModule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nom du fichier.
        /// </summary>
        public static string Preferences_ShowThumbnailName {
            get {
                return ResourceManager.GetString("Preferences_ShowThumbnailName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Flèches de rotation.
        /// </summary>
        public static string Preferences_ShowThumbnailRotation {
            get {
                return ResourceManager.GetString("Preferences_ShowThumbnailRotation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Notes.
        /// </summary>
        public static string Preferences_ShowThumbnailStars {
            get {
                return ResourceManager.GetString("Preferences_ShowThumbnailStars", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Etat d&apos;avancement de l&apos;export.
        /// </summary>
        public static string Preferences_ShowThumbnailState {
            get {
                return ResourceManager.GetString("Preferences_ShowThumbnailState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Préférences.
        /// </summary>
        public static string Preferences_Titre {
            get {
                return ResourceManager.GetString("Preferences_Titre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Utiliser les espaces de conges standards pour les images JPEG..
        /// </summary>
        public static string Preferences_UseLegacyFilmpackColorHandling {
            get {
                return ResourceManager.GetString("Preferences_UseLegacyFilmpackColorHandling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Appliquer.
        /// </summary>
        public static string Preset_Apply {
            get {
                return ResourceManager.GetString("Preset_Apply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Annuler.
        /// </summary>
        public static string Preset_Cancel {
            get {
                return ResourceManager.GetString("Preset_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Créer un préréglage depuis une image….
        /// </summary>
        public static string Preset_CreateFromImage {
            get {
                return ResourceManager.GetString("Preset_CreateFromImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sans correction.
        /// </summary>
        public static string Preset_Default {
            get {
                return ResourceManager.GetString("Preset_Default", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer le préréglage.
        /// </summary>
        public static string Preset_Delete {
            get {
                return ResourceManager.GetString("Preset_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Choisir l&apos;image d&apos;où extraire le préréglage.
        /// </summary>
        public static string Preset_DreateFromImageDialogTitle {
            get {
                return ResourceManager.GetString("Preset_DreateFromImageDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Dupliquer le préréglage.
        /// </summary>
        public static string Preset_Duplicate {
            get {
                return ResourceManager.GetString("Preset_Duplicate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Modifier le préréglage depuis une image….
        /// </summary>
        public static string Preset_Edit {
            get {
                return ResourceManager.GetString("Preset_Edit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Exporter le préréglage.
        /// </summary>
        public static string Preset_Export {
            get {
                return ResourceManager.GetString("Preset_Export", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à LandeZa preset file|*.dop.
        /// </summary>
        public static string Preset_FileTypeDescription {
            get {
                return ResourceManager.GetString("Preset_FileTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Depuis l&apos;image.
        /// </summary>
        public static string Preset_FromImageOutbound {
            get {
                return ResourceManager.GetString("Preset_FromImageOutbound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Importer le préréglage.
        /// </summary>
        public static string Preset_Import {
            get {
                return ResourceManager.GetString("Preset_Import", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Préréglage.
        /// </summary>
        public static string Preset_MainFolderName {
            get {
                return ResourceManager.GetString("Preset_MainFolderName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Entrer un nom pour le préréglage.
        /// </summary>
        public static string Preset_NewFileName {
            get {
                return ResourceManager.GetString("Preset_NewFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Créer un dossier.
        /// </summary>
        public static string Preset_NewFolderButton {
            get {
                return ResourceManager.GetString("Preset_NewFolderButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Entrer un nom pour le dossier.
        /// </summary>
        public static string Preset_NewFolderName {
            get {
                return ResourceManager.GetString("Preset_NewFolderName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Creér un nouveau préréglage.
        /// </summary>
        public static string Preset_NewPresetButton {
            get {
                return ResourceManager.GetString("Preset_NewPresetButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Creér un nouveau préréglage dans le dossier réglages.
        /// </summary>
        public static string Preset_NewPresetFomSettingsFolderButton {
            get {
                return ResourceManager.GetString("Preset_NewPresetFomSettingsFolderButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Pas de correction.
        /// </summary>
        public static string Preset_NoCorrection {
            get {
                return ResourceManager.GetString("Preset_NoCorrection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sélectionner un préréglage.
        /// </summary>
        public static string Preset_PresetSelectorToolTip {
            get {
                return ResourceManager.GetString("Preset_PresetSelectorToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer Préréglage.
        /// </summary>
        public static string Preset_RemoveAlertTitle {
            get {
                return ResourceManager.GetString("Preset_RemoveAlertTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer le préréglage ?.
        /// </summary>
        public static string Preset_RemoveFileAlertText {
            get {
                return ResourceManager.GetString("Preset_RemoveFileAlertText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer le dossier et tous ses préréglages ?.
        /// </summary>
        public static string Preset_RemoveFolderAlertText {
            get {
                return ResourceManager.GetString("Preset_RemoveFolderAlertText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer dossier ?.
        /// </summary>
        public static string Preset_RemoveFolderAlertTitle {
            get {
                return ResourceManager.GetString("Preset_RemoveFolderAlertTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous ne pouvez pas supprimer ce préréglage car il existe dans la bibliothèque interne..
        /// </summary>
        public static string Preset_RemoveROElementText {
            get {
                return ResourceManager.GetString("Preset_RemoveROElementText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Renommer le préréglage.
        /// </summary>
        public static string Preset_Rename {
            get {
                return ResourceManager.GetString("Preset_Rename", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Enregistrer.
        /// </summary>
        public static string Preset_Save {
            get {
                return ResourceManager.GetString("Preset_Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sauvegarder les changements en cours ?.
        /// </summary>
        public static string Preset_SaveAlertText {
            get {
                return ResourceManager.GetString("Preset_SaveAlertText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sauvegarder le préréglage ?.
        /// </summary>
        public static string Preset_SaveAlertTitle {
            get {
                return ResourceManager.GetString("Preset_SaveAlertTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Depuis le réglage actuel.
        /// </summary>
        public static string Preset_Tooltip_CreateFromSetting {
            get {
                return ResourceManager.GetString("Preset_Tooltip_CreateFromSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une ressource localisée du type System.Byte[].
        /// </summary>
        public static byte[] PresetTooltip_NoCorrection {
            get {
                object obj = ResourceManager.GetObject("PresetTooltip_NoCorrection", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aperçu.
        /// </summary>
        public static string Preview {
            get {
                return ResourceManager.GetString("Preview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sélectionner une image pour afficher un aperçu.
        /// </summary>
        public static string Preview_VoidMessage {
            get {
                return ResourceManager.GetString("Preview_VoidMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Précédent.
        /// </summary>
        public static string Previous {
            get {
                return ResourceManager.GetString("Previous", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Prime : utiliser le traitement Prime si possible.
        ///
        ///Les images LeicaDNG 10/12 bits ne sont jamais compatibles avec le traitement Prime..
        /// </summary>
        public static string PrimeFlagTooltip {
            get {
                return ResourceManager.GetString("PrimeFlagTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Exporter.
        /// </summary>
        public static string Process {
            get {
                return ResourceManager.GetString("Process", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Export en cours.
        /// </summary>
        public static string Processing {
            get {
                return ResourceManager.GetString("Processing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Durée de correction.
        /// </summary>
        public static string ProcessingDuration {
            get {
                return ResourceManager.GetString("ProcessingDuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Image(s) à exporter : {0}(dont {1} ont toujours des paramètres de traitements à appliquer).
        /// </summary>
        public static string ProcessingToProcess {
            get {
                return ResourceManager.GetString("ProcessingToProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à démo.
        /// </summary>
        public static string ProductVariation_Demo {
            get {
                return ResourceManager.GetString("ProductVariation_Demo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à ELITE.
        /// </summary>
        public static string ProductVariation_Elite {
            get {
                return ResourceManager.GetString("ProductVariation_Elite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Essential.
        /// </summary>
        public static string ProductVariation_Essential {
            get {
                return ResourceManager.GetString("ProductVariation_Essential", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Etes-vous sûr de vouloir supprimer les {0} éléments ?.
        /// </summary>
        public static string Project_DeleteMultipleItems_Warning {
            get {
                return ResourceManager.GetString("Project_DeleteMultipleItems_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Etes-vous sûr de vouloir supprimer l&apos;élément &quot;{0}&quot; ?.
        /// </summary>
        public static string Project_DeleteSingleItem_Warning {
            get {
                return ResourceManager.GetString("Project_DeleteSingleItem_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Projets.
        /// </summary>
        public static string Projects {
            get {
                return ResourceManager.GetString("Projects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Traitement des épreuves en cours.
        /// </summary>
        public static string Proof_ProcessTitle {
            get {
                return ResourceManager.GetString("Proof_ProcessTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aucune image affichée..
        /// </summary>
        public static string QuickPreview_NoImageSelected {
            get {
                return ResourceManager.GetString("QuickPreview_NoImageSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Note.
        /// </summary>
        public static string Rating_menu {
            get {
                return ResourceManager.GetString("Rating_menu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à RAW+JPG.
        /// </summary>
        public static string RawJpg_menu {
            get {
                return ResourceManager.GetString("RawJpg_menu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Prêt.
        /// </summary>
        public static string Ready {
            get {
                return ResourceManager.GetString("Ready", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Rafraîchir la bande films.
        /// </summary>
        public static string RefreshFilmstripLabel {
            get {
                return ResourceManager.GetString("RefreshFilmstripLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Retirer du projet.
        /// </summary>
        public static string RemoveLandeZaModule {
            get {
                return ResourceManager.GetString("RemoveLandeZaModule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Retirer du projet.
        /// </summary>
        public static string RemoveImageFromProjectTitle {
            get {
                return ResourceManager.GetString("RemoveImageFromProjectTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Retirer les images du projet.
        /// </summary>
        public static string RemoveImagesFromProjectTitle {
            get {
                return ResourceManager.GetString("RemoveImagesFromProjectTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Retirer les images.
        /// </summary>
        public static string RemoveImagesTitle {
            get {
                return ResourceManager.GetString("RemoveImagesTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Retirer l&apos;image.
        /// </summary>
        public static string RemoveImageTitle {
            get {
                return ResourceManager.GetString("RemoveImageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Dés-installer ce module supprimera les réglages associés des projets sélectionnés.
        ///
        ///Etes-vous sûr de vouloir supprimer ce module ?.
        /// </summary>
        public static string RemoveOpticsModuleMessage {
            get {
                return ResourceManager.GetString("RemoveOpticsModuleMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Dés-installer ce module supprimera les réglages associés des projets sélectionnés.
        ///
        ///Etes-vous sûr de vouloir supprimer tous ces modules ?.
        /// </summary>
        public static string RemoveOpticsModulesMessage {
            get {
                return ResourceManager.GetString("RemoveOpticsModulesMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer modules.
        /// </summary>
        public static string RemoveOpticsModulesTitle {
            get {
                return ResourceManager.GetString("RemoveOpticsModulesTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer module.
        /// </summary>
        public static string RemoveOpticsModuleTitle {
            get {
                return ResourceManager.GetString("RemoveOpticsModuleTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Retirer les copies.
        /// </summary>
        public static string RemoveVirtualCopiesTitle {
            get {
                return ResourceManager.GetString("RemoveVirtualCopiesTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisé semblable à anciennement «&#160;Retirer la copie virtuelle&#160;».
        /// </summary>
        public static string RemoveVirtualCopyTitle {
            get {
                return ResourceManager.GetString("RemoveVirtualCopyTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Renommer.
        /// </summary>
        public static string RenameTitle {
            get {
                return ResourceManager.GetString("RenameTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur lors du rendu de l&apos;image {0} (Code d&apos;erreur : {1}).
        /// </summary>
        public static string RenderingError {
            get {
                return ResourceManager.GetString("RenderingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Réinitialiser ?.
        /// </summary>
        public static string Reset {
            get {
                return ResourceManager.GetString("Reset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mise à zéro.
        /// </summary>
        public static string ResetSettings {
            get {
                return ResourceManager.GetString("ResetSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mettre les réglages à 0.
        /// </summary>
        public static string ResetSettingsTooltip {
            get {
                return ResourceManager.GetString("ResetSettingsTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à LandeZa Optics Pro redémarre.
        /// </summary>
        public static string Restart {
            get {
                return ResourceManager.GetString("Restart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Dossiers LandeZa Optics v11 (*.dop11;*.dop)|*.dop11,*.dop|JSON Metadata Files (*.dopj11)|*.dopj11|Export LandeZa Optics (*.dopx)|*.dopx|DOP11 Optics Proof (*.dopj11)|*.dopj11.
        /// </summary>
        public static string RestoreBaseFilterFmt {
            get {
                return ResourceManager.GetString("RestoreBaseFilterFmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Dossiers LandeZa Optics v7 *.dop7|*.dop7|LandeZa Optics basic filter *.dob|*.dob|LandeZa Optics v7 export *.dox7|*.dox7|All files *.*|*.*.
        /// </summary>
        public static string RestoreBaseFilterv7Fmt {
            get {
                return ResourceManager.GetString("RestoreBaseFilterv7Fmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Relancer.
        /// </summary>
        public static string Retry {
            get {
                return ResourceManager.GetString("Retry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Parcourir.
        /// </summary>
        public static string Review_Browse {
            get {
                return ResourceManager.GetString("Review_Browse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Révision.
        /// </summary>
        public static string Revision {
            get {
                return ResourceManager.GetString("Revision", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à {0} * R:{1}% G:{2}% B{3}%.
        /// </summary>
        public static string RGBInfo_Fmt {
            get {
                return ResourceManager.GetString("RGBInfo_Fmt", resourceCulture);
            }
        }
        
        public static string RoadmapWebsiteURL {
            get {
                return ResourceManager.GetString("RoadmapWebsiteURL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sauvegarder.
        /// </summary>
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sauvegarder sous.
        /// </summary>
        public static string SaveAs {
            get {
                return ResourceManager.GetString("SaveAs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sauvegarder sidecar.
        /// </summary>
        public static string SaveSidecar {
            get {
                return ResourceManager.GetString("SaveSidecar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Recherche.
        /// </summary>
        public static string SearchShortcut {
            get {
                return ResourceManager.GetString("SearchShortcut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Veuillez sélectionner le dossier de téléchargement des modules LandeZa.
        /// </summary>
        public static string SelectDownloadFolder {
            get {
                return ResourceManager.GetString("SelectDownloadFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Envoyer.
        /// </summary>
        public static string Send {
            get {
                return ResourceManager.GetString("Send", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Description.
        /// </summary>
        public static string ShorcutDescriptionHeader {
            get {
                return ResourceManager.GetString("ShorcutDescriptionHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Raccourci.
        /// </summary>
        public static string ShorcutValueHeader {
            get {
                return ResourceManager.GetString("ShorcutValueHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Base de données.
        /// </summary>
        public static string ShortcutDatabase {
            get {
                return ResourceManager.GetString("ShortcutDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Afficher l&apos;image de référence.
        /// </summary>
        public static string ShortcutDisplayReferenceImage {
            get {
                return ResourceManager.GetString("ShortcutDisplayReferenceImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ancre / Désancre le panneau des miniatures.
        /// </summary>
        public static string ShortcutDock {
            get {
                return ResourceManager.GetString("ShortcutDock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Gestionnaire de fichiers.
        /// </summary>
        public static string ShortcutFileSystem {
            get {
                return ResourceManager.GetString("ShortcutFileSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Plein écran.
        /// </summary>
        public static string ShortcutFullscreen {
            get {
                return ResourceManager.GetString("ShortcutFullscreen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Visionneuse Plein écran.
        /// </summary>
        public static string ShortcutFullscreenViewer {
            get {
                return ResourceManager.GetString("ShortcutFullscreenViewer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Outil main active/désactive.
        /// </summary>
        public static string ShortcutHandTool {
            get {
                return ResourceManager.GetString("ShortcutHandTool", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Informations de l&apos;image.
        /// </summary>
        public static string ShortcutImageProperties {
            get {
                return ResourceManager.GetString("ShortcutImageProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Barre d&apos;espace.
        /// </summary>
        public static string ShortcutKeySpaceBar {
            get {
                return ResourceManager.GetString("ShortcutKeySpaceBar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Afficher/Cacher toutes les palettes.
        /// </summary>
        public static string ShortcutMaskAllPalettes {
            get {
                return ResourceManager.GetString("ShortcutMaskAllPalettes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Prendre en compte automatiquement les fichier sidecar au chargement des images.
        /// </summary>
        public static string ShortcutShowHideProject {
            get {
                return ResourceManager.GetString("ShortcutShowHideProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Afficher/Cacher le panneau de gauche.
        /// </summary>
        public static string ShortcutShowHideTreeSide {
            get {
                return ResourceManager.GetString("ShortcutShowHideTreeSide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Zoom -.
        /// </summary>
        public static string ShortcutZoomMinus {
            get {
                return ResourceManager.GetString("ShortcutZoomMinus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Zoom +.
        /// </summary>
        public static string ShortcutZoomPlus {
            get {
                return ResourceManager.GetString("ShortcutZoomPlus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Taille.
        /// </summary>
        public static string Size {
            get {
                return ResourceManager.GetString("Size", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mise à jour logicielle....
        /// </summary>
        public static string SoftwareUpdateWindowTitle {
            get {
                return ResourceManager.GetString("SoftwareUpdateWindowTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Trier images.
        /// </summary>
        public static string SortImages {
            get {
                return ResourceManager.GetString("SortImages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Statut.
        /// </summary>
        public static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aller au résumé.
        /// </summary>
        public static string SummaryContentLongTooTip {
            get {
                return ResourceManager.GetString("SummaryContentLongTooTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aller au résumé.
        /// </summary>
        public static string SummaryContentShortTooTip {
            get {
                return ResourceManager.GetString("SummaryContentShortTooTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Super RAW : utiliser les images RAW multiples to obtenir de meilleures performances (si des images adjacentes sont disponibles).
        /// </summary>
        public static string SuperRawFlagTooltip {
            get {
                return ResourceManager.GetString("SuperRawFlagTooltip", resourceCulture);
            }
        }
        
        public static string SupportWebsiteURL {
            get {
                return ResourceManager.GetString("SupportWebsiteURL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Importer.
        /// </summary>
        public static string TabImport {
            get {
                return ResourceManager.GetString("TabImport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aperçu.
        /// </summary>
        public static string TabPreview {
            get {
                return ResourceManager.GetString("TabPreview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à xSidecar existe déjà.
        /// </summary>
        public static string TheSidecarFileAlreadyExists {
            get {
                return ResourceManager.GetString("TheSidecarFileAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Impossible de charger l&apos;image..
        /// </summary>
        public static string ThumbLoadError_Txt {
            get {
                return ResourceManager.GetString("ThumbLoadError_Txt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ecart.
        /// </summary>
        public static string Thumbnail_M90 {
            get {
                return ResourceManager.GetString("Thumbnail_M90", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ouvrir l&apos;image originale.
        /// </summary>
        public static string Thumbnail_OpenImageOriginal {
            get {
                return ResourceManager.GetString("Thumbnail_OpenImageOriginal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ouvrir les images originales.
        /// </summary>
        public static string Thumbnail_OpenImagesOriginal {
            get {
                return ResourceManager.GetString("Thumbnail_OpenImagesOriginal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Holding.
        /// </summary>
        public static string Thumbnail_P90 {
            get {
                return ResourceManager.GetString("Thumbnail_P90", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Note.
        /// </summary>
        public static string Thumbnail_Rating {
            get {
                return ResourceManager.GetString("Thumbnail_Rating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Rotation.
        /// </summary>
        public static string Thumbnail_Rotation {
            get {
                return ResourceManager.GetString("Thumbnail_Rotation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Reset.
        /// </summary>
        public static string Thumbnail_Rotation_Reset {
            get {
                return ResourceManager.GetString("Thumbnail_Rotation_Reset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Tourner à gauche.
        /// </summary>
        public static string Thumbnail_Rotation_RotateLeft {
            get {
                return ResourceManager.GetString("Thumbnail_Rotation_RotateLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Tourner à droite.
        /// </summary>
        public static string Thumbnail_Rotation_RotateRight {
            get {
                return ResourceManager.GetString("Thumbnail_Rotation_RotateRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Montrer dans l&apos;explorateur.
        /// </summary>
        public static string Thumbnail_ShowFile {
            get {
                return ResourceManager.GetString("Thumbnail_ShowFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Montrer le fichier de sortie.
        /// </summary>
        public static string Thumbnail_ShowOutputFile {
            get {
                return ResourceManager.GetString("Thumbnail_ShowOutputFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Cache de la miniature.
        /// </summary>
        public static string ThumbnailCache {
            get {
                return ResourceManager.GetString("ThumbnailCache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Miniatures.
        /// </summary>
        public static string Thumbnails {
            get {
                return ResourceManager.GetString("Thumbnails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Utiliser les fichiers xSidecar ou refaire les exports des images pour prendre en compte les réglages xLANDEZA dans ces images : leurs codes deviendrons bleus..
        /// </summary>
        public static string TipProcessingProcessedToUpdate {
            get {
                return ResourceManager.GetString("TipProcessingProcessedToUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Télécharger les modules.
        /// </summary>
        public static string TitleDownload {
            get {
                return ResourceManager.GetString("TitleDownload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à EXIF.
        /// </summary>
        public static string TitleExifInformation {
            get {
                return ResourceManager.GetString("TitleExifInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Traitement.
        /// </summary>
        public static string TitleProcessing {
            get {
                return ResourceManager.GetString("TitleProcessing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Source.
        /// </summary>
        public static string TitleSourceImage {
            get {
                return ResourceManager.GetString("TitleSourceImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Précedemment.
        /// </summary>
        public static string ToolBefore {
            get {
                return ResourceManager.GetString("ToolBefore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Non-triées.
        /// </summary>
        public static string Unsorted {
            get {
                return ResourceManager.GetString("Unsorted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une mise à jour de l&apos;application est disponible..
        /// </summary>
        public static string Update_Available {
            get {
                return ResourceManager.GetString("Update_Available", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur est survenue lors de la recherche de mise à jour..
        /// </summary>
        public static string Update_Error {
            get {
                return ResourceManager.GetString("Update_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Pas de nouvelle version LandeZa Optics Pro disponible pour le moment, vérifiez de nouveau à une date ultérieure, merci.
        /// </summary>
        public static string Update_NoUpdate {
            get {
                return ResourceManager.GetString("Update_NoUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Version.
        /// </summary>
        public static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à en attente.
        /// </summary>
        public static string Waiting {
            get {
                return ResourceManager.GetString("Waiting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Attention.
        /// </summary>
        public static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        
        public static string Web_FAQLink {
            get {
                return ResourceManager.GetString("Web_FAQLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à LandeZa OP Espace de travail {0}.
        /// </summary>
        public static string Workspace_DefaultSaveNameFmt {
            get {
                return ResourceManager.GetString("Workspace_DefaultSaveNameFmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Veuillez confirmer la suppression de l&apos;espace de travail &apos;{0}&apos;.
        ///
        ///Vous serez obligé de redémarrer LandeZa Optics Pro pour que les changements s&apos;effectuent..
        /// </summary>
        public static string Workspace_DeleteQuestion {
            get {
                return ResourceManager.GetString("Workspace_DeleteQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer l&apos;espace de travail ?.
        /// </summary>
        public static string Workspace_DeleteTitle {
            get {
                return ResourceManager.GetString("Workspace_DeleteTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le nom de l&apos;espace ne doit pas être vide.
        /// </summary>
        public static string Workspace_EmptyNameError {
            get {
                return ResourceManager.GetString("Workspace_EmptyNameError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sauvegarder l&apos;espace de travail ?.
        /// </summary>
        public static string Workspace_SaveTitle {
            get {
                return ResourceManager.GetString("Workspace_SaveTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Effacer.
        /// </summary>
        public static string WorkspaceDelete {
            get {
                return ResourceManager.GetString("WorkspaceDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Créer un espace de travail.
        /// </summary>
        public static string WorkspaceSave {
            get {
                return ResourceManager.GetString("WorkspaceSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Voulez-vous le remplacer ?.
        /// </summary>
        public static string WouldYouLikeToReplaceIt {
            get {
                return ResourceManager.GetString("WouldYouLikeToReplaceIt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Assignez une note de 1 à 5 étoiles à votre image (stockée en XMP dans la base landeza) utilisez le symbole moins pour retirer la note .
        /// </summary>
        public static string XmpRatingToolTip {
            get {
                return ResourceManager.GetString("XmpRatingToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à fichiers XSidecar créés.
        /// </summary>
        public static string XSidecarFilesCreated {
            get {
                return ResourceManager.GetString("XSidecarFilesCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à fichiers XSidecar chargés : .
        /// </summary>
        public static string XSidecarFilesLoaded {
            get {
                return ResourceManager.GetString("XSidecarFilesLoaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Oui.
        /// </summary>
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Oui pour tous.
        /// </summary>
        public static string YesToAll {
            get {
                return ResourceManager.GetString("YesToAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à {0} module(s) ambigu(s).
        /// </summary>
        public static string BoxLandeZaModuleFormatForAmbiguous {
            get {
                return ResourceManager.GetString("BoxLandeZaModuleFormatForAmbiguous", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à {0} module(s) à télécharger.
        /// </summary>
        public static string BoxLandeZaModuleFormatForMissing {
            get {
                return ResourceManager.GetString("BoxLandeZaModuleFormatForMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Fichiers déjà existants.
        /// </summary>
        public static string CheckAlreadyExistingFiles {
            get {
                return ResourceManager.GetString("CheckAlreadyExistingFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Réglages de sortie.
        /// </summary>
        public static string CheckOutputSettings {
            get {
                return ResourceManager.GetString("CheckOutputSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous utilisez la version d'essai {0}. Passer à l'édition Essential ?.
        /// </summary>
        public static string ConfirmProductSwitchDemoEssential {
            get {
                return ResourceManager.GetString("ConfirmProductSwitchDemoEssential", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous utilisez la version d'essai {0}. Passer à l'édition Expert ?.
        /// </summary>
        public static string ConfirmProductSwitchDemoExpert {
            get {
                return ResourceManager.GetString("ConfirmProductSwitchDemoExpert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Masquer les détails.
        /// </summary>
        public static string DetailsHide {
            get {
                return ResourceManager.GetString("DetailsHide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Afficher les détails.
        /// </summary>
        public static string DetailsShow {
            get {
                return ResourceManager.GetString("DetailsShow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le nom du format de sortie ne peut pas être vide..
        /// </summary>
        public static string EmptyOutputSettingName {
            get {
                return ResourceManager.GetString("EmptyOutputSettingName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à fr.
        /// </summary>
        public static string FirstSteps_BaseLangDir {
            get {
                return ResourceManager.GetString("FirstSteps_BaseLangDir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le suffixe contient un caractère non valide..
        /// </summary>
        public static string OutputSettingsErrorInvalidCharInSuffix {
            get {
                return ResourceManager.GetString("OutputSettingsErrorInvalidCharInSuffix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Chemin ou nom de fichier non valide..
        /// </summary>
        public static string OutputSettingsErrorInvalidPathOrFileName {
            get {
                return ResourceManager.GetString("OutputSettingsErrorInvalidPathOrFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à http://127.0.0.1/presentation.
        /// </summary>
        public static string Presentation_Url {
            get {
                return ResourceManager.GetString("Presentation_Url", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Lancer le traitement.
        /// </summary>
        public static string ProcessingStartMenu {
            get {
                return ResourceManager.GetString("ProcessingStartMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le traitement est suspendu. {0} l'arrête, {1} le reprend..
        /// </summary>
        public static string ProcessingStopHeader {
            get {
                return ResourceManager.GetString("ProcessingStopHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Reprendre.
        /// </summary>
        public static string Resume {
            get {
                return ResourceManager.GetString("Resume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Bienvenue dans {0}.
        /// </summary>
        public static string WelcomeScreen_WindowTitleFmt {
            get {
                return ResourceManager.GetString("WelcomeScreen_WindowTitleFmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   La chaîne localisée semblable à Annuler l'export {0} ?, formatée avec arg0.
        /// </summary>
        public static string ExportCancelFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("ExportCancelFormat", resourceCulture), arg0);
        }
        
        /// <summary>
        ///   La chaîne localisée semblable à Exporter avec {0}, formatée avec arg0.
        /// </summary>
        public static string ExportWithFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("ExportWithFormat", resourceCulture), arg0);
        }
        
        /// <summary>
        ///   Recherche une image de type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ico_zoom_less {
            get {
                object obj = ResourceManager.GetObject("ico_zoom_less", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Recherche une image de type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ico_zoom_more {
            get {
                object obj = ResourceManager.GetObject("ico_zoom_more", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Recherche une image de type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap main_curseur {
            get {
                object obj = ResourceManager.GetObject("main_curseur", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
