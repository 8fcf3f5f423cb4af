using System;
using System.Threading;

namespace SBFastGraphics.Internal
{
    /// <summary>
    /// A base structure for implementing <see cref="IDisposable"/>.
    /// </summary>
    internal abstract class BaseDisposable : IDisposable
    {
        /// <summary>
        /// 0 means live and 1 means disposed; an int is used so Interlocked.Exchange can flip it
        /// atomically.
        /// </summary>
        private int m_isDisposed;

        /// <summary>
        /// Performs the actual disposing operation.
        /// </summary>
        protected abstract void OnDispose();

        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        /// <value><c>true</c> if this instance is disposed; otherwise, <c>false</c>.</value>
        public bool IsDisposed
        {
            get { return m_isDisposed != 0; }
        }

        /// <summary>
        /// Disposes the current instance.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Only the first caller sees 0 here, so OnDispose runs at most once even when
                // Dispose races on several threads.
                if (Interlocked.Exchange(ref m_isDisposed, 1) == 0)
                {
                    OnDispose();
                }
            }
            catch (Exception)
            {
                // Ignore all exceptions when disposing.
            }
        }
    }
}
