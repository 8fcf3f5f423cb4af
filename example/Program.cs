using System;
using SBFastGraphics;

namespace Example
{
    /// <summary>
    /// Does the host's part as a compiled Small Basic program would: calls FastWindow's operations,
    /// keeps the window open until Enter is pressed, then ends it. The first argument, when given,
    /// names an image file to show.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            FastWindow.WindowSize(640, 480);
            FastWindow.WindowBackground("#203040");

            FastWindow.SolidBrush("yellow", "#FFD040");
            FastWindow.GradientBrush("sunset", "Clamp", "Local", 0, 0, 1, 0);
            FastWindow.GradientStop("sunset", 0, "#FF4000");
            FastWindow.GradientStop("sunset", 1, "#4000FF");
            FastWindow.CircularGradientBrush("glow", "Clamp", 0.2, -0.2);
            FastWindow.GradientStop("glow", 0, "#FFFFFF");
            FastWindow.GradientStop("glow", 1, "#0080FF");

            FastWindow.Line("line", "yellow", 4, 1, 20, 60, 300, 100);
            FastWindow.Rectangle("frame", "yellow", 1, 20, 120, 180, 100, 3);
            FastWindow.RoundedRectangle("rounded frame", "sunset", 1, 220, 120, 180, 100, 20, 20, 5);
            FastWindow.FilledRectangle("bar", "sunset", 1, 20, 240, 380, 60);
            FastWindow.FilledRoundedRectangle("pill", "yellow", 0.6, 20, 320, 180, 50, 25, 25);
            FastWindow.Ellipse("ring", "yellow", 1, 300, 345, 80, 25, 4);
            FastWindow.FilledEllipse("ball", "glow", 1, 520, 120, 90, 90);

            FastWindow.TextBlock("greeting", "yellow", 1, 20, 400, 600, 40, "Courier New", 24, "Hello from FastWindow");
            FastWindow.MoveTextBlock("greeting", 0.8, 40, 420);

            if (args.Length > 0)
            {
                FastWindow.LoadBitmapFromFile("picture", args[0]);
                FastWindow.Bitmap("image", "picture", 1, 440, 240, 180, 180);
            }

            Console.WriteLine("Press Enter to close the window.");
            Console.ReadLine();
            FastWindow.Terminate();
        }
    }
}
