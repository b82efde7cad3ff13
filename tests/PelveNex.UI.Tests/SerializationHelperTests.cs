/*
 * Round-trips an int array through SerializationHelper and checks that TryDeserialize answers
 * malformed text with false and a null array.
 */
using PelveNex.UI.Serialization;
using Xunit;

namespace PelveNex.UI.Tests
{
    public class SerializationHelperTests
    {
        [Fact]
        public void CustomColorsSurviveARoundTrip()
        {
            // As the colour box keeps the dialog's custom colours in its user setting.
            var colors = new[] { 0x00FF00, 0x123456, 0 };

            var text = SerializationHelper.Serialize(colors, null);
            int[] read;

            Assert.True(SerializationHelper.TryDeserialize(text, null, out read));
            Assert.Equal(colors, read);
        }

        [Fact]
        public void TryDeserializeOfMalformedDataGivesFalseAndDefault()
        {
            int[] read;

            // The text ends inside its first tag, so it cannot be parsed.
            Assert.False(SerializationHelper.TryDeserialize("<ArrayOfint", null, out read));
            Assert.Null(read);
        }
    }
}
