// Stand-in for UnityEngine.Hash128 (Unity engine): a 128-bit value written as 32 hex digits.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Hash128, this has no == or != operators and no isValid, so values compare
    /// only through Equals.
    /// </summary>
    public struct Hash128 : IEquatable<Hash128>
    {
        private ulong _hi;
        private ulong _lo;

        // Up to 32 hex digits, left-aligned (missing digits are 0); text that is not hex gives 0.
        public static Hash128 Parse(string hashString)
        {
            Hash128 h = new Hash128();
            string s = (hashString ?? string.Empty).Trim();
            if (s.Length > 32)
            {
                return h;
            }
            s = s.PadRight(32, '0');
            ulong hi, lo;
            if (ulong.TryParse(s.Substring(0, 16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out hi)
                && ulong.TryParse(s.Substring(16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out lo))
            {
                h._hi = hi;
                h._lo = lo;
            }
            return h;
        }

        public override string ToString()
        {
            return _hi.ToString("x16") + _lo.ToString("x16");
        }

        public bool Equals(Hash128 other)
        {
            return _hi == other._hi && _lo == other._lo;
        }

        public override bool Equals(object obj)
        {
            return obj is Hash128 && Equals((Hash128)obj);
        }

        public override int GetHashCode()
        {
            return (_hi ^ _lo).GetHashCode();
        }
    }
}
