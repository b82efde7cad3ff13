using System;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.UI.WpfCommands.ImageCommands;
using Moq;
using PelveNex.Extensibility;
using Solvanex.UI.Commands;
using Xunit;

namespace GartaRix.Tests
{
    /// <summary>
    /// The customize context service (062's, over the preview service): one selected image's
    /// context; it records what is applied.
    /// </summary>
    public class TestCustomizeContextExport
    {
        public static readonly ICustomizeContext Selected = Mock.Of<ICustomizeContext>();
        private static readonly ICustomizeContextService service = Mock.Of<ICustomizeContextService>(s => s.GetSelectedItemsContexts() == new[] { Selected });

        [Export(typeof(ICustomizeContextService))]
        public ICustomizeContextService Service => service;
    }

    /// <summary>A visual preset clicked (job H1): its popup sends its IPreset to the "ApplyPresetCommand" export.</summary>
    public class VisualPresetTests
    {
        [Fact]
        public void AVisualPresetIsAppliedToTheCurrentAndTheSelectedImages()
        {
            var locator = TestProgram.Locator;
            foreach (var type in new[] { typeof(ApplyPresetFolderElementCommand), typeof(TestCustomizeContextExport) })
            {
                Assert.True(ServiceLocatorInitializer.Registry.RegisterType(type));
            }
            var preset = Mock.Of<IPreset>();
            // As the command's route hands it the popup's parameter.
            var args = Activator.CreateInstance(typeof(ExecutedRoutedEventArgs));
            args.GetType().GetProperty("Parameter").SetValue(args, preset);

            typeof(BaseCommand).GetMethod("ExecutedRoutedEvent", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(locator.GetModule<BaseCommand>("ApplyPresetCommand"), new[] { null, args });

            var service = Mock.Get(locator.GetModule<ICustomizeContextService>());
            service.Verify(s => s.ApplySettingsToContext(preset));
            service.Verify(s => s.ApplySettingsToContext(TestCustomizeContextExport.Selected, preset));
        }
    }
}
