/*
 * Provides the drawable shapes, each of which also travels as a queued message. BaseRenderable
 * keeps the RenderContext given in Setup until TearDown, and Render draws through that context's
 * Target. Each shape except Bitmap asks the context for a brush by name and opacity, passing its
 * bounding box so that the brush can be fitted to it. Ellipses pass their centre and radii through
 * the polar variant instead. Bitmap draws the bitmap resource named by BitmapName.
 */
using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
using SBFastGraphics.Internal.Interfaces;

namespace SBFastGraphics.Internal
{
	internal abstract class BaseRenderable : IRenderable
	{
		/// <summary>
		/// Set by Setup and cleared by TearDown; it is null before the first Setup and after each
		/// TearDown.
		/// </summary>
		private RenderContext m_ctx;

		/// <summary>
		/// Render reads Target and brushes from here, so it may only run between Setup and
		/// TearDown.
		/// </summary>
		public RenderContext Context { get { return m_ctx; } }

		/// <summary>
		/// Overrides must call this base first so that Context is set before they use it, as
		/// TextBlock.Setup does.
		/// </summary>
		public virtual void Setup(RenderContext ctx) { m_ctx = ctx; }
		public virtual void TearDown() { m_ctx = null; }
		protected virtual void OnDispose() { }
		/// <summary>
		/// TearDown runs before OnDispose, so the context is dropped before subclass-owned objects
		/// are freed.
		/// </summary>
		public void Dispose() { TearDown(); OnDispose(); }
		public abstract void Render();
	}

	/// <summary>
	/// Message id 7. Name is the key under which the form stores this line.
	/// </summary>
	internal sealed class Line : BaseRenderable, IMessage
	{
		public int MessageTypeId { get { return 7; } }
		public void Apply(IMessageVisitor messageVisitor)
		{
			messageVisitor.Visit(this);
		}
		public Line(string name, string brush, float thickness, float opacity, float x0, float y0, float x1, float y1)
		{
			Name = name;
			Brush = brush;
			Thickness = thickness;
			Opacity = opacity;
			X0 = x0;
			Y0 = y0;
			X1 = x1;
			Y1 = y1;
		}
		public string Name;
		public string Brush;
		public float Thickness;
		public float Opacity;
		public float X0;
		public float Y0;
		public float X1;
		public float Y1;

		public override void Render()
		{
			// The brush box runs from the start point and takes signed extents: from (10,20) to
			// (4,50) it is width -6 and height 30.
			Context.Target.DrawLine(new Point2F(X0, Y0), new Point2F(X1, Y1), Context.GetBrushAndAdjustToRectangularCoordinates(Brush, Opacity, X0, Y0, X1-X0, Y1-Y0), Thickness);
		}
	}

	/// <summary>
	/// Outline only; Thickness is the stroke width passed to DrawRectangle.
	/// </summary>
	internal sealed class Rectangle : BaseRenderable, IMessage
	{
		public int MessageTypeId { get { return 8; } }
		public void Apply(IMessageVisitor messageVisitor)
		{
			messageVisitor.Visit(this);
		}
		public Rectangle(string name, string brush, float opacity, float x, float y, float width, float height, float thickness)
		{
			Name = name;
			Brush = brush;
			Opacity = opacity;
			X = x;
			Y = y;
			Width = width;
			Height = height;
			Thickness = thickness;
		}
		public string Name;
		public string Brush;
		public float Opacity;
		public float X;
		public float Y;
		public float Width;
		public float Height;
		public float Thickness;

		public override void Render()
		{
			// RectF takes right and bottom edges, not a size: X 10 with Width 30 gives a right
			// edge of 40.
			Context.Target.DrawRectangle(new RectF(X, Y, X + Width, Y + Height), Context.GetBrushAndAdjustToRectangularCoordinates(Brush, Opacity, X, Y, Width, Height), Thickness);
		}
	}

	internal sealed class RoundedRectangle : BaseRenderable, IMessage
	{
		public int MessageTypeId { get { return 9; } }
		public void Apply(IMessageVisitor messageVisitor)
		{
			messageVisitor.Visit(this);
		}
		public RoundedRectangle(string name, string brush, float opacity, float x, float y, float width, float height, float radiusX, float radiusY, float thickness)
		{
			Name = name;
			Brush = brush;
			Opacity = opacity;
			X = x;
			Y = y;
			Width = width;
			Height = height;
			RadiusX = radiusX;
			RadiusY = radiusY;
			Thickness = thickness;
		}
		public string Name;
		public string Brush;
		public float Opacity;
		public float X;
		public float Y;
		public float Width;
		public float Height;
		public float RadiusX;
		public float RadiusY;
		public float Thickness;

		public override void Render()
		{
			// The corner radii RadiusX and RadiusY wrap the same box used by Rectangle.
			Context.Target.DrawRoundedRectangle(new RoundedRect(new RectF(X, Y, X + Width, Y + Height), RadiusX, RadiusY), Context.GetBrushAndAdjustToRectangularCoordinates(Brush, Opacity, X, Y, Width, Height), Thickness);
		}
	}

	/// <summary>
	/// Filled shapes take no Thickness, because the fill call has no stroke width.
	/// </summary>
	internal sealed class FilledRoundedRectangle : BaseRenderable, IMessage
	{
		public int MessageTypeId { get { return 10; } }
		public void Apply(IMessageVisitor messageVisitor)
		{
			messageVisitor.Visit(this);
		}
		public FilledRoundedRectangle(string name, string brush, float opacity, float x, float y, float width, float height, float radiusX, float radiusY)
		{
			Name = name;
			Brush = brush;
			Opacity = opacity;
			X = x;
			Y = y;
			Width = width;
			Height = height;
			RadiusX = radiusX;
			RadiusY = radiusY;
		}
		public string Name;
		public string Brush;
		public float Opacity;
		public float X;
		public float Y;
		public float Width;
		public float Height;
		public float RadiusX;
		public float RadiusY;

		public override void Render()
		{
			// The brush is fitted to the same box that is filled.
			Context.Target.FillRoundedRectangle(new RoundedRect(new RectF(X, Y, X + Width, Y + Height), RadiusX, RadiusY), Context.GetBrushAndAdjustToRectangularCoordinates(Brush, Opacity, X, Y, Width, Height));
		}
	}

	internal sealed class FilledRectangle : BaseRenderable, IMessage
	{
		public int MessageTypeId { get { return 11; } }
		public void Apply(IMessageVisitor messageVisitor)
		{
			messageVisitor.Visit(this);
		}
		public FilledRectangle(string name, string brush, float opacity, float x, float y, float width, float height)
		{
			Name = name;
			Brush = brush;
			Opacity = opacity;
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}
		public string Name;
		public string Brush;
		public float Opacity;
		public float X;
		public float Y;
		public float Width;
		public float Height;

		public override void Render()
		{
			Context.Target.FillRectangle(new RectF(X, Y, X + Width, Y + Height), Context.GetBrushAndAdjustToRectangularCoordinates(Brush, Opacity, X, Y, Width, Height));
		}
	}

	/// <summary>
	/// Defined by centre and radii rather than a box; the drawn box spans from CenterX-RadiusX to
	/// CenterX+RadiusX.
	/// </summary>
	internal sealed class Ellipse : BaseRenderable, IMessage
	{
		public int MessageTypeId { get { return 12; } }
		public void Apply(IMessageVisitor messageVisitor)
		{
			messageVisitor.Visit(this);
		}
		public Ellipse(string name, string brush, float opacity, float centerX, float centerY, float radiusX, float radiusY, float thickness)
		{
			Name = name;
			Brush = brush;
			Opacity = opacity;
			CenterX = centerX;
			CenterY = centerY;
			RadiusX = radiusX;
			RadiusY = radiusY;
			Thickness = thickness;
		}
		public string Name;
		public string Brush;
		public float Opacity;
		public float CenterX;
		public float CenterY;
		public float RadiusX;
		public float RadiusY;
		public float Thickness;

		public override void Render()
		{
			// The polar brush variant receives centre and radii, matching the ellipse geometry.
			Context.Target.DrawEllipse(new Microsoft.WindowsAPICodePack.DirectX.Direct2D1.Ellipse(new Point2F(CenterX, CenterY), RadiusX, RadiusY), Context.GetBrushAndAdjustToPolarCoordinates(Brush, Opacity, CenterX, CenterY, RadiusX, RadiusY), Thickness);
		}
	}

	internal sealed class FilledEllipse : BaseRenderable, IMessage
	{
		public int MessageTypeId { get { return 13; } }
		public void Apply(IMessageVisitor messageVisitor)
		{
			messageVisitor.Visit(this);
		}
		public FilledEllipse(string name, string brush, float opacity, float centerX, float centerY, float radiusX, float radiusY)
		{
			Name = name;
			Brush = brush;
			Opacity = opacity;
			CenterX = centerX;
			CenterY = centerY;
			RadiusX = radiusX;
			RadiusY = radiusY;
		}
		public string Name;
		public string Brush;
		public float Opacity;
		public float CenterX;
		public float CenterY;
		public float RadiusX;
		public float RadiusY;

		public override void Render()
		{
			Context.Target.FillEllipse(new Microsoft.WindowsAPICodePack.DirectX.Direct2D1.Ellipse(new Point2F(CenterX, CenterY), RadiusX, RadiusY), Context.GetBrushAndAdjustToPolarCoordinates(Brush, Opacity, CenterX, CenterY, RadiusX, RadiusY));
		}
	}

	/// <summary>
	/// Name keys this renderable, while BitmapName names a separately loaded bitmap resource, so
	/// several renderables can show one bitmap.
	/// </summary>
	internal sealed class Bitmap : BaseRenderable, IMessage
	{
		public int MessageTypeId { get { return 14; } }
		public void Apply(IMessageVisitor messageVisitor)
		{
			messageVisitor.Visit(this);
		}
		public Bitmap(string name, string bitmapName, float opacity, float x, float y, float width, float height)
		{
			Name = name;
			BitmapName = bitmapName;
			Opacity = opacity;
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}
		public string Name;
		public string BitmapName;
		public float Opacity;
		public float X;
		public float Y;
		public float Width;
		public float Height;

		public override void Render()
		{
			// A bitmap that has not been loaded, or has been removed, gives null, and nothing is
			// drawn for that frame.
			var bitmap = Context.GetBitmap(BitmapName);
			if (bitmap != null)
			{
				// The whole bitmap is scaled into the box with linear interpolation and with
				// Opacity applied.
				Context.Target.DrawBitmap(bitmap, Opacity, BitmapInterpolationMode.Linear, new RectF(X, Y, X + Width, Y + Height));
			}
		}
	}
}
