using SBFastGraphics.Internal.Interfaces;

namespace SBFastGraphics.Internal
{
	/// <summary>
	/// Command messages are queued for VisualizeForm; the number from MessageTypeId picks the case
	/// in ProcessMessage.
	/// </summary>
	internal sealed class RemoveResource : IMessage
	{
		public int MessageTypeId { get { return 1; } }
		public void Apply(IMessageVisitor messageVisitor)
		{
			messageVisitor.Visit(this);
		}
		public RemoveResource(string name)
		{
			Name = name;
		}
		public string Name;
	}

	/// <summary>
	/// Name is carried, but the handler removes every resource no matter what it holds.
	/// </summary>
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
		public string Name;
	}

	/// <summary>
	/// Name is carried, but the handler removes every renderable no matter what it holds.
	/// </summary>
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
	/// Size in pixels of the whole window; values below 100 are raised to 100 when the message is
	/// handled.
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

	/// <summary>
	/// Colour text, turned into a colour by ParseAsColor when the message is handled.
	/// </summary>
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
		public string Color;
	}

	
}
