using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.ReflectionModel;
using System.Linq;
using System.Reflection;
using LandeZa.OpticsPro.UI.Commands.ViewerCommands;
using LandeZa.OpticsPro.UI.WpfCommands.MainCommands;
using Xunit;

namespace GartaRix.Tests
{
    /// <summary>
    /// The main window's keys: MainWindowService.BindCommands binds, through
    /// CommandBinder.BindCommands&lt;T&gt;, every command the locator gives under T's contract. The
    /// commands need WPF to be made, so the test asks the program's viewer and main commands, as MEF
    /// parts, which of them that lookup finds.
    /// </summary>
    public class MainWindowCommandTests
    {
        private static readonly TypeCatalog Commands = new TypeCatalog(LoadableTypes().Where(t =>
            t.Namespace == typeof(ViewerCommand).Namespace || t.Namespace == typeof(MainCommand).Namespace));

        private static Type[] LoadableTypes()
        {
            try
            {
                return typeof(MainCommand).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }

        /// <summary>The parts the locator's GetModules&lt;T&gt;(null) (GetExportedValues) finds.</summary>
        private static string[] BoundUnder<T>()
        {
            var import = new ContractBasedImportDefinition(AttributedModelServices.GetContractName(typeof(T)), AttributedModelServices.GetTypeIdentity(typeof(T)),
                null, ImportCardinality.ZeroOrMore, false, false, CreationPolicy.Any);
            return Commands.GetExports(import).Select(e => ReflectionModelServices.GetPartType(e.Item1).Value.Name).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void TheZoomKeysAndSingleViewAreBoundOnTheMainWindow()
        {
            // F3, F4, Ctrl+Add, Ctrl+Subtract (and the zoom control's Fit button, routed to the window).
            Assert.Equal(new[] { "Zoom100PerCentCommand", "ZoomFitCommand", "ZoomInCommand", "ZoomOutCommand" }, BoundUnder<BaseZoomCommand>());
            // Ctrl+T goes back from dual view.
            Assert.Contains("SingleDualViewCommand", BoundUnder<MainCommand>());
        }
    }
}
