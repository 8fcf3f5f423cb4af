/*
 * Helpers that let tests read FastWindow's window back from the screen, and the assembly attribute
 * makes the tests run one at a time against that one window. Ask runs a question on the form's UI
 * thread, and Capture and Pixel use it to turn client coordinates into screen pixels. WaitUntil
 * polls a condition and swallows exceptions while the window is missing or closing. AssertPixel,
 * AssertBrightestRed and Reset build on it and fail only after the condition has not held for the
 * whole wait.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SBFastGraphics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SBFastGraphics.Tests
{
    /// <summary>
    /// Reads what FastWindow's window shows, from the screen, in client coordinates.
    /// </summary>
    internal static class Window
    {
        public static readonly Color Black = Color.FromArgb(0, 0, 0);
        public static readonly Color White = Color.FromArgb(255, 255, 255);
        public static readonly Color Green = Color.FromArgb(0, 255, 0);
        private static int s_resets;

        public static Internal.VisualizeForm Form
        {
            // Null when no VisualizeForm is open, so Ask then throws, and WaitUntil catches that
            // as a not-yet-ready window.
            get { return Application.OpenForms.OfType<Internal.VisualizeForm>().FirstOrDefault(); }
        }

        public static T Ask<T>(Func<Internal.VisualizeForm, T> question)
        {
            var form = Form;
            // Invoke blocks until the question has run on the form's thread and returns object,
            // hence the cast.
            return (T)form.Invoke(new Func<T>(() => question(form)));
        }

        /// <summary>
        /// Clears the window and waits until a frame drawn after that is on the screen.
        /// </summary>
        public static void Reset()
        {
            FastWindow.WindowSize(400, 300);
            // For example, the first reset gives 1 % 200 + 20 = 21, or "#000015". The blue channel
            // stays in 20 to 219, so it is never the black set below and differs from the last
            // reset's marker, which proves a newer frame reached the screen.
            FastWindow.WindowBackground("#0000" + (++s_resets % 200 + 20).ToString("X2"));
            var marker = Color.FromArgb(0, 0, s_resets % 200 + 20);
            Assert.True(WaitUntil(() => Pixel(200, 150) == marker), "the window was not reset");
            FastWindow.WindowBackground("#000000");
            AssertPixel(200, 150, Black);
        }

        public static bool WaitUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            // Polls every 20 ms for up to 15 seconds.
            while (watch.ElapsedMilliseconds < 15000)
            {
                try
                {
                    if (condition())
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                    // The window is not there yet, or is closing.
                }
                Thread.Sleep(20);
            }
            return false;
        }

        public static Bitmap Capture(int x, int y, int width, int height)
        {
            // The client origin in screen coordinates, so x and y are offsets inside the window's
            // client area.
            var origin = Ask(form => form.PointToScreen(Point.Empty));
            var bitmap = new Bitmap(width, height);
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.CopyFromScreen(origin.X + x, origin.Y + y, 0, 0, new Size(width, height));
            }
            return bitmap;
        }

        public static Color Pixel(int x, int y)
        {
            using (var bitmap = Capture(x, y, 1, 1))
            {
                var c = bitmap.GetPixel(0, 0);
                // Drops alpha so the result compares equal to colours built from red, green and
                // blue only.
                return Color.FromArgb(c.R, c.G, c.B);
            }
        }

        public static bool Near(Color a, Color b, int tolerance)
        {
            return Math.Abs(a.R - b.R) <= tolerance && Math.Abs(a.G - b.G) <= tolerance && Math.Abs(a.B - b.B) <= tolerance;
        }

        /// <summary>
        /// Waits until the pixel shows the colour, give or take the tolerance in each channel.
        /// </summary>
        public static void AssertPixel(int x, int y, Color expected, int tolerance = 3)
        {
            var seen = Color.Empty;
            // The lambda keeps the last colour read, so a timeout reports it. It stays Color.Empty
            // if no read succeeded.
            if (!WaitUntil(() => Near(seen = Pixel(x, y), expected, tolerance)))
            {
                Assert.Equal(expected, seen);
            }
        }

        /// <summary>
        /// The brightest red channel in the box, waited for until it is the one expected.
        /// </summary>
        public static void AssertBrightestRed(int x, int y, int width, int height, int expected)
        {
            var seen = -1;
            WaitUntil(() =>
            {
                using (var bitmap = Capture(x, y, width, height))
                {
                    // Index i maps to column i % width and row i / width; with width 4, i = 6 is
                    // (2, 1).
                    seen = Enumerable.Range(0, width * height).Max(i => bitmap.GetPixel(i % width, i / width).R);
                }
                return Math.Abs(seen - expected) <= 3;
            });
            // WaitUntil's result is ignored, and this check fails instead; seen is still -1 if no
            // capture succeeded.
            Assert.InRange(seen, expected - 3, expected + 3);
        }

        /// <summary>
        /// A 20 x 20 magenta PNG, as the bytes of a file.
        /// </summary>
        public static byte[] MagentaPng()
        {
            using (var bitmap = new Bitmap(20, 20))
            using (var stream = new MemoryStream())
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.Magenta);
                }
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
