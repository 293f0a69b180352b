// Stand-in for UnityEngine.Resources, TextAsset and ScriptableObject (Unity engine): Resources.Load reads
// Assets/Resources/<path>.* under EngineLoop.DataPath: text files as TextAsset, images as a blank Texture2D of the
// image's size, a ".prefab" file as a blank prefab as AssetBundle makes it, anything else null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            // Only runs the constructor, with non-public ones allowed; Unity's CreateInstance also
            // calls the new object's Awake and OnEnable.
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        string m_Text;

        // Stand-in: an asset holding these raw bytes (what Resources.Load and asset bundles read from a file).
        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public TextAsset(string text)
        {
            m_Text = text ?? string.Empty;
            m_Bytes = Encoding.UTF8.GetBytes(m_Text);
        }

        public string text
        {
            get
            {
                if (m_Text == null)
                {
                    using (StreamReader reader = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true))
                    {
                        m_Text = reader.ReadToEnd();
                    }
                }
                return m_Text;
            }
        }

        public byte[] bytes
        {
            get { return m_Bytes; }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public sealed class Resources
    {
        static readonly string[] s_TextExtensions = { ".txt", ".xml", ".json", ".csv", ".bytes", ".html", ".htm", ".yaml", ".fnt" };
        static readonly string[] s_ImageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".bmp", ".gif", ".psd", ".tif", ".tiff" };
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            foreach (string file in Candidates(path))
            {
                string ext = Path.GetExtension(file).ToLowerInvariant();
                bool isText = Array.IndexOf(s_TextExtensions, ext) >= 0;
                bool isImage = Array.IndexOf(s_ImageExtensions, ext) >= 0;
                bool isPrefab = ext == ".prefab";
                if (isText && !systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
                {
                    continue;
                }
                if (isImage && !systemTypeInstance.IsAssignableFrom(typeof(Texture2D)))
                {
                    continue;
                }
                if (isPrefab && !systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
                {
                    continue;
                }
                if (!isText && !isImage && !isPrefab)
                {
                    // Files that are not text, image or prefab are skipped, so audio clips,
                    // materials and other asset kinds load as null here, while Unity loads them.
                    continue;
                }
                Object cached;
                if (s_Loaded.TryGetValue(file, out cached) && cached != null)
                {
                    return cached;
                }
                Object asset;
                if (isText)
                {
                    asset = new TextAsset(File.ReadAllBytes(file));
                }
                else if (isPrefab)
                {
                    asset = AssetBundle.Prefab(Path.GetFileNameWithoutExtension(file), AssetBundle.DecodeText(File.ReadAllBytes(file)));
                }
                else
                {
                    int w, h;
                    ImageSize(file, out w, out h);
                    // Only the image's size is read; the file's pixels are not loaded into the
                    // texture, whereas a texture from Unity's Resources.Load holds the image.
                    asset = new Texture2D(w, h);
                }
                asset.name = Path.GetFileNameWithoutExtension(file);
                s_Loaded[file] = asset;
                return asset;
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unloads nothing, and loaded assets stay cached in s_Loaded; the operation returned
            // is already done, while Unity frees unreferenced assets over the following frames.
            AsyncOperation op = new AsyncOperation();
            op.m_Progress = 1f;
            op.m_IsDone = true;
            return op;
        }

        // Files Assets/Resources/<path>.<ext>; folder and file names match ignoring case, as on the device.
        static IEnumerable<string> Candidates(string path)
        {
            string dir = Path.Combine(EngineLoop.DataPath, "Resources");
            string[] parts = path.Replace('\\', '/').Trim('/').Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                dir = Child(dir, parts[i], true);
                if (dir == null)
                {
                    yield break;
                }
            }
            if (!Directory.Exists(dir))
            {
                yield break;
            }
            string name = parts[parts.Length - 1];
            List<string> found = new List<string>();
            foreach (string file in Directory.GetFiles(dir))
            {
                if (string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase))
                {
                    found.Add(file);
                }
            }
            found.Sort((a, b) => (Path.GetFileNameWithoutExtension(a) == name ? 0 : 1) - (Path.GetFileNameWithoutExtension(b) == name ? 0 : 1));
            foreach (string file in found)
            {
                yield return file;
            }
        }

        static string Child(string dir, string name, bool isDir)
        {
            string exact = Path.Combine(dir, name);
            if (Directory.Exists(exact))
            {
                return exact;
            }
            if (!Directory.Exists(dir))
            {
                return null;
            }
            foreach (string d in Directory.GetDirectories(dir))
            {
                if (string.Equals(Path.GetFileName(d), name, StringComparison.OrdinalIgnoreCase))
                {
                    return d;
                }
            }
            return null;
        }

        // Width and height from a PNG or JPEG header; other formats (or unreadable headers) give 2x2.
        static void ImageSize(string file, out int width, out int height)
        {
            width = 2;
            height = 2;
            try
            {
                byte[] b = File.ReadAllBytes(file);
                if (b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P' && b[2] == (byte)'N' && b[3] == (byte)'G')
                {
                    width = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                    height = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
                    return;
                }
                if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8)
                {
                    int i = 2;
                    while (i + 9 < b.Length)
                    {
                        if (b[i] != 0xFF)
                        {
                            i++;
                            continue;
                        }
                        byte marker = b[i + 1];
                        int len = (b[i + 2] << 8) | b[i + 3];
                        if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                        {
                            height = (b[i + 5] << 8) | b[i + 6];
                            width = (b[i + 7] << 8) | b[i + 8];
                            return;
                        }
                        i += 2 + len;
                    }
                }
            }
            catch (IOException)
            {
            }
        }
    }
}
