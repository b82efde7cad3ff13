/*
 * When an application update is signalled, runs oclcheck.exe from the application's executable
 * folder with the arguments "-c ocl64.cache" through the injected process runner, without a shell
 * or window. The container supplies the paths and the runner when it builds the handler.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using Solvanex.ApplicationUpdate;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using PostSharp.Patterns.Contracts;

namespace Solvanex.ApplicationUpdate.OclCheck
{
    /// <summary>
    /// With the Shared policy, the composition container hands out one instance of this handler.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OclCheckUpdateHandler : AppSetupEventHub
    {
        private readonly IApplicationPaths applicationPaths;

        private readonly IProcessRunner processRunner;

        /// <summary>
        /// The logger is looked up again on every access, not cached in a field.
        /// </summary>
        protected ILogger Logger
        {
            get { return Log.Helper.ApplicationUpdate(); }
        }

        [ImportingConstructor]
        public OclCheckUpdateHandler([NotNull] IApplicationPaths applicationPaths, 
            [NotNull] IProcessRunner processRunner)
        {
            this.applicationPaths = applicationPaths;
            this.processRunner = processRunner;
        }

        public override void OnAppUpdate(Version version)
        {
            Logger.Debug("OclCheckUpdateHandler: Generate the ocl cache file");

            // The path is wrapped in double quotes, and the same quoted string is logged and used
            // as FileName.
            var ocl = string.Format("\"{0}\"", Path.Combine(this.applicationPaths.ExecutablePath, "oclcheck.exe"));
            
            Logger.Debug("OclCheckUpdateHandler: {0} {1}", ocl, "-c ocl64.cache");
            
            this.processRunner.Execute(
                new ProcessStartInfo
                {
                    FileName = ocl,
                    Arguments = "-c ocl64.cache",
                    UseShellExecute = false,
                    CreateNoWindow = true
                });
        }
    }
}
