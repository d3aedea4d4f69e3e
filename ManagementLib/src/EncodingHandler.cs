using System;
using System.Configuration;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace ManagementLib.EncodingLib
{
    /// <summary>
    /// Base64 forms, password hashes and the API value of the internal clients.
    /// </summary>
    public static class EncodingHandler
    {
        private const string Pepper = "<API_TOKEN_PEPPER>";

        public static string Base64Encode(string plainText)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
        }

        public static string Base64Decode(string base64EncodedData)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64EncodedData));
        }

        /// <summary>
        /// Undoes the stored form of an archive database password (Base64 applied twice).
        /// </summary>
        public static string DatabaseB64Decode(string encoded)
        {
            return Base64Decode(Base64Decode(encoded));
        }

        public static string CreateSHAHash(string text)
        {
            using (SHA1 sha = SHA1.Create())
            {
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }

        public static string CreateSHA1String(string login, string password, string salt)
        {
            return login + password + salt;
        }

        public static string CreateSHA1Encoding(string login, string password)
        {
            return CreateSHAHash(CreateSHA1String(login, password, ""));
        }

        /// <summary>
        /// Checks an internal client's API value, sent as "expiry FileTime:hash". The client's
        /// master and salt come from the program's settings; while they are empty it is refused.
        /// </summary>
        public static bool ValidateAPValue(string client, string value, bool isArchivPortal)
        {
            string master = ConfigurationManager.AppSettings[client + "Master"];
            string salt = ConfigurationManager.AppSettings[client + "Salt"];
            string[] parts = value.Split(':');
            if (string.IsNullOrEmpty(master) || string.IsNullOrEmpty(salt) || parts.Length != 2 ||
                !long.TryParse(parts[0], out long expiry) || expiry < DateTime.Now.ToFileTime())
                return false;
            return string.Equals(CreateSHAHash(master + Pepper + salt + Pepper + parts[0]), parts[1], StringComparison.OrdinalIgnoreCase);
        }
    }
}
