// Stand-in for the renderer (the Windows API Code Pack's DirectX library): DirectWrite's factory,
// text format and text layout, holding what RenderTarget.DrawTextLayout draws with System.Drawing.
using System;

namespace Microsoft.WindowsAPICodePack.DirectX.DirectWrite
{
    public enum DWriteFactoryType
    {
        Shared,
        Isolated
    }

    public sealed class DWriteFactory : IDisposable
    {
        public static DWriteFactory CreateFactory(DWriteFactoryType factoryType)
        {
            return new DWriteFactory();
        }

        public TextFormat CreateTextFormat(string fontFamilyName, float fontSize)
        {
            return new TextFormat(fontFamilyName, fontSize);
        }

        public TextLayout CreateTextLayout(string text, TextFormat textFormat, float maxWidth, float maxHeight)
        {
            return new TextLayout(text, textFormat, maxWidth, maxHeight);
        }

        public void Dispose()
        {
        }
    }

    public sealed class TextFormat : IDisposable
    {
        internal readonly string FontFamilyName;
        internal readonly float FontSize;

        internal TextFormat(string fontFamilyName, float fontSize)
        {
            FontFamilyName = fontFamilyName;
            FontSize = fontSize;
        }

        /// <summary>
        /// A layout keeps using the family and size after this, as DirectWrite's layout does.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public sealed class TextLayout : IDisposable
    {
        internal readonly string Text;
        internal readonly TextFormat Format;
        internal readonly float MaxWidth;
        internal readonly float MaxHeight;

        internal TextLayout(string text, TextFormat format, float maxWidth, float maxHeight)
        {
            Text = text;
            Format = format;
            MaxWidth = maxWidth;
            MaxHeight = maxHeight;
        }

        public void Dispose()
        {
        }
    }
}
