/*
 * Checks that ImageKind can be set on a new ImageChangedEventArgs and reads back. The shared Empty
 * instance reports IsEmpty and throws InvalidOperationException when ImageKind is set on it.
 */
using System;
using Solvanex.Preview.Interfaces;
using Xunit;

namespace Solvanex.Preview.Interfaces.Tests
{
    public class ImageChangedEventArgsTests
    {
        [Fact]
        public void ImageKind_OnSharedEmpty_Throws_OnOtherInstance_IsSet()
        {
            var args = new ImageChangedEventArgs(null, 1, 1.0, 1.0, null);
            args.ImageKind = ImageKind.Final;

            Assert.Equal(ImageKind.Final, args.ImageKind);
            Assert.False(args.IsEmpty);
            Assert.True(ImageChangedEventArgs.Empty.IsEmpty);
            Assert.Throws<InvalidOperationException>(() => ImageChangedEventArgs.Empty.ImageKind = ImageKind.Cache);
        }
    }
}
