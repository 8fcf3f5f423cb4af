using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
using SBFastGraphics.Internal.Interfaces;

namespace SBFastGraphics.Internal
{
    /// <summary>
    /// A brush defined by linear gradients.
    /// </summary>
    /// <seealso cref="SBFastGraphics.Internal.BaseGradientBrush" />
    /// <seealso cref="SBFastGraphics.Internal.Interfaces.IMessage" />
    internal sealed class GradientBrush : BaseGradientBrush, IMessage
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
        /// The coordinate space
        /// </summary>
        public string CoordinateSpace;
        /// <summary>
        /// The x0
        /// </summary>
        public float X0;
        /// <summary>
        /// The y0
        /// </summary>
        public float Y0;
        /// <summary>
        /// The x1
        /// </summary>
        public float X1;
        /// <summary>
        /// The y1
        /// </summary>
        public float Y1;

        /// <summary>
        /// Adjusts the specified brush for the given area.
        /// </summary>
        /// <param name="x0">The left..</param>
        /// <param name="y0">The top.</param>
        /// <param name="x1">The right.</param>
        /// <param name="y1">The bottom.</param>
        /// <returns>
        /// The direct2D brush.
        /// </returns>
        public override Brush Adjust(float x0, float y0, float x1, float y1)
        {
            var brush = this.Brush as LinearGradientBrush;
            if (brush != null)
            {
                var w = x1 - x0;
                var h = y1 - y0;
                // With "Absolute" the stored points are pixels. Any other value treats them as
                // fractions of the area; CoordinateSpace must not be null.
                if (CoordinateSpace.Equals("Absolute", System.StringComparison.OrdinalIgnoreCase))
                {
                    brush.StartPoint = new Point2F(X0, Y0);
                    brush.EndPoint = new Point2F(X1, Y1);
                }
                else
                {
                    // Relative example: an area from (10,20) to (110,70) with X0=0.5 gives a start
                    // x of 10 + 0.5*100 = 60.
                    brush.StartPoint = new Point2F(x0 + X0 * w, y0 + Y0 * h);
                    brush.EndPoint = new Point2F(x0 + X1 * w, y0 + Y1 * h);
                }
            }

            // Null when there are no stops, because CreateBrush returns null then.
            return brush;
        }

        /// <summary>
        /// Creates the direct2D brush.
        /// </summary>
        /// <returns>
        /// The brush.
        /// </returns>
        protected override Brush CreateBrush()
        {
            // Without stops no brush is made, so Adjust returns null and callers must handle that.
            if (Stops.Count == 0)
            {
                return null;
            }

            using (var stops = CreateGradientStopCollection(ExtendMode))
            {
                return Context.Target.CreateLinearGradientBrush(
                    new LinearGradientBrushProperties(
                        new Point2F(X0, Y0),
                        new Point2F(X1, Y1)),
                    stops);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GradientBrush"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="extendMode">The extend mode.</param>
        /// <param name="coordinateSpace">The coordinate space.</param>
        /// <param name="x0">The x0.</param>
        /// <param name="y0">The y0.</param>
        /// <param name="x1">The x1.</param>
        /// <param name="y1">The y1.</param>
        public GradientBrush(string name, string extendMode, string coordinateSpace, float x0, float y0, float x1, float y1)
        {
            Name = name;
            ExtendMode = extendMode;
            CoordinateSpace = coordinateSpace;
            X0 = x0;
            Y0 = y0;
            X1 = x1;
            Y1 = y1;
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int MessageTypeId
        {
            // Each message type's identifier must stay distinct from the others (17 to 21 here).
            get { return 20; }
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
