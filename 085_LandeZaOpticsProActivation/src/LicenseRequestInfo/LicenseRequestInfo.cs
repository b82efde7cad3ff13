#region

using System.Threading;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Activation.Properties;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;

#endregion

namespace LandeZa.OpticsPro.Activation.LicenseRequestInfo
{
    /// <summary>
    /// </summary>
    public abstract class LicenseRequestInfoBase : ILicenseRequestInfo
    {
        #region Fields

        /// <summary>
        /// Read once in the constructor, so every request built from this object carries the same
        /// host id even if the service later reports another.
        /// </summary>
        private readonly string hostId;

        #endregion

        #region Constructors

        /// <summary>
        /// </summary>
        /// <param name="productName"></param>
        /// <param name="productVersion"></param>
        protected LicenseRequestInfoBase(string productName, string productVersion)
        {
            // The cast to the concrete ActivationService is needed to reach FeatureManager;
            // construction throws if the located module is of another type.
            var activationService = (ActivationService)ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IActivationService>(null);

            // Resolved before the name and version are stored, so a failing service lookup aborts
            // construction before any property is set.
            this.hostId = activationService.FeatureManager.GetHostId();
            this.ProductName = productName;
            this.ProductVersion = productVersion;
        }

        #endregion

        #region  Properties

        /// <summary>
        /// </summary>
        public abstract string LicenseRequest { get; }

        /// <summary>
        /// </summary>
        public string ProductName { get; private set; }

        /// <summary>
        /// </summary>
        public string ProductVersion { get; private set; }

        /// <summary>
        /// </summary>
        public string HostId => this.hostId;

        #endregion
    }


    /// <summary>
    /// </summary>
    public class LicenseRequestInfo : LicenseRequestInfoBase, IActivationLicenseRequestInfo
    {
        #region Constructors

        /// <summary>
        /// </summary>
        /// <param name="productName"></param>
        /// <param name="productVersion"></param>
        /// <param name="activationCode"></param>
        public LicenseRequestInfo(string productName, string productVersion, string activationCode)
            : base(productName, productVersion)
        {
            // Kept for callers only: the online request text does not include the activation code,
            // unlike the manual one.
            this.ActivationCode = activationCode;
        }

        #endregion

        #region  Properties

        /// <summary>
        /// </summary>
        public string ActivationCode { get; private set; }

        /// <remarks>Cette propriété ne peut pas être traduite car elle génère la requete envoyée par l'utilisateur pour obtenir son fichier licence</remarks>
        public override string LicenseRequest => string.Format(Resources.LicenseRequestTemplate, this.ProductName, this.ProductVersion, this.HostId);

        #endregion
    }

    /// <summary>
    /// </summary>
    public class LicenseRequestInfoDemo : LicenseRequestInfoBase, IDemoLicenseRequestInfo
    {
        #region Constructors

        /// <summary>
        /// </summary>
        /// <param name="productName"></param>
        /// <param name="productVersion"></param>
        /// <param name="mail"></param>
        /// <param name="country"></param>
        /// <param name="subscribeNewsLetter"></param>
        public LicenseRequestInfoDemo(string productName, string productVersion, string mail, string country,
            bool subscribeNewsLetter)
            : base(productName, productVersion)
        {
            // Email, country and newsletter choice are carried beside the request text; the demo
            // request string itself holds only product, version and host id.
            this.Email = mail;
            this.Country = country;
            this.SubscribeNewsletter = subscribeNewsLetter;
        }

        #endregion

        #region  Properties

        /// <summary>
        /// </summary>
        public string Email { get; private set; }

        /// <summary>
        /// </summary>
        public bool SubscribeNewsletter { get; private set; }

        /// <summary>
        /// </summary>
        public string Country { get; private set; }

        /// <summary>
        /// </summary>
        public string Language => Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;

        /// <remarks>Cette propriété ne peut pas être traduite car elle génère la requete envoyée par l'utilisateur pour obtenir son fichier licence</remarks>
        public override string LicenseRequest
            => string.Format(Resources.LicenseDemoRequestTemplate, this.ProductName, this.ProductVersion, this.HostId);

        #endregion
    }

    /// <summary>
    /// </summary>
    public class LicenseRequestInfoManual : LicenseRequestInfoBase, IActivationLicenseRequestInfo
    {
        #region Constructors

        /// <summary>
        /// </summary>
        /// <param name="productName"></param>
        /// <param name="productVersion"></param>
        /// <param name="activationCode"></param>
        public LicenseRequestInfoManual(string productName, string productVersion, string activationCode)
            : base(productName, productVersion)
        {
            // The manual request embeds this code as the fourth template argument, e.g. "(Product:
            // P - Version: 2 - HostId: H - ActivationCode: C)".
            this.ActivationCode = activationCode;
        }

        #endregion

        #region  Properties

        /// <summary>
        /// </summary>
        public string ActivationCode { get; private set; }

        /// <remarks>Cette propriété ne peut pas être traduite car elle génère la requete envoyée par l'utilisateur pour obtenir son fichier licence</remarks>
        public override string LicenseRequest => string.Format(Resources.LicenseRequestTemplateManual, this.ProductName, this.ProductVersion,
            this.HostId, this.ActivationCode);

        #endregion
    }
}
