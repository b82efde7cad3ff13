/*
 * Opens the local user guide when the command fires; the base constructor binds it to F1. The help
 * path is built from the executable folder and a resource path. It is started directly, falls back
 * to the Windows Open With dialog, and is logged if both fail. Analytics is recorded either way.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows.Input;
using LandeZa.OpticsPro.DopCommon.Helpers;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Properties;
using PelveNex.Extensibility.Attributes;
using PelveNex.Logger.Extension;
using Solvanex.Analytics.Interfaces;
using PostSharp.Patterns.Diagnostics;

namespace LandeZa.OpticsPro.UI.WpfCommands.MainCommands
{
    [ExportModuleType("OpenHelpCommand", typeof (Solvanex.UI.Commands.BaseCommand))]
    public class OpenHelpCommand : MainCommand
    {
        private readonly IApplicationPaths applicationPaths;
        private readonly IAnalyticsService analyticsService;

        /// <summary>
        /// The MEF importing constructor requires both services and throws on a null one, so
        /// ExecutedRoutedEvent uses them without checks.
        /// </summary>
        [ImportingConstructor]
        public OpenHelpCommand(IApplicationPaths applicationPaths, IAnalyticsService analyticsService) : base(Key.F1)
        {
            if (applicationPaths == null)
            {
                throw new ArgumentNullException("applicationPaths");
            }
            if (analyticsService == null)
            {
                throw new ArgumentNullException("analyticsService");
            }

            this.applicationPaths = applicationPaths;
            this.analyticsService = analyticsService;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            var helpFilePath = Path.Combine(applicationPaths.ExecutablePath, Resources.MenuOpenHelpPath);
            // GetFullPath resolves segments such as ".." in the combined path; for example, C:\App
            // with ..\Docs\Guide.pdf becomes C:\Docs\Guide.pdf.
            helpFilePath = Path.GetFullPath(helpFilePath);
            
            // The first Process opens the help file normally
            // The second Process is fall-back to a command which prompt a window to select an open program
            if (!ProcessHelper.Instance.TryStart(helpFilePath, null)
                && !ProcessHelper.Instance.TryStart("rundll32.exe", "shell32.dll, OpenAs_RunDLL " + helpFilePath))
            {
                Log.Helper.IO().Error("Unable to open help file {0}", helpFilePath);
            }

            // A null command parameter is tracked as Shortcut and any other value as Menu, so this
            // assumes the F1 gesture arrives without a parameter.
            IDictionary<string, object> analyticsValues = new Dictionary<string, object> { { "Method", e.Parameter == null ? "Shortcut" : "Menu" } };
            analyticsService.TrackValues("User guide opened", analyticsValues);
        }
    }
}
