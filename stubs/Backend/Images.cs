// Stand-in for the programme's server (stubs/Backend): the pictures it serves (logo, CMS images,
// catalogue items) when the seed gives a colour rather than bytes: a small solid PNG drawn here.
using System.IO.Compression;

namespace Achievo.Backend;

/// <summary>
/// Draws a solid-colour PNG by hand, falling back to a fixed colour when the text is not six hex
/// digits: each row is a filter byte 0 followed by one RGB triple per pixel, the rows are
/// zlib-compressed into one IDAT chunk between IHDR and IEND, and every chunk carries a big-endian
/// length and a CRC-32 over its type and data.
/// </summary>
public static class Images
{
    /// <summary>A width x height PNG of one colour ("#RRGGBB").</summary>
    public static byte[] SolidPng(string colour, int width = 48, int height = 48)
    {
        var (r, g, b) = ParseColour(colour);
        byte[] raw = new byte[height * (width * 3 + 1)];
        for (int y = 0; y < height; y++)
        {
            int row = y * (width * 3 + 1);
            raw[row] = 0;
            for (int x = 0; x < width; x++)
            {
                raw[row + 1 + x * 3] = r;
                raw[row + 2 + x * 3] = g;
                raw[row + 3 + x * 3] = b;
            }
        }
        using var png = new MemoryStream();
        png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
        var header = new byte[13];
        WriteBigEndian(header, 0, (uint)width);
        WriteBigEndian(header, 4, (uint)height);
        header[8] = 8;
        header[9] = 2;
        Chunk(png, "IHDR", header);
        using (var compressed = new MemoryStream())
        {
            using (var z = new ZLibStream(compressed, CompressionLevel.Optimal, leaveOpen: true))
            {
                z.Write(raw);
            }
            Chunk(png, "IDAT", compressed.ToArray());
        }
        Chunk(png, "IEND", Array.Empty<byte>());
        return png.ToArray();
    }

    private static (byte, byte, byte) ParseColour(string colour)
    {
        string hex = (colour ?? "").TrimStart('#');
        if (hex.Length != 6 || !uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out uint value))
        {
            value = 0x8899AA;
        }
        return ((byte)(value >> 16), (byte)(value >> 8), (byte)value);
    }

    private static void Chunk(Stream png, string type, byte[] data)
    {
        var length = new byte[4];
        WriteBigEndian(length, 0, (uint)data.Length);
        png.Write(length);
        byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
        png.Write(typeBytes);
        png.Write(data);
        uint crc = Crc32(typeBytes, 0xFFFFFFFFu);
        crc = Crc32(data, crc) ^ 0xFFFFFFFFu;
        var crcBytes = new byte[4];
        WriteBigEndian(crcBytes, 0, crc);
        png.Write(crcBytes);
    }

    private static void WriteBigEndian(byte[] buffer, int offset, uint value)
    {
        buffer[offset] = (byte)(value >> 24);
        buffer[offset + 1] = (byte)(value >> 16);
        buffer[offset + 2] = (byte)(value >> 8);
        buffer[offset + 3] = (byte)value;
    }

    private static uint Crc32(byte[] data, uint crc)
    {
        foreach (byte b in data)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++)
            {
                crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
        }
        return crc;
    }

    /// <summary>The bytes of a seeded file: its base 64, or a picture drawn in its colour.</summary>
    public static byte[] Bytes(FileRecord file) =>
        !string.IsNullOrEmpty(file.Base64) ? Convert.FromBase64String(file.Base64) : SolidPng(file.Colour);
}
