using System.IO;

namespace RenneNex.MELLETRA.Repository
{
    /// <summary>
    /// The standard CRC-32 (polynomial 0xEDB88320, reflected), as written in a dataset's esd attribute.
    /// </summary>
    public static class Crc32
    {
        private static readonly uint[] table = CreateTable();

        private static uint[] CreateTable()
        {
            uint[] result = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = ((c & 1) != 0) ? (0xEDB88320 ^ (c >> 1)) : (c >> 1);
                }
                result[n] = c;
            }
            return result;
        }

        /// <summary>
        /// Computes the CRC-32 of the stream from its current position to its end.
        /// </summary>
        public static uint GetCrc32(Stream stream)
        {
            uint crc = 0xFFFFFFFF;
            byte[] buffer = new byte[4096];
            int read;
            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                for (int i = 0; i < read; i++)
                {
                    crc = table[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
                }
            }
            return crc ^ 0xFFFFFFFF;
        }
    }
}
