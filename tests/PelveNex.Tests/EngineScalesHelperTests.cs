namespace PelveNex.Tests
{
    using System.Drawing;
    using PelveNex.Helpers;
    using Xunit;

    public class EngineScalesHelperTests
    {
        [Fact]
        public void The_optimal_scale_keeps_the_longest_side_at_or_above_the_dimension_within_its_bounds()
        {
            var helper = EngineScalesHelper.Instance;
            var size = new Size(6000, 4000);

            // Scale 2 gives 1500 px; scale 3 (750 px) would be under 1024.
            Assert.Equal(2u, helper.GetOptimalScale(size, 0, 1024));
            Assert.Equal(3u, helper.GetOptimalScale(size, 3, 1024));
            Assert.Equal(4u, helper.GetOptimalBoundingScale(size, 5, 256));
            Assert.Equal(3u, helper.GetOptimalBoundingScale(size, 3, 256));

            // 200 px halved 7 times is the last size with a pixel left.
            Assert.Equal(7u, helper.RestrictScaleFromOutputSize(new Size(300, 200), 9));
        }
    }
}
