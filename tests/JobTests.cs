/*
 * Runs FastWindow's operations against a real window and checks the result on screen: the pixels
 * that shapes, brushes, text and bitmaps leave, the window's size, and how the window closes and
 * opens again. xUnit builds a new instance of the class for every test, so the constructor calls
 * Window.Reset before each one. Most tests draw and then read pixels back through Window's
 * helpers. The URL test also serves a picture from a local HttpListener on a thread of its own.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SBFastGraphics;
using Xunit;

namespace SBFastGraphics.Tests
{
    /// <summary>
    /// One test a job: FastWindow's calls, checked on the screen.
    /// </summary>
    public class JobTests
    {
        public JobTests()
        {
            Window.Reset();
        }

        [Fact]
        public void WindowSizeResizesAndClearsAndTheFrameCounterShows()
        {
            // An empty brush name matches no brush, so the box is drawn with the default brush,
            // which these checks expect to be white.
            FastWindow.FilledRectangle("box", "", 1, 20, 40, 60, 60);
            Window.AssertPixel(50, 70, Window.White);

            FastWindow.WindowSize(300, 200);
            // After the resize the box's pixel reads black, so this check needs WindowSize to
            // clear what was drawn, not only to change the size.
            Window.AssertPixel(50, 70, Window.Black);
            Assert.Equal(new Size(300, 200), Window.Ask(form => form.Size));

            FastWindow.WindowSize(150, -5);
            // A height of -5 is expected to end up as 100; the size is polled with WaitUntil
            // rather than checked once, because it may take effect only after some time.
            Assert.True(Window.WaitUntil(() => Window.Ask(form => form.Size) == new Size(150, 100)));

            FastWindow.WindowSize(400, 300);
            // As the test's title says, the frame counter is looked for here: some pixel of full
            // red (255) within the 150 x 18 strip at the top left.
            Window.AssertBrightestRed(0, 0, 150, 18, 255);

            // Drawn pixel for pixel into the client area, which is smaller than the window.
            FastWindow.FilledRectangle("corner", "", 1, 340, 220, 40, 40);
            Window.AssertPixel(345, 225, Window.White);
            Window.AssertPixel(335, 215, Window.Black);
        }

        [Fact]
        public void WindowBackgroundClearsEachFrameWithTheColourOrRed()
        {
            FastWindow.WindowBackground("#336699");
            Window.AssertPixel(200, 150, Color.FromArgb(0x33, 0x66, 0x99));

            FastWindow.WindowBackground("dark blue");
            // A colour text that is not a hex value, such as dark blue, is expected to clear the
            // frame with pure red.
            Window.AssertPixel(200, 150, Color.FromArgb(255, 0, 0));
        }

        [Fact]
        public void SolidBrushPaintsAndAnUnknownBrushIsWhite()
        {
            FastWindow.SolidBrush("green", "#00FF00");
            FastWindow.FilledRectangle("known", "green", 1, 20, 40, 60, 60);
            FastWindow.FilledRectangle("unknown", "no such brush", 1, 120, 40, 60, 60);

            Window.AssertPixel(50, 70, Window.Green);
            Window.AssertPixel(150, 70, Window.White);
        }

        [Fact]
        public void LinearGradientRunsAcrossTheShapesBox()
        {
            FastWindow.GradientBrush("g", "Clamp", "Local", 0, 0, 1, 0);
            FastWindow.GradientStop("g", 0, "#FF0000");
            FastWindow.GradientStop("g", 1, "#0000FF");
            // With Local units the gradient's 0..1 spans the box from x 100 to 300. Pixel 200's
            // centre at 200.5 sits at t ≈ 0.5, halfway from red to blue, which is about (128, 0,
            // 128). Pixel 299 sits at t ≈ 0.9975, which is nearly pure blue.
            FastWindow.FilledRectangle("bar", "g", 1, 100, 40, 200, 40);

            Window.AssertPixel(100, 60, Color.FromArgb(255, 0, 0), 8);
            Window.AssertPixel(200, 60, Color.FromArgb(128, 0, 128), 8);
            Window.AssertPixel(299, 60, Color.FromArgb(0, 0, 255), 8);
        }

        [Fact]
        public void AbsoluteGradientsExtendByTheirMode()
        {
            var modes = new[] { "Clamp", "mirror", "WRAP" };
            for (var i = 0; i < modes.Length; ++i)
            {
                // Absolute units put the gradient from x 0 to 100 in window pixels, so each 300 px
                // box covers three gradient lengths. The mode names come in mixed letter case, and
                // the test expects each of them to be accepted.
                FastWindow.GradientBrush(modes[i], modes[i], "Absolute", 0, 0, 100, 0);
                FastWindow.GradientStop(modes[i], 0, "#FF0000");
                FastWindow.GradientStop(modes[i], 1, "#0000FF");
                FastWindow.FilledRectangle(modes[i], modes[i], 1, 0, 40 + 50 * i, 300, 40);
            }

            // 130 px is 1.3 gradient lengths: clamped to the end, mirrored back to 0.7, wrapped to 0.3.
            Window.AssertPixel(130, 60, Color.FromArgb(0, 0, 255), 8);
            Window.AssertPixel(130, 110, Color.FromArgb(77, 0, 178), 8);
            Window.AssertPixel(130, 160, Color.FromArgb(178, 0, 77), 8);
        }

        [Fact]
        public void CircularGradientFitsTheShapeWithTheOriginOffset()
        {
            FastWindow.CircularGradientBrush("c", "Clamp", 0.25, 0);
            FastWindow.GradientStop("c", 0, "#FFFFFF");
            FastWindow.GradientStop("c", 1, "#0000FF");
            FastWindow.FilledEllipse("ball", "c", 1, 150, 120, 50, 50);

            // The test puts the gradient's origin at x 175, 25 px right of the centre at 150.
            // Pixel 110 (centre 110.5) is 64.5 of the 75 px from the origin to the rim at 100, so
            // t ≈ 0.86, and red and green fall to about 255 × 0.14 ≈ 36.
            Window.AssertPixel(175, 120, Window.White, 12);
            Window.AssertPixel(110, 120, Color.FromArgb(34, 34, 255), 8);
        }

        [Fact]
        public void EachShapeDrawsAndANameInUseIsReplaced()
        {
            FastWindow.SolidBrush("green", "#00FF00");
            FastWindow.Line("line", "green", 4, 1, 10, 30, 190, 30);
            FastWindow.Rectangle("rect", "green", 1, 10, 50, 80, 60, 4);
            FastWindow.RoundedRectangle("rrect", "green", 1, 110, 50, 80, 60, 10, 10, 4);
            FastWindow.FilledRectangle("frect", "green", 1, 210, 50, 80, 60);
            FastWindow.FilledRoundedRectangle("frrect", "green", 1, 310, 50, 60, 60, 15, 15);
            FastWindow.Ellipse("ell", "green", 1, 50, 170, 40, 30, 4);
            // Rectangles take their top-left corner, width and height, while ellipses take a
            // centre and radii. So the ring's rim at (90, 170) is green and its centre is black,
            // and the half-opaque filled ellipse gives green 128 over the black background.
            FastWindow.FilledEllipse("fell", "green", 0.5, 150, 170, 40, 30);

            Window.AssertPixel(100, 30, Window.Green);
            Window.AssertPixel(50, 50, Window.Green);
            Window.AssertPixel(50, 80, Window.Black);
            Window.AssertPixel(150, 50, Window.Green);
            Window.AssertPixel(150, 80, Window.Black);
            Window.AssertPixel(250, 80, Window.Green);
            Window.AssertPixel(340, 80, Window.Green);
            // (311, 51) lies inside the filled rounded rectangle's box but outside its 15 px
            // corner arc: its distance from (325, 65) is about 19.8, so it stays black.
            Window.AssertPixel(311, 51, Window.Black);
            Window.AssertPixel(90, 170, Window.Green);
            Window.AssertPixel(50, 170, Window.Black);
            Window.AssertPixel(150, 170, Color.FromArgb(0, 128, 0));
            // (113, 143) is inside the filled ellipse's bounding box but outside the ellipse,
            // since (37/40)² + (27/30)² ≈ 1.67 > 1.
            Window.AssertPixel(113, 143, Window.Black);

            // Reusing the name frect moves that shape rather than adding a second one, so its old
            // place reads black.
            FastWindow.FilledRectangle("frect", "green", 1, 210, 150, 80, 60);
            Window.AssertPixel(250, 180, Window.Green);
            Window.AssertPixel(250, 80, Window.Black);
        }

        [Fact]
        public void TextBlockDrawsAndMovesWithItsNewOpacity()
        {
            FastWindow.SolidBrush("white", "#FFFFFF");
            FastWindow.TextBlock("text", "white", 1, 20, 60, 300, 60, "Courier New", 40, "HHHH");
            Window.AssertBrightestRed(20, 60, 300, 60, 255);

            FastWindow.MoveTextBlock("text", 0.5, 20, 180);
            // At opacity 0.5, white text over black peaks near 128 red, and its old place holds no
            // red at all. So MoveTextBlock both moves the block and applies the new opacity.
            Window.AssertBrightestRed(20, 180, 300, 60, 128);
            Window.AssertBrightestRed(20, 60, 300, 60, 0);
        }

        [Fact]
        public void BitmapFromAFileIsDrawnAndAMissingOrBadFileDrawsNothing()
        {
            var picture = Path.GetTempFileName();
            var text = Path.GetTempFileName();
            File.WriteAllBytes(picture, Window.MagentaPng());
            File.WriteAllText(text, "no image");

            FastWindow.LoadBitmapFromFile("picture", picture);
            // A missing file and a file holding plain text are loaded with no exception expected;
            // the bitmaps drawn from them later show nothing.
            FastWindow.LoadBitmapFromFile("missing", picture + ".missing");
            FastWindow.LoadBitmapFromFile("text", text);
            FastWindow.Bitmap("image", "picture", 0.5, 20, 40, 100, 100);
            FastWindow.Bitmap("missing image", "missing", 1, 140, 40, 100, 100);
            FastWindow.Bitmap("text image", "text", 1, 260, 40, 100, 100);
            // This shape is drawn after the failed bitmaps to show that they don't stop later
            // shapes from being drawn.
            FastWindow.FilledRectangle("after", "", 1, 20, 160, 40, 40);

            // The picture is drawn at half opacity over black, so magenta's 255 channels fall to
            // about 128.
            Window.AssertPixel(110, 130, Color.FromArgb(128, 0, 128));
            Window.AssertPixel(40, 180, Window.White);
            Window.AssertPixel(190, 90, Window.Black);
            Window.AssertPixel(310, 90, Window.Black);
        }

        [Fact]
        public void BitmapFromAUrlIsDrawnAndAnUnreachableUrlDrawsNothing()
        {
            // The listener binds this port, while the second FreePort call below gives a port on
            // which nothing listens.
            var port = FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // The thread serves a single request with the picture; GetContext blocks until that
            // request arrives or the listener is closed.
            var server = new Thread(() =>
            {
                try
                {
                    var context = listener.GetContext();
                    var png = Window.MagentaPng();
                    context.Response.OutputStream.Write(png, 0, png.Length);
                    context.Response.Close();
                }
                catch (HttpListenerException)
                {
                    // Closed before the picture was asked for: the test fails on the screen.
                }
            });
            server.Start();
            try
            {
                FastWindow.LoadBitmapFromUrl("web", "http://127.0.0.1:" + port + "/picture.png");
                FastWindow.LoadBitmapFromUrl("nowhere", "http://127.0.0.1:" + FreePort() + "/picture.png");
                FastWindow.Bitmap("web image", "web", 1, 20, 40, 100, 100);
                FastWindow.Bitmap("nowhere image", "nowhere", 1, 140, 40, 100, 100);
                FastWindow.FilledRectangle("after", "", 1, 20, 160, 40, 40);

                Window.AssertPixel(70, 90, Color.Magenta);
                Window.AssertPixel(40, 180, Window.White);
                Window.AssertPixel(190, 90, Window.Black);
            }
            finally
            {
                // This waits up to five seconds for the server thread. Closing the listener
                // afterwards makes a GetContext that is still waiting throw HttpListenerException,
                // which the thread catches.
                server.Join(5000);
                listener.Close();
            }
        }

        [Fact]
        public void RemoveAndRemoveAllTakeShapesAway()
        {
            FastWindow.FilledRectangle("a", "", 1, 20, 40, 60, 60);
            FastWindow.FilledRectangle("b", "", 1, 120, 40, 60, 60);
            Window.AssertPixel(50, 70, Window.White);
            Window.AssertPixel(150, 70, Window.White);

            FastWindow.Remove("a");
            Window.AssertPixel(50, 70, Window.Black);
            Window.AssertPixel(150, 70, Window.White);

            // The test passes empty text as the argument and expects every remaining shape to go.
            FastWindow.RemoveAll("");
            Window.AssertPixel(150, 70, Window.Black);
        }

        [Fact]
        public void RemovedResourcesLeaveTheDefaultBrushAndNoBitmap()
        {
            var picture = Path.GetTempFileName();
            File.WriteAllBytes(picture, Window.MagentaPng());
            FastWindow.SolidBrush("green", "#00FF00");
            FastWindow.LoadBitmapFromFile("picture", picture);
            FastWindow.FilledRectangle("box", "green", 1, 20, 40, 60, 60);
            FastWindow.Bitmap("image", "picture", 1, 120, 40, 60, 60);
            Window.AssertPixel(50, 70, Window.Green);
            Window.AssertPixel(150, 70, Color.Magenta);

            // With its brush removed, the box is expected to fall back to the default white brush,
            // while the bitmap stays until all resources are removed.
            FastWindow.RemoveResource("green");
            Window.AssertPixel(50, 70, Window.White);
            Window.AssertPixel(150, 70, Color.Magenta);

            FastWindow.RemoveAllResources("");
            Window.AssertPixel(150, 70, Window.Black);
        }

        [Fact]
        public void TerminateClosesTheWindowAndALaterCallOpensANewOne()
        {
            FastWindow.Terminate();
            // Terminate is expected to close the window, after which Window.Form becomes null.
            Assert.True(Window.WaitUntil(() => Window.Form == null));

            // Any operation after Terminate is expected to open a new window.
            FastWindow.WindowBackground("#00FF00");
            Window.AssertPixel(50, 50, Window.Green);

            // The close button ends the render loop and its thread as well.
            var form = Window.Form;
            // Form.Close has to run on the form's own thread, so it is sent there with Invoke.
            form.Invoke(new Action(form.Close));
            Assert.True(Window.WaitUntil(() => form.IsDisposed));
            // This call comes after the window has closed on its own, so the test also needs
            // Terminate to succeed when there is no window left to close.
            FastWindow.Terminate();
        }

        [Fact]
        public void AGradientWithoutStopsDrawsWithTheDefaultBrushUntilItHasSome()
        {
            FastWindow.GradientBrush("g", "Clamp", "Local", 0, 0, 1, 0);
            FastWindow.FilledRectangle("box", "g", 1, 20, 40, 60, 60);
            // With no stops the gradient can't paint, so the box is expected to use the default
            // white brush.
            Window.AssertPixel(50, 70, Window.White);

            FastWindow.GradientStop("g", 0, "#FF0000");
            FastWindow.GradientStop("g", 1, "#FF0000");
            // No new draw call is made: the box already on screen is expected to pick up the two
            // red stops on a later frame.
            Window.AssertPixel(50, 70, Color.FromArgb(255, 0, 0));
        }

        private static int FreePort()
        {
            // Binding port 0 makes the system choose a free port. The port is released at once so
            // that the caller can bind it.
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }
    }
}
