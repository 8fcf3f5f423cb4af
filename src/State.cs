/*
 * Runs the drawing window on its own STA thread and hands it work through a shared queue.
 * Script-side calls post messages to the queue, and the window is created with that same queue.
 * Disposing asks the window to stop with a Terminate message, then waits briefly for the thread
 * before aborting it. LifetimeContainer keeps named objects that need setup and disposal. It
 * disposes any earlier entry under the same name before adding, and treats null or empty names as
 * the empty string.
 */
using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace SBFastGraphics.Internal
{
    using Interfaces;

    internal class State : BaseDisposable
    {
        private Thread m_render_thread;
        /// <summary>
        /// Script threads post messages to this queue under its lock, while the render thread takes
        /// them a batch at a time.
        /// </summary>
        private readonly ConcurrentQueue<IMessage> m_shared_messageQueue = new ConcurrentQueue<IMessage>();

        public State()
        {
            // STA must be set before Start, since the apartment can't change once the thread runs;
            // the Windows Forms dialog shown on it needs STA.
            m_render_thread = new Thread(Render_Start);
            m_render_thread.SetApartmentState(ApartmentState.STA);
            m_render_thread.Start();
        }

        /// <summary>
        /// Exceptions from the window end the render thread here without reaching the script
        /// thread.
        /// </summary>
        private void Render_Start()
        {
            try
            {
                using (var wnd = new VisualizeForm(m_shared_messageQueue))
                {
                    // Blocking
                    wnd.ShowDialog();
                }
            }
            catch(Exception)
            {
            }
        }

        protected override void OnDispose()
        {
            // Terminate is queued before the join below so the window has a chance to close itself
            // within the wait.
            this.m_shared_messageQueue.FlushAndTerminateQueue(new Terminate());

            // The field is cleared before joining, so a repeated dispose finds no thread to wait
            // on.
            var render_thread = this.m_render_thread;
            m_render_thread = null;

            if (render_thread != null)
            {
                // Wait for up to 1s.
                if (false == render_thread.Join(1000))
                {
                    // Otherwise abort.
                    render_thread.Abort();
                }
            }
        }

        public void PostMessage(IMessage message)
        {
            this.m_shared_messageQueue.Enqueue(message);
        }
    }

    internal sealed class LifetimeContainer<T, TContext>
        : BaseDisposable
        , IEnumerable<T>
        where T : class, ILifetime<TContext>
        where TContext: class
    {
        private readonly Dictionary<string, T> m_dic = new Dictionary<string, T>();

        protected override void OnDispose()
        {
            this.RemoveAll();
        }

        /// <summary>
        /// Returns null when the name is absent or the stored entry isn't a TValue.
        /// </summary>
        public TValue Find<TValue>(string name)
            where TValue: class, ILifetime<TContext>
        {
            
            return (this.m_dic.GetOrDefault(name.DefaultTo(""), default) as TValue);
        }

        /// <summary>
        /// Any entry already under this name is disposed and dropped first, so passing a null value
        /// just removes it; Setup runs only after the new entry is stored.
        /// </summary>
        public void AddOrReplace(string name, T value, TContext context)
        {
            this.RemoveImpl(name);

            if (value != null)
            {
                this.m_dic.Add(name.DefaultTo(""), value);

                value.Setup(context);
            }
        }

        private void RemoveImpl(string name)
        {
            var value = this.m_dic.GetOrDefault(name.DefaultTo(""), default);

            if (value != null)
            {
                LifetimeContainer<T, TContext>.RemoveImpl(value);
                this.m_dic.Remove(name.DefaultTo(""));
            }
        }

        public void Remove(string name)
        {
            this.RemoveImpl(name);
        }

        private static void RemoveImpl(T value)
        {
            value.SafeDispose();
        }

        /// <summary>
        /// Clear sits in finally so the map is emptied even if enumeration throws.
        /// </summary>
        public void RemoveAll()
        {
            try
            {
                foreach(var kv in this.m_dic)
                {
                    LifetimeContainer<T, TContext>.RemoveImpl(kv.Value);
                }
            }
            finally
            {
                this.m_dic.Clear();
            }
        }
        
        /// <summary>
        /// Calls TearDown on every entry but keeps each in the map; an error from one entry doesn't
        /// stop the rest.
        /// </summary>
        public void TearDown()
        {
            foreach(var kv in this.m_dic)
            {
                var value = kv.Value;

                try
                {
                    value.TearDown();
                }
                catch(Exception)
                {
                }
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return (m_dic.Select(kv => kv.Value).GetEnumerator());
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
