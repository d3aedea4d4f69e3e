/*
 * Builds the OWIN pipeline: CORS for every origin, an OAuth token endpoint at /api/token, bearer
 * token reading, then Web API. Each middleware sees only requests that pass those before it, so
 * tokens are turned into a user before Web API checks its Authorize attributes.
 */
using System.Net.Http.Headers;
using System.Web.Http;
using ManagementLib;
using Microsoft.Owin;
 using Microsoft.Owin.Cors;
 using Microsoft.Owin.Security.OAuth;
 using Owin;

namespace ManagementAPI
{
    public class Startup
    {
        public void Configuration(IAppBuilder appBuilder)
        {
            // CORS is registered first so that calls to the token endpoint also get CORS headers.
            appBuilder.UseCors(CorsOptions.AllowAll);
            
            AuthServerProvider authServerProvider = new AuthServerProvider();

            OAuthAuthorizationServerOptions authServerOptions = new OAuthAuthorizationServerOptions
            {
                AllowInsecureHttp = true,
                TokenEndpointPath = new PathString("/api/token"),
                
                /* Auth Provider (Token) lifetime in Minutes */
                AccessTokenExpireTimeSpan = System.TimeSpan.FromMinutes(Globals.sessionTimeout),
                
                Provider = authServerProvider,
                RefreshTokenProvider = new ApplicationRefreshTokenProvider()
            };
            
            appBuilder.UseOAuthAuthorizationServer(authServerOptions);
            // Reads the tokens issued above and sets the request user that the Authorize
            // attributes and "ID" claim lookups use.
            appBuilder.UseOAuthBearerAuthentication(new OAuthBearerAuthenticationOptions());

            HttpConfiguration httpConfiguration = new HttpConfiguration();
            // Lets clients post JSON bodies with a text/plain content type.
            httpConfiguration.Formatters.JsonFormatter.SupportedMediaTypes.Add(new MediaTypeHeaderValue("text/plain"));

            // Attribute routes are mapped before the convention routes; among the convention
            // routes, the first matching template wins.
            httpConfiguration.MapHttpAttributeRoutes();
            
            httpConfiguration.Routes.MapHttpRoute(
                name: "First-Level API",
                routeTemplate: "api/{controller}/{id}/{action}/{secondid}",
                defaults: new {id = RouteParameter.Optional});

            httpConfiguration.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{id}",
                defaults: new {id = RouteParameter.Optional});

            httpConfiguration.Routes.MapHttpRoute(
                name: "ActionApi",
                routeTemplate: "api/{controller}/{action}");
            
            httpConfiguration.EnsureInitialized();
            
            appBuilder.UseWebApi(httpConfiguration);
        }
    }
}
