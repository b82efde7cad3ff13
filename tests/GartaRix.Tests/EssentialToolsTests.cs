using System.Linq;
using PelveNex.Extensibility;
using PelveNex.UI.Viewing.Tools;
using Xunit;

namespace GartaRix.Tests
{
    /// <summary>
    /// The Essential tools bar (062 ToolsContainerBasic, WPF-bound) asks the locator for every tool
    /// selector the palettes export, as here; the selectors of crop (047), the white balance picker
    /// (070) and dust (049) are registered one by one (the program finds them in its palettes'
    /// assemblies). They are not made: their tools are WPF objects.
    /// </summary>
    public class EssentialToolsTests
    {
        [Fact]
        public void TheEssentialToolsBarFindsTheCropWhiteBalanceAndDustSelectors()
        {
            var locator = TestProgram.Locator;
            foreach (var type in new[]
            {
                typeof(Solvanex.Correction.Crop.ICropCorrection).Assembly.GetType("Solvanex.Correction.Crop.PreviewTools.CropPreviewToolSelector"),
                typeof(Solvanex.Correction.WhiteBalance.IWhiteBalanceCorrectionRaw).Assembly.GetType("Solvanex.Correction.WhiteBalance.PreviewTools.WhiteBalancePreviewToolSelector"),
                typeof(Solvanex.Correction.Dust.IDustCorrection).Assembly.GetType("Solvanex.Correction.Dust.PreviewTools.DustPreviewToolSelector"),
            })
            {
                Assert.True(ServiceLocatorInitializer.Registry.RegisterType(type));
            }

            Assert.Equal(3, locator.GetLazyModules<IPreviewToolSelector>().Count());
        }
    }
}
