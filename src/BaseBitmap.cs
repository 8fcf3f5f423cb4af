using System.IO;
using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
using Microsoft.WindowsAPICodePack.DirectX.WindowsImagingComponent;
using SBFastGraphics.Internal.Interfaces;

namespace SBFastGraphics.Internal
{
    /// <summary>
    /// A base image class.
    /// </summary>
    /// <seealso cref="SBFastGraphics.Internal.BaseResource" />
    /// <seealso cref="SBFastGraphics.Internal.Interfaces.IBitmap" />
    internal abstract class BaseBitmap : BaseResource, IBitmap
    {
        /// <summary>
        /// Decoding happens only from the Uninitialized state, so repeated Setup calls after the target
        /// changes rebuild only the D2D bitmap.
        /// </summary>
        private BitmapState m_state;

        private Stream m_stream;
        private BitmapDecoder m_decoder;
        private BitmapSource m_bitmapSource;
        private D2DBitmap m_bitmap;

        /// <summary>
        /// Gets the bitmap stream.
        /// </summary>
        /// <returns>The stream.</returns>
        protected abstract Stream GetBitmapStream();

        /// <summary>
        /// Setups the specified context.
        /// </summary>
        /// <param name="ctx">The context.</param>
        public override void Setup(ResourceContext ctx)
        {
            base.Setup(ctx);

            if (m_state == BitmapState.Uninitialized)
            {
                try
                {
                    m_state = BitmapState.Loading;
                    m_stream = GetBitmapStream();
                    // When no stream is available the state becomes Failed, but the code still
                    // calls the decoder with a null stream; that throws, and the catch leaves the
                    // state at Failed.
                    if (m_stream == null)
                    {
                        m_state = BitmapState.Failed;
                    }

                    m_decoder = ctx.ImagingFactory.CreateDecoderFromStream(m_stream, DecodeMetadataCacheOption.OnLoad);
                    // A decoded image with zero frames stays in Loading state and never gets a
                    // bitmap.
                    if (m_decoder.FrameCount > 0)
                    {
                        m_bitmapSource = m_decoder.GetFrame(0).ToBitmapSource();
                        m_state = BitmapState.Loaded;
                    }
                }
                catch (System.Exception)
                {
                    m_state = BitmapState.Failed;
                }
            }

            // The decoded source is kept across setups, so only the conversion and upload run
            // again for a new render target.
            if (m_bitmapSource != null)
            {
                using (var converter = Context.ImagingFactory.CreateFormatConverter())
                {
                    // Direct2D bitmaps need premultiplied 32-bit BGRA, so every source format is
                    // converted first.
                    converter.Initialize(m_bitmapSource,
                        PixelFormats.Pbgra32Bpp,
                        BitmapDitherType.None,
                        BitmapPaletteType.Custom);

                    using (var bitmapSource = converter.ToBitmapSource())
                    {
                        m_bitmap = ctx.Target.CreateBitmapFromWicBitmap(bitmapSource);
                    }
                }
            }
        }

        /// <summary>
        /// Tears the down.
        /// </summary>
        public override void TearDown()
        {
            base.TearDown();

            // Only the target-bound bitmap is freed here; the stream, decoder and source are kept
            // for a later Setup.
            m_bitmap.SafeDispose();
            m_bitmap = null;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();

            // The stream stays open until disposal because the decoder reads from it.
            m_stream.SafeDispose();
            m_decoder.SafeDispose();
            m_bitmapSource.SafeDispose();
            m_bitmap.SafeDispose();

            m_stream = null;
            m_decoder = null;
            m_bitmapSource = null;
            m_bitmap = null;
        }

        /// <summary>
        /// Gets the bitmap.
        /// </summary>
        /// <value>The bitmap.</value>
        public D2DBitmap Bitmap
        {
            get { return m_bitmap; }
        }
    }
}
