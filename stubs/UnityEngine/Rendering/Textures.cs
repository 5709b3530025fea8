// Stand-in for the Unity engine: Texture, Texture2D and RenderTexture with CPU-side pixels, Sprite, and their enums.
using System;

namespace UnityEngine {

    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }

    public enum TextureFormat {
        Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10,
        DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18,
        RGFloat = 19, RGBAFloat = 20, R8 = 63
    }

    public enum RenderTextureFormat {
        ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6,
        Default = 7, DefaultHDR = 9, ARGBFloat = 11, RFloat = 14, RHalf = 15, R8 = 16
    }

    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }

    public class Texture : Object {
        // A plain Texture placeholder from Resources is 4x4; the subclasses set their own size.
        internal int texWidth = 4, texHeight = 4;

        // Pixels kept bottom row first, as Unity addresses them; allocated on first write. The
        // owner field makes a member-wise clone copy the array before its first write.
        internal Color[] pixels;
        internal Texture pixelOwner;

        protected Texture() { }

        public virtual int width { get { return texWidth; } set { throw new NotSupportedException("Texture.width can not be set"); } }
        public virtual int height { get { return texHeight; } set { throw new NotSupportedException("Texture.height can not be set"); } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public virtual int mipmapCount { get { return 1; } }
        public Vector2 texelSize { get { return new Vector2(1f / Math.Max(1, texWidth), 1f / Math.Max(1, texHeight)); } }

        internal virtual Color BlankPixel { get { return Color.clear; } }

        internal Color ReadPixel(int x, int y) {
            if (pixels == null || x < 0 || y < 0 || x >= texWidth || y >= texHeight) return BlankPixel;
            return pixels[y * texWidth + x];
        }

        internal Color[] WritablePixels() {
            int count = texWidth * texHeight;
            if (pixels == null || pixels.Length != count) {
                pixels = new Color[count];
                Color blank = BlankPixel;
                if (blank != default(Color)) Array.Fill(pixels, blank);
            } else if (pixelOwner != this) {
                pixels = (Color[])pixels.Clone();
            }
            pixelOwner = this;
            return pixels;
        }

        internal virtual Color StorePixel(Color c) { return c; }

        // Copies another texture's pixels over this one, sampling the nearest source pixel when the sizes differ.
        internal void CopyPixelsFrom(Texture source) {
            if (source == null || texWidth == 0 || texHeight == 0) return;
            Color[] dst = WritablePixels();
            for (int y = 0; y < texHeight; y++) {
                int sy = source.texHeight == texHeight ? y : y * source.texHeight / texHeight;
                for (int x = 0; x < texWidth; x++) {
                    int sx = source.texWidth == texWidth ? x : x * source.texWidth / texWidth;
                    dst[y * texWidth + x] = StorePixel(source.ReadPixel(sx, sy));
                }
            }
        }

        internal void Fill(Color c) {
            Array.Fill(WritablePixels(), StorePixel(c));
        }
    }

    public class Texture2D : Texture {
        // Placeholder for Resources: a 4x4 white texture.
        internal Texture2D() : this(4, 4) { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        /// <summary>
        /// The linear argument is ignored in this stub, while Unity uses it to pick a linear rather
        /// than sRGB colour space; mipChain only changes the reported mipmapCount.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) {
            texWidth = width;
            texHeight = height;
            format = textureFormat;
            mipChain_ = mipChain;
        }

        bool mipChain_;
        public TextureFormat format { get; private set; }
        public override int mipmapCount { get { return mipChain_ ? 1 + (int)Math.Floor(Math.Log2(Math.Max(1, Math.Max(texWidth, texHeight)))) : 1; } }
        public bool isReadable { get { return true; } }

        /// <summary>
        /// Each call here builds and returns a new texture, unlike Unity, which returns one shared
        /// built-in texture. Changing the result here therefore leaves later calls untouched.
        /// </summary>
        public static Texture2D whiteTexture { get { Texture2D t = new Texture2D(4, 4); t.Fill(Color.white); return t; } }
        public static Texture2D blackTexture { get { Texture2D t = new Texture2D(4, 4); t.Fill(new Color(0f, 0f, 0f, 0f)); return t; } }

        // A texture nobody has written reads as opaque white.
        internal override Color BlankPixel { get { return Color.white; } }

        // Values are kept at the precision of the format: 8-bit channels are rounded to 1/255,
        // formats without alpha read back alpha 1, single-channel float formats keep red only.
        internal override Color StorePixel(Color c) {
            switch (format) {
                case TextureFormat.RFloat: case TextureFormat.RHalf: case TextureFormat.R16:
                    return new Color(c.r, 0f, 0f, 1f);
                case TextureFormat.RGFloat: case TextureFormat.RGHalf:
                    return new Color(c.r, c.g, 0f, 1f);
                case TextureFormat.RGBAFloat: case TextureFormat.RGBAHalf:
                    return c;
                case TextureFormat.Alpha8:
                    return new Color(1f, 1f, 1f, Q(c.a));
                case TextureFormat.R8:
                    return new Color(Q(c.r), 0f, 0f, 1f);
                case TextureFormat.RGB24: case TextureFormat.RGB565: case TextureFormat.DXT1:
                    return new Color(Q(c.r), Q(c.g), Q(c.b), 1f);
                default:
                    return new Color(Q(c.r), Q(c.g), Q(c.b), Q(c.a));
            }
        }

        static float Q(float v) { return (float)Math.Round(Math.Clamp(v, 0f, 1f) * 255f) / 255f; }

        int Wrap(int v, int size) {
            if (wrapMode == TextureWrapMode.Clamp) return Math.Clamp(v, 0, size - 1);
            int m = v % size;
            return m < 0 ? m + size : m;
        }

        public Color GetPixel(int x, int y) {
            if (texWidth == 0 || texHeight == 0) return BlankPixel;
            return ReadPixel(Wrap(x, texWidth), Wrap(y, texHeight));
        }

        public Color GetPixelBilinear(float u, float v) {
            float fx = u * texWidth - 0.5f, fy = v * texHeight - 0.5f;
            int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
            float tx = fx - x0, ty = fy - y0;
            Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
            Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
            return Color.Lerp(bottom, top, ty);
        }

        public void SetPixel(int x, int y, Color color) {
            if (x < 0 || y < 0 || x >= texWidth || y >= texHeight) return;
            WritablePixels()[y * texWidth + x] = StorePixel(color);
        }

        public Color[] GetPixels() {
            Color[] result = new Color[texWidth * texHeight];
            if (pixels != null) Array.Copy(pixels, result, result.Length);
            else Array.Fill(result, BlankPixel);
            return result;
        }

        public void SetPixels(Color[] colors) {
            Color[] dst = WritablePixels();
            for (int i = 0; i < dst.Length && i < colors.Length; i++) dst[i] = StorePixel(colors[i]);
        }

        public Color32[] GetPixels32() {
            Color[] src = GetPixels();
            Color32[] result = new Color32[src.Length];
            for (int i = 0; i < src.Length; i++) result[i] = src[i];
            return result;
        }

        public void SetPixels32(Color32[] colors) {
            Color[] dst = WritablePixels();
            for (int i = 0; i < dst.Length && i < colors.Length; i++) dst[i] = StorePixel(colors[i]);
        }

        /// <summary>
        /// The Apply overloads have empty bodies, unlike Unity, which uploads the CPU-side pixels
        /// to the GPU. Here pixel writes are read back directly, so reads see them with or without
        /// Apply.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        // As in Unity, the contents after a resize are undefined; here they are blank again.
        public bool Resize(int width, int height) {
            texWidth = width;
            texHeight = height;
            pixels = null;
            return true;
        }

        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) {
            this.format = format;
            mipChain_ = hasMipMap;
            return Resize(width, height);
        }

        internal void Reinitialize(int width, int height, TextureFormat format) {
            this.format = format;
            Resize(width, height);
        }

        // Copies from RenderTexture.active (or the screen, which is black here) into this texture at (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) {
            RenderTexture from = RenderTexture.active;
            int sx0 = (int)source.x, sy0 = (int)source.y, w = (int)source.width, h = (int)source.height;
            Color[] dst = WritablePixels();
            for (int y = 0; y < h; y++) {
                int dy = destY + y;
                if (dy < 0 || dy >= texHeight) continue;
                for (int x = 0; x < w; x++) {
                    int dx = destX + x;
                    if (dx < 0 || dx >= texWidth) continue;
                    Color c = from != null ? from.ReadPixel(sx0 + x, sy0 + y) : Color.black;
                    dst[dy * texWidth + dx] = StorePixel(c);
                }
            }
        }
    }

    public class RenderTexture : Texture {
        public static RenderTexture active { get; set; }

        bool created;
        int depthBits;

        internal RenderTexture() : this(256, 256, 0) { }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) {
            texWidth = width;
            texHeight = height;
            depthBits = depth;
            this.format = format;
        }
        /// <summary>
        /// The readWrite argument is ignored in this stub, while Unity uses it to choose the colour
        /// space conversion.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
            : this(width, height, depth, format) { }

        public RenderTexture(RenderTexture textureToCopy)
            : this(textureToCopy.width, textureToCopy.height, textureToCopy.depth, textureToCopy.format) {
            antiAliasing = textureToCopy.antiAliasing;
            filterMode = textureToCopy.filterMode;
            wrapMode = textureToCopy.wrapMode;
        }

        public override int width { get { return texWidth; } set { texWidth = value; pixels = null; } }
        public override int height { get { return texHeight; } set { texHeight = value; pixels = null; } }
        public int depth { get { return depthBits; } set { depthBits = value; } }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool isPowerOfTwo { get; set; }
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; } = true;
        public bool enableRandomWrite { get; set; }

        public bool Create() { created = true; return true; }
        public bool IsCreated() { return created; }
        public void Release() { created = false; pixels = null; }
        public void DiscardContents() { }
        public void DiscardContents(bool discardColor, bool discardDepth) { }

        public static RenderTexture GetTemporary(int width, int height) { return GetTemporary(width, height, 0, RenderTextureFormat.Default); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default); }
        /// <summary>
        /// Every call here makes a new texture, unlike Unity, which reuses textures from a pool of
        /// matching size and format. ReleaseTemporary only releases the texture and returns nothing
        /// to any pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) {
            RenderTexture rt = new RenderTexture(width, height, depthBuffer, format);
            rt.Create();
            return rt;
        }
        public static void ReleaseTemporary(RenderTexture temp) {
            if (temp != null) temp.Release();
        }
    }

    public class Sprite : Object {
        // Placeholder for Resources: a sprite over a 4x4 white texture.
        internal Sprite() : this(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f), 100f) { }

        Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
            this.texture = texture;
            this.rect = rect;
            this.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            this.pixelsPerUnit = pixelsPerUnit;
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return new Sprite(texture, rect, pivot, pixelsPerUnit); }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The stub always gives the sprite's own rect and a zero offset, unlike Unity, where a
        /// sprite packed into an atlas can report a different rect and offset.
        /// </summary>
        public Rect textureRect { get { return rect; } }
        public Vector2 textureRectOffset { get { return Vector2.zero; } }
        // Pivot in pixels from the rect's bottom-left corner, as Unity reports it.
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public Bounds bounds {
            get {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                Vector3 center = new Vector3((rect.width * 0.5f - pivot.x) / pixelsPerUnit, (rect.height * 0.5f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
    }
}
