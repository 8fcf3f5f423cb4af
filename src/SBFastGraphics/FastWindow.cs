using SBFastGraphics.Internal;
using Microsoft.SmallBasic;
using Microsoft.SmallBasic.Library;
using Microsoft.WindowsAPICodePack.DirectX.DirectWrite;

namespace SBFastGraphics
{
    /// <summary>
    /// Implements a fast graphics window.
    /// </summary>
    [SmallBasicType]
    public static class FastWindow
    {
        #region

        /// <summary>
        /// Created on first use; Terminate resets it to null, so the next call starts a new render
        /// thread and window.
        /// </summary>
        private static State s_state;

        /// <summary>
        /// Every public call goes through this getter, so the first call of any kind opens the
        /// window.
        /// </summary>
        private static State State
        {
            get
            {
                // Lazy initialize.
                if (null == s_state)
                {
                    s_state = new State();
                }

                return (s_state);
            }
        }

        /// <summary>
        /// Explicitly terminates the render thread and releases the resources held by this class.
        /// </summary>
        public static void Terminate()
        {
            // The field is cleared before disposal, so a call made while disposal runs creates a
            // new state and does not post to the one being torn down.
            var old_state  = s_state;
            s_state = null;
            // SafeDispose accepts null, so calling Terminate before anything else has no effect.
            old_state.SafeDispose();
        }

        /// <summary>
        /// Removes a resource originally allocated via <c>LoadBitmapFromFile</c>, <c>LoadBitmapFromUrl</c>
        /// <c>SolidBrush</c>, <c>GradientBrush</c>, or <c>CircularGradientBrush</c>.
        /// </summary>
        /// <remarks>
        /// Resources are also automatically released upon calling <c>WindowSize</c>.
        /// </remarks>
        /// <param name="name">The identifier of the bitmap.</param>
        public static void RemoveResource(Primitive name)
        {
            // Every call only queues a message and returns at once; the render thread carries out
            // the work later, in the order the calls were posted.
            var message = new SBFastGraphics.Internal.RemoveResource(name);
            State.PostMessage(message);
        }

        /// <summary>
        /// Removes all resources originally allocated via <c>LoadBitmapFromFile</c>, <c>LoadBitmapFromUrl</c>
        /// <c>SolidBrush</c>, <c>GradientBrush</c>, or <c>CircularGradientBrush</c>.
        /// </summary>
        /// <remarks>
        /// Resources are also automatically released upon calling <c>WindowSize</c>.
        /// </remarks>
        public static void RemoveAllResources(Primitive name)
        {
            // The name argument is passed to the message, even though the summary says all
            // resources are removed.
            var message = new SBFastGraphics.Internal.RemoveAllResources(name);
            State.PostMessage(message);
        }

        /// <summary>
        /// Removes a rendering instruction originally started by <c>Line</c>, <c>Rectangle</c>
        /// <c>RoundedRectangle</c>, <c>FilledRoundedRectangle</c>, <c>FilledRectangle</c>, <c>Ellipse</c>
        /// <c>FilledEllipse</c>, <c>Bitmap</c>, or <c>TextBlock</c>.
        /// </summary>
        /// <param name="name">The identifier of the bitmap.</param>
        public static void Remove(Primitive name)
        {
            var message = new SBFastGraphics.Internal.Remove(name);
            State.PostMessage(message);
        }

        /// <summary>
        /// Removes all rendering instructions originally started by <c>Line</c>, <c>Rectangle</c>
        /// <c>RoundedRectangle</c>, <c>FilledRoundedRectangle</c>, <c>FilledRectangle</c>, <c>Ellipse</c>
        /// <c>FilledEllipse</c>, <c>Bitmap</c>, or <c>TextBlock</c>.
        /// </summary>
        public static void RemoveAll(Primitive name)
        {
            // The name argument is passed to the message, even though the summary says all
            // instructions are removed.
            var message = new SBFastGraphics.Internal.RemoveAll(name);
            State.PostMessage(message);
        }

        /// <summary>
        /// Specifies the size of the window and allowed coordinates for drawing in the window.
        /// </summary>
        /// <param name="width">The width of the window, measured in device-independent pixels.</param>
        /// <param name="height">The height of the window, measured in device-independent pixels.</param>
        /// <remarks>
        /// Upon specifying a new size, all shapes and bitmaps will be removed.
        /// </remarks>
        public static void WindowSize(Primitive width, Primitive height)
        {
            // Per the remarks, applying this message also removes every shape and bitmap, so call
            // it before creating any of them.
            var message = new SBFastGraphics.Internal.WindowSize(width, height);
            State.PostMessage(message);
        }

        /// <summary>
        /// Specifies the background color of the window.
        /// </summary>
        /// <param name="color">The background color of the window.</param>
        public static void WindowBackground(Primitive color)
        {
            var message = new SBFastGraphics.Internal.WindowBackground(color);
            State.PostMessage(message);
        }

        /// <summary>
        /// Renders a line.
        /// </summary>
        /// <param name="name">The identifier of this shape.</param>
        /// <param name="brush">The identifier of the brush that will be applied to this shape.</param>
        /// <param name="thickness">The width of the stroke.</param>
        /// <param name="opacity">
        /// The opacity of the line. Opacity must be a value between <c>0.0</c> and <c>1.0</c>
        /// inclusive. If opacity is less than <c>0.0</c> than this shape will not be rendered.
        /// If opacity is greater than <c>1.0</c> than it will be clamped to <c>1.0</c>.
        /// </param>
        /// <param name="x0">Specifies the x-coordinate of the first end-point.</param>
        /// <param name="y0">Specifies the y-coordinate of the first end-point.</param>
        /// <param name="x1">Specifies the x-coordinate of the second end-point.</param>
        /// <param name="y1">Specifies the y-coordinate of the second end-point.</param>
        /// <remarks>
        /// Note that coordinates must all be greater than or equal to <c>0.0</c> and that they specify
        /// device-independent pixels. The origin of the y-axis is upper-left corner of the parent window.
        /// </remarks>
        public static void Line(Primitive name, Primitive brush, Primitive thickness, Primitive opacity, Primitive x0, Primitive y0, Primitive x1, Primitive y1)
        {
            // Primitive values convert implicitly to the message's field types; text that is not a
            // number becomes 0.
            var message = new SBFastGraphics.Internal.Line(name, brush, thickness, opacity, x0, y0, x1, y1);
            State.PostMessage(message);
        }

        /// <summary>
        /// Renders an un-filled rectangle.
        /// </summary>
        /// <param name="name">The identifier of this shape.</param>
        /// <param name="brush">The identifier of the brush that will be applied to this shape.</param>
        /// <param name="opacity">
        /// The opacity of the rectangle. Opacity must be a value between <c>0.0</c> and <c>1.0</c>
        /// inclusive. If opacity is less than <c>0.0</c> than this shape will not be rendered.
        /// If opacity is greater than <c>1.0</c> than it will be clamped to <c>1.0</c>.
        /// </param>
        /// <param name="x">Specifies the x-coordinate of the upper-left corner of the rectangle.</param>
        /// <param name="y">Specifies the y-coordinate of the upper-left corner of the rectangle.</param>
        /// <param name="width">Specifies the width of the rectangle.</param>
        /// <param name="height">Specifies the height of the rectangle.</param>
        /// <param name="thickness">The width of the stroke.</param>
        /// <remarks>
        /// Note that coordinates must all be greater than or equal to <c>0.0</c> and that they specify
        /// device-independent pixels. The origin of the y-axis is upper-left corner of the parent window.
        /// </remarks>
        public static void Rectangle(Primitive name, Primitive brush, Primitive opacity, Primitive x, Primitive y, Primitive width, Primitive height, Primitive thickness)
        {
            var message = new SBFastGraphics.Internal.Rectangle(name, brush, opacity, x, y, width, height, thickness);
            State.PostMessage(message);
        }

        /// <summary>
        /// Renders an un-filled rounded rectangle.
        /// </summary>
        /// <param name="name">The identifier of this shape.</param>
        /// <param name="brush">The identifier of the brush that will be applied to this shape.</param>
        /// <param name="opacity">
        /// The opacity of the rectangle. Opacity must be a value between <c>0.0</c> and <c>1.0</c>
        /// inclusive. If opacity is less than <c>0.0</c> than this shape will not be rendered.
        /// If opacity is greater than <c>1.0</c> than it will be clamped to <c>1.0</c>.
        /// </param>
        /// <param name="x">Specifies the x-coordinate of the upper-left corner of the rectangle.</param>
        /// <param name="y">Specifies the y-coordinate of the upper-left corner of the rectangle.</param>
        /// <param name="width">Specifies the width of the rectangle.</param>
        /// <param name="height">Specifies the height of the rectangle.</param>
        /// <param name="radiusX">Specifies the radius in the x-axis.</param>
        /// <param name="radiusY">Specifies the radius in the y-axis.</param>
        /// <param name="thickness">The width of the stroke.</param>
        /// <remarks>
        /// Note that coordinates must all be greater than or equal to <c>0.0</c> and that they specify
        /// device-independent pixels. The origin of the y-axis is upper-left corner of the parent window.
        /// </remarks>
        public static void RoundedRectangle(Primitive name, Primitive brush, Primitive opacity, Primitive x, Primitive y, Primitive width, Primitive height, Primitive radiusX, Primitive radiusY, Primitive thickness)
        {
            var message = new SBFastGraphics.Internal.RoundedRectangle(name, brush, opacity, x, y, width, height, radiusX, radiusY, thickness);
            State.PostMessage(message);
        }

        /// <summary>
        /// Renders a filled rounded rectangle.
        /// </summary>
        /// <param name="name">The identifier of this shape.</param>
        /// <param name="brush">The identifier of the brush that will be applied to this shape.</param>
        /// <param name="opacity">
        /// The opacity of the rectangle. Opacity must be a value between <c>0.0</c> and <c>1.0</c>
        /// inclusive. If opacity is less than <c>0.0</c> than this shape will not be rendered.
        /// If opacity is greater than <c>1.0</c> than it will be clamped to <c>1.0</c>.
        /// </param>
        /// <param name="x">Specifies the x-coordinate of the upper-left corner of the rectangle.</param>
        /// <param name="y">Specifies the y-coordinate of the upper-left corner of the rectangle.</param>
        /// <param name="width">Specifies the width of the rectangle.</param>
        /// <param name="height">Specifies the height of the rectangle.</param>
        /// <param name="radiusX">Specifies the radius in the x-axis.</param>
        /// <param name="radiusY">Specifies the radius in the y-axis.</param>
        /// <remarks>
        /// Note that coordinates must all be greater than or equal to <c>0.0</c> and that they specify
        /// device-independent pixels. The origin of the y-axis is upper-left corner of the parent window.
        /// </remarks>
        public static void FilledRoundedRectangle(Primitive name, Primitive brush, Primitive opacity, Primitive x, Primitive y, Primitive width, Primitive height, Primitive radiusX, Primitive radiusY)
        {
            var message = new SBFastGraphics.Internal.FilledRoundedRectangle(name, brush, opacity, x, y, width, height, radiusX, radiusY);
            State.PostMessage(message);
        }

        /// <summary>
        /// Renders a filled rectangle.
        /// </summary>
        /// <param name="name">The identifier of this shape.</param>
        /// <param name="brush">The identifier of the brush that will be applied to this shape.</param>
        /// <param name="opacity">
        /// The opacity of the rectangle. Opacity must be a value between <c>0.0</c> and <c>1.0</c>
        /// inclusive. If opacity is less than <c>0.0</c> than this shape will not be rendered.
        /// If opacity is greater than <c>1.0</c> than it will be clamped to <c>1.0</c>.
        /// </param>
        /// <param name="x">Specifies the x-coordinate of the upper-left corner of the rectangle.</param>
        /// <param name="y">Specifies the y-coordinate of the upper-left corner of the rectangle.</param>
        /// <param name="width">Specifies the width of the rectangle.</param>
        /// <param name="height">Specifies the height of the rectangle.</param>
        /// <remarks>
        /// Note that coordinates must all be greater than or equal to <c>0.0</c> and that they specify
        /// device-independent pixels. The origin of the y-axis is upper-left corner of the parent window.
        /// </remarks>
        public static void FilledRectangle(Primitive name, Primitive brush, Primitive opacity, Primitive x, Primitive y, Primitive width, Primitive height)
        {
            var message = new SBFastGraphics.Internal.FilledRectangle(name, brush, opacity, x, y, width, height);
            State.PostMessage(message);
        }

        /// <summary>
        /// Renders an un-filled ellipse.
        /// </summary>
        /// <param name="name">The identifier of this shape.</param>
        /// <param name="brush">The identifier of the brush that will be applied to this shape.</param>
        /// <param name="opacity">
        /// The opacity of the ellipse. Opacity must be a value between <c>0.0</c> and <c>1.0</c>
        /// inclusive. If opacity is less than <c>0.0</c> than this shape will not be rendered.
        /// If opacity is greater than <c>1.0</c> than it will be clamped to <c>1.0</c>.
        /// </param>
        /// <param name="centerX">Specifies the x-coordinate of the center of the ellipse.</param>
        /// <param name="centerY">Specifies the y-coordinate of the center of the ellipse.</param>
        /// <param name="radiusX">Specifies the radius along the x-axis.</param>
        /// <param name="radiusY">Specifies the radius along the y-axis.</param>
        /// <param name="thickness">The width of the stroke.</param>
        /// <remarks>
        /// Note that coordinates must all be greater than or equal to <c>0.0</c> and that they specify
        /// device-independent pixels. The origin of the y-axis is upper-left corner of the parent window.
        /// </remarks>
        public static void Ellipse(Primitive name, Primitive brush, Primitive opacity, Primitive centerX, Primitive centerY, Primitive radiusX, Primitive radiusY, Primitive thickness)
        {
            var message = new SBFastGraphics.Internal.Ellipse(name, brush, opacity, centerX, centerY, radiusX, radiusY, thickness);
            State.PostMessage(message);
        }

        /// <summary>
        /// Renders a filled ellipse.
        /// </summary>
        /// <param name="name">The identifier of this shape.</param>
        /// <param name="brush">The identifier of the brush that will be applied to this shape.</param>
        /// <param name="opacity">
        /// The opacity of the ellipse. Opacity must be a value between <c>0.0</c> and <c>1.0</c>
        /// inclusive. If opacity is less than <c>0.0</c> than this shape will not be rendered.
        /// If opacity is greater than <c>1.0</c> than it will be clamped to <c>1.0</c>.
        /// </param>
        /// <param name="centerX">Specifies the x-coordinate of the center of the ellipse.</param>
        /// <param name="centerY">Specifies the y-coordinate of the center of the ellipse.</param>
        /// <param name="radiusX">Specifies the radius along the x-axis.</param>
        /// <param name="radiusY">Specifies the radius along the y-axis.</param>
        /// <remarks>
        /// Note that coordinates must all be greater than or equal to <c>0.0</c> and that they specify
        /// device-independent pixels. The origin of the y-axis is upper-left corner of the parent window.
        /// </remarks>
        public static void FilledEllipse(Primitive name, Primitive brush, Primitive opacity, Primitive centerX, Primitive centerY, Primitive radiusX, Primitive radiusY)
        {
            var message = new SBFastGraphics.Internal.FilledEllipse(name, brush, opacity, centerX, centerY, radiusX, radiusY);
            State.PostMessage(message);
        }

        /// <summary>
        /// Renders a bitmap.
        /// </summary>
        /// <param name="name">The identifier of this shape.</param>
        /// <param name="bitmapName">The identifier of a bitmap that was loaded via <c>LoadBitmapFromFile</c> or <c>LoadBitmapFromUrl</c>.</param>
        /// <param name="opacity">
        /// The opacity of the ellipse. Opacity must be a value between <c>0.0</c> and <c>1.0</c>
        /// inclusive. If opacity is less than <c>0.0</c> than this shape will not be rendered.
        /// If opacity is greater than <c>1.0</c> than it will be clamped to <c>1.0</c>.
        /// </param>
        /// <param name="x">Specifies the x-coordinate of the upper-left corner of the bitmap.</param>
        /// <param name="y">Specifies the y-coordinate of the upper-left corner of the bitmap.</param>
        /// <param name="width">Specifies the width of the bitmap image.</param>
        /// <param name="height">Specifies the height of the bitmap image.</param>
        /// <remarks>
        /// Note that coordinates must all be greater than or equal to <c>0.0</c> and that they specify
        /// device-independent pixels. The origin of the y-axis is upper-left corner of the parent window.
        /// </remarks>
        public static void Bitmap(Primitive name, Primitive bitmapName, Primitive opacity, Primitive x, Primitive y, Primitive width, Primitive height)
        {
            var message = new SBFastGraphics.Internal.Bitmap(name, bitmapName, opacity, x, y, width, height);
            State.PostMessage(message);
        }

        /// <summary>
        /// Renders text.
        /// </summary>
        /// <param name="name">The identifier of this shape.</param>
        /// <param name="brush">The identifier of the brush that will be applied to this shape.</param>
        /// <param name="opacity">
        /// The opacity of the text. Opacity must be a value between <c>0.0</c> and <c>1.0</c>
        /// inclusive. If opacity is less than <c>0.0</c> than this shape will not be rendered.
        /// If opacity is greater than <c>1.0</c> than it will be clamped to <c>1.0</c>.
        /// </param>
        /// <param name="x">Specifies the x-coordinate of the upper-left corner of the text.</param>
        /// <param name="y">Specifies the y-coordinate of the upper-left corner of the text.</param>
        /// <param name="width">Specifies the width of the area for text.</param>
        /// <param name="height">Specifies the height of the area for text.</param>
        /// <param name="fontFamily">Specifies the font.</param>
        /// <param name="fontSize">Specifies the size of the font.</param>
        /// <param name="message">Specifies the text to display.</param>
        /// <remarks>
        /// Note that coordinates must all be greater than or equal to <c>0.0</c> and that they specify
        /// device-independent pixels. The origin of the y-axis is upper-left corner of the parent window.
        /// </remarks>
        public static void TextBlock(Primitive name, Primitive brush, Primitive opacity, Primitive x, Primitive y, Primitive width, Primitive height, Primitive fontFamily, Primitive fontSize, Primitive message)
        {
            // The local is called m because the parameter already uses the name message.
            var m = new SBFastGraphics.Internal.TextBlock(name, brush, opacity, x, y, width, height, fontFamily, fontSize, message);
            State.PostMessage(m);
        }

        /// <summary>
        /// Moves a text.
        /// </summary>
        /// <param name="name">The identifier of text block.</param>
        /// <param name="opacity">
        /// The opacity of the text. Opacity must be a value between <c>0.0</c> and <c>1.0</c>
        /// inclusive. If opacity is less than <c>0.0</c> than this shape will not be rendered.
        /// If opacity is greater than <c>1.0</c> than it will be clamped to <c>1.0</c>.
        /// </param>
        /// <param name="x">Specifies the x-coordinate of the upper-left corner of the text.</param>
        /// <param name="y">Specifies the y-coordinate of the upper-left corner of the text.</param>
        /// <remarks>
        /// This method will combine appends to an existing instruction originally declared via <c>TextBlock</c>.
        /// </remarks>
        public static void MoveTextBlock(Primitive name, Primitive opacity, Primitive x, Primitive y)
        {
            // Changes only the opacity and position of an existing text block; the font, size and
            // text stay as they were when the block was created.
            var message = new SBFastGraphics.Internal.MoveTextBlock(name, opacity, x, y);
            State.PostMessage(message);
        }

        /// <summary>
        /// Loads or reloads a bitmap from a local file.
        /// </summary>
        /// <param name="name">The unique identifier of this bitmap.</param>
        /// <param name="fileName">Specifies the local fully qualified path to a file.</param>
        /// <remarks>
        /// If bitmap previously exists, then it is removed and reloaded.
        /// </remarks>
        public static void LoadBitmapFromFile(Primitive name, Primitive fileName)
        {
            var message = new SBFastGraphics.Internal.LoadBitmapFromFile(name, fileName);
            State.PostMessage(message);
        }

        /// <summary>
        /// Loads or reloads a bitmap from a remote location.
        /// </summary>
        /// <param name="name">The unique identifier of this bitmap.</param>
        /// <param name="uRL">Specifies the remote location of the bitmap.</param>
        /// <remarks>
        /// If bitmap previously exists, then it is removed and reloaded.
        /// </remarks>
        public static void LoadBitmapFromUrl(Primitive name, Primitive uRL)
        {
            // The message is only queued here; any fetching happens later on the render thread.
            var message = new SBFastGraphics.Internal.LoadBitmapFromUrl(name, uRL);
            State.PostMessage(message);
        }

        /// <summary>
        /// Creates a solid color brush.
        /// </summary>
        /// <param name="name">The unique identifier of this brush.</param>
        /// <param name="color">Specifies the color, as a hex string. The form is <c>#RRGGBB</c> or optionally <c>#AARRGGBB</c>.</param>
        /// <remarks>
        /// If brush previously exists, then it is removed and recreated.
        /// </remarks>
        public static void SolidBrush(Primitive name, Primitive color)
        {
            // Per the summary, a color that does not match #RRGGBB or #AARRGGBB is drawn as opaque
            // red, the fallback in ParseAsColor.
            var message = new SBFastGraphics.Internal.SolidBrush(name, color);
            State.PostMessage(message);
        }

        /// <summary>
        /// Creates a linear gradient brush.
        /// </summary>
        /// <param name="name">The unique identifier of this brush.</param>
        /// <param name="extendMode">
        /// Specifies the region outside the gradient area for enclosed shape fill.
        /// One of the following values:
        /// <dl>
        /// <dt><c>"Clamp"</c></dt>
        /// <dd>Repeats the boundary color.</dd>
        /// <dt><c>"Mirror"</c></dt>
        /// <dd>Reflects the gradient.</dd>
        /// <dt><c>"Wrap"</c></dt>
        /// <dd>Repeats the gradient.</dd>
        /// </dl>
        /// </param>
        /// <param name="coordinateSpace">
        /// Indicates whether the gradient coordinates are in the local
        /// coordinate space of the shape fill or are in the absolute coordinate
        /// space of the rendering target.  One of the following values:
        /// <dl>
        /// <dt><c>"Local"</c></dt>
        /// <dd>The gradient points are in the coordinate space of the brush.</dd>
        /// <dt><c>"Absolute"</c></dt>
        /// <dd>The gradient points are in the coordinate space of the rendering target.</dd>
        /// </dl>
        /// </param>
        /// <param name="x0">Specifies the x-coordinate of the first end-point.</param>
        /// <param name="y0">Specifies the y-coordinate of the first end-point.</param>
        /// <param name="x1">Specifies the x-coordinate of the second end-point.</param>
        /// <param name="y1">Specifies the y-coordinate of the second end-point.</param>
        /// <remarks>
        /// Call <c>GradientStop</c> with this brush name to add stops.
        /// <para>
        /// If brush previously exists, then it is removed and recreated.
        /// </para>
        /// </remarks>
        public static void GradientBrush(Primitive name, Primitive extendMode, Primitive coordinateSpace, Primitive x0, Primitive y0, Primitive x1, Primitive y1)
        {
            // Extend mode and coordinate space are strings parsed case-insensitively against enum
            // names, so "clamp" and "Clamp" both match.
            var message = new SBFastGraphics.Internal.GradientBrush(name, extendMode, coordinateSpace, x0, y0, x1, y1);
            State.PostMessage(message);
        }

        /// <summary>
        /// Creates a circular gradient brush.
        /// </summary>
        /// <param name="name">The unique identifier of this brush.</param>
        /// <param name="extendMode">
        /// Specifies the region outside the gradient area for enclosed shape fill.
        /// One of the following values:
        /// <dl>
        /// <dt><c>"Clamp"</c></dt>
        /// <dd>Repeats the boundary color.</dd>
        /// <dt><c>"Mirror"</c></dt>
        /// <dd>Reflects the gradient.</dd>
        /// <dt><c>"Wrap"</c></dt>
        /// <dd>Repeats the gradient.</dd>
        /// </dl>
        /// </param>
        /// <param name="offsetX">
        /// The x-coordinate of the offset of the gradient origin from the center of the ellipse. By
        /// default, the gradient origin is the same as the center of the ellipse. Therefore,
        /// OriginOffset is a vector (0,0).
        /// </param>
        /// <param name="offsetY">
        /// The y-coordinate of the offset of the gradient origin from the center of the ellipse. By
        /// default, the gradient origin is the same as the center of the ellipse. Therefore,
        /// OriginOffset is a vector (0,0).
        /// </param>
        /// <remarks>
        /// Call <c>GradientStop</c> with this brush name to add stops.
        /// <para>
        /// If brush previously exists, then it is removed and recreated.
        /// </para>
        /// </remarks>
        public static void CircularGradientBrush(Primitive name, Primitive extendMode, Primitive offsetX, Primitive offsetY)
        {
            var message = new SBFastGraphics.Internal.CircularGradientBrush(name, extendMode, offsetX, offsetY);
            State.PostMessage(message);
        }

        /// <summary>
        /// Adds a gradient stop to a gradient brush.
        /// </summary>
        /// <param name="name">The unique identifier of the brush originally created with <c>GradientBrush</c> or <c>CircularGradientBrush</c>.</param>
        /// <param name="position">
        /// Reflects the relative position of the stop. Position must be a value between <c>0.0</c> and <c>1.0</c>
        /// inclusive.
        /// </param>
        /// <param name="color">Specifies the color, as a hex string. The form is <c>#RRGGBB</c> or optionally <c>#AARRGGBB</c>.</param>
        public static void GradientStop(Primitive name, Primitive position, Primitive color)
        {
            // Stops go to a brush found by name, so send this after the brush is created;
            // recreating the brush drops its stops.
            var message = new SBFastGraphics.Internal.GradientStop(name, position, color);
            State.PostMessage(message);
        }

        #endregion
    }
}
