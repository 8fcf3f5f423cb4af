using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
using Microsoft.WindowsAPICodePack.DirectX.DirectWrite;
using Microsoft.WindowsAPICodePack.DirectX.WindowsImagingComponent;

namespace SBFastGraphics.Internal
{
    /// <summary>
    /// A context of all the resources required for drawing.
    /// </summary>
    internal class ResourceContext
    {
        /// <summary>
        /// Holds the factories and render target shared by all resources; Setup hands it over and
        /// TearDown clears it.
        /// </summary>
        public readonly D2DFactory Direct2D;
        public readonly DWriteFactory DirectWrite;
        public readonly ImagingFactory ImagingFactory;
        public readonly RenderTarget Target;

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceContext" /> class.
        /// </summary>
        /// <param name="direct2D">The Direct2D factory.</param>
        /// <param name="directWrite">The direct write.</param>
        /// <param name="imagingFactory">The imaging factory.</param>
        /// <param name="target">The target.</param>
        public ResourceContext(D2DFactory direct2D, DWriteFactory directWrite, ImagingFactory imagingFactory, RenderTarget target)
        {
            Direct2D = direct2D;
            DirectWrite = directWrite;
            ImagingFactory = imagingFactory;
            Target = target;
        }
    }
}
