using System.Collections.Generic;
using System.Linq;
using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
using SBFastGraphics.Internal.Interfaces;

namespace SBFastGraphics.Internal
{
    /// <summary>
    /// A base gradient brush.
    /// </summary>
    internal abstract class BaseGradientBrush : BaseBrush, IGradientBrush
    {
        /// <summary>
        /// Adds a gradient stop.
        /// </summary>
        /// <param name="stop">The stop.</param>
        public void AddGradientStop(GradientStop stop)
        {
            // Invalidates before adding, so the next Brush read rebuilds the brush with the new
            // stop included.
            InvalidateBrush();

            Stops.Add(stop);
        }

        /// <summary>
        /// Creates the gradient stops.
        /// </summary>
        /// <returns>The gradient stops.</returns>
        protected Microsoft.WindowsAPICodePack.DirectX.Direct2D1.GradientStop[] CreateGradientStops()
        {
            return (from stop in Stops
                    select new Microsoft.WindowsAPICodePack.DirectX.Direct2D1.GradientStop(stop.Position, stop.Color.ParseAsColor()))
                    .ToArray();
        }

        /// <summary>
        /// Creates the gradient stop collection.
        /// </summary>
        /// <param name="mode">The extend mode.</param>
        /// <returns>A gradient stop collection.</returns>
        protected GradientStopCollection CreateGradientStopCollection(string mode)
        {
            var stops = CreateGradientStops();

            // An unrecognised or null mode string falls back to Clamp. Stops are used in the order
            // they were added.
            return Context.Target.CreateGradientStopCollection(stops, Gamma.StandardRgb, mode.ParseAsEnum(ExtendMode.Clamp));
        }

        /// <summary>
        /// The stops
        /// </summary>
        public readonly List<GradientStop> Stops = new List<GradientStop>();
    }
}
