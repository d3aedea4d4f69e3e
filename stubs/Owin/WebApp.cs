// Stands in for Katana (Microsoft.Owin.Hosting): starts the app on an HttpListener.
using System;
using System.Net;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using Owin;

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        /// <summary>Runs TStartup.Configuration and answers requests for url until the result is disposed.</summary>
        public static IDisposable Start<TStartup>(string url)
        {
            AppBuilder app = new AppBuilder();
            object startup = Activator.CreateInstance(typeof(TStartup));
            MethodInfo configuration = typeof(TStartup).GetMethod("Configuration", new[] {typeof(IAppBuilder)});

            try
            {
                configuration.Invoke(startup, new object[] {app});
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
            listener.Start();
            Task.Run(() => AcceptAsync(listener, app));

            return listener;
        }

        private static async Task AcceptAsync(HttpListener listener, AppBuilder app)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;

                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    continue;
                }

                _ = Task.Run(() => HandleAsync(context, app));
            }
        }

        private static async Task HandleAsync(HttpListenerContext context, AppBuilder app)
        {
            try
            {
                await app.RunAsync(new OwinExchange(context));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);

                try
                {
                    context.Response.StatusCode = (int) HttpStatusCode.InternalServerError;
                }
                catch (Exception)
                {
                    // the answer has already begun
                }
            }
            finally
            {
                context.Response.Close();
            }
        }
    }
}
