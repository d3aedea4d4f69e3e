/*
 * Issues refresh tokens by serializing the whole authentication ticket into the token string and
 * restores the ticket by deserializing it, so nothing is stored on the server.
 */
using ManagementLib;
using Microsoft.Owin.Security.Infrastructure;
using System;

namespace ManagementAPI
{
    public class ApplicationRefreshTokenProvider : AuthenticationTokenProvider
    {
        public override void Create(AuthenticationTokenCreateContext context)
        {
            // The ticket expires sessionTimeout minutes after this refresh token is created.
            context.Ticket.Properties.ExpiresUtc = new DateTimeOffset(DateTime.Now.AddMinutes(Globals.sessionTimeout));
            context.SetToken(context.SerializeTicket());
        }

        public override void Receive(AuthenticationTokenReceiveContext context)
        {
            context.DeserializeTicket(context.Token);
        }
    }
}
