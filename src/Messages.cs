/*
 * Defines the commands that travel through the shared queue to the drawing window. Every class
 * here implements IMessage with a constant MessageTypeId and an Apply that hands the instance to
 * the matching Visit overload of a visitor. VisualizeForm.ProcessMessage switches on that id and
 * casts back with "as", so each id must stay paired with its class there. TextBlock is both a
 * message and a renderable: the same object that is queued is later stored, set up and drawn.
 */
using System;
using SBFastGraphics.Internal.Interfaces;

namespace SBFastGraphics.Internal
{
	internal sealed class RemoveResource : IMessage
	{
		/// <summary>
		/// The id must equal the case in VisualizeForm.ProcessMessage that casts to this class; if
		/// the cast yields null, that case does nothing.
		/// </summary>
		public int MessageTypeId { get { return 1; } }
		public void Apply(IMessageVisitor messageVisitor)
		{
			messageVisitor.Visit(this);
		}
		public RemoveResource(string name)
		{
			Name = name;
		}
		/// <summary>
		/// Key of the resource to remove from the form's resource container.
		/// </summary>
		public string Name;
	}

	internal sealed class RemoveAllResources : IMessage
	{
		public int MessageTypeId { get { return 2; } }
		public void Apply(IMessageVisitor messageVisitor)
		{
			messageVisitor.Visit(this);
		}
		public RemoveAllResources(string name)
		{
			Name = name;
		}
		public string Name;
	}

	internal sealed class Remove : IMessage
	{
		public int MessageTypeId { get { return 3; } }
		public void Apply(IMessageVisitor messageVisitor)
		{
			messageVisitor.Visit(this);
		}
		public Remove(string name)
		{
			Name = name;
		}
		/// <summary>
		/// Key of the renderable to remove; the same key that AddRenderable stored it under.
		/// </summary>
		public string Name;
	}

	internal sealed class RemoveAll : IMessage
	{
		public int MessageTypeId { get { return 4; } }
		public void Apply(IMessageVisitor messageVisitor)
		{
			messageVisitor.Visit(this);
		}
		public RemoveAll(string name)
		{
			Name = name;
		}
		public string Name;
	}

	/// <summary>
	/// The handler clamps both values up to the form's minimum size and then clears every
	/// renderable and resource.
	/// </summary>
	internal sealed class WindowSize : IMessage
	{
		public int MessageTypeId { get { return 5; } }
		public void Apply(IMessageVisitor messageVisitor)
		{
			messageVisitor.Visit(this);
		}
		public WindowSize(int width, int height)
		{
			Width = width;
			Height = height;
		}
		public int Width;
		public int Height;
	}

	internal sealed class WindowBackground : IMessage
	{
		public int MessageTypeId { get { return 6; } }
		public void Apply(IMessageVisitor messageVisitor)
		{
			messageVisitor.Visit(this);
		}
		public WindowBackground(string color)
		{
			Color = color;
		}
		/// <summary>
		/// Colour text, turned into a colour value by ParseAsColor only when the handler runs.
		/// </summary>
		public string Color;
	}

	/// <summary>
	/// Queued as message id 15, then stored and drawn as a renderable under Name. X, Y and Opacity
	/// may later change in place through MoveTextBlock.
	/// </summary>
	internal sealed class TextBlock : BaseRenderable, IMessage
	{
		public string Name;
		public string Brush;
		public float Opacity;
		public float X;
		public float Y;
		public float Width;
		public float Height;
		public string FontFamily;
		public float FontSize;
		public string Message;
		/// <summary>
		/// Null until Setup builds it, and null again after OnDispose; Render draws nothing while
		/// it is null.
		/// </summary>
		public Microsoft.WindowsAPICodePack.DirectX.DirectWrite.TextLayout TextLayout;
		
		public int MessageTypeId
		{
			get { return (15); }
		}

		public void Apply(IMessageVisitor messageVisitor)
		{
			messageVisitor.Visit(this);
		}

		public TextBlock(string name, string brush, float opacity, float x, float y, float width, float height, string fontFamily, float fontSize, string message)
		{
			this.Name = name;
			this.Brush = brush;
			this.Opacity = opacity;
			this.X = (x);
			this.Y = (y);
			this.Width = width;
			this.Height = height;
			this.FontFamily = fontFamily;
			this.FontSize = (fontSize);
			this.Message = message;
		}

		public override void Render()
		{
			// Drawing is skipped for an empty or null message and for a block whose layout has not
			// been built.
			if (false == this.Message.IsNullOrEmpty() && this.TextLayout != null)
			{
				Context.Target.DrawTextLayout(new Microsoft.WindowsAPICodePack.DirectX.Direct2D1.Point2F(this.X, this.Y)
					, this.TextLayout
					, Context.GetBrushAndAdjustToRectangularCoordinates(this.Brush, this.Opacity, this.X, this.Y, this.Width, this.Height)
					, Microsoft.WindowsAPICodePack.DirectX.Direct2D1.DrawTextOptions.Clip
				);
			}
		}

		public override void Setup(RenderContext ctx)
		{
			base.Setup(ctx);

			// A layout from an earlier Setup is kept, since TearDown leaves it alone, so Width,
			// Height, font and text are fixed at first setup. Font size is raised to at least 4: a
			// FontSize of 2 lays out at 4.
			if (this.TextLayout == null)
			{
				// A null message becomes an empty string, so the layout call never receives null.
				// The layout keeps what it needs of the text format, which is disposed here.
				using (var textFormat = ctx.DirectWrite.CreateTextFormat(this.FontFamily.DefaultTo("Courier New"), Math.Max(4f, this.FontSize)))
				{
					this.TextLayout = ctx.DirectWrite.CreateTextLayout(this.Message.DefaultTo("")
						, textFormat
						, this.Width
						, this.Height
					);
				}
			}
		}

		protected override void OnDispose()
		{
			this.TextLayout.SafeDispose();
			// Nulling the layout makes Render skip this block and lets a later Setup build a new
			// one.
			this.TextLayout = null;
		}
	}

	/// <summary>
	/// Looked up by Name as a stored TextBlock; if none is found, nothing changes. Width, Height
	/// and text stay as they were.
	/// </summary>
	internal sealed class MoveTextBlock : IMessage
	{
		public string Name;
		public float Opacity;
		public float X;
		public float Y;

		public int MessageTypeId
		{
			get { return (16); }
		}

		public void Apply(IMessageVisitor messageVisitor)
		{
			messageVisitor.Visit(this);
		}

		public MoveTextBlock(string name, float opacity, float x, float y)
		{
			this.Name = name;
			this.Opacity = opacity;
			this.X = (x);
			this.Y = (y);
		}
	}

	/// <summary>
	/// Passed whole to AddGradientStop of the gradient brush resource stored under Name; with no
	/// such brush, it is dropped.
	/// </summary>
	internal sealed class GradientStop : IMessage
	{
		public string Name;
		public float Position;
		public string Color;

		public int MessageTypeId
		{
			get { return (22); }
		}

		public void Apply(IMessageVisitor messageVisitor)
		{
			messageVisitor.Visit(this);
		}

		public GradientStop(string name, float position, string color)
		{
			this.Name = name;
			this.Position = position;
			this.Color = color;
		}
	}

	/// <summary>
	/// Carries no data; handling it sets the form's terminate flag, which ends its message loop.
	/// </summary>
	internal sealed class Terminate : IMessage
	{
		public int MessageTypeId
		{
			get { return (23); }
		}

		public void Apply(IMessageVisitor messageVisitor)
		{
			messageVisitor.Visit(this);
		}
	}
}
