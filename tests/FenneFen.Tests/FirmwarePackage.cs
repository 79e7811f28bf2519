/*
 * Builds a firmware package file for the updater tests. The body holds the package version, two
 * fixed text fields and 16 zero bytes, followed by a HOST part and a DANTE part, each with its own
 * 32-byte header. An 8-byte signature and the 20-byte SHA-1 of the body are placed in front of it.
 * Every integer is written big-endian through BigEndian, and every text field is zero-padded by
 * Text.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace FenneFen.Tests
{
    /// <summary>
    /// Writes a firmware package in the layout that LA1PackageUpdater.PackageCheckAsync reads:
    /// a 64-byte package header, the HOST header and data, the DANTE header and data; integers
    /// big-endian, SHA-1 over the bytes from PackageVersion to the end.
    /// </summary>
    internal static class FirmwarePackage
    {
        public static void Write(string path, uint packageVersion, uint hostVersion, uint danteVersion, byte[] host, byte[] dante)
        {
            var body = new MemoryStream();
            body.Write(BigEndian(packageVersion));
            body.Write(Text("SLS-1A", 12));
            body.Write(Text("WW", 4));
            body.Write(new byte[16]);
            body.Write(PartHeader("HOST", 1, hostVersion, host.Length));
            body.Write(host);
            body.Write(PartHeader("DANTE", 2, danteVersion, dante.Length));
            body.Write(dante);

            // The body is complete before hashing, because the hash precedes it in the file. 8 +
            // 20 bytes in front plus 4 + 12 + 4 + 16 at the start of the body give the 64-byte
            // header.
            using var file = File.Create(path);
            file.Write(Text("SLS-PKG", 8));
            file.Write(SHA1.HashData(body.ToArray()));
            file.Write(body.ToArray());
        }

        /// <summary>
        /// 8 + 4 + 4 + 4 + 12 bytes make each part header 32 bytes long; size is the length of the
        /// data that follows it.
        /// </summary>
        private static byte[] PartHeader(string signature, uint deviceId, uint version, int size)
        {
            var header = new MemoryStream();
            header.Write(Text(signature, 8));
            header.Write(BigEndian(deviceId));
            header.Write(BigEndian(version));
            header.Write(BigEndian((uint)size));
            header.Write(new byte[12]);
            return header.ToArray();
        }

        /// <summary>
        /// Reversed only on little-endian machines, so 1220 always comes out as 00 00 04 C4.
        /// </summary>
        private static byte[] BigEndian(uint value)
        {
            var bytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return bytes;
        }

        /// <summary>
        /// Pads with zeros up to size. A text longer than size makes CopyTo throw.
        /// </summary>
        private static byte[] Text(string text, int size)
        {
            var bytes = new byte[size];
            Encoding.ASCII.GetBytes(text).CopyTo(bytes, 0);
            return bytes;
        }
    }
}
