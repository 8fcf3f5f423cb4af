// Stand-in for the renderer (the Windows API Code Pack's DirectX library): WIC's decoder, frames and
// format converter, decoding with System.Drawing. A stream that is null or holds no image throws,
// as the real decoder does.
using System;
using System.Drawing.Imaging;
using System.IO;
using Gdi = System.Drawing;

namespace Microsoft.WindowsAPICodePack.DirectX.WindowsImagingComponent
{
    public enum DecodeMetadataCacheOption
    {
        OnLoad
    }

    public enum BitmapDitherType
    {
        None
    }

    public enum BitmapPaletteType
    {
        Custom
    }

    public static class PixelFormats
    {
        public static readonly PixelFormat Pbgra32Bpp = PixelFormat.Format32bppPArgb;
    }

    public sealed class ImagingFactory : IDisposable
    {
        public static ImagingFactory Create()
        {
            return new ImagingFactory();
        }

        public BitmapDecoder CreateDecoderFromStream(Stream stream, DecodeMetadataCacheOption option)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }
            return new BitmapDecoder(Gdi.Image.FromStream(stream));
        }

        public FormatConverter CreateFormatConverter()
        {
            return new FormatConverter();
        }

        public void Dispose()
        {
        }
    }

    public sealed class BitmapDecoder : IDisposable
    {
        private readonly Gdi.Image m_image;
        private readonly FrameDimension m_dimension;

        internal BitmapDecoder(Gdi.Image image)
        {
            m_image = image;
            m_dimension = new FrameDimension(image.FrameDimensionsList[0]);
        }

        public uint FrameCount
        {
            get { return (uint)m_image.GetFrameCount(m_dimension); }
        }

        public BitmapFrameDecode GetFrame(uint frameIndex)
        {
            m_image.SelectActiveFrame(m_dimension, (int)frameIndex);
            return new BitmapFrameDecode(new Gdi.Bitmap(m_image));
        }

        public void Dispose()
        {
            m_image.Dispose();
        }
    }

    /// <summary>
    /// Pixels held as a System.Drawing bitmap, which this source owns.
    /// </summary>
    public class BitmapSource : IDisposable
    {
        internal Gdi.Bitmap Image;

        internal BitmapSource(Gdi.Bitmap image)
        {
            Image = image;
        }

        public BitmapSource ToBitmapSource()
        {
            return new BitmapSource(new Gdi.Bitmap(Image));
        }

        public void Dispose()
        {
            Image?.Dispose();
        }
    }

    public sealed class BitmapFrameDecode : BitmapSource
    {
        internal BitmapFrameDecode(Gdi.Bitmap image) : base(image)
        {
        }
    }

    public sealed class FormatConverter : BitmapSource
    {
        internal FormatConverter() : base(null)
        {
        }

        public void Initialize(BitmapSource source, PixelFormat format, BitmapDitherType dither, BitmapPaletteType palette)
        {
            // This converts every pixel at once into a copy that the converter owns, and it
            // ignores the dither and palette arguments. WIC's converter takes both and converts as
            // the pixels are read.
            Image = source.Image.Clone(new Gdi.Rectangle(Gdi.Point.Empty, source.Image.Size), format);
        }
    }
}
