// Stands in for Katana (Microsoft.Owin.Security, Microsoft.Owin.Security.Infrastructure): tickets and their protection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;

namespace Microsoft.Owin.Security
{
    public class AuthenticationProperties
    {
        public DateTimeOffset? ExpiresUtc { get; set; }
    }

    public class AuthenticationTicket
    {
        public AuthenticationTicket(ClaimsIdentity identity, AuthenticationProperties properties)
        {
            Identity = identity;
            Properties = properties ?? new AuthenticationProperties();
        }

        public ClaimsIdentity Identity { get; }
        public AuthenticationProperties Properties { get; }
    }

    /// <summary>
    /// Turns a ticket (claims and expiry) into a token signed with HMAC-SHA256 under a key made when the program
    /// starts, and back. A token made for one purpose (access or refresh) is refused for the other.
    /// </summary>
    internal static class TicketProtector
    {
        internal const string AccessPurpose = "access_token";
        internal const string RefreshPurpose = "refresh_token";

        private static readonly byte[] Key = NewKey();

        internal static string Protect(AuthenticationTicket ticket, string purpose)
        {
            ClaimsIdentity identity = ticket.Identity;

            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8))
                {
                    writer.Write(identity.AuthenticationType ?? "");
                    writer.Write(identity.NameClaimType);
                    writer.Write(identity.RoleClaimType);
                    writer.Write(ticket.Properties.ExpiresUtc?.UtcTicks ?? -1L);

                    List<Claim> claims = identity.Claims.ToList();
                    writer.Write(claims.Count);

                    foreach (Claim claim in claims)
                    {
                        writer.Write(claim.Type);
                        writer.Write(claim.Value);
                    }
                }

                byte[] payload = stream.ToArray();
                return Encode(payload) + "." + Encode(Sign(payload, purpose));
            }
        }

        /// <summary>The ticket in the token, or null if the token is missing, malformed or not signed by this program for this purpose.</summary>
        internal static AuthenticationTicket Unprotect(string token, string purpose)
        {
            string[] parts = token?.Split('.');

            if (parts == null || parts.Length != 2)
            {
                return null;
            }

            byte[] payload;
            byte[] signature;

            try
            {
                payload = Decode(parts[0]);
                signature = Decode(parts[1]);
            }
            catch (FormatException)
            {
                return null;
            }

            byte[] expected = Sign(payload, purpose);
            int difference = expected.Length ^ signature.Length;

            for (int i = 0; i < Math.Min(expected.Length, signature.Length); i++)
            {
                difference |= expected[i] ^ signature[i];
            }

            if (difference != 0)
            {
                return null;
            }

            using (BinaryReader reader = new BinaryReader(new MemoryStream(payload), Encoding.UTF8))
            {
                string authenticationType = reader.ReadString();
                string nameType = reader.ReadString();
                string roleType = reader.ReadString();
                long expires = reader.ReadInt64();
                int count = reader.ReadInt32();
                List<Claim> claims = new List<Claim>();

                for (int i = 0; i < count; i++)
                {
                    string type = reader.ReadString();
                    claims.Add(new Claim(type, reader.ReadString()));
                }

                return new AuthenticationTicket(
                    new ClaimsIdentity(claims, authenticationType, nameType, roleType),
                    new AuthenticationProperties
                    {
                        ExpiresUtc = expires < 0 ? (DateTimeOffset?) null : new DateTimeOffset(expires, TimeSpan.Zero)
                    });
            }
        }

        private static byte[] NewKey()
        {
            byte[] key = new byte[32];

            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(key);
            }

            return key;
        }

        private static byte[] Sign(byte[] payload, string purpose)
        {
            byte[] prefix = Encoding.UTF8.GetBytes(purpose + "\0");

            using (HMACSHA256 hmac = new HMACSHA256(Key))
            {
                return hmac.ComputeHash(prefix.Concat(payload).ToArray());
            }
        }

        private static string Encode(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        private static byte[] Decode(string text)
        {
            string base64 = text.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '='));
        }
    }
}

namespace Microsoft.Owin.Security.Infrastructure
{
    public class AuthenticationTokenProvider
    {
        public virtual void Create(AuthenticationTokenCreateContext context)
        {
        }

        public virtual void Receive(AuthenticationTokenReceiveContext context)
        {
        }
    }

    public class AuthenticationTokenCreateContext
    {
        internal AuthenticationTokenCreateContext(AuthenticationTicket ticket)
        {
            Ticket = ticket;
        }

        public AuthenticationTicket Ticket { get; }
        internal string Token { get; private set; }

        public string SerializeTicket()
        {
            return TicketProtector.Protect(Ticket, TicketProtector.RefreshPurpose);
        }

        public void SetToken(string token)
        {
            Token = token;
        }
    }

    public class AuthenticationTokenReceiveContext
    {
        internal AuthenticationTokenReceiveContext(string token)
        {
            Token = token;
        }

        public string Token { get; }
        internal AuthenticationTicket Ticket { get; private set; }

        public void DeserializeTicket(string token)
        {
            Ticket = TicketProtector.Unprotect(token, TicketProtector.RefreshPurpose);
        }
    }
}
