// Stand-in for the game engine (Unity): textures, sprites, materials, renderers, animators, asset
// bundles and audio. Nothing is drawn or heard: these hold their values, and animators and audio
// sources record what they are told to play.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public enum TextureFormat
    {
        RGB565 = 7,
    }

    /// <summary>Pixels are kept; an image read in is a blank one of the size its PNG header gives.</summary>
    public sealed class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D() : this(2, 2) { }

        public Texture2D(int width, int height) { Resize(width, height); }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = Enumerable.Repeat(Color.white, width * height).ToArray();
            return true;
        }

        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        /// <summary>
        /// Apply does nothing here, unlike Unity, which sends the pixels to the graphics card.
        /// </summary>
        public void Apply() { }

        /// <summary>
        /// Only a PNG is read, and only for its width and height, so the image comes out all white
        /// at that size. Unity decodes the pixels and also reads JPG data.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            var signature = new byte[] { 0x89, 0x50, 0x4E, 0x47 };
            if (data == null || data.Length < 24 || !data.Take(4).SequenceEqual(signature))
            {
                return false;
            }
            Resize(BigEndian(data, 16), BigEndian(data, 20));
            return true;
        }

        static int BigEndian(byte[] data, int at) { return (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3]; }

        /// <summary>
        /// Gives PNG bytes, not a JPG as Unity does.
        /// </summary>
        public byte[] EncodeToJPG() { return EncodeToPNG(); }

        // An 8-bit RGBA PNG of the pixels.
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (var y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (var x = 0; x < width; x++)
                {
                    var c = pixels[y * width + x];
                    raw.Write(new[] { Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a) }, 0, 4);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var header = new List<byte>();
            header.AddRange(BigEndian(width));
            header.AddRange(BigEndian(height));
            header.AddRange(new byte[] { 8, 6, 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", Zlib(raw.ToArray()));
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte Byte(float f) { return (byte)Math.Round(Mathf.Clamp(f, 0, 1) * 255); }

        static byte[] BigEndian(uint value) { return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }; }

        static byte[] BigEndian(int value) { return BigEndian((uint)value); }

        static byte[] Zlib(byte[] data)
        {
            var output = new MemoryStream();
            output.WriteByte(0x78);
            output.WriteByte(0x01);
            using (var deflate = new DeflateStream(output, CompressionMode.Compress, true))
            {
                deflate.Write(data, 0, data.Length);
            }
            uint a = 1, b = 0;
            foreach (var d in data)
            {
                a = (a + d) % 65521;
                b = (b + a) % 65521;
            }
            output.Write(BigEndian((b << 16) | a), 0, 4);
            return output.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            var typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            png.Write(BigEndian(data.Length), 0, 4);
            png.Write(typed, 0, typed.Length);
            uint crc = 0xFFFFFFFF;
            foreach (var d in typed)
            {
                crc ^= d;
                for (var k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            png.Write(BigEndian(crc ^ 0xFFFFFFFF), 0, 4);
        }
    }

    public sealed class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; }
        public int sortingOrder { get; set; }
    }

    public sealed class LineRenderer : Renderer
    {
        public readonly Dictionary<int, Vector3> positions = new Dictionary<int, Vector3>();

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public sealed class ParticleSystem : Component
    {
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
    }

    /// <summary>Records the triggers it is given; it has no states to move through.</summary>
    public sealed class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>
        /// The hash comes from string.GetHashCode, so it differs from Unity's and can change
        /// between runs on .NET Core.
        /// </summary>
        public static int StringToHash(string name) { return name.GetHashCode(); }

        public void SetTrigger(string name) { triggers.Add(name); }

        /// <summary>
        /// Always a blank state info with hash 0, unlike Unity, which reports the current state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
    }

    /// <summary>Records the clips it is told to play.</summary>
    public sealed class Animation : Behaviour
    {
        public readonly List<string> played = new List<string>();

        /// <summary>
        /// Always true, unlike Unity, which returns false for a clip it does not have.
        /// </summary>
        public bool Play(string animation)
        {
            played.Add(animation);
            return true;
        }
    }

    public sealed class Canvas : Behaviour
    {
    }

    public sealed class AssetBundleManifest : Object
    {
    }

    /// <summary>A bundle with no assets: the stand-in downloads none.</summary>
    public sealed class AssetBundle : Object
    {
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(); }
    }

    public sealed class AssetBundleRequest
    {
        /// <summary>
        /// Always done with a null asset, unlike Unity, which gives the loaded asset.
        /// </summary>
        public bool isDone { get { return true; } }
        public Object asset { get { return null; } }
    }

    public sealed class AudioClip : Object
    {
    }

    /// <summary>Records what it is told to play; no sound is made.</summary>
    public sealed class AudioSource : Behaviour
    {
        public readonly List<string> playedOneShots = new List<string>();

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying never goes back to false, since no clip plays to its end here.
        /// </summary>
        public void Play() { isPlaying = clip != null; }

        public void PlayOneShot(AudioClip clip) { playedOneShots.Add(clip.name); }
    }
}
