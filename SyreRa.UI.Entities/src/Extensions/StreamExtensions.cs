/*
 * Reads a stream's whole remaining contents into a byte array sized exactly to the data. Seekable
 * streams are rewound to the start first and have their position restored in the finally block,
 * even when reading throws; non-seekable streams are read from where they are.
 */
using System.IO;

namespace SyreRa.UI.Entities.Extensions
{
    public static class StreamExtensions
    {
        public static byte[] GetBytes(this Stream stream)
        {
            long originalPosition = 0;

            if (stream.CanSeek)
            {
                originalPosition = stream.Position;
                stream.Position = 0;
            }

            try
            {
                byte[] readBuffer = new byte[4096];

                int totalBytesRead = 0;
                int bytesRead;

                while ((bytesRead = stream.Read(readBuffer, totalBytesRead, readBuffer.Length - totalBytesRead)) > 0)
                {
                    totalBytesRead += bytesRead;

                    // A full buffer may only mean the data ended exactly at its size, so one byte
                    // is probed. If that byte exists, the buffer doubles (4096 to 8192) and the
                    // byte is stored. If not, the next Read gets zero space, returns 0 and ends
                    // the loop.
                    if (totalBytesRead == readBuffer.Length)
                    {
                        int nextByte = stream.ReadByte();
                        if (nextByte != -1)
                        {
                            byte[] nextBuffer = new byte[readBuffer.Length * 2];
                            System.Buffer.BlockCopy(readBuffer, 0, nextBuffer, 0, readBuffer.Length);
                            System.Buffer.SetByte(nextBuffer, totalBytesRead, (byte)nextByte);
                            readBuffer = nextBuffer;
                            totalBytesRead++;
                        }
                    }
                }

                byte[] buffer = readBuffer;
                // Trims to an exact-length array unless the data filled the buffer exactly; an
                // empty stream gives a zero-length array.
                if (readBuffer.Length != totalBytesRead)
                {
                    buffer = new byte[totalBytesRead];
                    System.Buffer.BlockCopy(readBuffer, 0, buffer, 0, totalBytesRead);
                }

                return buffer;
            }
            finally
            {
                if (stream.CanSeek)
                {
                    stream.Position = originalPosition;
                }
            }
        }
    }
}
