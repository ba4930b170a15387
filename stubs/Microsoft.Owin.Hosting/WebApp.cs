// Stand-in for Microsoft.Owin.Hosting (no registry here serves it): WebApp.Start builds the
// startup's OWIN pipeline with Microsoft.Owin's AppBuilder and serves it from an HttpListener.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Owin.Builder;
using Owin;

namespace Microsoft.Owin.Hosting
{
    using AppFunc = Func<IDictionary<string, object>, Task>;

    public static class WebApp
    {
        /// <summary>
        /// Calls TStartup.Configuration(IAppBuilder) and serves the pipeline on url until the
        /// returned object is disposed.
        /// </summary>
        public static IDisposable Start<TStartup>(string url)
        {
            var disposing = new CancellationTokenSource();
            var builder = new AppBuilder();
            // Only host.AppName and host.OnAppDisposing are set; the library's hosting engine also
            // supplies entries such as host.Addresses and host.TraceOutput, so startup code that
            // reads them finds nothing in this stub.
            builder.Properties["host.AppName"] = typeof(TStartup).FullName;
            builder.Properties["host.OnAppDisposing"] = disposing.Token;

            var configuration = typeof(TStartup).GetMethod("Configuration", new[] { typeof(IAppBuilder) });
            try
            {
                configuration.Invoke(Activator.CreateInstance(typeof(TStartup)), new object[] { builder });
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }

            var app = (AppFunc)builder.Build(typeof(AppFunc));
            return new OwinHttpListener(url, app, disposing);
        }
    }

    internal sealed class OwinHttpListener : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly AppFunc _app;
        private readonly CancellationTokenSource _disposing;

        public OwinHttpListener(string url, AppFunc app, CancellationTokenSource disposing)
        {
            _app = app;
            _disposing = disposing;
            _listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
            _listener.Start();
            Task.Run(AcceptLoop);
        }

        private async Task AcceptLoop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    return;
                }

                var ignored = Task.Run(() => ProcessRequest(context));
            }
        }

        private async Task ProcessRequest(HttpListenerContext context)
        {
            var request = context.Request;
            var cancelled = new CancellationTokenSource();
            var env = new Dictionary<string, object>(StringComparer.Ordinal);
            var requestHeaders = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
            foreach (string name in request.Headers.AllKeys)
            {
                requestHeaders[name] = request.Headers.GetValues(name);
            }

            var rawUrl = request.RawUrl;
            var queryStart = rawUrl.IndexOf('?');
            var body = new ResponseBody(context.Response, env, cancelled);
            env["owin.Version"] = "1.0";
            env["owin.CallCancelled"] = cancelled.Token;
            env["owin.RequestMethod"] = request.HttpMethod;
            env["owin.RequestScheme"] = request.Url.Scheme;
            // The path base is always empty in this stub, so the whole path goes to
            // owin.RequestPath. The library's HttpListener server takes the path of the listening
            // prefix as the path base, so for a prefix ending in /app/ the library reports "/app"
            // as the path base.
            env["owin.RequestPathBase"] = string.Empty;
            env["owin.RequestPath"] = Uri.UnescapeDataString(queryStart < 0 ? rawUrl : rawUrl.Substring(0, queryStart));
            env["owin.RequestQueryString"] = queryStart < 0 ? string.Empty : rawUrl.Substring(queryStart + 1);
            env["owin.RequestProtocol"] = "HTTP/" + request.ProtocolVersion;
            env["owin.RequestHeaders"] = requestHeaders;
            env["owin.RequestBody"] = request.InputStream;
            env["owin.ResponseHeaders"] = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
            env["owin.ResponseBody"] = body;
            env["server.RemoteIpAddress"] = request.RemoteEndPoint.Address.ToString();
            env["server.RemotePort"] = request.RemoteEndPoint.Port.ToString();

            try
            {
                await _app(env).ConfigureAwait(false);
                body.Complete();
            }
            catch (Exception)
            {
                if (!body.HeadersSent)
                {
                    env["owin.ResponseStatusCode"] = 500;
                    body.Complete();
                }
                else
                {
                    context.Response.Abort();
                }
            }
        }

        public void Dispose()
        {
            _disposing.Cancel();
            _listener.Stop();
            _listener.Close();
        }
    }

    /// <summary>
    /// The response body: the status and headers of the OWIN environment go out before the first
    /// write, and every write goes straight to the client, so streamed responses reach it as they
    /// are written.
    /// </summary>
    internal sealed class ResponseBody : Stream
    {
        private readonly HttpListenerResponse _response;
        private readonly IDictionary<string, object> _env;
        private readonly CancellationTokenSource _cancelled;
        private readonly object _syncRoot = new object();

        public ResponseBody(HttpListenerResponse response, IDictionary<string, object> env, CancellationTokenSource cancelled)
        {
            _response = response;
            _env = env;
            _cancelled = cancelled;
        }

        public bool HeadersSent { get; private set; }

        public void Complete()
        {
            SendHeaders(true);
            try
            {
                _response.Close();
            }
            catch (Exception)
            {
                _cancelled.Cancel();
            }
        }

        private void SendHeaders(bool complete)
        {
            lock (_syncRoot)
            {
                if (HeadersSent)
                {
                    return;
                }
                HeadersSent = true;
            }

            object status;
            _response.StatusCode = _env.TryGetValue("owin.ResponseStatusCode", out status) && status != null ? (int)status : 200;
            object reason;
            if (_env.TryGetValue("owin.ResponseReasonPhrase", out reason) && reason != null)
            {
                _response.StatusDescription = (string)reason;
            }

            bool hasLength = false;
            foreach (var header in (IDictionary<string, string[]>)_env["owin.ResponseHeaders"])
            {
                if (string.Equals(header.Key, "Content-Length", StringComparison.OrdinalIgnoreCase))
                {
                    _response.ContentLength64 = long.Parse(header.Value[0]);
                    hasLength = true;
                }
                else if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    _response.ContentType = string.Join(",", header.Value);
                }
                else if (!string.Equals(header.Key, "Transfer-Encoding", StringComparison.OrdinalIgnoreCase))
                {
                    foreach (var value in header.Value)
                    {
                        _response.AppendHeader(header.Key, value);
                    }
                }
            }

            if (!hasLength)
            {
                if (complete)
                {
                    _response.ContentLength64 = 0;
                }
                else
                {
                    _response.SendChunked = true;
                }
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            SendHeaders(false);
            try
            {
                _response.OutputStream.Write(buffer, offset, count);
            }
            catch (Exception)
            {
                _cancelled.Cancel();
                throw;
            }
        }

        public override void Flush()
        {
            SendHeaders(false);
            try
            {
                _response.OutputStream.Flush();
            }
            catch (Exception)
            {
                _cancelled.Cancel();
                throw;
            }
        }

        public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            Write(buffer, offset, count);
            return Task.FromResult(0);
        }

        public override Task FlushAsync(CancellationToken cancellationToken)
        {
            Flush();
            return Task.FromResult(0);
        }

        public override bool CanRead { get { return false; } }

        public override bool CanSeek { get { return false; } }

        public override bool CanWrite { get { return true; } }

        public override long Length { get { throw new NotSupportedException(); } }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }
    }
}
