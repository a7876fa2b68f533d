// Stand-in for Unity's image codecs: reads PNG/JPEG sizes and writes RGB PNGs.
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine;

internal static class Png
{
    /// <summary>
    /// Only the size is read from the header and no pixels are decoded, unlike Unity's image
    /// loading.
    /// </summary>
    internal static bool TryReadSize(byte[] b, out int w, out int h)
    {
        w = h = 0;
        if (b == null || b.Length < 24) return false;
        if (b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
        {
            w = Be(b, 16); h = Be(b, 20);
            return true;
        }
        if (b[0] != 0xFF || b[1] != 0xD8) return false;
        for (int i = 2; i + 9 < b.Length;)
        {
            if (b[i] != 0xFF) { i++; continue; }
            int marker = b[i + 1];
            if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
            {
                h = b[i + 5] << 8 | b[i + 6]; w = b[i + 7] << 8 | b[i + 8];
                return true;
            }
            if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { i += 2; continue; }
            i += 2 + (b[i + 2] << 8 | b[i + 3]);
        }
        return false;
    }
    static int Be(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];

    // A white, opaque RGB PNG of the given size.
    internal static byte[] Blank(int w, int h) => Encode(w, h, null);

    // An RGB PNG of the pixels, three bytes each, rows from the bottom; null is all white.
    internal static byte[] Encode(int w, int h, byte[] rgb)
    {
        var raw = new MemoryStream();
        using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
        {
            byte[] row = new byte[1 + w * 3];
            for (int i = 1; i < row.Length; i++) row[i] = 255;
            for (int y = h - 1; y >= 0; y--)
            {
                if (rgb != null) System.Array.Copy(rgb, y * w * 3, row, 1, w * 3);
                z.Write(row, 0, row.Length);
            }
        }
        var png = new MemoryStream();
        png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
        var ihdr = new byte[13];
        Put(ihdr, 0, w); Put(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 2;
        Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", raw.ToArray()); Chunk(png, "IEND", new byte[0]);
        return png.ToArray();
    }
    static void Put(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }
    static void Chunk(Stream s, string type, byte[] data)
    {
        byte[] len = new byte[4], crc = new byte[4];
        byte[] body = new byte[4 + data.Length];
        Encoding.ASCII.GetBytes(type).CopyTo(body, 0); data.CopyTo(body, 4);
        Put(len, 0, data.Length); Put(crc, 0, (int)Crc(body));
        s.Write(len); s.Write(body); s.Write(crc);
    }
    static uint Crc(byte[] b)
    {
        uint c = 0xFFFFFFFF;
        foreach (byte x in b) { c ^= x; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
        return c ^ 0xFFFFFFFF;
    }
}
