/*
 * Starts a macOS AppKit app that first shows a main window modally. As it is constructed, the
 * window loads and discards an image on a background thread, then closes itself. Closing the
 * window starts the device hub server on localhost port 37121 and subscribes to its service
 * events, so the server opens only after the image step finishes. A ShutdownApplication event from
 * the hub then terminates the app.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Diagnostics;

using GARDAREN.ZALVATIA.Devices.Tracing.Library;
using GARDAREN.ZALVATIA.Devices.Service.SignalR;
using GARDAREN.ZALVATIA.Devices.Service.SignalR.Events;


using AppKit;
using Foundation;
using System.Drawing;
using Image = System.Drawing.Image;

namespace Devices.SignalRHost
{
    static class MainClass
    {
        private static void Main(string[] args)
        {
            // Runs before NSApplication.Init, so log calls made in the delegate and window
            // constructors already have listeners.
            AppLog.SetupTraceListeners("DeviceTrace");

            NSApplication.Init();
            NSApplication.Main(args);
        }
    }

    [Register ("AppDelegate")]
    public class AppDelegate : NSApplicationDelegate
    {
        private MainWindowController mainWindowController;

        public AppDelegate()
        {
        }

        public override void DidFinishLaunching(NSNotification notification)
        {
            AppLog.Log(TraceEventType.Information, "AppDelegate", "DidFinishLaunching.");
            AppLog.Log(TraceEventType.Information, "AppDelegate", "Application Version: " + NSBundle.MainBundle.InfoDictionary["CFBundleShortVersionString"]);

            mainWindowController = new MainWindowController();
            // This handler must be attached before the modal run, because the window closes itself
            // when its background worker completes, and this handler is the only path to starting
            // the server.
            mainWindowController.Window.WillClose += (sender, e) => OnMainWindowClosed();

            NSApplication.SharedApplication.RunModalForWindow(mainWindowController.Window);
        }

        void OnMainWindowClosed()
        {
            AppLog.Log(TraceEventType.Information, "AppDelegate", "Calling Start Server...");
            // Captured on the thread raising WillClose. FromCurrentSynchronizationContext throws
            // InvalidOperationException if that thread has no synchronization context. The hub
            // receives this scheduler so it can run work on that thread.
            TaskScheduler context = TaskScheduler.FromCurrentSynchronizationContext();

            StartServer(context);

            // Subscribed after Open, so service events raised during startup before this line are
            // not handled here.
            DeviceHub.OnServiceEvent += DeviceHub_OnServiceEvent;
        }

        private void StartServer(TaskScheduler uiThreadContext)
        {
            HubHost.Instance.InitializeDeviceHub(uiThreadContext);
            HubHost.Instance.Open("http://localhost:37121/");
        }

        private void DeviceHub_OnServiceEvent(ServiceEvent serviceEvent)
        {
            if (serviceEvent.Event == ServiceMessage.BillAcceptorInitializeAndSignalR)
            {

            }
            else if (serviceEvent.Event == ServiceMessage.ShutdownApplication)
            {
                // AppKit calls WillTerminate below before the process exits.
                NSApplication.SharedApplication.Terminate(this);
            }
        }

        public override void WillTerminate(NSNotification notification)
        {
            AppLog.Log(TraceEventType.Information, "AppDelegate", "Application Terminating.");

        }
    }
    public class MainWindowController : NSWindowController
    {

        #region Constructors

        // Called when created from unmanaged code
        public MainWindowController(IntPtr handle) : base(handle)
        {

        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public MainWindowController(NSCoder coder) : base(coder)
        {
        }

        // Call to load from the XIB/NIB file
        public MainWindowController() : base("MainWindow")
        {
        }

        #endregion

        //strongly typed window accessor
        public new MainWindow Window
        {
            get { return (MainWindow)base.Window; }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
    }

    [Register("MainWindow")]
    public class MainWindow : NSWindow
    {
        public MainWindow(IntPtr handle) : base(handle)
        {
            this.Initialize();
        }

        [Export("initWithCoder:")]
        public MainWindow(NSCoder coder) : base(coder)
        {
            this.Initialize();
        }

        /// <summary>
        /// Both constructors call this, so the worker starts as soon as the window object is
        /// created from the nib, before it is shown.
        /// </summary>
        void Initialize()
        {
            AppLog.Log(TraceEventType.Information, "MainWindow", "Initializing Mono Image Async...");
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (sender, e) => InitializeMonoImage();

            // RunWorkerCompleted is raised through the synchronization context that was current
            // when RunWorkerAsync was called, so Close runs back on the constructing thread rather
            // than on the worker thread.
            bw.RunWorkerCompleted += (sender, e) => InitializeMonoImageComplete();
            bw.RunWorkerAsync();
        }

        void InitializeMonoImage()
        {
            AppLog.Log(TraceEventType.Information, "MainWindow", "Initializing Mono Image...");
            // This relative path resolves against the process working directory, not the app
            // bundle. If no file is there, the method only logs.
            String infoImagePath = "../Resources/information.png";

            if (System.IO.File.Exists(infoImagePath))
            {
                AppLog.Log(TraceEventType.Information, "MainWindow", "File Found..");
                Image infoImage = Image.FromFile(infoImagePath);
                // The image is disposed at once, so nothing loaded here is kept.
                infoImage.Dispose();
            }
            AppLog.Log(TraceEventType.Information, "MainWindow", "Initializing Mono Image. Done");

        }

        void InitializeMonoImageComplete()
        {
            AppLog.Log(TraceEventType.Information, "MainWindow", "Initializing Mono Image. Complete..  Closing Window.");

            // Closing raises WillClose, which AppDelegate uses to start the server.
            Close();
        }


        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
    }
}
