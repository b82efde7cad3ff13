using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using LandeZa.OpticsPro;
using LandeZa.OpticsPro.Activation;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.Paths;
using Mono.Options;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.DopCor.CmdLineOptions;
using PelveNex.Extensibility;
using PelveNex.Logger;
using PelveNex.Profiles;
using Solvanex.Correction.ICC;

[assembly: InternalsVisibleTo("DopCor.Tests")]
// The file export tests run a job in-process, as DopCor.Tests does.
[assembly: InternalsVisibleTo("FileExport.Tests")]

namespace PelveNex.DopCor
{
    /// <summary>
    /// Start of DopCor.exe. ProcessingUnit runs it as "dopcor.exe --listening --port=N --timeout=S";
    /// the common switches are read first, then, in server mode, the server switches; the service
    /// is then hosted on net.pipe://localhost/DopCor/N/ until the client leaves or the idle timeout.
    /// </summary>
    internal static class Program
    {
        internal static int Main(string[] args)
        {
            int exitCode;
            var options = Parse(args, Console.Out, Console.Error, out exitCode);
            if (options == null)
                return exitCode;

            RegisterModules();
            ServiceLocatorInitializer.Initialize();
            return Remote.DopCor.Start(options) ? 0 : 1;
        }

        /// <summary>
        /// The modules the service reaches through the locator: the settings service and the
        /// output ICC correction (ImageSaver), the profiles (LoadProfile) and the activation that
        /// CameraBodyRestriction asks.
        /// </summary>
        internal static void RegisterModules()
        {
            ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(ICorrectionSettingsService).Assembly);
            ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(IICCCorrection).Assembly);
            ServiceLocatorInitializer.Registry.RegisterType(typeof(ProfilesManager));
            ServiceLocatorInitializer.Registry.RegisterType(typeof(CafListHelper));
            ServiceLocatorInitializer.Registry.RegisterType(typeof(ProfilesConfig));
            ServiceLocatorInitializer.Registry.RegisterType(typeof(DopProductDescription));
            ServiceLocatorInitializer.Registry.RegisterType(typeof(ApplicationPaths));
            ServiceLocatorInitializer.Registry.RegisterType(typeof(ActivationService));
        }

        /// <summary>
        /// Returns the server options, or null when nothing is to be started (help shown: exit
        /// code 0; wrong or missing switches: the error is written and the exit code is 2).
        /// </summary>
        internal static CmdLineOptionsServer Parse(string[] args, TextWriter output, TextWriter error, out int exitCode)
        {
            var showHelp = false;
            var options = new CmdLineOptionsBase();
            options.LogLevelChanged += SetLogLevel;
            var optionSet = new OptionSet();
            options.AddOptions(optionSet);
            optionSet.Add("h|help", "Show this help", a => showHelp = a != null);

            try
            {
                List<string> remaining = optionSet.Parse(args);
                if (!options.ServerMode)
                {
                    output = showHelp ? output : error;
                    if (!showHelp)
                        error.WriteLine("DopCor: no mode given; the server mode is -l|--listening.");
                    output.WriteLine("Usage: DopCor -l [OPTIONS]");
                    optionSet.WriteOptionDescriptions(output);
                    exitCode = showHelp ? 0 : 2;
                    return null;
                }

                var serverOptions = new CmdLineOptionsServer(options);
                var serverOptionSet = new OptionSet();
                serverOptions.AddOptions(serverOptionSet);
                remaining = serverOptionSet.Parse(remaining);
                if (showHelp)
                {
                    output.WriteLine("Usage: DopCor -l [OPTIONS]");
                    serverOptionSet.WriteOptionDescriptions(output);
                    exitCode = 0;
                    return null;
                }

                if (remaining.Count > 0)
                    throw new OptionException(string.Format("Unknown option: '{0}'", remaining[0]), remaining[0]);

                List<string> errors;
                if (!serverOptions.Validate(out errors))
                    throw new OptionException(string.Join(Environment.NewLine, errors), string.Empty);

                exitCode = 0;
                return serverOptions;
            }
            catch (OptionException e)
            {
                error.WriteLine("DopCor: " + e.Message);
                error.WriteLine("Try 'DopCor -l --help' for more information.");
                exitCode = 2;
                return null;
            }
        }

        /// <summary>
        /// --debug lowers every logging rule to Debug.
        /// </summary>
        static void SetLogLevel(LogLevel level)
        {
            // Without an NLog.config beside the program there is no rule to lower.
            if (NLog.LogManager.Configuration == null)
                return;
            foreach (var rule in NLog.LogManager.Configuration.LoggingRules)
                rule.EnableLoggingForLevels(NLog.LogLevel.FromString(level.ToString()), NLog.LogLevel.Fatal);
            NLog.LogManager.ReconfigExistingLoggers();
        }
    }
}
