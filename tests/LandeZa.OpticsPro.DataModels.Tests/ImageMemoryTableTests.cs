using LandeZa.OpticsPro.DataModels.Metadata;
using LandeZa.OpticsPro.Interfaces.Metadata;
using Xunit;

namespace LandeZa.OpticsPro.DataModels.Tests
{
    /// <summary>
    /// The memory an image needs to be processed: raw and RGB images have their own megapixel
    /// thresholds, and a raw larger than the last raw threshold can never get enough.
    /// </summary>
    public class ImageMemoryTableTests
    {
        [Fact]
        public void RawAndRgbImagesUseTheirOwnThresholds()
        {
            var table = new ImageMemoryTable();

            // 6000 x 5000 = 30 MP: above the 24 MP raw step, below the 60 MP RGB step.
            Assert.Equal(1024u, table.GetMinimumMemoryForItem(6000L * 5000L, true, PixelFormat.PixelTypeRGB | PixelFormat.PixelSizeL16s));
            Assert.Equal(512u, table.GetMinimumMemoryForItem(6000L * 5000L, false, PixelFormat.PixelTypeRGB | PixelFormat.PixelSize8u));
            // 100 MP: no raw threshold covers it.
            Assert.Equal(uint.MaxValue, table.GetMinimumMemoryForItem(10000L * 10000L, true, PixelFormat.PixelTypeRGB | PixelFormat.PixelSizeL16s));
        }
    }
}
