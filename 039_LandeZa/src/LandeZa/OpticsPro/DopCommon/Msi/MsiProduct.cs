/*
 * Wraps an installed Windows Installer product identified by its product code. Version and
 * language are queried from the installer on every property read rather than cached, and the
 * install state comes from MsiQueryProductState. Uninstalling runs a quiet msiexec through a
 * supplied process runner. Creating the object queries nothing, so a bad or absent product code
 * shows up only when a property is read.
 */
namespace LandeZa.OpticsPro.DopCommon.Msi {
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Text;
    using PelveNex.Logger.Extension;
    using Interfaces;
    using Interfaces.Msi;
    using PostSharp.Patterns.Contracts;
    using static PelveNex.Interop.Msi;


    public class MsiProduct : IMsiProduct {

        #region Public API
        public MsiProduct([Required] string productCode) {
            this.productCode = productCode;
        }

        /// <summary>
        /// Each read calls into the installer again, so two reads can differ if the product changes
        /// between them.
        /// </summary>
        public Version Version {
            get {
                UpdateVersion();
                return productVersion;
            }
        }

        public int Language {
            get {
                UpdateLanguage();
                return productLanguage;
            }
        }

        public void Uninstall([NotNull] IProcessRunner processRunner) {
            // Produces the command line 'msiexec /quiet /x {productCode}', with the code passed as
            // given.
            processRunner.Execute(new ProcessStartInfo(msiexec, string.Join(" ", msiQuietMode, msiUninstallProductMode, productCode)));
        }

        public INSTALLSTATE GetState() {
            return MsiQueryProductState(productCode);
        }
        #endregion


        private void UpdateVersion() {
            try {
                int bufferSize = 512;

                var buffer = new StringBuilder(bufferSize);
                // The buffer starts at 512 characters; if the lookup leaves it empty or not in
                // version form, Version.Parse throws, and the exception is logged and rethrown to
                // the caller of the Version property.
                MsiGetProductInfo(productCode, msiProductVersionProperty, buffer, ref bufferSize);
                productVersion = Version.Parse(buffer.ToString());
            }
            catch (Exception ex) {
                Log.Helper.DopCommon().Error(ex, "Unable to read installed product version");
                throw;
            }
        }

        private void UpdateLanguage() {
            try {
                int bufferSize = 512;

                var buffer = new StringBuilder(bufferSize);
                MsiGetProductInfo(productCode, msiProductLanguageProperty, buffer, ref bufferSize);
                // The language arrives as decimal text, so "1033" becomes 1033; empty or
                // non-numeric text makes Int32.Parse throw, and that is logged and rethrown.
                productLanguage = Int32.Parse(buffer.ToString());
            }
            catch (Exception ex) {
                Log.Helper.DopCommon().Error(ex, "Unable to read installed product language");
                throw;
            }
        }

        private const string msiexec = "msiexec";
        private const string msiQuietMode = "/quiet";
        private const string msiUninstallProductMode = "/x";
        private const string msiProductVersionProperty = "VersionString";
        private const string msiProductLanguageProperty = "Language";

        private readonly string productCode;
        private Version productVersion;
        private int productLanguage;
    }
}
