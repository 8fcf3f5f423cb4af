// Stand-in for the renderer (the Windows API Code Pack's DirectX library), which no registry serves
// and which needs Windows: Direct2D's factory, render target, brushes and geometry values, with only
// the members that src/ calls. Each draw or fill call does the same with System.Drawing into a frame
// the size of the target, and EndDraw shows the frame in the window whose handle the target was
// made for. A gradient brush works out each pixel's position on the gradient itself.
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.DirectX.DirectWrite;
using Microsoft.WindowsAPICodePack.DirectX.WindowsImagingComponent;
using Gdi = System.Drawing;

namespace Microsoft.WindowsAPICodePack.DirectX.Direct2D1
{
    public enum D2DFactoryType { SingleThreaded }
    public enum RenderTargetType { Default }
    public enum AlphaMode { Ignore }
    public enum RenderTargetUsages { None }
    public enum PresentOptions { None }
    public enum AntiAliasMode { PerPrimitive, Aliased }
    public enum TextAntiAliasMode { Default, Aliased }
    public enum Gamma { StandardRgb }
    public enum ExtendMode { Clamp, Wrap, Mirror }
    public enum BitmapInterpolationMode { Linear }
    public enum DrawTextOptions { None, Clip }

    public struct ColorF
    {
        public ColorF(float red, float green, float blue, float alpha = 1)
        {
            Red = red;
            Green = green;
            Blue = blue;
            Alpha = alpha;
        }

        public float Red { get; }
        public float Green { get; }
        public float Blue { get; }
        public float Alpha { get; }

        internal Gdi.Color ToGdi(float opacity)
        {
            return Gdi.Color.FromArgb(Byte(Alpha * opacity), Byte(Red), Byte(Green), Byte(Blue));
        }

        private static int Byte(float value)
        {
            return (int)Math.Round(Math.Max(0, Math.Min(1, value)) * 255);
        }
    }

    public struct Point2F
    {
        public Point2F(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; }
        public float Y { get; }

        internal Gdi.PointF ToGdi()
        {
            return new Gdi.PointF(X, Y);
        }
    }

    public struct SizeU
    {
        public SizeU(uint width, uint height)
        {
            Width = width;
            Height = height;
        }

        public uint Width { get; }
        public uint Height { get; }
    }

    public struct RectF
    {
        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left { get; }
        public float Top { get; }
        public float Right { get; }
        public float Bottom { get; }

        internal Gdi.RectangleF ToGdi()
        {
            return Gdi.RectangleF.FromLTRB(Left, Top, Right, Bottom);
        }
    }

    public struct RoundedRect
    {
        public RoundedRect(RectF rect, float radiusX, float radiusY)
        {
            Rect = rect;
            RadiusX = radiusX;
            RadiusY = radiusY;
        }

        public RectF Rect { get; }
        public float RadiusX { get; }
        public float RadiusY { get; }

        internal GraphicsPath ToPath()
        {
            var r = Rect.ToGdi();
            var path = new GraphicsPath();
            var w = Math.Min(2 * RadiusX, r.Width);
            var h = Math.Min(2 * RadiusY, r.Height);
            if (w <= 0 || h <= 0)
            {
                path.AddRectangle(r);
                return path;
            }
            path.AddArc(r.Left, r.Top, w, h, 180, 90);
            path.AddArc(r.Right - w, r.Top, w, h, 270, 90);
            path.AddArc(r.Right - w, r.Bottom - h, w, h, 0, 90);
            path.AddArc(r.Left, r.Bottom - h, w, h, 90, 90);
            path.CloseFigure();
            return path;
        }
    }

    public struct Ellipse
    {
        public Ellipse(Point2F point, float radiusX, float radiusY)
        {
            Point = point;
            RadiusX = radiusX;
            RadiusY = radiusY;
        }

        public Point2F Point { get; }
        public float RadiusX { get; }
        public float RadiusY { get; }

        internal Gdi.RectangleF ToGdi()
        {
            return new Gdi.RectangleF(Point.X - RadiusX, Point.Y - RadiusY, 2 * RadiusX, 2 * RadiusY);
        }
    }

    public struct PixelFormat
    {
        /// <summary>
        /// Both arguments are dropped. In Direct2D they set the target's pixel format and alpha
        /// mode, while this stub's frames are always 32-bit ARGB bitmaps.
        /// </summary>
        public PixelFormat(Graphics.Format format, AlphaMode alphaMode)
        {
        }
    }

    public struct RenderTargetProperties
    {
        /// <summary>
        /// Every argument is dropped here. In Direct2D, the type, DPI, usage and minimum feature
        /// level shape the target; in this stub they have no effect on the frame.
        /// </summary>
        public RenderTargetProperties(RenderTargetType type, PixelFormat pixelFormat, float dpiX, float dpiY, RenderTargetUsages usage, Direct3D.FeatureLevel minLevel)
        {
        }
    }

    public struct HwndRenderTargetProperties
    {
        /// <summary>
        /// The present options are dropped. Direct2D with PresentOptions.None waits for the
        /// display's refresh when presenting, while EndDraw here shows the frame at once.
        /// </summary>
        public HwndRenderTargetProperties(IntPtr hwnd, SizeU pixelSize, PresentOptions presentOptions)
        {
            Hwnd = hwnd;
            PixelSize = pixelSize;
        }

        internal IntPtr Hwnd { get; }
        internal SizeU PixelSize { get; }
    }

    public struct GradientStop
    {
        public GradientStop(float position, ColorF color)
        {
            Position = position;
            Color = color;
        }

        public float Position { get; }
        public ColorF Color { get; }
    }

    public struct LinearGradientBrushProperties
    {
        public LinearGradientBrushProperties(Point2F startPoint, Point2F endPoint)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        internal Point2F StartPoint { get; }
        internal Point2F EndPoint { get; }
    }

    public struct RadialGradientBrushProperties
    {
        public RadialGradientBrushProperties(Point2F center, Point2F gradientOriginOffset, float radiusX, float radiusY)
        {
            Center = center;
            GradientOriginOffset = gradientOriginOffset;
            RadiusX = radiusX;
            RadiusY = radiusY;
        }

        internal Point2F Center { get; }
        internal Point2F GradientOriginOffset { get; }
        internal float RadiusX { get; }
        internal float RadiusY { get; }
    }

    public abstract class Geometry
    {
    }

    public sealed class D2DFactory : IDisposable
    {
        /// <summary>
        /// The factory type is ignored, and this factory holds no state. Its Dispose releases
        /// nothing, unlike Direct2D's, which releases the native factory.
        /// </summary>
        public static D2DFactory CreateFactory(D2DFactoryType factoryType)
        {
            return new D2DFactory();
        }

        public HwndRenderTarget CreateHwndRenderTarget(RenderTargetProperties renderTargetProperties, HwndRenderTargetProperties hwndRenderTargetProperties)
        {
            return new HwndRenderTarget(hwndRenderTargetProperties.Hwnd, hwndRenderTargetProperties.PixelSize);
        }

        public void Dispose()
        {
        }
    }

    public sealed class D2DBitmap : IDisposable
    {
        internal readonly Gdi.Bitmap Image;

        internal D2DBitmap(Gdi.Bitmap image)
        {
            Image = image;
        }

        public void Dispose()
        {
            Image.Dispose();
        }
    }

    /// <summary>
    /// The stops sorted by position (each within 0..1) and the extend mode that repeats them.
    /// </summary>
    public sealed class GradientStopCollection : IDisposable
    {
        private readonly GradientStop[] m_stops;
        private readonly ExtendMode m_mode;

        internal GradientStopCollection(GradientStop[] stops, ExtendMode mode)
        {
            m_stops = stops.Select(s => new GradientStop(Math.Max(0, Math.Min(1, s.Position)), s.Color)).OrderBy(s => s.Position).ToArray();
            m_mode = mode;
        }

        /// <summary>
        /// A brush over the area that gives each pixel the colour at the gradient position that
        /// <paramref name="position"/> finds for the pixel's centre.
        /// </summary>
        internal Gdi.Brush Paint(Gdi.Rectangle area, float opacity, Func<float, float, float> position)
        {
            if (area.Width <= 0 || area.Height <= 0)
            {
                return new Gdi.SolidBrush(Gdi.Color.Transparent);
            }
            var colors = Enumerable.Range(0, 256).Select(i => ColorAt(i / 255f).ToGdi(opacity).ToArgb()).ToArray();
            var pixels = new int[area.Width * area.Height];
            for (var y = 0; y < area.Height; ++y)
            {
                for (var x = 0; x < area.Width; ++x)
                {
                    pixels[y * area.Width + x] = colors[(int)Math.Round(Extend(position(area.X + x + 0.5f, area.Y + y + 0.5f)) * 255)];
                }
            }
            using (var bitmap = new Gdi.Bitmap(area.Width, area.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                var data = bitmap.LockBits(new Gdi.Rectangle(Gdi.Point.Empty, area.Size), ImageLockMode.WriteOnly, bitmap.PixelFormat);
                Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
                bitmap.UnlockBits(data);
                var texture = new Gdi.TextureBrush(bitmap);
                texture.TranslateTransform(area.X, area.Y);
                return texture;
            }
        }

        /// <summary>
        /// Brings a gradient position into 0..1 as the extend mode says; a position that is no
        /// number, as on a gradient of no length, gives the end.
        /// </summary>
        private float Extend(float t)
        {
            float extended;
            if (m_mode == ExtendMode.Wrap)
            {
                extended = t - (float)Math.Floor(t);
            }
            else if (m_mode == ExtendMode.Mirror)
            {
                extended = 1 - Math.Abs(t - 2 * (float)Math.Floor(t / 2) - 1);
            }
            else
            {
                extended = Math.Max(0, Math.Min(1, t));
            }
            return float.IsNaN(extended) ? 1 : extended;
        }

        private ColorF ColorAt(float t)
        {
            var after = Array.FindIndex(m_stops, s => s.Position >= t);
            if (after <= 0)
            {
                return m_stops[(after < 0) ? m_stops.Length - 1 : 0].Color;
            }
            var a = m_stops[after - 1].Color;
            var b = m_stops[after].Color;
            var w = (t - m_stops[after - 1].Position) / (m_stops[after].Position - m_stops[after - 1].Position);
            return new ColorF(a.Red + w * (b.Red - a.Red), a.Green + w * (b.Green - a.Green), a.Blue + w * (b.Blue - a.Blue), a.Alpha + w * (b.Alpha - a.Alpha));
        }

        public void Dispose()
        {
        }
    }

    public abstract class Brush
    {
        private float m_opacity = 1;

        /// <summary>
        /// Clamped to 0..1, as Direct2D does.
        /// </summary>
        public float Opacity
        {
            get { return m_opacity; }
            set { m_opacity = Math.Max(0, Math.Min(1, value)); }
        }

        /// <summary>
        /// A System.Drawing brush that paints as this brush does, at least over the given area.
        /// </summary>
        internal abstract Gdi.Brush ToGdi(Gdi.Rectangle area);
    }

    public sealed class SolidColorBrush : Brush
    {
        private readonly ColorF m_color;

        internal SolidColorBrush(ColorF color)
        {
            m_color = color;
        }

        internal override Gdi.Brush ToGdi(Gdi.Rectangle area)
        {
            return new Gdi.SolidBrush(m_color.ToGdi(Opacity));
        }
    }

    public sealed class LinearGradientBrush : Brush
    {
        private readonly GradientStopCollection m_stops;

        internal LinearGradientBrush(LinearGradientBrushProperties properties, GradientStopCollection stops)
        {
            StartPoint = properties.StartPoint;
            EndPoint = properties.EndPoint;
            m_stops = stops;
        }

        public Point2F StartPoint { get; set; }
        public Point2F EndPoint { get; set; }

        /// <summary>
        /// A pixel's position is its projection on the line from the start point (0) to the end
        /// point (1).
        /// </summary>
        internal override Gdi.Brush ToGdi(Gdi.Rectangle area)
        {
            var s = StartPoint;
            var dx = EndPoint.X - s.X;
            var dy = EndPoint.Y - s.Y;
            return m_stops.Paint(area, Opacity, (x, y) => ((x - s.X) * dx + (y - s.Y) * dy) / (dx * dx + dy * dy));
        }
    }

    public sealed class RadialGradientBrush : Brush
    {
        private readonly GradientStopCollection m_stops;

        internal RadialGradientBrush(RadialGradientBrushProperties properties, GradientStopCollection stops)
        {
            Center = properties.Center;
            GradientOriginOffset = properties.GradientOriginOffset;
            RadiusX = properties.RadiusX;
            RadiusY = properties.RadiusY;
            m_stops = stops;
        }

        public Point2F Center { get; set; }
        public Point2F GradientOriginOffset { get; set; }
        public float RadiusX { get; set; }
        public float RadiusY { get; set; }

        /// <summary>
        /// A pixel's position t is the one whose ellipse, the brush's own scaled by t about the
        /// gradient origin, passes through it: 0 at the origin, 1 on the brush's ellipse.
        /// </summary>
        internal override Gdi.Brush ToGdi(Gdi.Rectangle area)
        {
            // In units of the radii, from the centre: the origin f, and d from f to the pixel;
            // t solves |f + d / t| = 1.
            var c = Center;
            var rx = RadiusX;
            var ry = RadiusY;
            var fx = GradientOriginOffset.X / rx;
            var fy = GradientOriginOffset.Y / ry;
            return m_stops.Paint(area, Opacity, (x, y) =>
            {
                var dx = (x - c.X) / rx - fx;
                var dy = (y - c.Y) / ry - fy;
                var dd = dx * dx + dy * dy;
                var fd = fx * dx + fy * dy;
                var u = (-fd + Math.Sqrt(Math.Max(0, fd * fd - dd * (fx * fx + fy * fy - 1)))) / dd;
                return (dd == 0) ? 0 : (float)(1 / u);
            });
        }
    }

    public class RenderTarget : IDisposable
    {
        private readonly IntPtr m_hwnd;
        private Gdi.Bitmap m_frame;
        private Gdi.Graphics m_graphics;

        internal RenderTarget(IntPtr hwnd, SizeU size)
        {
            m_hwnd = hwnd;
            SetSize(size);
        }

        public AntiAliasMode AntiAliasMode { get; set; }
        public TextAntiAliasMode TextAntiAliasMode { get; set; }

        protected void SetSize(SizeU size)
        {
            m_frame?.Dispose();
            // A minimized window's client area is 0 x 0, which Direct2D takes and a Bitmap does not.
            m_frame = new Gdi.Bitmap(Math.Max(1, (int)size.Width), Math.Max(1, (int)size.Height));
        }

        public void BeginDraw()
        {
            m_graphics = Gdi.Graphics.FromImage(m_frame);
            m_graphics.SmoothingMode = (AntiAliasMode == AntiAliasMode.Aliased) ? SmoothingMode.None : SmoothingMode.AntiAlias;
            m_graphics.TextRenderingHint = (TextAntiAliasMode == TextAntiAliasMode.Aliased) ? TextRenderingHint.SingleBitPerPixelGridFit : TextRenderingHint.AntiAlias;
        }

        /// <summary>
        /// Shows the frame in the target's window, if that window is still there, stretched to its
        /// client area as Direct2D does when the two sizes differ.
        /// </summary>
        public void EndDraw()
        {
            m_graphics.Dispose();
            m_graphics = null;
            // Control.FromHandle finds only a window made by Windows Forms in this process, and
            // for any other handle nothing is shown. Direct2D's target presents to any window
            // handle.
            var window = Control.FromHandle(m_hwnd);
            if (window != null)
            {
                using (var graphics = window.CreateGraphics())
                {
                    graphics.DrawImage(m_frame, window.ClientRectangle);
                }
            }
        }

        /// <summary>
        /// The window ignores alpha, so the colour is laid over black.
        /// </summary>
        public void Clear(ColorF color)
        {
            m_graphics.Clear(Gdi.Color.Black);
            using (var brush = new Gdi.SolidBrush(color.ToGdi(1)))
            {
                m_graphics.FillRectangle(brush, 0, 0, m_frame.Width, m_frame.Height);
            }
        }

        public SolidColorBrush CreateSolidColorBrush(ColorF color)
        {
            return new SolidColorBrush(color);
        }

        public GradientStopCollection CreateGradientStopCollection(GradientStop[] gradientStops, Gamma colorInterpolationGamma, ExtendMode extendMode)
        {
            return new GradientStopCollection(gradientStops, extendMode);
        }

        public LinearGradientBrush CreateLinearGradientBrush(LinearGradientBrushProperties linearGradientBrushProperties, GradientStopCollection gradientStopCollection)
        {
            return new LinearGradientBrush(linearGradientBrushProperties, gradientStopCollection);
        }

        public RadialGradientBrush CreateRadialGradientBrush(RadialGradientBrushProperties radialGradientBrushProperties, GradientStopCollection gradientStopCollection)
        {
            return new RadialGradientBrush(radialGradientBrushProperties, gradientStopCollection);
        }

        public D2DBitmap CreateBitmapFromWicBitmap(BitmapSource wicBitmapSource)
        {
            return new D2DBitmap(new Gdi.Bitmap(wicBitmapSource.Image));
        }

        public void DrawLine(Point2F firstPoint, Point2F secondPoint, Brush brush, float strokeWidth)
        {
            var bounds = Gdi.RectangleF.FromLTRB(firstPoint.X, firstPoint.Y, secondPoint.X, secondPoint.Y);
            Stroke(brush, strokeWidth, bounds, pen => m_graphics.DrawLine(pen, firstPoint.ToGdi(), secondPoint.ToGdi()));
        }

        public void DrawRectangle(RectF rect, Brush brush, float strokeWidth)
        {
            var r = rect.ToGdi();
            Stroke(brush, strokeWidth, r, pen => m_graphics.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height));
        }

        public void FillRectangle(RectF rect, Brush brush)
        {
            Fill(brush, rect.ToGdi(), 0, gdiBrush => m_graphics.FillRectangle(gdiBrush, rect.ToGdi()));
        }

        public void DrawRoundedRectangle(RoundedRect roundedRect, Brush brush, float strokeWidth)
        {
            using (var path = roundedRect.ToPath())
            {
                Stroke(brush, strokeWidth, roundedRect.Rect.ToGdi(), pen => m_graphics.DrawPath(pen, path));
            }
        }

        public void FillRoundedRectangle(RoundedRect roundedRect, Brush brush)
        {
            using (var path = roundedRect.ToPath())
            {
                Fill(brush, roundedRect.Rect.ToGdi(), 0, gdiBrush => m_graphics.FillPath(gdiBrush, path));
            }
        }

        public void DrawEllipse(Ellipse ellipse, Brush brush, float strokeWidth)
        {
            Stroke(brush, strokeWidth, ellipse.ToGdi(), pen => m_graphics.DrawEllipse(pen, ellipse.ToGdi()));
        }

        public void FillEllipse(Ellipse ellipse, Brush brush)
        {
            Fill(brush, ellipse.ToGdi(), 0, gdiBrush => m_graphics.FillEllipse(gdiBrush, ellipse.ToGdi()));
        }

        /// <summary>
        /// Draws the text in the layout's box, with a font of the format's family and size; the box
        /// clips it only when asked to.
        /// </summary>
        public void DrawTextLayout(Point2F origin, TextLayout textLayout, Brush defaultForegroundBrush, DrawTextOptions options = DrawTextOptions.None)
        {
            using (var font = new Gdi.Font(textLayout.Format.FontFamilyName, textLayout.Format.FontSize, Gdi.GraphicsUnit.Pixel))
            using (var format = new Gdi.StringFormat((options == DrawTextOptions.Clip) ? 0 : Gdi.StringFormatFlags.NoClip))
            {
                var box = new Gdi.RectangleF(origin.X, origin.Y, textLayout.MaxWidth, textLayout.MaxHeight);
                Fill(defaultForegroundBrush, box, 0, gdiBrush => m_graphics.DrawString(textLayout.Text, font, gdiBrush, box, format));
            }
        }

        public void DrawBitmap(D2DBitmap bitmap, float opacity, BitmapInterpolationMode interpolationMode, RectF destinationRectangle)
        {
            using (var attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(new ColorMatrix { Matrix33 = Math.Max(0, Math.Min(1, opacity)) });
                m_graphics.InterpolationMode = InterpolationMode.Bilinear;
                // The destination is rounded to whole pixels, whereas Direct2D draws the bitmap
                // into the exact fractional rectangle.
                m_graphics.DrawImage(bitmap.Image, Gdi.Rectangle.Round(destinationRectangle.ToGdi()), 0, 0, bitmap.Image.Width, bitmap.Image.Height, Gdi.GraphicsUnit.Pixel, attributes);
            }
        }

        /// <summary>
        /// Draws with the brush, which need paint only the pixels of the frame within the margin
        /// around the bounds.
        /// </summary>
        private void Fill(Brush brush, Gdi.RectangleF bounds, float margin, Action<Gdi.Brush> draw)
        {
            var area = Gdi.Rectangle.FromLTRB(
                (int)Math.Floor(Math.Min(bounds.Left, bounds.Right) - margin),
                (int)Math.Floor(Math.Min(bounds.Top, bounds.Bottom) - margin),
                (int)Math.Ceiling(Math.Max(bounds.Left, bounds.Right) + margin),
                (int)Math.Ceiling(Math.Max(bounds.Top, bounds.Bottom) + margin));
            area.Intersect(new Gdi.Rectangle(Gdi.Point.Empty, m_frame.Size));
            using (var gdiBrush = brush.ToGdi(area))
            {
                draw(gdiBrush);
            }
        }

        private void Stroke(Brush brush, float strokeWidth, Gdi.RectangleF bounds, Action<Gdi.Pen> draw)
        {
            Fill(brush, bounds, strokeWidth + 1, gdiBrush =>
            {
                using (var pen = new Gdi.Pen(gdiBrush, strokeWidth))
                {
                    draw(pen);
                }
            });
        }

        public void Dispose()
        {
            m_frame.Dispose();
        }
    }

    public sealed class HwndRenderTarget : RenderTarget
    {
        internal HwndRenderTarget(IntPtr hwnd, SizeU size) : base(hwnd, size)
        {
        }

        public void Resize(SizeU pixelSize)
        {
            SetSize(pixelSize);
        }
    }
}
