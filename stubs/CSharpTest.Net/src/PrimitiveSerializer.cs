// Stand-in for CSharpTest.Net.Serialization.PrimitiveSerializer (CSharpTest.Net library, not served
// here): the serializers the program calls, little-endian fixed-size values.
using System;
using System.IO;
using System.Text;

namespace CSharpTest.Net.Serialization
{
    public class PrimitiveSerializer :
        ISerializer<ushort>, ISerializer<uint>, ISerializer<long>, ISerializer<ulong>,
        ISerializer<Guid>, ISerializer<DateTime>, ISerializer<string>
    {
        private static readonly PrimitiveSerializer Instance = new PrimitiveSerializer();

        public static readonly ISerializer<ushort> UInt16 = Instance;
        public static readonly ISerializer<uint> UInt32 = Instance;
        public static readonly ISerializer<long> Int64 = Instance;
        public static readonly ISerializer<ulong> UInt64 = Instance;
        public static readonly ISerializer<Guid> Guid = Instance;
        public static readonly ISerializer<DateTime> DateTime = Instance;
        public static readonly ISerializer<string> String = Instance;

        private static void Write(byte[] bytes, Stream stream)
        {
            stream.Write(bytes, 0, bytes.Length);
        }

        private static byte[] Read(Stream stream, int count)
        {
            var bytes = new byte[count];
            int offset = 0;
            while (offset < count)
            {
                int read = stream.Read(bytes, offset, count - offset);
                if (read <= 0) throw new InvalidDataException("Unexpected end of stream");
                offset += read;
            }
            return bytes;
        }

        void ISerializer<ushort>.WriteTo(ushort value, Stream stream) { Write(BitConverter.GetBytes(value), stream); }
        ushort ISerializer<ushort>.ReadFrom(Stream stream) { return BitConverter.ToUInt16(Read(stream, 2), 0); }

        void ISerializer<uint>.WriteTo(uint value, Stream stream) { Write(BitConverter.GetBytes(value), stream); }
        uint ISerializer<uint>.ReadFrom(Stream stream) { return BitConverter.ToUInt32(Read(stream, 4), 0); }

        void ISerializer<long>.WriteTo(long value, Stream stream) { Write(BitConverter.GetBytes(value), stream); }
        long ISerializer<long>.ReadFrom(Stream stream) { return BitConverter.ToInt64(Read(stream, 8), 0); }

        void ISerializer<ulong>.WriteTo(ulong value, Stream stream) { Write(BitConverter.GetBytes(value), stream); }
        ulong ISerializer<ulong>.ReadFrom(Stream stream) { return BitConverter.ToUInt64(Read(stream, 8), 0); }

        void ISerializer<Guid>.WriteTo(Guid value, Stream stream) { Write(value.ToByteArray(), stream); }
        Guid ISerializer<Guid>.ReadFrom(Stream stream) { return new Guid(Read(stream, 16)); }

        // ToBinary keeps the DateTimeKind.
        void ISerializer<DateTime>.WriteTo(DateTime value, Stream stream) { Write(BitConverter.GetBytes(value.ToBinary()), stream); }
        DateTime ISerializer<DateTime>.ReadFrom(Stream stream) { return System.DateTime.FromBinary(BitConverter.ToInt64(Read(stream, 8), 0)); }

        // A length of -1 stands for null.
        void ISerializer<string>.WriteTo(string value, Stream stream)
        {
            if (value == null)
            {
                Write(BitConverter.GetBytes(-1), stream);
                return;
            }
            var bytes = Encoding.UTF8.GetBytes(value);
            Write(BitConverter.GetBytes(bytes.Length), stream);
            Write(bytes, stream);
        }

        string ISerializer<string>.ReadFrom(Stream stream)
        {
            int length = BitConverter.ToInt32(Read(stream, 4), 0);
            if (length < 0) return null;
            return Encoding.UTF8.GetString(Read(stream, length));
        }
    }
}
