// Stands in for Katana (Microsoft.Owin, Microsoft.Owin.Cors): PathString and allow-all CORS.
using System;
using System.Threading.Tasks;
using Owin;

namespace Microsoft.Owin
{
    public struct PathString
    {
        public PathString(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}

namespace Microsoft.Owin.Cors
{
    public class CorsOptions
    {
        /// <summary>Any origin, method and header, with credentials.</summary>
        public static CorsOptions AllowAll { get; } = new CorsOptions();
    }

    internal static class CorsStep
    {
        /// <summary>Answers preflight requests itself; lets every other request on with the origin allowed.</summary>
        internal static Task Run(OwinExchange exchange, Func<Task> next)
        {
            string origin = exchange.Request.Headers["Origin"];

            if (string.IsNullOrEmpty(origin))
            {
                return next();
            }

            exchange.Response.AddHeader("Access-Control-Allow-Origin", origin);
            exchange.Response.AddHeader("Access-Control-Allow-Credentials", "true");

            string method = exchange.Request.Headers["Access-Control-Request-Method"];

            if (exchange.Request.HttpMethod != "OPTIONS" || string.IsNullOrEmpty(method))
            {
                return next();
            }

            exchange.Response.AddHeader("Access-Control-Allow-Methods", method);
            string headers = exchange.Request.Headers["Access-Control-Request-Headers"];

            if (!string.IsNullOrEmpty(headers))
            {
                exchange.Response.AddHeader("Access-Control-Allow-Headers", headers);
            }

            exchange.Response.StatusCode = 200;
            return Task.CompletedTask;
        }
    }
}
