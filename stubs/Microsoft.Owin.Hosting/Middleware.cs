// Stand-in for Microsoft.Owin.Cors and Microsoft.Owin.Diagnostics (no registry here serves them):
// UseCors(CorsOptions.AllowAll) and UseErrorPage(ErrorPageOptions.ShowAll), as OWIN middleware.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Owin.Hosting;
using Owin;

namespace Microsoft.Owin.Cors
{
    using AppFunc = Func<IDictionary<string, object>, Task>;

    /// <summary>
    /// Only the policy that allows every origin, method and header.
    /// </summary>
    public class CorsOptions
    {
        public static readonly CorsOptions AllowAll = new CorsOptions();
    }

    public static class CorsExtensions
    {
        public static IAppBuilder UseCors(this IAppBuilder app, CorsOptions options)
        {
            return app.Use(new Func<AppFunc, AppFunc>(next => env => Invoke(next, env)));
        }

        private static Task Invoke(AppFunc next, IDictionary<string, object> env)
        {
            var requestHeaders = (IDictionary<string, string[]>)env["owin.RequestHeaders"];
            var responseHeaders = (IDictionary<string, string[]>)env["owin.ResponseHeaders"];
            string[] origin;
            if (!requestHeaders.TryGetValue("Origin", out origin))
            {
                return next(env);
            }

            responseHeaders["Access-Control-Allow-Origin"] = origin;
            responseHeaders["Access-Control-Allow-Credentials"] = new[] { "true" };

            string[] method;
            if ((string)env["owin.RequestMethod"] == "OPTIONS" && requestHeaders.TryGetValue("Access-Control-Request-Method", out method))
            {
                // A preflight request is answered here and goes no further down the pipeline.
                responseHeaders["Access-Control-Allow-Methods"] = method;
                string[] headers;
                if (requestHeaders.TryGetValue("Access-Control-Request-Headers", out headers))
                {
                    responseHeaders["Access-Control-Allow-Headers"] = headers;
                }
                env["owin.ResponseStatusCode"] = 204;
                return Task.FromResult(0);
            }

            return next(env);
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
