// Stand-in for CSharpTest.Net.Serialization.ISerializer<T> (CSharpTest.Net library, not served here).
using System.IO;

namespace CSharpTest.Net.Serialization
{
    /// <summary>
    /// Writes a value to a stream and reads it back.
    /// </summary>
    public interface ISerializer<T>
    {
        void WriteTo(T value, Stream stream);

        T ReadFrom(Stream stream);
    }
}
