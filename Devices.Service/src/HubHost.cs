/*
 * Hosts the SignalR hubs in-process through OWIN and blocks hub traffic until a started flag is
 * set. Callers get the lazily created HubHost singleton and call Open with a URL, which starts the
 * web app once. Start and Stop then raise HostOpened or HostClosed and toggle
 * IsDeviceServiceStarted. WebApp.Start runs Startup.Configuration, which sets timeouts, CORS, the
 * error page, the SignalR endpoint, a pipeline module and a JSON serializer. The pipeline module
 * reads IsDeviceServiceStarted on every hub call in either direction and drops the call while it
 * is false, and the serializer camel-cases property names only for the listed types.
 */
using GARDAREN.ZALVATIA.Devices.Abstraction.Library;
using GARDAREN.ZALVATIA.Devices.Tracing.Library;
using Microsoft.AspNet.SignalR;
using Microsoft.Owin.Cors;
using Microsoft.Owin.Diagnostics;
using Microsoft.Owin.Hosting;
using Newtonsoft.Json;
using Owin;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using System.IO;
using GARDAREN.ZALVATIA.Devices.Service.SignalR.Properties;
using System.Collections.Generic;
using System.Web.Cors;

namespace GARDAREN.ZALVATIA.Devices.Service.SignalR
{
    /// <summary>
    /// The singleton class to handle the hubs self-hosting
    /// </summary>
    public class HubHost : IDisposable
    {
        /// <summary>
        /// Created on the first read of Instance; the constructor is private, so that property is
        /// the only way to get an object.
        /// </summary>
        private static HubHost _instance;
        private const string LogMessagePrefix = "HubHost";
        /// <summary>
        /// Set once the OWIN web app has started and cleared by Dispose; Open checks it so the web
        /// app starts at most once until it is disposed. It is read and written without the lock.
        /// </summary>
        private bool _hubsStarted;
        /// <summary>
        /// Guards only _isDeviceServiceStarted, which the pipeline module reads on every hub call.
        /// </summary>
        private readonly object _syncRoot= new object();
        private bool _isDeviceServiceStarted;
        private HubHost()
        {
            
        }

        public bool HubsStarted
        {
            get { return _hubsStarted; }
        }

        public bool IsDeviceServiceStarted
        {
            get 
            { 
                lock(_syncRoot)
                return _isDeviceServiceStarted;
            }
            set
            {
                lock(_syncRoot)
                _isDeviceServiceStarted = value;
            }
        }

        public String HubUrl { get; private set; }

        public event EventHandler HostOpened;

        public event EventHandler HostClosed;

        /// <summary>
        /// On first access this logs, creates the object, loads the installed device list and
        /// subscribes the unobserved task exception handler; later reads return the same object.
        /// </summary>
        public static HubHost Instance
        {
            get
            {
                if (_instance == null)
                {
                    AppLog.Log(TraceEventType.Information, LogMessagePrefix, "Initializing...");
                    _instance = new HubHost();
                    //Populate the array of installed oem APIs
                    DeviceFactory.GetInstalledDevices(out _, out _);
                    // Runs only on first creation, so the handler is registered once.
                    TaskScheduler.UnobservedTaskException += new EventHandler<UnobservedTaskExceptionEventArgs>(TaskScheduler_UnobservedTaskException);
                    AppLog.Log(TraceEventType.Information, LogMessagePrefix, "Initialized.");
                } 

                return _instance;
            }
        }

        /// <summary>
        /// Marks the exception observed before logging, so the runtime treats it as handled. The
        /// log prefers the inner exception's message because the task exception wraps the actual
        /// failure, then falls back to the outer message, and finally to fixed text when no
        /// exception is attached.
        /// </summary>
        static void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            e.SetObserved();

            if (e.Exception != null && e.Exception.InnerException != null)
                AppLog.Log(TraceEventType.Warning, LogMessagePrefix, "TPL Exception (InnerException): " + e.Exception.InnerException.Message);
            else if (e.Exception != null)
                AppLog.Log(TraceEventType.Warning, LogMessagePrefix, "TPL Exception: " + e.Exception.Message);
            else
                AppLog.Log(TraceEventType.Warning, LogMessagePrefix, "TPL Exception: Eating Unknown UnobservedTaskException");
        }

        /// <summary>
        /// Opens the hubs self-hosting
        /// </summary>
        /// <param name="hubUrl">
        /// The hubs url string
        /// </param>
        public bool Open(String hubUrl)
        {
            // Any failure is logged and swallowed. _hubsStarted is set only after WebApp.Start
            // succeeds, so a failed start skips Start and returns false.
            try
            {
                /*****************
                 * SignalR: Should open the hubs only one time, after that should we restart the service, hubs would be static state.
                 * This will cause to fetch "old" or stale information from service.
                 *****************/
                if (!_hubsStarted)
                {
                    HubUrl = hubUrl;
                    // WebApp.Start<Startup> creates a Startup and runs its Configuration on the
                    // new pipeline; the returned handle is kept in _webApp so Dispose can shut the
                    // server down.
                    _webApp = WebApp.Start<Startup>(hubUrl);
                    _hubsStarted = true;
                }

                // Runs on every successful Open, including repeat calls when the hubs are already
                // up, so HostOpened is raised each time and the device-service flag is set again.
                Start();
            }
            catch(Exception ex)
            {
                AppLog.Log(TraceEventType.Information, LogMessagePrefix, "Exception starting SignalR hub: " + ex);
            }

            return _hubsStarted;
        }

        public void Start()
        {
            if (HostOpened != null)
                HostOpened(this, EventArgs.Empty);

            // Copies _hubsStarted rather than true, so calling Start before a successful Open
            // leaves the pipeline module rejecting hub calls.
            IsDeviceServiceStarted = _hubsStarted;
        }

        /// <summary>
        /// Raises HostClosed and clears the device-service flag, which makes the pipeline module
        /// drop hub calls; the web app itself keeps listening.
        /// </summary>
        public void Stop()
        {
            if (HostClosed != null)
                HostClosed(this, EventArgs.Empty);

            IsDeviceServiceStarted = false;
        }

        /// <summary>
        /// Shuts the server down and clears _hubsStarted so a later Open starts a new web app.
        /// HostClosed is raised only while a web app exists, so a second Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_webApp != null)
            {
                _webApp.Dispose();
                _webApp = null;
                _hubsStarted = false;

                if (HostClosed != null)
                    HostClosed(this, EventArgs.Empty);
            }
        }

        #region Hub's Processes Initializers

        /// <summary>
        /// Forwards the scheduler to DeviceHub.InitializeController.
        /// </summary>
        public void InitializeDeviceHub(TaskScheduler uiThreadContext)
        {
            DeviceHub.InitializeController(uiThreadContext);
        }
        #endregion

        /// <summary>
        /// Static, so it belongs to the type rather than the singleton; it is non-null exactly
        /// while a web app started by Open has not been disposed.
        /// </summary>
        private static IDisposable _webApp = null;
    }

    /// <summary>
    /// The class that will initialize the SignalR self-host server
    /// </summary>
    public class Startup
    {  
        /// <summary>
        /// This method will ecnompass all the self-host server setup.
        /// </summary>
        /// <param name="app"></param>
        public void Configuration(IAppBuilder app)
        {
            //Increase the signalr timeout
            GlobalHost.Configuration.ConnectionTimeout = new TimeSpan(0,0,130);
            // Six seconds after a connection drops, the server treats the client as disconnected.
            GlobalHost.Configuration.DisconnectTimeout = new TimeSpan(0, 0, 6);
            GlobalHost.Configuration.KeepAlive = null; //Disable KeepAlived on the server
            
            //Enable cross domain for the web pages whose origins the AllowedOrigins setting lists
            var corsPolicy = new CorsPolicy { AllowAnyHeader = true, AllowAnyMethod = true, SupportsCredentials = true };
            // The setting is split on spaces with empty entries dropped, so two origins separated
            // by several spaces give two entries. A missing setting gives none, leaving the policy
            // with no origin added.
            foreach (var origin in (ConfigurationManager.AppSettings["AllowedOrigins"] ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                corsPolicy.Origins.Add(origin);
            }
            // Every request resolves to the same policy object built above. CORS is registered
            // before MapSignalR so it runs ahead of the SignalR endpoint in the pipeline.
            app.UseCors(new CorsOptions { PolicyProvider = new CorsPolicyProvider { PolicyResolver = request => Task.FromResult(corsPolicy) } });

            // Turn on the error page
            app.UseErrorPage(ErrorPageOptions.ShowAll);

            // Cross domain JSONP stays off: any page could read the hub's answers through it
            app.MapSignalR(new Microsoft.AspNet.SignalR.HubConfiguration
            {
                EnableJSONP =false
            });

            // Add the hub pipeline module that filters hub calls while the service is not started.
            GlobalHost.HubPipeline.AddModule(new DeviceServicePipelineModule());


            #region CamelCase serialization settings

            // Property names are camel-cased only for the types listed here, e.g. a property named
            // TotalCount declared on one of them is sent as totalCount, while types not listed
            // keep their declared names.
            var settings = new JsonSerializerSettings
            {
                ContractResolver = new FilteredCamelCasePropertyNamesContractResolver()
                {
                    TypesToInclude =
                        {
                            typeof(RdwsScanRecord),
                            typeof(RdwsScanRecordData),
                            typeof(RdwsRdcBatchTotals),
                            typeof(ItemData),
                            typeof(Image),
                            typeof(RdwsException),
                            typeof(RdwsCustomer),
                            typeof(RdwsCheckDecision)
                        }
                }
            };

            var serializer = JsonSerializer.Create(settings);
            // Registering the serializer with the dependency resolver makes SignalR use it for hub
            // payloads; the factory hands out the single instance built above.
            GlobalHost.DependencyResolver.Register(typeof(JsonSerializer), () => serializer);
            #endregion

        }
    }

    /// <summary>
    /// This class is to intercept all the incoming/outgoing signalr hub methods and filter if the service is not started
    /// </summary>
    public class DeviceServicePipelineModule : Microsoft.AspNet.SignalR.Hubs.HubPipelineModule
    {
        #region Constructor(s)
        public DeviceServicePipelineModule()
        { }

        #endregion

        /// <summary>
        /// Returning false stops the call before the hub method runs. While the device service is
        /// not started, each incoming invocation is logged by method name and dropped. Reading
        /// HubHost.Instance here creates the singleton if nothing has done so yet.
        /// </summary>
        protected override bool OnBeforeIncoming(Microsoft.AspNet.SignalR.Hubs.IHubIncomingInvokerContext context)
        {
            if (!HubHost.Instance.IsDeviceServiceStarted)
            {
                AppLog.Log(TraceEventType.Warning, "HubPipeline", string.Format("Incoming Message while offline for method: {0}", context.MethodDescriptor.Name));
                return false;
            }

            return base.OnBeforeIncoming(context);
        }
        
        /// <summary>
        /// Applies the same check to messages sent to clients: while the flag is false, outgoing
        /// invocations are logged and not sent.
        /// </summary>
        protected override bool OnBeforeOutgoing(Microsoft.AspNet.SignalR.Hubs.IHubOutgoingInvokerContext context)
        {
            if (!HubHost.Instance.IsDeviceServiceStarted)
            {
                AppLog.Log(TraceEventType.Warning, "HubPipeline", string.Format("Outgoing Message while offline for method: {0}", context.Invocation.Method));
                return false;
            }

            return base.OnBeforeOutgoing(context);

        }
    }

    /// <summary>
    /// Contract resolver that camel-cases property names only for the listed types and assemblies.
    /// </summary>
    public class FilteredCamelCasePropertyNamesContractResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
    {
        #region Properties

        public FilteredCamelCasePropertyNamesContractResolver()
        {
            // Both sets start empty, so nothing is renamed until entries are added; the collection
            // initializer in Startup adds to this existing set, so it must be created here.
            AssembliesToInclude = new HashSet<Assembly>();
            TypesToInclude = new HashSet<Type>();
        }

        public HashSet<Assembly> AssembliesToInclude { get; set; }

        public HashSet<Type> TypesToInclude { get; set; }

        #endregion

        #region Overrides

        /// <summary>
        /// Lets the base resolver build the property, then renames it only when the member's
        /// declaring type, or that type's assembly, is listed. A property inherited from an
        /// unlisted base class keeps its name even when serialized as part of a listed type.
        /// </summary>
        protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization memberSerialization)
        {
            var prop = base.CreateProperty(member, memberSerialization);

            var declaringType = member.DeclaringType;

            if (TypesToInclude.Contains(declaringType) || AssembliesToInclude.Contains(declaringType.Assembly))
                prop.PropertyName = ToCamelCase(prop.PropertyName);

            return prop;
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Delegates to Json.NET's camel-case resolver so names follow its rules, e.g. Name becomes
        /// name and ID becomes id; a new resolver is created on each call.
        /// </summary>
        private static string ToCamelCase(string s)
        {
            return new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver().GetResolvedPropertyName(s);
        }
        #endregion
    }
}
