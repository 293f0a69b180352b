// Stand-in for UnityEngine.AssetBundleManifest (Unity engine): read from a plain text file.
//
// Format (UTF-8 text, one line per bundle; blank lines and lines starting with '#' are skipped):
//     name<TAB>hash<TAB>dep1,dep2
// - name: the bundle's name as the game asks for it (e.g. "config.pk").
// - hash: up to 32 hex digits (Hash128); may be left empty.
// - deps: the bundle's DIRECT dependencies, comma separated; the column may be left out.
// Columns are split on tabs; a line without tabs is split on runs of spaces.
// Bundles are listed in file order; GetAllDependencies follows dependencies transitively.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AssetBundleManifest : Object
    {
        private readonly List<string> _bundles = new List<string>();
        private readonly Dictionary<string, Hash128> _hashes = new Dictionary<string, Hash128>();
        private readonly Dictionary<string, string[]> _deps = new Dictionary<string, string[]>();

        private AssetBundleManifest()
        {
        }

        internal static AssetBundleManifest FromText(string text)
        {
            AssetBundleManifest m = new AssetBundleManifest();
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                {
                    continue;
                }
                string[] cols = line.Contains('\t')
                    ? line.Split('\t')
                    : line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                string name = cols[0].Trim();
                if (name.Length == 0 || m._hashes.ContainsKey(name))
                {
                    continue;
                }
                m._bundles.Add(name);
                m._hashes[name] = cols.Length > 1 ? Hash128.Parse(cols[1].Trim()) : new Hash128();
                List<string> deps = new List<string>();
                if (cols.Length > 2)
                {
                    foreach (string d in cols[2].Split(','))
                    {
                        if (d.Trim().Length > 0)
                        {
                            deps.Add(d.Trim());
                        }
                    }
                }
                m._deps[name] = deps.ToArray();
            }
            return m;
        }

        public string[] GetAllAssetBundles()
        {
            return _bundles.ToArray();
        }

        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            Hash128 h;
            return assetBundleName != null && _hashes.TryGetValue(assetBundleName, out h) ? h : new Hash128();
        }

        public string[] GetAllDependencies(string assetBundleName)
        {
            List<string> result = new List<string>();
            Stack<string> todo = new Stack<string>();
            todo.Push(assetBundleName);
            while (todo.Count > 0)
            {
                string[] deps;
                string cur = todo.Pop();
                if (cur == null || !_deps.TryGetValue(cur, out deps))
                {
                    continue;
                }
                foreach (string d in deps)
                {
                    if (d != assetBundleName && !result.Contains(d))
                    {
                        result.Add(d);
                        todo.Push(d);
                    }
                }
            }
            return result.ToArray();
        }
    }
}
