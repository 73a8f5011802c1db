// Stand-in for Unity's assets and Resources: TextAsset, AudioClip, Sprite, SpriteAtlas, textures,
// materials, shaders and fonts as plain values. Resources reads the output's Resources/ folder
// (text files, placeholder clips and atlases) and the prefabs the host registered.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine.U2D;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public sealed class AudioClip : Object { }

    public sealed class Sprite : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T[] LoadAll<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
                return Engine.prefabs.Where(p => Path.GetDirectoryName(p.Key).Replace('\\', '/') == path.TrimEnd('/'))
                    .Select(p => p.Value).Cast<T>().ToArray();
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Select(Load<T>).Where(o => o != null).ToArray();
        }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
                return (T)(Object)Engine.prefabs.LastOrDefault(p => p.Key == path).Value;
            var file = File.Exists(path) ? path : Directory.Exists(Path.GetDirectoryName(Path.Combine(Root, path)))
                ? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(Root, path)), Path.GetFileName(path) + ".*").FirstOrDefault()
                : null;
            if (file == null) return null;
            if (cache.TryGetValue(file + typeof(T), out var o)) return (T)o;
            var name = Path.GetFileNameWithoutExtension(file);
            // Only TextAsset, AudioClip and SpriteAtlas are made here, so any other type (Sprite,
            // Texture2D, Material, Font and the rest) gives null in this stub even when a matching
            // file exists, unlike Unity, which loads an asset of any type.
            Object asset = null;
            if (typeof(T) == typeof(TextAsset)) asset = new TextAsset { name = name, text = File.ReadAllText(file) };
            else if (typeof(T) == typeof(AudioClip)) asset = new AudioClip { name = name };
            else if (typeof(T) == typeof(SpriteAtlas)) asset = new SpriteAtlas { name = name };
            if (asset != null) cache[file + typeof(T)] = asset;
            return (T)asset;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class RenderTexture : Texture
    {
        internal RenderTexture(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public enum TextureFormat { RGB24 = 3 }

    public sealed class Texture2D : Texture
    {
        Color32[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        // Nothing is rendered, so what is read off the screen is blank.
        public void ReadPixels(Rect source, int destX, int destY) => pixels = new Color32[width * height];
        /// <summary>
        /// Apply and Compress do nothing in this stub, unlike Unity, which uploads the pixels to
        /// the GPU and compresses the texture, so GetPixels32 still returns the uncompressed
        /// pixels.
        /// </summary>
        public void Apply() { }
        public void Compress(bool highQuality) { }
        public Color32[] GetPixels32() => (Color32[])pixels.Clone();
        public void SetPixels32(Color32[] colors) => pixels = (Color32[])colors.Clone();

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                for (var y = height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    for (var x = 0; x < width; x++)
                    {
                        var p = pixels[y * width + x];
                        z.WriteByte(p.r);
                        z.WriteByte(p.g);
                        z.WriteByte(p.b);
                    }
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BigEndian(head, 0, data.Length);
            for (var i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head);
            s.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (var b in head.Skip(4).Concat(data))
            {
                crc ^= b;
                for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var tail = new byte[4];
            BigEndian(tail, 0, (int)~crc);
            s.Write(tail);
        }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Always true in this stub, unlike Unity, where the answer depends on the graphics
        /// hardware.
        /// </summary>
        public bool isSupported => true;
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }
        public Shader shader { get; }
        public readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetVector(string name, Vector4 value) => values[name] = value;
    }

    public static class Graphics
    {
        /// <summary>What the last Blit drew with (nothing is rendered).</summary>
        public static Material lastMaterial { get; private set; }
        /// <summary>
        /// Neither Blit draws anything into dest in this stub, unlike Unity, which renders source
        /// into it; only the material is recorded.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) => lastMaterial = null;
        public static void Blit(Texture source, RenderTexture dest, Material mat) => lastMaterial = mat;
    }

    public enum FontStyle { Normal = 0 }

    public struct CharacterInfo
    {
        public int advance { get; internal set; }
    }

    public sealed class Font : Object
    {
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }

        // A plain metric: every character is as wide as the size.
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            info = new CharacterInfo { advance = size };
            return true;
        }
    }

    public struct TextGenerationSettings { public Vector2 generationExtents; }

    public sealed class TextGenerator
    {
        public int characterCountVisible { get; private set; }
        /// <summary>
        /// Counts at most one visible character per 14 units of width, ignoring the font, the size
        /// and any wrapping, unlike Unity, which lays the text out with the font.
        /// </summary>
        public void Populate(string str, TextGenerationSettings settings) => characterCountVisible = Math.Min(str.Length, (int)(settings.generationExtents.x / 14));
    }
}

namespace UnityEngine.U2D
{
    // The atlases are blank placeholder files: any sprite asked for is a blank sprite of that name.
    public class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public Sprite GetSprite(string name)
        {
            // Each name gets one cached Sprite, returned again on later calls, and unknown names
            // are never null in this stub, unlike Unity, which returns a new clone of a packed
            // sprite and null for a name the atlas lacks.
            if (!sprites.TryGetValue(name, out var s)) sprites[name] = s = new Sprite { name = name };
            return s;
        }
    }
}
