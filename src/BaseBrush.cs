using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
using SBFastGraphics.Internal.Interfaces;

namespace SBFastGraphics.Internal
{
    /// <summary>
    /// A base brush resource.
    /// </summary>
    internal abstract class BaseBrush : BaseResource, IBrush
    {
        /// <summary>
        /// Created lazily on the first Brush read and dropped whenever the context or gradient
        /// stops change.
        /// </summary>
        private Brush m_brush;

        /// <summary>
        /// Gets the brush.
        /// </summary>
        /// <value>The brush.</value>
        public Brush Brush
        {
            get
            {
                // CreateBrush may return null, as with a gradient that has no stops; in that case
                // every read tries to create the brush again.
                if (m_brush == null)
                {
                    m_brush = CreateBrush();
                }

                return m_brush;
            }
            set { m_brush = value; }
        }

        /// <summary>
        /// Setups the specified context.
        /// </summary>
        /// <param name="ctx">The context.</param>
        public override void Setup(ResourceContext ctx)
        {
            base.Setup(ctx);

            // A brush made for an earlier render target cannot be reused on a new one, so it is
            // discarded and rebuilt on first use.
            InvalidateBrush();
        }

        /// <summary>
        /// Tears the down.
        /// </summary>
        public override void TearDown()
        {
            InvalidateBrush();

            base.TearDown();
        }

        /// <summary>
        /// Invalidates the brush.
        /// </summary>
        protected void InvalidateBrush()
        {
            if (m_brush != null)
            {
                m_brush.SafeDispose();
                m_brush = null;
            }
        }

        /// <summary>
        /// Creates the direct2D brush.
        /// </summary>
        /// <returns>The brush.</returns>
        protected abstract Brush CreateBrush();

        /// <summary>
        /// Adjusts the specified brush for the given area.
        /// </summary>
        /// <param name="x0">The left..</param>
        /// <param name="y0">The top.</param>
        /// <param name="x1">The right.</param>
        /// <param name="y1">The bottom.</param>
        /// <returns>The direct2D brush.</returns>
        public abstract Brush Adjust(float x0, float y0, float x1, float y1);
    }
}
