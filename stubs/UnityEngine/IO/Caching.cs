// Stand-in for UnityEngine.Caching (Unity engine): an in-memory record of the bundles
// WWW.LoadFromCacheOrDownload has fetched; spaceOccupied is the size of what they read.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Caching
    {
        private static readonly Dictionary<string, WWW> Entries = new Dictionary<string, WWW>();

        public static long maximumAvailableDiskSpace { get; set; } = 4L * 1024 * 1024 * 1024;

        public static long spaceOccupied
        {
            get
            {
                long total = 0;
                lock (Entries)
                {
                    foreach (WWW w in Entries.Values)
                    {
                        if (w.isDone && w.error == null)
                        {
                            total += w.SizeOnDisk();
                        }
                    }
                }
                return total;
            }
        }

        // One entry per URL (query dropped) and version; a repeated request replaces its entry.
        internal static void Record(string url, string version, WWW request)
        {
            string u = url ?? string.Empty;
            int q = u.IndexOf('?');
            if (q >= 0)
            {
                u = u.Substring(0, q);
            }
            lock (Entries)
            {
                Entries[u + "\n" + version] = request;
            }
        }
    }
}
