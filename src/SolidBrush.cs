using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
using SBFastGraphics.Internal.Interfaces;

namespace SBFastGraphics.Internal
{
    /// <summary>
    /// A brush for a solid fill.
    /// </summary>
    /// <seealso cref="SBFastGraphics.Internal.BaseBrush" />
    /// <seealso cref="SBFastGraphics.Internal.Interfaces.IMessage" />
    internal sealed class SolidBrush : BaseBrush, IMessage
    {
        /// <summary>
        /// The name
        /// </summary>
        public string Name;
        /// <summary>
        /// The color
        /// </summary>
        public string Color;

        /// <summary>
        /// Creates the direct2D brush.
        /// </summary>
        /// <returns>
        /// The direct2d brush.
        /// </returns>
        protected override Brush CreateBrush()
        {
            // The colour string is parsed each time the brush is rebuilt; a change to Color only
            // takes effect after the brush is invalidated.
            return Context.Target.CreateSolidColorBrush(Color.ParseAsColor());
        }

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
            // A solid fill does not depend on the area, so the cached brush is returned unchanged.
            return Brush;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SolidBrush"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="color">The color.</param>
        public SolidBrush(string name, string color)
        {
            Name = name;
            Color = color;
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int MessageTypeId
        {
            get { return 19; }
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
