using System;
using System.Threading;
using System.Windows;
using PelveNex.UI.Projection;
using Xunit;

namespace PelveNex.UI.Tests
{
    public class ViewerProjectionContextTests
    {
        [Fact]
        public void ClearingTheProjectionLetsAChangedHandlerWaitOnAReader()
        {
            // A Changed handler waiting on another thread that reads the context, as when the
            // viewer hands the change to its own thread.
            var context = new ViewerProjectionContext();
            var readerFinished = false;
            context.Changed += () =>
            {
                var reader = new Thread(() => { var size = context.InputImageSize; });
                reader.Start();
                readerFinished = reader.Join(TimeSpan.FromSeconds(2));
            };

            context.Update(new Size(100, 50), null, null);

            Assert.True(readerFinished);
        }
    }
}
