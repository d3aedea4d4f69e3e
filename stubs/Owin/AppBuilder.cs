// Stands in for Katana (Owin, Microsoft.Owin.*): the app builder and its Use* extensions.
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using System.Web.Http;
using Microsoft.Owin.Cors;
using Microsoft.Owin.Security.OAuth;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Owin
{
    public interface IAppBuilder
    {
    }

    public static class AppBuilderExtensions
    {
        public static IAppBuilder UseCors(this IAppBuilder app, CorsOptions options)
        {
            return ((AppBuilder) app).Add(CorsStep.Run);
        }

        public static IAppBuilder UseOAuthAuthorizationServer(this IAppBuilder app, OAuthAuthorizationServerOptions options)
        {
            return ((AppBuilder) app).Add((exchange, next) => TokenEndpoint.Run(options, exchange, next));
        }

        public static IAppBuilder UseOAuthBearerAuthentication(this IAppBuilder app, OAuthBearerAuthenticationOptions options)
        {
            return ((AppBuilder) app).Add(BearerStep.Run);
        }

        public static IAppBuilder UseWebApi(this IAppBuilder app, HttpConfiguration configuration)
        {
            return ((AppBuilder) app).Add(new WebApiStep(configuration).Run);
        }
    }

    /// <summary>The steps Startup registered, run in order for every request.</summary>
    internal sealed class AppBuilder : IAppBuilder
    {
        private readonly List<Func<OwinExchange, Func<Task>, Task>> steps = new List<Func<OwinExchange, Func<Task>, Task>>();

        internal AppBuilder Add(Func<OwinExchange, Func<Task>, Task> step)
        {
            steps.Add(step);
            return this;
        }

        internal Task RunAsync(OwinExchange exchange, int index = 0)
        {
            if (index == steps.Count)
            {
                exchange.Response.StatusCode = (int) HttpStatusCode.NotFound;
                return Task.CompletedTask;
            }

            return steps[index](exchange, () => RunAsync(exchange, index + 1));
        }
    }

    /// <summary>One request and its answer, with the caller's principal (anonymous until a bearer token says otherwise).</summary>
    internal sealed class OwinExchange
    {
        internal OwinExchange(HttpListenerContext context)
        {
            Context = context;
            User = new ClaimsPrincipal(new ClaimsIdentity());
        }

        internal HttpListenerContext Context { get; }
        internal HttpListenerRequest Request => Context.Request;
        internal HttpListenerResponse Response => Context.Response;
        internal ClaimsPrincipal User { get; set; }

        internal async Task WriteJsonAsync(HttpStatusCode statusCode, JObject body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
            Response.StatusCode = (int) statusCode;
            Response.ContentType = "application/json;charset=UTF-8";
            Response.AddHeader("Cache-Control", "no-cache");
            Response.ContentLength64 = bytes.Length;
            await Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
        }
    }
}
