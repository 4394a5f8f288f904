/*
 * Runs a System.Windows.Threading dispatcher loop on a dedicated background STA thread. Initialize
 * blocks until that thread has published its dispatcher. Shutdown queues the loop's shutdown onto
 * that thread and then waits for the thread to exit, so it needs Initialize to have run first.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using Serilog;

namespace Awesome.Iiko.ViewSession
{
    // The plug-in's own UI thread.
    public static class ViewSession
    {
        private static Thread thread;
        private static Dispatcher dispatcher;

        public static void Initialize()
        {
            using (var started = new ManualResetEventSlim())
            {
                thread = new Thread(() =>
                {
                    dispatcher = Dispatcher.CurrentDispatcher;
                    started.Set();
                    Dispatcher.Run();
                });
                thread.IsBackground = true;
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                // Waiting here ensures dispatcher is assigned before Initialize returns; without
                // it, an immediate Shutdown could find it still null.
                started.Wait();
            }

            Log.Information("View session started");
        }

        public static void Shutdown()
        {
            // Mono's InvokeShutdown from another thread does not wake the loop.
            dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(dispatcher.InvokeShutdown));
            thread.Join();
            Log.Information("View session stopped");
        }
    }
}
