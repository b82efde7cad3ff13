using System;
using Xunit;

namespace PelveNex.UI.Tests
{
    public class RollupContentTests
    {
        [Fact]
        public void DeactivableFlagOfTheSixArgumentConstructorIsNotIgnored()
        {
            // This constructor takes no root property name, which a deactivable rollup needs, so
            // asking for one is refused rather than quietly dropped.
            Assert.Throws<ArgumentNullException>(() => new RollupContent(null, "Exif", null, null, 0, true));
        }
    }
}
