/*
 * Gives loosely typed strings a typed meaning with a fallback. Hex colors become ColorF, names
 * become enum values regardless of case, and decimal or hex text becomes int or long; null, empty
 * or malformed input yields the default instead. Small int and long helpers clamp values, test
 * ranges and test membership in a short list. SafeDispose disposes anything disposable and
 * swallows its errors. ParseAsEnum reads a lookup that EnumParser builds once per enum type on
 * first use, so later calls are dictionary lookups.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SBFastGraphics.Internal
{
    using Interfaces;

    using System.Collections.Concurrent;
    using System.Globalization;
    using System.Linq;
    using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
    using Microsoft.WindowsAPICodePack.DirectX.DirectWrite;

    internal static class Extensions
    {
        /// <summary>
        /// Used for all number parsing and formatting here so results don't depend on the machine's
        /// regional settings.
        /// </summary>
        private static readonly CultureInfo s_culture = CultureInfo.InvariantCulture;

        /// <summary>
        /// Matches "#" plus 6 hex digits, or 8 when alpha comes first.
        /// </summary>
        private static readonly Regex s_colorMatch = new Regex(@"^\#(?<a>[0-9a-fA-F]{2})?(?<c>[0-9a-fA-F]{6})$", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Null, empty or malformed text gives opaque red rather than an exception. Example:
        /// "#80FF8000" gives a = 0x80/255 ≈ 0.50 and c = 0xFF8000, so r = 1.0, g = 128/255 ≈ 0.50
        /// and b = 0.
        /// </summary>
        public static ColorF ParseAsColor(this string s)
        {
            var m = s_colorMatch.Match(s.DefaultTo(""));
            if (false == m.Success) { return new ColorF(1.0f, 0.0f, 0.0f); }

            var a = 1.0f;

            // The alpha group only succeeds for the eight-digit form; for six digits alpha stays
            // at fully opaque.
            if (m.Groups["a"] is Group alpha && alpha.Success)
            {
                a = alpha.Value.ParseAsHex(0xff) / (255.0f);
            }

            var c = m.Groups["c"].Value.ParseAsHex();
            // Each channel is one byte of the 24-bit value, shifted down and scaled from 0..255 to
            // 0..1.
            var r = ((c >> 16) & 0xff) / (255.0f);
            var g = ((c >> 8) & 0xff) / (255.0f);
            var b = ((c >> 0) & 0xff) / (255.0f);

            return new ColorF(r, g, b, a);
        }

        /// <summary>
        /// Matching ignores case. Non-enum struct types and unknown or null names return
        /// defaultValue.
        /// </summary>
        public static TEnum ParseAsEnum<TEnum>(this string s, TEnum defaultValue = default(TEnum) ) where TEnum: struct
        {
            return EnumParser<TEnum>.TryParse(s, out var value) ? value: defaultValue;
        }

        public static int ParseAsHex(this string s, int defaultValue = 0)
        {
            // HexNumber takes bare hex digits with no "0x" or "#" prefix, which is why
            // ParseAsColor passes only the captured groups; "ff" gives 255.
            return int.TryParse(s.DefaultTo(""), NumberStyles.HexNumber, s_culture, out var value) ? value : defaultValue;
        }

        /// <summary>
        /// Null and empty are treated alike; a whitespace-only string is returned unchanged.
        /// </summary>
        public static string DefaultTo(this string s, string defaultValue = "")
        {
            return (string.IsNullOrEmpty(s)) ? (defaultValue) : s;
        }

        public static bool IsNullOrEmpty(this string s)
        {
            return string.IsNullOrEmpty(s);
        }

        public static string FormatWith(this string s, params object[] args)
        {
            // A null format produces an empty string, and null args are treated as no arguments.
            return (string.Format(s_culture, s ?? "", args ?? new object[] { }));
        }

        public static TValue GetOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default(TValue))
        {
            if (dictionary is null) { return defaultValue; }
            if (false == dictionary.TryGetValue(key, out var value)) { return defaultValue; }
            return value;
        }

        public static TValue DefaultTo<TValue>(this TValue v, TValue defaultValue) where TValue : class
        {
            return (v ?? defaultValue);
        }

        /// <summary>
        /// Does nothing for null or non-disposable values, and swallows any exception Dispose
        /// throws so callers looping over many values keep going.
        /// </summary>
        public static void SafeDispose(this object value)
        {
            if (value is IDisposable disposable)
            {
                try
                {
                    disposable.Dispose();
                }
                catch (Exception)
                {
                }
            }
        }

        // ================================================================
        // Conversion rules
        public static int Parse(this string s, int defaultValue = 0)
        {
            // NumberStyles.Integer allows surrounding whitespace and a sign but no decimal point
            // or group separators, so "12.5", "1,000" and out-of-range text all return
            // defaultValue.
            if (IsNullOrEmpty(s)) { return defaultValue; }
            return int.TryParse(s, NumberStyles.Integer, s_culture, out var value) ? value : defaultValue;
        }
        /// <summary>
        /// Zero counts as unset here, so an explicit 0 is replaced by defaultValue.
        /// </summary>
        public static int DefaultTo(this int v, int defaultValue = 0)
        {
            return (v == 0) ? defaultValue : v;
        }

        public static int DefaultTo(this int? v, int defaultValue = 0)
        {
            return (v.HasValue) ? v.Value : defaultValue;
        }

        public static int Clamp(this int v, int lowerBound, int higherBound)
        {
            if (v < lowerBound) { return lowerBound; }
            if (v > higherBound) { return higherBound; }
            return v;
        }

        public static bool Between(this int v, int lowerBound, int higherBound)
        {
            return ((v >= lowerBound) && (v <= higherBound));
        }
        /// <summary>
        /// With no candidates the answer is false; the one- and two-value overloads below compare
        /// directly without building a params array.
        /// </summary>
        public static bool In(this int v)
        {
            return (false);
        }
        public static bool In(this int v, int in0)
        {
            if (v == in0) { return (true); }
            return (false);
        }
        public static bool In(this int v, int in0, int in1)
        {
            if (v == in0) { return (true); }
            if (v == in1) { return (true); }
            return (false);
        }


        public static bool In(this int v, params int[] values)
        {
            foreach (var value in values)
            {
                if (v == value) { return (true); }
            }
            return (false);
        }

        /// <summary>
        /// Same rules as the int Parse, but text beyond the int range still parses up to the long
        /// limits.
        /// </summary>
        public static long Parse(this string s, long defaultValue = 0L)
        {
            if (IsNullOrEmpty(s)) { return defaultValue; }
            return long.TryParse(s, NumberStyles.Integer, s_culture, out var value) ? value : defaultValue;
        }
        public static long DefaultTo(this long v, long defaultValue = 0L)
        {
            return (v == 0) ? defaultValue : v;
        }

        public static long DefaultTo(this long? v, long defaultValue = 0L)
        {
            return (v.HasValue) ? v.Value : defaultValue;
        }

        public static long Clamp(this long v, long lowerBound, long higherBound)
        {
            if (v < lowerBound) { return lowerBound; }
            if (v > higherBound) { return higherBound; }
            return v;
        }
        public static bool Between(this long v, long lowerBound, long higherBound)
        {
            return ((v >= lowerBound) && (v <= higherBound));
        }

        public static bool In(this long v)
        {
            return (false);
        }
        public static bool In(this long v, long in0)
        {
            if (v == in0) { return (true); }
            return (false);
        }
        public static bool In(this long v, long in0, long in1)
        {
            if (v == in0) { return (true); }
            if (v == in1) { return (true); }
            return (false);
        }
        
        public static bool In(this long v, params long[] values)
        {
            foreach (var value in values)
            {
                if (v == value) { return (true); }
            }
            return (false);
        }
    }

    /// <summary>
    /// Holds a lowercase name-to-value map per closed enum type, built once by the static
    /// constructor on first use of that type.
    /// </summary>
    internal static class EnumParser<TEnum> where TEnum : struct
    {
        static readonly Dictionary<string, TEnum> s_values;

        static EnumParser()
        {
            var t = typeof(TEnum);
            // Non-enum types get an empty map, so TryParse simply fails for them instead of the
            // constructor throwing.
            if (false == t.IsEnum) { s_values = new Dictionary<string, TEnum>(); return; }

            // GetNames and GetValues list members in the same order, so index i pairs each name
            // with its own value.
            var names = Enum.GetNames(t);
            var values = Enum.GetValues(t).Cast<TEnum>().ToArray();
            s_values = Enumerable.Range(0, Math.Min(names.Length, values.Length))
                .ToDictionary(i => names[i].ToLowerInvariant(), i => values[i]);
        }

        public static bool TryParse(string s, out TEnum value)
        {
            // Null input is looked up as the empty string, which no enum member name can match.
            return s_values.TryGetValue((s ?? "").ToLowerInvariant(), out value);
        }
    }

    internal enum BitmapState
    {
        Uninitialized,
        Loading,
        Loaded,
        Failed
    }
}
