/*
 * Checks UndoRedoManager with a test undo step over a PropertySource. The step is opened before
 * the change and filled by SetRangeUndo while open, then closed. Undo puts back the replaced value
 * and leaves other properties alone; redo applies the change again. Only one step can be open at a
 * time.
 */
using System;
using PelveNex.PropertySources;
using PelveNex.Undo;
using Xunit;

namespace PelveNex.Tests
{
    public class PropertySourceUndoTests
    {
        /// <summary>
        /// Undo step over a property source: it keeps the values a change replaced (as
        /// SetRangeUndo records them) and puts them back, recording the undone values to redo.
        /// </summary>
        private sealed class PropertySourceChange : IUndo, IRedo
        {
            /// <summary>
            /// target is the source being changed; previous holds the values to write back into it.
            /// </summary>
            private readonly PropertySource target;
            private readonly PropertySource previous;

            public PropertySourceChange(PropertySource target, PropertySource previous)
            {
                this.target = target;
                this.previous = previous;
            }

            public bool IsValid()
            {
                // A step that recorded nothing reports itself invalid.
                return previous.Count != 0;
            }

            public IRedo Undo()
            {
                return Swap();
            }

            public IUndo Redo()
            {
                return Swap();
            }

            /// <summary>
            /// Writes previous into target while SetRangeUndo records the values it overwrites into
            /// replaced. The returned step holds those, so undo and redo each give the step for the
            /// other direction.
            /// </summary>
            private PropertySourceChange Swap()
            {
                var replaced = new PropertySource();
                target.SetRangeUndo(previous, true, false, replaced);
                return new PropertySourceChange(target, replaced);
            }

            public void Dispose()
            {
                // Dispose empties the recorded values.
                previous.Clear();
            }
        }

        [Fact]
        public void UndoRedoManager_UndoesAndRedoesAPropertyChange()
        {
            var image = new PropertySource(new Property("Lighting.Intensity", 20.0), new Property("Lighting.Active", true));
            var manager = new UndoRedoManager();

            var previous = new PropertySource();
            Assert.True(manager.Open(new PropertySourceChange(image, previous)));
            // While a step is open, a second Open is refused.
            Assert.False(manager.Open(new PropertySourceChange(image, new PropertySource())));
            // The change records the old Intensity of 20.0 into previous, the collection the open
            // step holds.
            Assert.True(image.SetRangeUndo(new PropertySource(new Property("Lighting.Intensity", 75.0)), true, false, previous));
            Assert.True(manager.Close(typeof(PropertySourceChange)));

            Assert.Equal(75.0, (double)image["Lighting.Intensity"].Value);
            Assert.True(manager.CanUndo);

            // Only Intensity was recorded, so undo restores 20.0 and Active keeps its value.
            Assert.True(manager.Undo(1));
            Assert.Equal(20.0, (double)image["Lighting.Intensity"].Value);
            Assert.True((bool)image["Lighting.Active"].Value);
            Assert.False(manager.CanUndo);
            Assert.True(manager.CanRedo);

            Assert.True(manager.Redo(1));
            Assert.Equal(75.0, (double)image["Lighting.Intensity"].Value);
        }
    }
}
