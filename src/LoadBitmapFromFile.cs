using System.IO;
using SBFastGraphics.Internal.Interfaces;

namespace SBFastGraphics.Internal
{
    /// <summary>
    /// A bitmap from a file.
    /// </summary>
    /// <seealso cref="SBFastGraphics.Internal.BaseBitmap" />
    /// <seealso cref="SBFastGraphics.Internal.Interfaces.IMessage" />
    internal sealed class LoadBitmapFromFile : BaseBitmap, IMessage
    {
        /// <summary>
        /// The name
        /// </summary>
        public string Name;
        /// <summary>
        /// The file name
        /// </summary>
        public string FileName;

        /// <summary>
        /// Gets the bitmap stream.
        /// </summary>
        /// <returns>
        /// The stream.
        /// </returns>
        protected override Stream GetBitmapStream()
        {
            // A null name becomes empty, which File.Exists rejects, so the result is null instead
            // of an exception.
            string fileName = FileName ?? string.Empty;
            return File.Exists(fileName) ? File.OpenRead(fileName) : null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadBitmapFromFile"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="fileName">Name of the file.</param>
        public LoadBitmapFromFile(string name, string fileName)
        {
            Name = name;
            FileName = fileName;
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int MessageTypeId
        {
            // Identifier 17 must not clash with the other message types.
            get { return 17; }
        }

        /// <summary>
        /// Executes a visitor.
        /// </summary>
        /// <param name="messageVisitor">The message visitor.</param>
        public void Apply(IMessageVisitor messageVisitor)
        {
            messageVisitor.Visit(this);
        }
    }
}
