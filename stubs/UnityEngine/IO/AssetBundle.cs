// Stand-in for UnityEngine.AssetBundle (Unity engine): a bundle is a FOLDER of files named as the
// assets the code asks for (or a single file, e.g. the platform manifest bundle). Names match
// case-insensitively, with or without extension and folder; text files come back as TextAsset,
// images as a blank Texture2D, sounds as a silent AudioClip, a ".prefab" file as a blank prefab (a
// GameObject kept across level loads, holding the components whose class names the file lists, one
// a line), "AssetBundleManifest" as an AssetBundleManifest, anything else null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private sealed class Entry
        {
            public string RelPath;        // '/'-separated path inside the bundle
            public Func<byte[]> Read;
        }

        private static readonly HashSet<string> TextExtensions =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase) { ".txt", ".xml", ".json", ".csv", ".bytes", ".html", ".htm", ".yaml", ".fnt" };
        private static readonly HashSet<string> ImageExtensions =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase) { ".png", ".jpg", ".jpeg", ".tga", ".bmp", ".gif", ".psd", ".tif", ".tiff" };
        private static readonly HashSet<string> AudioExtensions =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase) { ".wav", ".ogg", ".mp3" };
        private const string ManifestName = "AssetBundleManifest";

        private readonly List<Entry> _entries = new List<Entry>();
        private readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private bool _singleFile;

        private AssetBundle()
        {
        }

        public static AssetBundle LoadFromFile(string path)
        {
            AssetBundle ab = new AssetBundle();
            if (Directory.Exists(path))
            {
                string root = Path.GetFullPath(path);
                foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                {
                    string file = f;
                    string rel = Path.GetRelativePath(root, file).Replace('\\', '/');
                    ab._entries.Add(new Entry { RelPath = rel, Read = () => File.ReadAllBytes(file) });
                }
            }
            else if (File.Exists(path))
            {
                string file = path;
                ab._singleFile = true;
                ab._entries.Add(new Entry { RelPath = Path.GetFileName(file), Read = () => File.ReadAllBytes(file) });
            }
            else
            {
                return null;
            }
            ab.name = Path.GetFileName(path.TrimEnd('/', '\\'));
            return ab;
        }

        // A bundle fetched over loopback HTTP: one file, named after the URL's last segment.
        internal static AssetBundle FromBytes(string fileName, byte[] data)
        {
            AssetBundle ab = new AssetBundle();
            ab._singleFile = true;
            ab._entries.Add(new Entry { RelPath = fileName, Read = () => data });
            ab.name = fileName;
            return ab;
        }

        public Object LoadAsset(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            Entry e = Find(name);
            // The manifest of a single-file manifest bundle is that file itself.
            if (e == null && _singleFile && string.Equals(name, ManifestName, StringComparison.OrdinalIgnoreCase))
            {
                return Load(_entries[0], true);
            }
            return e == null ? null : Load(e, false);
        }

        public Object[] LoadAllAssets(Type type)
        {
            List<Object> result = new List<Object>();
            foreach (Entry e in _entries)
            {
                Object o = Load(e, false);
                if (o != null && (type == null || type.IsInstanceOfType(o)))
                {
                    result.Add(o);
                }
            }
            return result.ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in _loaded.Values)
                {
                    if (o != null)
                    {
                        DestroyImmediate(o);
                    }
                }
            }
            _loaded.Clear();
            _entries.Clear();
            DestroyImmediate(this);
        }

        private Entry Find(string name)
        {
            string wanted = name.Replace('\\', '/');
            int slash = wanted.LastIndexOf('/');
            string wantedLeaf = slash >= 0 ? wanted.Substring(slash + 1) : null;
            foreach (Entry e in _entries)
            {
                if (Matches(e.RelPath, wanted))
                {
                    return e;
                }
            }
            if (wantedLeaf != null)
            {
                foreach (Entry e in _entries)
                {
                    if (Matches(e.RelPath, wantedLeaf))
                    {
                        return e;
                    }
                }
            }
            return null;
        }

        private static bool Matches(string relPath, string wanted)
        {
            string file = Path.GetFileName(relPath);
            return Eq(relPath, wanted) || Eq(StripExt(relPath), wanted) || Eq(file, wanted) || Eq(Path.GetFileNameWithoutExtension(file), wanted);
        }

        private static bool Eq(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static string StripExt(string relPath)
        {
            string ext = Path.GetExtension(relPath);
            return ext.Length > 0 ? relPath.Substring(0, relPath.Length - ext.Length) : relPath;
        }

        // Loaded assets are kept, so asking twice gives the same object, as in Unity.
        private Object Load(Entry e, bool asManifest)
        {
            string key = (asManifest ? "manifest:" : "") + e.RelPath;
            Object o;
            if (_loaded.TryGetValue(key, out o) && !IsDead(o))
            {
                return o;
            }
            string file = Path.GetFileName(e.RelPath);
            string baseName = Path.GetFileNameWithoutExtension(file);
            string ext = Path.GetExtension(file);
            if (asManifest || Eq(baseName, ManifestName))
            {
                o = AssetBundleManifest.FromText(DecodeText(e.Read()));
                o.name = ManifestName;
            }
            else if (TextExtensions.Contains(ext))
            {
                o = new TextAsset(e.Read());
                o.name = baseName;
            }
            else if (ImageExtensions.Contains(ext))
            {
                int w, h;
                PngSize(e.Read(), out w, out h);
                o = new Texture2D(w, h);
                o.name = baseName;
            }
            else if (AudioExtensions.Contains(ext))
            {
                o = new AudioClip();
                o.name = baseName;
            }
            else if (Eq(ext, ".prefab"))
            {
                o = Prefab(baseName, DecodeText(e.Read()));
            }
            else
            {
                return null;
            }
            _loaded[key] = o;
            return o;
        }

        // Prefabs are engine content that is not written: the file stands for a blank one, with the
        // components (class names, one a line) that the game reads from it.
        internal static GameObject Prefab(string name, string components)
        {
            GameObject go = new GameObject(name);
            DontDestroyOnLoad(go);
            foreach (string line in components.Split('\n'))
            {
                string typeName = line.Trim();
                if (typeName.Length == 0)
                {
                    continue;
                }
                foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type t = a.GetType(typeName);
                    if (t != null && typeof(Component).IsAssignableFrom(t))
                    {
                        go.AddComponent(t);
                        break;
                    }
                }
            }
            return go;
        }

        internal static string DecodeText(byte[] b)
        {
            int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(b, skip, b.Length - skip);
        }

        // Width and height from a PNG header; other images get 1x1.
        private static void PngSize(byte[] b, out int w, out int h)
        {
            w = 1;
            h = 1;
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P' && b[2] == (byte)'N' && b[3] == (byte)'G')
            {
                w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
            }
        }
    }
}
