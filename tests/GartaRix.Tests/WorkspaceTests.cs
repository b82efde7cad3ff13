using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Services;
using LandeZa.OpticsPro.UI.Commands.WorkspaceCommands;
using LandeZa.OpticsPro.UI.FineTune.Palettes;
using PelveNex.Extensibility;
using ProgramTestSupport;
using Solvanex.UI.Commands;
using Xunit;
using Workspace = LandeZa.OpticsPro.UI.Workspace.Workspace;

namespace GartaRix.Tests
{
    /// <summary>
    /// The palettes' workspaces: the workspace service and its commands from the
    /// locator; the test plays the palette frame (FineTuneFrame, WPF-bound), which fills a
    /// workspace being saved and lays the palettes out from the workspace applied.
    /// </summary>
    public class WorkspaceTests
    {
        [Fact]
        public void ASavedWorkspaceIsFoundAtTheNextStartAndAppliedAsSaved()
        {
            var locator = TestProgram.Locator;
            foreach (var type in new[] { typeof(WorkspaceService), typeof(WorkspaceApplyCommand), typeof(WorkspaceSaveCommand), typeof(WorkspaceDeleteCommand) })
            {
                Assert.True(ServiceLocatorInitializer.Registry.RegisterType(type));
            }
            var service = locator.GetService<IWorkspaceService>();
            service.InitService();
            // With no workspace of the user, the built-in one.
            Assert.Equal("Standard", service.CurrentName);
            Assert.True(service.CurrentWorkspaceIsSystem);

            // The frame's layout: the histogram docked, hidden, on the left; the colour palette
            // floating, expanded.
            service.WorkspaceSaving += saving =>
            {
                var workspace = (Workspace)saving;
                var site = new Workspace.DockSite { DockPosition = Dock.Left, Visibility = Visibility.Visible };
                site.Palettes.Add(new Workspace.Palette { PaletteType = PaletteType.Histo, Visibility = Visibility.Hidden });
                workspace.DockSites.Add(site);
                workspace.Palettes.Add(new Workspace.Palette { PaletteType = PaletteType.Correction, CorrectionType = CorrectionType.Color, Floating = true, Expanded = true, FloatingPosition = new Point(120, 80) });
            };
            service.SaveWorkspace("Portrait", false);
            Assert.True(File.Exists(Path.Combine(TestApplicationPaths.Root, "Workspaces", "Portrait.xml")));

            // The next start reads it from the user's workspaces; applying it hands the frame the
            // saved layout.
            var next = new WorkspaceService(locator.GetModule<BaseCommand>("WorkspaceApplyCommand"), locator.GetModule<BaseCommand>("WorkspaceSaveCommand"),
                locator.GetModule<BaseCommand>("WorkspaceDeleteCommand"), new TestApplicationPaths(), new TestActivationService());
            next.InitService();
            var portrait = next.AvailableWorkspaces.Single(w => w.Name == "Portrait");
            Assert.False(portrait.IsSystem);
            Workspace applied = null;
            next.WorkspaceChanged += w => applied = (Workspace)w;
            Assert.True(next.ChangeWorkspace(portrait));
            Assert.Equal("Portrait", next.CurrentName);

            var dockSite = applied.DockSites.Single();
            Assert.Equal(Dock.Left, dockSite.DockPosition);
            var docked = dockSite.Palettes.Single();
            Assert.Equal(PaletteType.Histo, docked.PaletteType);
            Assert.Equal(Visibility.Hidden, docked.Visibility);
            var floating = applied.Palettes.Single();
            Assert.Equal(CorrectionType.Color, floating.CorrectionType);
            Assert.True(floating.Floating && floating.Expanded);
            Assert.Equal(new Point(120, 80), floating.FloatingPosition);

            // The built-in workspace can't be deleted.
            Assert.False(next.DeleteWorkspace("Standard"));
        }
    }
}
