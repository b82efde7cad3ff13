using System.Linq;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.OutputSettings;
using Xunit;

namespace LandeZa.OpticsPro.DopCommon.Tests
{
    /// <summary>
    /// Output settings are copied (cloned) before each image's output name is built.
    /// </summary>
    public class OutputSettingsTests
    {
        [Fact]
        public void ACopiedSettingKeepsTheVirtualCopySuffixOfItsSource()
        {
            var settings = new FileOutputSettings { UseVirtualCopySuffix = true, SuffixForSnaphot = "2" };

            IFileOutputSettings copy = new FileOutputSettingsCollection(new[] { settings }).Single();

            Assert.True(copy.UseVirtualCopySuffix);
            Assert.Equal("2", copy.SuffixForSnaphot);
        }
    }
}
