// Stands in for Katana (Microsoft.AspNet.WebApi.Owin): hands requests to Web API's HttpServer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Controllers;

namespace Owin
{
    internal sealed class WebApiStep
    {
        private readonly HttpConfiguration configuration;
        private readonly HttpMessageInvoker invoker;

        internal WebApiStep(HttpConfiguration configuration)
        {
            this.configuration = configuration;
            invoker = new HttpMessageInvoker(new HttpServer(configuration));
        }

        /// <summary>Copies the request into Web API with the exchange's principal and writes its answer back.</summary>
        internal async Task Run(OwinExchange exchange, Func<Task> next)
        {
            HttpListenerRequest source = exchange.Request;

            using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(source.HttpMethod), source.Url))
            {
                if (source.HasEntityBody)
                {
                    request.Content = new StreamContent(source.InputStream);
                }

                foreach (string name in source.Headers.AllKeys)
                {
                    string[] values = source.Headers.GetValues(name);

                    if (!request.Headers.TryAddWithoutValidation(name, values))
                    {
                        request.Content?.Headers.TryAddWithoutValidation(name, values);
                    }
                }

                request.SetRequestContext(new HttpRequestContext
                {
                    Configuration = configuration,
                    Principal = exchange.User,
                    VirtualPathRoot = "/",
                    IsLocal = source.IsLocal
                });

                using (HttpResponseMessage response = await invoker.SendAsync(request, CancellationToken.None))
                {
                    HttpListenerResponse target = exchange.Response;
                    byte[] body = response.Content == null ? new byte[0] : await response.Content.ReadAsByteArrayAsync();
                    IEnumerable<KeyValuePair<string, IEnumerable<string>>> headers = response.Content == null
                        ? response.Headers
                        : response.Headers.Concat(response.Content.Headers);

                    target.StatusCode = (int) response.StatusCode;
                    target.StatusDescription = response.ReasonPhrase ?? target.StatusDescription;

                    foreach (KeyValuePair<string, IEnumerable<string>> header in headers)
                    {
                        if (header.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)
                            || header.Key.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        foreach (string value in header.Value)
                        {
                            target.AppendHeader(header.Key, value);
                        }
                    }

                    target.ContentLength64 = body.Length;
                    await target.OutputStream.WriteAsync(body, 0, body.Length);
                }
            }
        }
    }
}
