/*
 * Reads the product version from an MSI database file once, at construction, and later launches
 * msiexec through a supplied process runner to install that file. The database is opened only
 * inside the constructor and closed again, so the object keeps just the path and the parsed
 * version.
 */
namespace LandeZa.OpticsPro.DopCommon.Msi {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using Microsoft.Deployment.WindowsInstaller;
    using PelveNex.Logger.Extension;
    using Interfaces;
    using Interfaces.Msi;
    using PostSharp.Patterns.Contracts;

    public class MsiPackage : IMsiPackage {

        public MsiPackage([Required] string packagePath) {
            this.packagePath = packagePath;
            try {
                // A missing or empty ProductVersion value throws, and the catch logs and rethrows
                // it, so no instance exists without a Version; Version.Parse also throws on text
                // with no dot, such as "5".
                using (var database = new Database(this.packagePath)) {
                    var rawVersion = database.ExecuteScalar("SELECT `Value` FROM `Property` WHERE `Property` = '{0}'", new object[] { msiProductVersionProperty }) as string;
                    if (string.IsNullOrEmpty(rawVersion)) {
                        throw new Exception(string.Format("Unable to read version from msi package '{0}'", this.packagePath));
                    }
                    Version = Version.Parse(rawVersion);
                }
            }
            catch (Exception ex) {
                Log.Helper.DopCommon().Error(ex);
                throw;
            }
        }

        public Version Version { get; }


        public void Install([NotNull] IProcessRunner processRunner, IEnumerable<string> arguments) {
            // Builds '/qb /i "path"' and, when arguments are given, appends them joined by spaces;
            // Union drops duplicates, so an argument repeated in the list is passed once.
            processRunner.Execute(arguments == null ? new ProcessStartInfo(msiexec, string.Join(" ", msiInstallProductBatchFileMode, string.Format("\"{0}\"", packagePath))) : new ProcessStartInfo(msiexec, string.Join(" ", new[] { msiInstallProductBatchFileMode, string.Format("\"{0}\"", packagePath) }.Union(arguments))));
        }

        private const string msiexec = "msiexec";
        private const string msiInstallProductBatchFileMode = "/qb /i";
        private const string msiProductVersionProperty = "ProductVersion";

        private readonly string packagePath;
    }
}
