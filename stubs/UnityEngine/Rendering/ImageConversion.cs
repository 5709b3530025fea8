// Stand-in for the Unity engine: ImageConversion, a real PNG encoder and decoder for Texture2D (8-bit, zlib, CRC32).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine {

    public static class ImageConversion {
        static readonly byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] crcTable;

        // Writes an 8-bit RGBA PNG, top row first (Unity keeps the bottom row first).
        public static byte[] EncodeToPNG(this Texture2D tex) {
            int w = tex.width, h = tex.height;
            byte[] raw = new byte[h * (1 + w * 4)];
            int o = 0;
            for (int y = h - 1; y >= 0; y--) {
                raw[o++] = 0; // filter: none
                for (int x = 0; x < w; x++) {
                    Color32 c = tex.GetPixel(x, y);
                    raw[o++] = c.r; raw[o++] = c.g; raw[o++] = c.b; raw[o++] = c.a;
                }
            }
            MemoryStream packed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true)) {
                z.Write(raw, 0, raw.Length);
            }

            MemoryStream png = new MemoryStream();
            png.Write(signature, 0, signature.Length);
            byte[] header = new byte[13];
            WriteBE(header, 0, (uint)w);
            WriteBE(header, 4, (uint)h);
            header[8] = 8;  // bit depth
            // The output is always RGBA, while Unity writes greyscale or RGB without alpha when
            // the texture format has no alpha channel.
            header[9] = 6;  // colour type: RGBA
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", packed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        // Unity writes a JPEG here; this stand-in has no JPEG codec and writes the same image as PNG.
        public static byte[] EncodeToJPG(this Texture2D tex) { return EncodeToPNG(tex); }
        public static byte[] EncodeToJPG(this Texture2D tex, int quality) { return EncodeToPNG(tex); }

        // Reads a non-interlaced 8-bit PNG (grey, grey+alpha, RGB, RGBA or palette) and resizes the
        // texture to it. Anything else leaves the texture as it was and returns false.
        public static bool LoadImage(this Texture2D tex, byte[] data) { return LoadImage(tex, data, false); }
        /// <summary>
        /// markNonReadable is ignored here, whereas Unity marks the texture non-readable after
        /// upload when it is true.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable) {
            // Unity's LoadImage also accepts JPG data; here only PNG data passes the signature
            // check, so JPG bytes return false.
            if (data == null || data.Length < 8) return false;
            for (int i = 0; i < 8; i++) if (data[i] != signature[i]) return false;

            int w = 0, h = 0, depth = 0, type = 0, interlace = 0;
            byte[] palette = null, paletteAlpha = null;
            MemoryStream idat = new MemoryStream();
            int p = 8;
            while (p + 8 <= data.Length) {
                int len = (int)ReadBE(data, p);
                string kind = Encoding.ASCII.GetString(data, p + 4, 4);
                int body = p + 8;
                if (len < 0 || body + len > data.Length) return false;
                if (kind == "IHDR") {
                    w = (int)ReadBE(data, body);
                    h = (int)ReadBE(data, body + 4);
                    depth = data[body + 8];
                    type = data[body + 9];
                    interlace = data[body + 12];
                } else if (kind == "PLTE") {
                    palette = new byte[len];
                    Array.Copy(data, body, palette, 0, len);
                } else if (kind == "tRNS") {
                    paletteAlpha = new byte[len];
                    Array.Copy(data, body, paletteAlpha, 0, len);
                } else if (kind == "IDAT") {
                    idat.Write(data, body, len);
                } else if (kind == "IEND") {
                    break;
                }
                p = body + len + 4; // skip the CRC
            }
            int channels = type == 0 ? 1 : type == 2 ? 3 : type == 3 ? 1 : type == 4 ? 2 : type == 6 ? 4 : 0;
            if (w <= 0 || h <= 0 || depth != 8 || channels == 0 || interlace != 0) return false;
            if (type == 3 && palette == null) return false;

            byte[] raw;
            try {
                idat.Position = 0;
                MemoryStream unpacked = new MemoryStream();
                using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress)) {
                    z.CopyTo(unpacked);
                }
                raw = unpacked.ToArray();
            } catch (InvalidDataException) {
                return false;
            }
            int stride = w * channels;
            if (raw.Length < h * (stride + 1)) return false;

            byte[] prev = new byte[stride], cur = new byte[stride];
            Color32[] rows = new Color32[w * h];
            for (int row = 0; row < h; row++) {
                int filter = raw[row * (stride + 1)];
                Array.Copy(raw, row * (stride + 1) + 1, cur, 0, stride);
                if (!Unfilter(filter, cur, prev, channels)) return false;
                int y = h - 1 - row;
                for (int x = 0; x < w; x++) {
                    int s = x * channels;
                    Color32 c;
                    switch (type) {
                        case 0: c = new Color32(cur[s], cur[s], cur[s], 255); break;
                        case 2: c = new Color32(cur[s], cur[s + 1], cur[s + 2], 255); break;
                        case 3:
                            int idx = cur[s];
                            if (idx * 3 + 2 >= palette.Length) return false;
                            byte a = paletteAlpha != null && idx < paletteAlpha.Length ? paletteAlpha[idx] : (byte)255;
                            c = new Color32(palette[idx * 3], palette[idx * 3 + 1], palette[idx * 3 + 2], a);
                            break;
                        case 4: c = new Color32(cur[s], cur[s], cur[s], cur[s + 1]); break;
                        default: c = new Color32(cur[s], cur[s + 1], cur[s + 2], cur[s + 3]); break;
                    }
                    rows[y * w + x] = c;
                }
                byte[] t = prev; prev = cur; cur = t;
            }

            bool hasAlpha = type == 4 || type == 6 || (type == 3 && paletteAlpha != null);
            tex.Reinitialize(w, h, hasAlpha ? TextureFormat.RGBA32 : TextureFormat.RGB24);
            tex.SetPixels32(rows);
            return true;
        }

        // Undoes one of the five PNG row filters in place, given the previous (already decoded) row.
        static bool Unfilter(int filter, byte[] cur, byte[] prev, int bpp) {
            for (int i = 0; i < cur.Length; i++) {
                int left = i >= bpp ? cur[i - bpp] : 0;
                int up = prev[i];
                int upLeft = i >= bpp ? prev[i - bpp] : 0;
                int add;
                switch (filter) {
                    case 0: add = 0; break;
                    case 1: add = left; break;
                    case 2: add = up; break;
                    case 3: add = (left + up) >> 1; break;
                    case 4: add = Paeth(left, up, upLeft); break;
                    default: return false;
                }
                cur[i] = (byte)(cur[i] + add);
            }
            return true;
        }

        static int Paeth(int a, int b, int c) {
            int p = a + b - c;
            int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            if (pa <= pb && pa <= pc) return a;
            return pb <= pc ? b : c;
        }

        static void WriteChunk(Stream s, string kind, byte[] body) {
            byte[] len = new byte[4];
            WriteBE(len, 0, (uint)body.Length);
            s.Write(len, 0, 4);
            byte[] typeAndBody = new byte[4 + body.Length];
            Encoding.ASCII.GetBytes(kind, 0, 4, typeAndBody, 0);
            Array.Copy(body, 0, typeAndBody, 4, body.Length);
            s.Write(typeAndBody, 0, typeAndBody.Length);
            byte[] crc = new byte[4];
            WriteBE(crc, 0, Crc32(typeAndBody));
            s.Write(crc, 0, 4);
        }

        static uint Crc32(byte[] bytes) {
            if (crcTable == null) {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++) {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in bytes) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }

        static void WriteBE(byte[] b, int o, uint v) {
            b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v;
        }

        static uint ReadBE(byte[] b, int o) {
            return ((uint)b[o] << 24) | ((uint)b[o + 1] << 16) | ((uint)b[o + 2] << 8) | b[o + 3];
        }
    }
}
