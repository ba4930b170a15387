// Stand-in for Microsoft.Owin.Cors, Microsoft.AspNet.Cors's CorsPolicy and Microsoft.Owin.Diagnostics
// (no registry here serves them): UseCors with a policy resolved for each request, and
// UseErrorPage(ErrorPageOptions.ShowAll), as OWIN middleware.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web.Cors;
using Microsoft.Owin.Hosting;
using Owin;

namespace System.Web.Cors
{
    /// <summary>
    /// The origins a cross-origin request may come from; the methods and headers it may use.
    /// </summary>
    public class CorsPolicy
    {
        public bool AllowAnyHeader { get; set; }

        public bool AllowAnyMethod { get; set; }

        public IList<string> Origins { get; } = new List<string>();

        public bool SupportsCredentials { get; set; }
    }
}

namespace Microsoft.Owin.Cors
{
    using AppFunc = Func<IDictionary<string, object>, Task>;

    public interface ICorsPolicyProvider
    {
        Task<CorsPolicy> GetCorsPolicyAsync(IOwinRequest request);
    }

    public class CorsPolicyProvider : ICorsPolicyProvider
    {
        public Func<IOwinRequest, Task<CorsPolicy>> PolicyResolver { get; set; }

        public virtual Task<CorsPolicy> GetCorsPolicyAsync(IOwinRequest request)
        {
            // An unset PolicyResolver throws a NullReferenceException here, unlike Katana's
            // CorsPolicyProvider, whose constructor sets a resolver that yields a null policy, so
            // the request would go on without CORS.
            return PolicyResolver(request);
        }
    }

    public class CorsOptions
    {
        public ICorsPolicyProvider PolicyProvider { get; set; }
    }

    public static class CorsExtensions
    {
        public static IAppBuilder UseCors(this IAppBuilder app, CorsOptions options)
        {
            return app.Use(new Func<AppFunc, AppFunc>(next => env => Invoke(next, env, options)));
        }

        /// <summary>
        /// A request from an origin the policy does not list goes on without CORS headers, so the
        /// browser keeps the answer from the page; its preflight is answered here without them.
        /// </summary>
        private static async Task Invoke(AppFunc next, IDictionary<string, object> env, CorsOptions options)
        {
            var requestHeaders = (IDictionary<string, string[]>)env["owin.RequestHeaders"];
            var responseHeaders = (IDictionary<string, string[]>)env["owin.ResponseHeaders"];
            string[] origin;
            var policy = await options.PolicyProvider.GetCorsPolicyAsync(new OwinRequest(env));
            if (policy == null || !requestHeaders.TryGetValue("Origin", out origin))
            {
                await next(env);
                return;
            }

            var allowed = policy.Origins.Contains(origin[0]);
            if (allowed)
            {
                responseHeaders["Access-Control-Allow-Origin"] = origin;
                if (policy.SupportsCredentials)
                {
                    responseHeaders["Access-Control-Allow-Credentials"] = new[] { "true" };
                }
            }

            string[] method;
            if ((string)env["owin.RequestMethod"] == "OPTIONS" && requestHeaders.TryGetValue("Access-Control-Request-Method", out method))
            {
                // A preflight request is answered here and goes no further down the pipeline.
                env["owin.ResponseStatusCode"] = 204;
                if (allowed && policy.AllowAnyMethod)
                {
                    responseHeaders["Access-Control-Allow-Methods"] = method;
                }
                string[] headers;
                if (allowed && policy.AllowAnyHeader && requestHeaders.TryGetValue("Access-Control-Request-Headers", out headers))
                {
                    responseHeaders["Access-Control-Allow-Headers"] = headers;
                }
                return;
            }

            await next(env);
        }
    }
}

namespace Microsoft.Owin.Diagnostics
{
    using AppFunc = Func<IDictionary<string, object>, Task>;

    /// <summary>
    /// Only the option that shows everything: the exception's text.
    /// </summary>
    public class ErrorPageOptions
    {
        public static ErrorPageOptions ShowAll
        {
            get { return new ErrorPageOptions(); }
        }
    }

    public static class ErrorPageExtensions
    {
        public static IAppBuilder UseErrorPage(this IAppBuilder app, ErrorPageOptions options)
        {
            // The options argument is ignored, and the page holds only the exception's text,
            // unlike Katana's error page, which with ShowAll also shows the request's query,
            // cookies, headers and environment.
            return app.Use(new Func<AppFunc, AppFunc>(next => env => Invoke(next, env)));
        }

        private static async Task Invoke(AppFunc next, IDictionary<string, object> env)
        {
            Exception error;
            try
            {
                await next(env);
                return;
            }
            catch (Exception ex)
            {
                var body = env["owin.ResponseBody"] as ResponseBody;
                if (body != null && body.HeadersSent)
                {
                    throw;
                }
                error = ex;
            }

            var page = Encoding.UTF8.GetBytes("<html><body><h1>Internal Server Error</h1><pre>" +
                WebUtility.HtmlEncode(error.ToString()) + "</pre></body></html>");
            env["owin.ResponseStatusCode"] = 500;
            var headers = (IDictionary<string, string[]>)env["owin.ResponseHeaders"];
            headers["Content-Type"] = new[] { "text/html; charset=utf-8" };
            headers["Content-Length"] = new[] { page.Length.ToString() };
            await ((System.IO.Stream)env["owin.ResponseBody"]).WriteAsync(page, 0, page.Length);
        }
    }
}
