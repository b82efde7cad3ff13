using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using LandeZa.OpticsPro;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.UI.FineTune.Histogram;
using Moq;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.Extensibility;
using Solvanex.Correction.Common.Interfaces;
using Xunit;

namespace GartaRix.Tests
{
    /// <summary>The customize tab's histogram palette: its plug-in and what it counts.</summary>
    public class HistogramPaletteTests
    {
        /// <summary>
        /// What the palette plug-ins' base (098's CorrectionPluginBase) takes from the locator: the
        /// workspace service and the palettes' binding controller (062's and 098's, WPF-bound).
        /// </summary>
        public class PaletteHostExports
        {
            [Export(typeof(IWorkspaceService))]
            public IWorkspaceService Workspaces { get; } = new Mock<IWorkspaceService>().Object;

            [Export(typeof(IPaletteBindingController))]
            public IPaletteBindingController Palettes { get; } = new Mock<IPaletteBindingController>().Object;
        }

        /// <summary>Runs in a domain of its own: a locator of the program's correction plug-ins.</summary>
        public class ProgramPlugIns : MarshalByRefObject
        {
            public int Count(Guid identifier)
            {
                Type[] types;
                try
                {
                    types = typeof(AppStartup).Assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                // By name first: some classes beside them name WPF types that Mono can't load.
                foreach (var type in types.Where(t => t.Name.EndsWith("Plugin") && !t.IsAbstract && typeof(ICorrectionPlugin).IsAssignableFrom(t)).Concat(new[] { typeof(PaletteHostExports) }))
                {
                    Assert.True(ServiceLocatorInitializer.Registry.RegisterType(type));
                }
                ServiceLocatorInitializer.Initialize();
                // As HistoPalette looks it up (Palette.GetCorrectionPluginFromIdentifier).
                return PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModules<ICorrectionPlugin>().Count(c => c.UIIdentifier == identifier);
            }
        }

        [Fact]
        public void HistoPalettesPlugInIsAmongTheProgramsCorrectionPlugIns()
        {
            var domain = AppDomain.CreateDomain("Palettes", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var plugIns = (ProgramPlugIns)domain.CreateInstanceFromAndUnwrap(typeof(ProgramPlugIns).Assembly.Location, typeof(ProgramPlugIns).FullName);
                Assert.Equal(1, plugIns.Count(new Guid("E8BD93EC-E548-4DC6-B87F-0A82534B4134")));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void TheHistogramOfATwoColourImageHasItsCountsInThoseColoursBins()
        {
            // 3x2 pixels: the first two columns one colour, the last another.
            var image = new Mock<IImage>();
            image.Setup(i => i.Width).Returns(3u);
            image.Setup(i => i.Height).Returns(2u);
            var orange = PelveNex.Color.FromRgb(200, 100, 0);
            var blue = PelveNex.Color.FromRgb(10, 20, 250);
            image.Setup(i => i.GetColorAtPoint(It.Is<uint>(x => x < 2), It.IsAny<uint>(), null, out orange)).Returns(true);
            image.Setup(i => i.GetColorAtPoint(2u, It.IsAny<uint>(), null, out blue)).Returns(true);

            var histogram = ImageHistogram.Count(image.Object);

            foreach (var channel in new[] { Tuple.Create(histogram.Red, 200, 10), Tuple.Create(histogram.Green, 100, 20), Tuple.Create(histogram.Blue, 0, 250) })
            {
                Assert.Equal(4, channel.Item1[channel.Item2]);
                Assert.Equal(2, channel.Item1[channel.Item3]);
                Assert.Equal(6, channel.Item1.Sum());
            }
        }
    }
}
