/*
 * Checks how Raise runs a CancellableValueChangedHandler with an old value and a new value passed
 * by reference, and how equality of EventArgs treats null values.
 */
using Solvanex.Viewer.Interfaces.Helpers;
using Xunit;

namespace Solvanex.Viewer.Interfaces.Tests
{
    public class HelpersTests
    {
        [Fact]
        public void RaiseCancellable_HandlerReplacesValue_NewValueTakesReplacement()
        {
            CancellableValueChangedHandler<int> handler = e => e.NewValue = 42;
            int newValue = 5;

            bool cancelled = handler.Raise(1, ref newValue);

            Assert.False(cancelled);
            Assert.Equal(42, newValue);
        }

        [Fact]
        public void RaiseCancellable_HandlerCancels_NewValueUnchangedAndLaterUncancelIgnored()
        {
            CancellableValueChangedHandler<int> handler = e => { e.NewValue = 42; e.IsCancelled = true; };
            // This later handler tries to undo the cancel, and the test still expects Raise to
            // report cancelled.
            handler += e => e.IsCancelled = false;
            int newValue = 5;

            bool cancelled = handler.Raise(1, ref newValue);

            Assert.True(cancelled);
            // On cancel, the 42 that the first handler set is not written back through the ref
            // argument.
            Assert.Equal(5, newValue);
        }

        [Fact]
        public void EventArgsEquals_ComparesNullsSafely()
        {
            Assert.Equal(new EventArgs<string>(null, "b"), new EventArgs<string>(null, "b"));
            // Null is placed on each side in turn, so equality is checked in both directions.
            Assert.NotEqual(new EventArgs<string>(null, "b"), new EventArgs<string>("a", "b"));
            Assert.NotEqual(new EventArgs<string>("a", "b"), new EventArgs<string>(null, "b"));
        }
    }
}
