using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
using Microsoft.WindowsAPICodePack.DirectX.DirectWrite;

namespace SBFastGraphics.Internal
{
    using Interfaces;

    /// <summary>
    /// Provides all the context required for a renderable to be setup.
    /// </summary>
    internal class RenderContext
    {
        public readonly D2DFactory Direct2D;
        public readonly DWriteFactory DirectWrite;
        public readonly RenderTarget Target;

        /// <summary>
        /// Fallback brush used when a name matches no brush resource.
        /// </summary>
        private readonly Brush m_brush;

        private readonly LifetimeContainer<IResource, ResourceContext> m_resources;

        public RenderContext(D2DFactory direct2D, DWriteFactory directWrite, RenderTarget target, Brush brush, LifetimeContainer<IResource, ResourceContext> resources)
        {
            this.Direct2D = direct2D;
            this.DirectWrite = directWrite;
            this.Target = target;
            m_brush = brush;
            m_resources = resources;
        }

        /// <summary>
        /// Finds a brush by name and ensures the coordinate space when applied to the Direct2DRenderTarget is rectangular. if the name does not match
        /// a brush, then the default brush will be returned.
        /// </summary>
        /// <param name="brushName">The name.</param>
        /// <param name="opacity">The opacity.</param>
        /// <param name="x">The x-coordinate of the upper-left corner.</param>
        /// <param name="y">The y-coordinate of the upper-left corner.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <returns></returns>
        public Brush GetBrushAndAdjustToRectangularCoordinates
            (
                string brushName
                , float opacity
                , float x
                , float y
                , float width
                , float height
            )
        {
            // Find uses `as`, so a name that belongs to a bitmap resource acts like a missing
            // brush and gives the default brush.
            var resource = m_resources.Find<IBrush>(brushName.DefaultTo(""));
            var brush = (resource == null)
                ? (m_brush)
                : (resource.Adjust(x
                    , y
                    , x + width
                    , y + height
                ) ?? m_brush)
                ;
            // The opacity is set on the brush instance itself, and a shared brush keeps this value
            // until the next caller sets its own.
            brush.Opacity = opacity;
            return (brush);
        }

        /// <summary>
        /// Finds a brush by name and ensures the coordinate space when applied to the Direct2DRenderTarget is polar. if the name does not match
        /// a brush, then the default brush will be returned.
        /// </summary>
        /// <param name="brushName">The name.</param>
        /// <param name="opacity">The opacity.</param>
        /// <param name="centerX">The x-coordinate of the center.</param>
        /// <param name="centerY">The y-coordinate of the center.</param>
        /// <param name="radiusX">The radius along the x-axis.</param>
        /// <param name="radiusY">The radius along the y-axis.</param>
        /// <returns></returns>
        public Brush GetBrushAndAdjustToPolarCoordinates
            (
                string brushName
                , float opacity
                , float centerX
                , float centerY
                , float radiusX
                , float radiusY
            )
        {
            var resource = m_resources.Find<IBrush>(brushName.DefaultTo(""));
            // The ellipse's bounding box; for example, center (50, 40) with radii (10, 5) gives x0
            // = 40, y0 = 35, x1 = 60, y1 = 45.
            var x0 = centerX - radiusX;
            var y0 = centerY - radiusY;
            var x1 = centerX + radiusX;
            var y1 = centerY + radiusY;
            Brush brush = (resource == null)
                ? (m_brush)
                : (resource.Adjust(x0, y0, x1, y1) ?? m_brush)
                ;
            brush.Opacity = opacity;
            return (brush);
        }

        public D2DBitmap GetBitmap(string bitmapName)
        {
            var resource = m_resources.Find<IBitmap>(bitmapName.DefaultTo(""));
            // Null if the name is unknown or is not a bitmap resource; a bitmap that is not yet
            // loaded can also return null.
            return (resource?.Bitmap);
        }
    }

    /// <summary>
    /// A renderable whose geometry is rebuilt on each Setup and released on each TearDown.
    /// </summary>
    internal abstract class BaseGeometry : BaseRenderable
    {
        public Geometry Geometry;

        protected abstract Geometry CreateGeometry(RenderContext ctx);

        public override void Setup(RenderContext ctx)
        {
            base.Setup(ctx);
            // Any geometry from an earlier Setup is replaced here without being disposed, so each
            // Setup should be paired with a TearDown.
            Geometry = CreateGeometry(ctx);
        }

        public override void TearDown()
        {
            base.TearDown();
            Geometry.SafeDispose();
            Geometry = null;
        }
    }
}
