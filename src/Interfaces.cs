using System;
using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;

namespace SBFastGraphics.Internal
{
    namespace Interfaces
    {
        internal interface IMessage
        {
            int MessageTypeId { get; }

            void Apply(IMessageVisitor messageVisitor);
        }

        /// <summary>
        /// Setup runs when an object is added to a container; TearDown releases device resources
        /// but keeps the object, and Dispose ends it.
        /// </summary>
        internal interface ILifetime<TContext> : IDisposable
            where TContext : class
        {
            TContext Context { get; }

            void Setup(TContext context);

            void TearDown();
        }

        /// <summary>
        /// A named brush or bitmap, set up with the factories and render target it is drawn with.
        /// </summary>
        internal interface IResource : ILifetime<ResourceContext>
        {
        }

        internal interface IBrush : IResource
        {
            /// <summary>
            /// Returns the brush fitted to the box from (x0, y0) to (x1, y1), or null while it has
            /// nothing to draw with; callers then use the default brush.
            /// </summary>
            Brush Adjust(float x0, float y0, float x1, float y1);
        }

        internal interface IGradientBrush : IBrush
        {
            void AddGradientStop(GradientStop stop);
        }

        internal interface IBitmap : IResource
        {
            D2DBitmap Bitmap { get; }
        }
    }
}
