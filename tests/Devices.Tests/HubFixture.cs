using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using GARDAREN.ZALVATIA.Devices.Service.SignalR;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json.Linq;

namespace GARDAREN.ZALVATIA.Devices.Tests
{
    /// <summary>
    /// The hub host of the service, opened once on a free loopback port as the program opens it,
    /// and a SignalR client of it that records what the hub pushes.
    /// </summary>
    internal static class HubServer
    {
        private static readonly Lazy<string> LazyUrl = new Lazy<string>(() =>
        {
            var url = string.Format("http://127.0.0.1:{0}/", FreePort());
            HubHost.Instance.InitializeDeviceHub(MainLoop.Start());
            if (!HubHost.Instance.Open(url))
            {
                throw new InvalidOperationException("The hub did not open on " + url);
            }
            return url;
        });

        public static string Url { get { return LazyUrl.Value; } }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    /// <summary>
    /// One thread's loop with its synchronization context, as the program's main loop: the hub's
    /// calls run there, one at a time.
    /// </summary>
    internal sealed class MainLoop : SynchronizationContext
    {
        private readonly BlockingCollection<Tuple<SendOrPostCallback, object>> _work = new BlockingCollection<Tuple<SendOrPostCallback, object>>();

        public static TaskScheduler Start()
        {
            var loop = new MainLoop();
            var scheduler = new TaskCompletionSource<TaskScheduler>();
            new Thread(() =>
            {
                SetSynchronizationContext(loop);
                scheduler.SetResult(TaskScheduler.FromCurrentSynchronizationContext());
                foreach (var work in loop._work.GetConsumingEnumerable())
                {
                    work.Item1(work.Item2);
                }
            }) { IsBackground = true }.Start();
            return scheduler.Task.Result;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            _work.Add(Tuple.Create(d, state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }

    /// <summary>
    /// The remote deposit web service's stand-in, started on a free loopback port with its shipped
    /// settings for the tests of a class, and ended after them.
    /// </summary>
    public sealed class RemoteDepositServer : IDisposable
    {
        private readonly Process _process;

        public RemoteDepositServer()
        {
            // Under Mono the SOAP client starts System.Web's HttpRuntime, which replaces the
            // configuration system with one that reads the entry program's config: the test
            // host's, not this assembly's. Starting it here and putting the first one back keeps
            // the tests' appSettings (the program itself reads its own config either way).
            var configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            var original = configSystem.GetValue(null);
            RuntimeHelpers.RunClassConstructor(typeof(System.Web.HttpRuntime).TypeHandle);
            configSystem.SetValue(null, original);

            var exe = TestSupport.BuiltProgram("stubs/RemoteDepositService/bin/{0}/net48/RemoteDepositService.exe");
            Url = string.Format("http://127.0.0.1:{0}/", HubServer.FreePort());
            _process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" {1}", exe, Url)) { UseShellExecute = false, RedirectStandardOutput = true });
            _process.StandardOutput.ReadLine();
        }

        public string Url { get; private set; }

        public void Dispose()
        {
            _process.Kill();
            _process.Dispose();
        }
    }

    internal sealed class HubClient : IDisposable
    {
        private readonly HubConnection _connection;

        public HubClient() : this(HubServer.Url)
        {
        }

        public HubClient(string url)
        {
            _connection = new HubConnection(url);
            Proxy = _connection.CreateHubProxy("DeviceHub");
            foreach (var name in new[] { "deviceStatusChanged", "deviceError", "singleCheckScanned", "rdcSingleCheckScanned", "cardSwiped" })
            {
                var method = name;
                Proxy.On<JToken>(method, value => Pushed.Add(Tuple.Create(method, value)));
            }
            Proxy.On<string, JToken>("serviceEvent", (message, device) => Pushed.Add(Tuple.Create("serviceEvent", (JToken)message)));
            _connection.Start().Wait();
        }

        public IHubProxy Proxy { get; private set; }

        public BlockingCollection<Tuple<string, JToken>> Pushed { get; } = new BlockingCollection<Tuple<string, JToken>>();

        public T Call<T>(string method, params object[] args)
        {
            var call = Proxy.Invoke<T>(method, args);
            if (!call.Wait(TimeSpan.FromSeconds(30)))
            {
                throw new TimeoutException(method + " did not answer");
            }
            return call.Result;
        }

        /// <summary>
        /// The next push of the given name (and value, when given) within ten seconds, skipping
        /// the others.
        /// </summary>
        public JToken WaitFor(string method, string value = null)
        {
            Tuple<string, JToken> pushed;
            while (Pushed.TryTake(out pushed, TimeSpan.FromSeconds(10)))
            {
                if (pushed.Item1 == method && (value == null || (string)pushed.Item2 == value))
                {
                    return pushed.Item2;
                }
            }
            throw new TimeoutException(string.Format("No {0} {1} pushed", method, value));
        }

        /// <summary>
        /// The names pushed so far, after the pushes of a finished call had a moment to arrive.
        /// </summary>
        public string[] PushedNames()
        {
            Thread.Sleep(500);
            return Pushed.Select(p => p.Item1).ToArray();
        }

        public void Dispose()
        {
            _connection.Dispose();
        }
    }
}
