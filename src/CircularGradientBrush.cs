using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
using SBFastGraphics.Internal.Interfaces;

namespace SBFastGraphics.Internal
{
    /// <summary>
    /// A brush defined by circular gradients.
    /// </summary>
    /// <seealso cref="SBFastGraphics.Internal.BaseGradientBrush" />
    /// <seealso cref="SBFastGraphics.Internal.Interfaces.IMessage" />
    internal sealed class CircularGradientBrush : BaseGradientBrush, IMessage
    {
        /// <summary>
        /// The name
        /// </summary>
        public string Name;
        /// <summary>
        /// The extend mode
        /// </summary>
        public string ExtendMode;
        /// <summary>
        /// The offset x
        /// </summary>
        public float OffsetX;
        /// <summary>
        /// The offset y
        /// </summary>
        public float OffsetY;

        /// <summary>
        /// Adjusts the specified brush for the given area.
        /// </summary>
        /// <param name="x0">The left..</param>
        /// <param name="y0">The top.</param>
        /// <param name="x1">The right.</param>
        /// <param name="y1">The bottom.</param>
        /// <returns>The direct2D brush.</returns>
        public override Brush Adjust(float x0, float y0, float x1, float y1)
        {
            // A stop collection with no stops is never built; null is returned and callers must
            // handle it.
            if (Stops.Count == 0)
            {
                return null;
            }

            var brush = this.Brush as RadialGradientBrush;
            if (brush != null)
            {
                var w = x1 - x0;
                var h = y1 - y0;

                // The ellipse is fitted to the area: for (0,0) to (100,40) the centre is (50,20)
                // with radii 50 and 20.
                var centerPoint = new Point2F((x0 + x1) / 2.0f, (y0 + y1) / 2.0f);

                brush.Center = centerPoint;
                brush.RadiusX = w / 2;
                brush.RadiusY = h / 2;
                // The origin offset is relative to the centre and scaled by the area; OffsetX=0.2
                // with width 100 moves it 20 units.
                brush.GradientOriginOffset = new Point2F(OffsetX * w, OffsetY * h);
            }

            return brush;
        }

        /// <summary>
        /// Creates the direct2D brush.
        /// </summary>
        /// <returns>The brush.</returns>
        protected override Brush CreateBrush()
        {
            using (var stops = CreateGradientStopCollection(ExtendMode))
            {
                // The centre and radii given here are placeholders that Adjust overwrites for each
                // area drawn.
                return Context.Target.CreateRadialGradientBrush(
                    new RadialGradientBrushProperties(new Point2F(0.5f, 0.5f),
                        new Point2F(OffsetX, OffsetY), 1, 1),
                        stops);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CircularGradientBrush"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="extendMode">The extend mode.</param>
        /// <param name="offsetX">The offset x.</param>
        /// <param name="offsetY">The offset y.</param>
        public CircularGradientBrush(string name, string extendMode, float offsetX, float offsetY)
        {
            Name = name;
            ExtendMode = extendMode;
            OffsetX = offsetX;
            OffsetY = offsetY;
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int MessageTypeId
        {
            get { return 21; }
        }

        /// <summary>
        /// Executes a visitor.
        /// </summary>
        /// <param name="messageVisitor">The message visitor.</param>
        public void Apply(IMessageVisitor messageVisitor)
        {
            messageVisitor.Visit(this);
        }
    }
}
