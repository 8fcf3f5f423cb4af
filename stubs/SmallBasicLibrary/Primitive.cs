// Stand-in for the host's library (Small Basic), which no registry serves: only the attribute and
// the Primitive conversions that FastWindow and the example use.
using System;
using System.Globalization;

namespace Microsoft.SmallBasic.Library
{
    /// <summary>
    /// Marks a class whose static operations a Small Basic program can call.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SmallBasicTypeAttribute : Attribute
    {
    }

    /// <summary>
    /// A Small Basic value: text, which reads as a number where a number is wanted.
    /// </summary>
    public struct Primitive
    {
        private readonly string m_text;

        public Primitive(string text)
        {
            m_text = text;
        }

        public static implicit operator Primitive(string text)
        {
            return new Primitive(text);
        }

        public static implicit operator Primitive(double number)
        {
            return new Primitive(number.ToString(CultureInfo.InvariantCulture));
        }

        public static implicit operator string(Primitive value)
        {
            return value.m_text ?? "";
        }

        public static implicit operator float(Primitive value)
        {
            return (float)value.ToNumber();
        }

        public static implicit operator int(Primitive value)
        {
            return (int)value.ToNumber();
        }

        /// <summary>
        /// Text that is no number reads as 0.
        /// </summary>
        private double ToNumber()
        {
            return double.TryParse(m_text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number) ? number : 0;
        }
    }
}
