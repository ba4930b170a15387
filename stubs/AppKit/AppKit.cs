// Stand-in for the macOS host's AppKit (it doesn't exist here): an application with a main run
// loop on the main thread, its delegate, and windows loaded by name as from a NIB.
using System;
using System.Collections.Generic;
using System.Threading;
using Foundation;
using Mono.Unix;
using Mono.Unix.Native;

namespace AppKit
{
    public class NSApplication
    {
        private static RunLoop _mainLoop;
        private static bool _terminated;

        public static NSApplication SharedApplication { get; private set; }

        public NSApplicationDelegate Delegate { get; set; }

        public static void Init()
        {
            SharedApplication = new NSApplication();
        }

        /// <summary>
        /// Runs the main loop on this thread until the application is terminated (Terminate, or
        /// Ctrl+C), after the delegate registered as "AppDelegate" has been told that launching
        /// finished; the delegate is told then that the application terminates.
        /// </summary>
        public static void Main(string[] args)
        {
            _mainLoop = new RunLoop();
            SynchronizationContext.SetSynchronizationContext(_mainLoop);
            var interrupt = new Thread(() =>
            {
                new UnixSignal(Signum.SIGINT).WaitOne();
                SharedApplication.Terminate(null);
            }) { IsBackground = true };
            interrupt.Start();

            var appDelegate = (NSApplicationDelegate)Activator.CreateInstance(RegisterAttribute.FindType("AppDelegate"));
            SharedApplication.Delegate = appDelegate;
            _mainLoop.Post(state => appDelegate.DidFinishLaunching(new NSNotification()), null);
            _mainLoop.Run(() => _terminated);
            appDelegate.WillTerminate(new NSNotification());
        }

        /// <summary>
        /// Ends the main loop once the work in hand is done; Main then tells the delegate.
        /// </summary>
        public void Terminate(object sender)
        {
            _mainLoop.Post(state => _terminated = true, null);
        }

        /// <summary>
        /// Runs the main loop until the window closes.
        /// </summary>
        public long RunModalForWindow(NSWindow window)
        {
            bool closed = false;
            window.WillClose += (sender, e) => closed = true;
            _mainLoop.Run(() => closed);
            return 0;
        }

        /// <summary>
        /// The main thread's loop: work posted to it runs there, in order.
        /// </summary>
        private class RunLoop : SynchronizationContext
        {
            private readonly Queue<Tuple<SendOrPostCallback, object>> _work = new Queue<Tuple<SendOrPostCallback, object>>();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (_work)
                {
                    _work.Enqueue(Tuple.Create(d, state));
                    Monitor.Pulse(_work);
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }

            public void Run(Func<bool> finished)
            {
                while (!finished())
                {
                    Tuple<SendOrPostCallback, object> item;
                    lock (_work)
                    {
                        while (_work.Count == 0)
                        {
                            Monitor.Wait(_work);
                        }
                        item = _work.Dequeue();
                    }
                    item.Item1(item.Item2);
                }
            }
        }
    }

    public class NSApplicationDelegate
    {
        public virtual void DidFinishLaunching(NSNotification notification)
        {
        }

        public virtual void WillTerminate(NSNotification notification)
        {
        }
    }

    public class NSWindowController
    {
        public NSWindowController(IntPtr handle)
        {
        }

        public NSWindowController(NSCoder coder)
        {
        }

        /// <summary>
        /// Loads the window of that NIB: the class registered under its name, made through its
        /// native constructor.
        /// </summary>
        public NSWindowController(string windowNibName)
        {
            Window = (NSWindow)Activator.CreateInstance(RegisterAttribute.FindType(windowNibName), IntPtr.Zero);
            Window.AwakeFromNib();
            AwakeFromNib();
        }

        public NSWindow Window { get; private set; }

        public virtual void AwakeFromNib()
        {
        }
    }

    public class NSWindow
    {
        public NSWindow(IntPtr handle)
        {
        }

        public NSWindow(NSCoder coder)
        {
        }

        public event EventHandler WillClose;

        public void Close()
        {
            var handler = WillClose;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public virtual void AwakeFromNib()
        {
        }
    }
}
