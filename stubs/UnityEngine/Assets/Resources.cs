// Stand-in for the Unity engine (UnityEngine.Resources, TextAsset): Load("A/B") reads <Engine.ResourcesPath>/A/B.*:
// .json as a TextAsset, .png as a Sprite.
// A missing file gives null.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        private static Object Load(string path, Type type)
        {
            var directory = Path.GetDirectoryName(Path.Combine(Engine.ResourcesPath, path));
            var name = Path.GetFileName(path);
            if (!Directory.Exists(directory))
            {
                return null;
            }

            var files = Directory.GetFiles(directory, name + ".*");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (var file in files)
            {
                if (Path.GetFileNameWithoutExtension(file) != name)
                {
                    continue;
                }

                var asset = LoadFile(file, type);
                if (asset != null)
                {
                    asset.name = name;
                    return asset;
                }
            }

            return null;
        }

        private static Object LoadFile(string file, Type type)
        {
            // Only .json loads as a TextAsset and only .png as a Sprite here, and any other
            // extension gives null, whereas Unity also loads text assets from extensions such as
            // .txt and .bytes, and sprites from other image formats.
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".json":
                    return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(File.ReadAllBytes(file)) : null;
                case ".png":
                    Png.TryReadSize(File.ReadAllBytes(file), out var width, out var height);
                    return type.IsAssignableFrom(typeof(Sprite))
                        ? Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f))
                        : null;
                default:
                    return null;
            }
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        /// <summary>The bytes as UTF-8, without a byte order mark.</summary>
        public string text
        {
            get { return new UTF8Encoding(false).GetString(_bytes).TrimStart('\uFEFF'); }
        }
    }
}
