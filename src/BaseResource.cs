using System;
using SBFastGraphics.Internal.Interfaces;

namespace SBFastGraphics.Internal
{
    /// <summary>
    /// A base class for developing resources.
    /// </summary>
    /// <seealso cref="System.IDisposable" />
    /// <seealso cref="SBFastGraphics.Internal.Interfaces.IResource" />
    internal abstract class BaseResource : IResource
    {
        private ResourceContext m_ctx;

        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <value>The context.</value>
        public ResourceContext Context
        {
            get { return m_ctx; }
        }

        /// <summary>
        /// Setups the specified context.
        /// </summary>
        /// <param name="ctx">The context.</param>
        public virtual void Setup(ResourceContext ctx)
        {
            // Subclasses that override Setup must call this first, because CreateBrush and the
            // bitmap code read Context.
            m_ctx = ctx;
        }

        /// <summary>
        /// Tears the down.
        /// </summary>
        public virtual void TearDown()
        {
            m_ctx = null;
        }

        /// <summary>
        /// Called when disposed.
        /// </summary>
        protected virtual void OnDispose() { }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // TearDown runs before OnDispose, so target-bound objects are released before the
            // remaining state is freed; Context is null during OnDispose.
            TearDown();
            OnDispose();
        }
    }
}
