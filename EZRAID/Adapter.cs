/*
 * Captures one thread's synchronization context and runs callbacks on it, either blocking with
 * Send or queued with Post; Initialize must run on that thread before Invoke or BeginInvoke.
 */
using System.Threading;

namespace EZRAID
{
    public static class Adapter
    {
        public static SynchronizationContext Dispacher { get; private set; }

        public static void Initialize()
        {
            // Once a context is captured, a later call never replaces it.
            if (Dispacher == null)
            {
                Dispacher = SynchronizationContext.Current;
            }
        }

        public static void Invoke(SendOrPostCallback d, object state)
        {
            Dispacher.Send(d, state);
        }

        public static void BeginInvoke(SendOrPostCallback d, object state)
        {
            Dispacher.Post(d, state);
        }
    }
}
