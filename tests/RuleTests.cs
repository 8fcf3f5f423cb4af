/*
 * Tests that call the library's colour and enum parsing, batching queue, resource container, brush
 * lookups and bitmap loading directly, with no job in between. All tests share one render target
 * built over a zero window handle, and each test makes its own resource context from fresh
 * DirectWrite and imaging factories around it. Most cases check a fallback: opaque red for a bad
 * colour, the given default for an unknown mode, the default brush for a resource that cannot
 * paint, and a null bitmap for a missing file.
 */
using System;
using System.IO;
using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
using Microsoft.WindowsAPICodePack.DirectX.DirectWrite;
using Microsoft.WindowsAPICodePack.DirectX.WindowsImagingComponent;
using SBFastGraphics.Internal;
using SBFastGraphics.Internal.Interfaces;
using Xunit;
using GradientStop = SBFastGraphics.Internal.GradientStop;
using SolidBrush = SBFastGraphics.Internal.SolidBrush;

namespace SBFastGraphics.Tests
{
    /// <summary>
    /// The rules under the jobs, called directly.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Built once when the class loads and shared by every test, so resources made in different
        /// tests all target the same surface.
        /// </summary>
        private static readonly RenderTarget s_target = D2DFactory.CreateFactory(D2DFactoryType.SingleThreaded)
            .CreateHwndRenderTarget(new RenderTargetProperties(), new HwndRenderTargetProperties(IntPtr.Zero, new SizeU(100, 100), PresentOptions.None));

        private static ResourceContext NewResourceContext()
        {
            // The first argument is left null; these tests only need the factories and the target.
            return new ResourceContext(null, DWriteFactory.CreateFactory(DWriteFactoryType.Isolated), ImagingFactory.Create(), s_target);
        }

        [Fact]
        public void ColoursAreSixOrEightHexDigitsAndAnythingElseIsRed()
        {
            // Six digits give opaque colour: 0x33 is 51/255 = 0.2, 0x66 is 102/255 = 0.4 and 0x99
            // is 153/255 = 0.6.
            AssertColor("#336699".ParseAsColor(), 0.2f, 0.4f, 0.6f, 1);
            // With eight digits the first pair is alpha, so 0x80 gives 128/255 and "ff0000" gives
            // pure red.
            AssertColor("#80ff0000".ParseAsColor(), 1, 0, 0, 128 / 255f);
            // Cases: null, empty, no leading '#', four digits, a non-hex 'G', and ten digits.
            foreach (var text in new[] { null, "", "336699", "#3366", "#33669G", "#8033669900" })
            {
                AssertColor(text.ParseAsColor(), 1, 0, 0, 1);
            }
        }

        [Fact]
        public void ModesParseWithoutRegardToCaseAndDefaultWhenUnknown()
        {
            Assert.Equal(ExtendMode.Mirror, "mIRROR".ParseAsEnum(ExtendMode.Clamp));
            // A name that does not parse to a member returns the supplied default rather than
            // throwing.
            Assert.Equal(ExtendMode.Clamp, "Repeat".ParseAsEnum(ExtendMode.Clamp));
            Assert.Equal(ExtendMode.Clamp, ((string)null).ParseAsEnum(ExtendMode.Clamp));
        }

        [Fact]
        public void TheQueueHandsOverWholeBatchesUntilItIsTerminated()
        {
            var queue = new ConcurrentQueue<int>();
            // An empty queue hands over nothing and reports false.
            Assert.False(queue.DetachQueue(out _));
            queue.Enqueue(1);
            queue.Enqueue(2);
            Assert.True(queue.DetachQueue(out var batch));
            Assert.Equal(new[] { 1, 2 }, batch);
            // Detaching empties the queue, so a second call right after finds nothing.
            Assert.False(queue.DetachQueue(out _));

            queue.Enqueue(3);
            // The pending 3 is dropped: the only batch left holds the terminating 9, and any later
            // Enqueue returns false.
            queue.FlushAndTerminateQueue(9);
            Assert.False(queue.Enqueue(4));
            Assert.True(queue.DetachQueue(out batch));
            Assert.Equal(new[] { 9 }, batch);
        }

        [Fact]
        public void TheContainerFindsByNameAndTypeAndDisposesWhatItReplaces()
        {
            var context = NewResourceContext();
            var container = new LifetimeContainer<IResource, ResourceContext>();
            var first = new SolidBrush("b", "#FF0000");
            // Adding a resource sets it up against the context.
            container.AddOrReplace("b", first, context);
            Assert.Same(context, first.Context);
            Assert.Same(first, container.Find<IBrush>("b"));
            // Lookup matches both name and type, so the brush is not returned as a bitmap.
            Assert.Null(container.Find<IBitmap>("b"));
            Assert.Null(container.Find<IBrush>("c"));

            var second = new SolidBrush("b", "#00FF00");
            container.AddOrReplace("b", second, context);
            // Replacing an entry tears the old resource down, clearing its context.
            Assert.Null(first.Context);
            Assert.Same(second, container.Find<IBrush>("b"));

            container.TearDown();
            Assert.Null(second.Context);
            // TearDown releases the resources but keeps the entries, so they can be set up again
            // later.
            Assert.Same(second, container.Find<IBrush>("b"));

            container.RemoveAll();
            Assert.Empty(container);
        }

        [Fact]
        public void BothBrushLookupsFallBackToTheDefaultBrush()
        {
            var context = NewResourceContext();
            var resources = new LifetimeContainer<IResource, ResourceContext>();
            // Both gradients have zero stops, and the bitmap has a null path, so none of them can
            // yield a brush.
            resources.AddOrReplace("no stops", new GradientBrush("no stops", "Clamp", "Local", 0, 0, 1, 0), context);
            resources.AddOrReplace("no stops either", new CircularGradientBrush("no stops either", "Clamp", 0, 0), context);
            resources.AddOrReplace("bitmap", new LoadBitmapFromFile("bitmap", null), context);
            var defaultBrush = s_target.CreateSolidColorBrush(new ColorF(1, 1, 1));
            var render = new RenderContext(null, null, s_target, defaultBrush, resources);

            foreach (var name in new[] { "no stops", "no stops either", "bitmap", "unknown", null })
            {
                Assert.Same(defaultBrush, render.GetBrushAndAdjustToRectangularCoordinates(name, 0.5f, 0, 0, 10, 10));
                Assert.Same(defaultBrush, render.GetBrushAndAdjustToPolarCoordinates(name, 0.5f, 5, 5, 5, 5));
            }
            // Each lookup applies the requested 0.5 opacity to the fallback brush itself.
            Assert.Equal(0.5f, defaultBrush.Opacity);
        }

        [Fact]
        public void ABitmapIsDecodedOnceAndRebuiltForEachNewTarget()
        {
            var file = Path.GetTempFileName();
            File.WriteAllBytes(file, Window.MagentaPng());
            var bitmap = new LoadBitmapFromFile("picture", file);
            bitmap.Setup(NewResourceContext());
            Assert.NotNull(bitmap.Bitmap);

            bitmap.TearDown();
            Assert.Null(bitmap.Bitmap);
            File.Delete(file);
            // The file is gone, yet setup still succeeds because the image decoded the first time
            // is kept and only rebuilt for the new target.
            bitmap.Setup(NewResourceContext());
            Assert.NotNull(bitmap.Bitmap);

            var missing = new LoadBitmapFromFile("missing", file);
            missing.Setup(NewResourceContext());
            // A missing file leaves Bitmap null instead of throwing.
            Assert.Null(missing.Bitmap);
        }

        private static void AssertColor(ColorF color, float red, float green, float blue, float alpha)
        {
            // Comparing arrays makes a failure show all four channels at once.
            Assert.Equal(new[] { red, green, blue, alpha }, new[] { color.Red, color.Green, color.Blue, color.Alpha });
        }
    }
}
