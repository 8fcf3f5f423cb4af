using System.IO;
using SBFastGraphics.Internal.Interfaces;

namespace SBFastGraphics.Internal
{
    /// <summary>
    /// A bitmap from a URL.
    /// </summary>
    /// <seealso cref="SBFastGraphics.Internal.BaseBitmap" />
    /// <seealso cref="SBFastGraphics.Internal.Interfaces.IMessage" />
    internal sealed class LoadBitmapFromUrl : BaseBitmap, IMessage
    {
        /// <summary>
        /// The name
        /// </summary>
        public string Name;
        /// <summary>
        /// The URL
        /// </summary>
        public string URL;

        /// <summary>
        /// Gets the bitmap stream.
        /// </summary>
        /// <returns>The stream.</returns>
        protected override Stream GetBitmapStream()
        {
            using (var web = new System.Net.WebClient())
            {
                // Downloads the whole image synchronously into memory; failures are caught as
                // Failed by BaseBitmap.Setup.
                var data = web.DownloadData(URL);
                return new MemoryStream(data);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadBitmapFromUrl"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="url">The URL.</param>
        public LoadBitmapFromUrl(string name, string url)
        {
            Name = name;
            URL = url;
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int MessageTypeId
        {
            // Identifier 18 must not clash with the other message types.
            get { return 18; }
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
