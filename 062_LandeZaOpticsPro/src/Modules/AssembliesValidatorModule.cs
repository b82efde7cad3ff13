/*
 * Checks that a fixed list of files in the executable folder pass strong-name signature validation
 * against the token field. AreAssembliesValid runs this check on its first read, under a lock, and
 * caches the result in a nullable flag. Later reads return the cached value even if the files
 * change afterwards.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.Interfaces;
using LandeZaActivation.Helpers;

namespace LandeZa.OpticsPro.Modules
{
    using Services = PelveNex.Extensibility.Services;
    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AssembliesValidatorModule : ISharedModule
    {
        readonly object locker = new object();

        readonly List<string> assemblies = new List<string>
        {
            "DopActivation.dll",
            "GartaRix.exe",
            "DopCor.exe",
            "DopCorrectionEngine.Settings.dll",
        };

        /// <summary>
        /// Null means not checked yet; the first read of AreAssembliesValid sets it to true or
        /// false for the life of the instance.
        /// </summary>
        private bool? areAssembliesValid = null;

        readonly byte[] token = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        public AssembliesValidatorModule()
        {
            // Appended after the initializer list, giving five names that are checked in list
            // order.
            assemblies.Add("LandeZaActivation.dll");
        }

        public bool AreAssembliesValid
        {
            get
            {
                // The lock makes concurrent first reads run the check once, while the other
                // readers wait for its result.
                lock (locker)
                {
                    if (!areAssembliesValid.HasValue)
                    {
                        areAssembliesValid = CheckAssembliesValidity();
                    }

                    return areAssembliesValid.Value;
                }
            }
        }

        private bool CheckAssembliesValidity()
        {
            IApplicationPaths applicationPaths = Services.Helper.ServiceLocator().GetModule<IApplicationPaths>();

            foreach (var assemblyName in assemblies)
            {
                var assemblyPath = Path.Combine(applicationPaths.ExecutablePath, assemblyName);

                // The first file that fails stops the loop and makes the whole result false; a
                // true result needs every listed file to pass.
                if (!AssemblyValidator.ValidateStrongNameSignature(assemblyPath, token))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
