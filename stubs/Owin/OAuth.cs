// Stands in for Katana (Microsoft.Owin.Security.OAuth): the token endpoint and bearer tokens.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.Infrastructure;
using Newtonsoft.Json.Linq;
using Owin;

namespace Microsoft.Owin.Security.OAuth
{
    public class OAuthAuthorizationServerOptions
    {
        public bool AllowInsecureHttp { get; set; }
        public PathString TokenEndpointPath { get; set; }
        public TimeSpan AccessTokenExpireTimeSpan { get; set; } = TimeSpan.FromMinutes(20);
        public OAuthAuthorizationServerProvider Provider { get; set; }
        public AuthenticationTokenProvider RefreshTokenProvider { get; set; }
        public string AuthenticationType { get; set; } = "Bearer";
    }

    public class OAuthBearerAuthenticationOptions
    {
    }

    public class OAuthAuthorizationServerProvider
    {
        public virtual Task ValidateClientAuthentication(OAuthValidateClientAuthenticationContext context)
        {
            return Task.CompletedTask;
        }

        public virtual Task GrantResourceOwnerCredentials(OAuthGrantResourceOwnerCredentialsContext context)
        {
            return Task.CompletedTask;
        }
    }

    public class OAuthValidateClientAuthenticationContext
    {
        internal bool IsValidated { get; private set; }

        public void Validated()
        {
            IsValidated = true;
        }
    }

    public class OAuthGrantResourceOwnerCredentialsContext
    {
        internal OAuthGrantResourceOwnerCredentialsContext(OAuthAuthorizationServerOptions options, string userName, string password)
        {
            Options = options;
            UserName = userName;
            Password = password;
        }

        public OAuthAuthorizationServerOptions Options { get; }
        public string UserName { get; }
        public string Password { get; }
        internal string Error { get; private set; }
        internal string ErrorDescription { get; private set; }
        internal ClaimsIdentity Identity { get; private set; }

        public void SetError(string error, string errorDescription)
        {
            Error = error;
            ErrorDescription = errorDescription;
        }

        public void Validated(ClaimsIdentity identity)
        {
            Identity = identity;
        }
    }

    /// <summary>POST at TokenEndpointPath: grants tokens for the password and refresh_token grants.</summary>
    internal static class TokenEndpoint
    {
        /// <summary>
        /// Reads an url-encoded form. System.Web's parser is not used: under Mono it switches the
        /// process to web configuration, which hides the program's own settings.
        /// </summary>
        private static NameValueCollection ParseForm(string body)
        {
            NameValueCollection form = new NameValueCollection();
            foreach (string pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split(new[] { '=' }, 2);
                form.Add(Decode(parts[0]), parts.Length > 1 ? Decode(parts[1]) : "");
            }
            return form;
        }

        private static string Decode(string text) => Uri.UnescapeDataString(text.Replace('+', ' '));

        internal static async Task Run(OAuthAuthorizationServerOptions options, OwinExchange exchange, Func<Task> next)
        {
            HttpListenerRequest request = exchange.Request;

            if (request.HttpMethod != "POST"
                || !string.Equals(request.Url.AbsolutePath, options.TokenEndpointPath.Value, StringComparison.OrdinalIgnoreCase)
                || (!options.AllowInsecureHttp && !request.IsSecureConnection))
            {
                await next();
                return;
            }

            NameValueCollection form;

            using (StreamReader reader = new StreamReader(request.InputStream, request.ContentEncoding))
            {
                form = ParseForm(await reader.ReadToEndAsync());
            }

            switch (form["grant_type"])
            {
                case "password":
                    OAuthValidateClientAuthenticationContext client = new OAuthValidateClientAuthenticationContext();
                    await options.Provider.ValidateClientAuthentication(client);

                    if (!client.IsValidated)
                    {
                        await WriteErrorAsync(exchange, "invalid_client", null);
                        return;
                    }

                    OAuthGrantResourceOwnerCredentialsContext grant =
                        new OAuthGrantResourceOwnerCredentialsContext(options, form["username"], form["password"]);
                    await options.Provider.GrantResourceOwnerCredentials(grant);

                    if (grant.Error != null)
                    {
                        await WriteErrorAsync(exchange, grant.Error, grant.ErrorDescription);
                    }
                    else if (grant.Identity == null)
                    {
                        await WriteErrorAsync(exchange, "invalid_grant", null);
                    }
                    else
                    {
                        await IssueAsync(options, exchange, grant.Identity);
                    }

                    return;

                case "refresh_token":
                    AuthenticationTokenReceiveContext receive = new AuthenticationTokenReceiveContext(form["refresh_token"]);
                    options.RefreshTokenProvider?.Receive(receive);
                    AuthenticationTicket ticket = receive.Ticket;

                    if (ticket == null || ticket.Properties.ExpiresUtc < DateTimeOffset.UtcNow)
                    {
                        await WriteErrorAsync(exchange, "invalid_grant", null);
                    }
                    else
                    {
                        await IssueAsync(options, exchange, ticket.Identity);
                    }

                    return;

                default:
                    await WriteErrorAsync(exchange, "unsupported_grant_type", null);
                    return;
            }
        }

        private static Task IssueAsync(OAuthAuthorizationServerOptions options, OwinExchange exchange, ClaimsIdentity identity)
        {
            DateTimeOffset expires = DateTimeOffset.UtcNow + options.AccessTokenExpireTimeSpan;
            AuthenticationTicket accessTicket = new AuthenticationTicket(identity, new AuthenticationProperties {ExpiresUtc = expires});

            JObject body = new JObject
            {
                ["access_token"] = TicketProtector.Protect(accessTicket, TicketProtector.AccessPurpose),
                ["token_type"] = "bearer",
                ["expires_in"] = (long) options.AccessTokenExpireTimeSpan.TotalSeconds
            };

            if (options.RefreshTokenProvider != null)
            {
                AuthenticationTokenCreateContext create = new AuthenticationTokenCreateContext(
                    new AuthenticationTicket(identity, new AuthenticationProperties {ExpiresUtc = expires}));
                options.RefreshTokenProvider.Create(create);

                if (create.Token != null)
                {
                    body["refresh_token"] = create.Token;
                }
            }

            return exchange.WriteJsonAsync(HttpStatusCode.OK, body);
        }

        private static Task WriteErrorAsync(OwinExchange exchange, string error, string description)
        {
            JObject body = new JObject {["error"] = error};

            if (description != null)
            {
                body["error_description"] = description;
            }

            return exchange.WriteJsonAsync(HttpStatusCode.BadRequest, body);
        }
    }

    /// <summary>Makes the caller of a valid, unexpired "Authorization: Bearer" access token the request's principal.</summary>
    internal static class BearerStep
    {
        internal static Task Run(OwinExchange exchange, Func<Task> next)
        {
            string header = exchange.Request.Headers["Authorization"];

            if (header != null && header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                AuthenticationTicket ticket = TicketProtector.Unprotect(header.Substring(7).Trim(), TicketProtector.AccessPurpose);

                if (ticket != null && ticket.Properties.ExpiresUtc > DateTimeOffset.UtcNow)
                {
                    exchange.User = new ClaimsPrincipal(ticket.Identity);
                }
            }

            return next();
        }
    }
}
