/*
 * Checks, with a context that logs each callback and runs it at once, that Adapter.Invoke goes
 * through the context's Send and BeginInvoke through its Post. It also checks that a later
 * Initialize under another context still routes to the first context.
 */
using System.Collections.Generic;
using System.Threading;
using EZRAID;
using Xunit;

namespace Tests
{
    public class AdapterTests
    {
        /// <summary>
        /// Records each callback it is handed, then runs it at once.
        /// </summary>
        private class RecordingContext : SynchronizationContext
        {
            /// <summary>
            /// Each entry is "Send " or "Post " plus the state, so the last assertions can check
            /// both the kind of call and its order.
            /// </summary>
            public List<string> Calls = new List<string>();

            public override void Send(SendOrPostCallback d, object state)
            {
                Calls.Add("Send " + state);
                d(state);
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                Calls.Add("Post " + state);
                d(state);
            }
        }

        [Fact]
        public void Invoke_And_BeginInvoke_GoThroughTheContextCapturedFirst()
        {
            // Dispacher is static and set once per process, so all cases share this one test.
            var old = SynchronizationContext.Current;
            var first = new RecordingContext();
            var second = new RecordingContext();
            var ran = new List<object>();
            try
            {
                SynchronizationContext.SetSynchronizationContext(first);
                Adapter.Initialize();
                Adapter.Invoke(state => ran.Add(state), "a");
                Assert.Equal(new object[] { "a" }, ran);

                Adapter.BeginInvoke(state => ran.Add(state), "b");

                SynchronizationContext.SetSynchronizationContext(second);
                // Calling Initialize again under second must keep the first context, so "c" shows
                // up in first.Calls and second.Calls stays empty.
                Adapter.Initialize();
                Adapter.Invoke(state => ran.Add(state), "c");

                Assert.Equal(new object[] { "a", "b", "c" }, ran);
                Assert.Equal(new[] { "Send a", "Post b", "Send c" }, first.Calls);
                Assert.Empty(second.Calls);
            }
            finally
            {
                // Puts back the thread's earlier context so later code on this thread doesn't run
                // through a recording one.
                SynchronizationContext.SetSynchronizationContext(old);
            }
        }
    }
}
