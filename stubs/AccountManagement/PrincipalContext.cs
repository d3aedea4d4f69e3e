// Stand-in for PrincipalContext and ContextType of System.DirectoryServices.AccountManagement
// (which Mono doesn't ship): a context names an LDAP server (host, optional :port), a
// container to search under and the account to bind with, and checks passwords by binding.
using System.Collections.Generic;
using System.Text;

namespace System.DirectoryServices.AccountManagement
{
    public enum ContextType
    {
        Domain = 1
    }

    public class PrincipalContext : IDisposable
    {
        private readonly string name;
        private readonly string container;
        private readonly string userName;
        private readonly string password;

        public PrincipalContext(ContextType contextType, string name) : this(contextType, name, null, null, null) { }

        public PrincipalContext(ContextType contextType, string name, string container) : this(contextType, name, container, null, null) { }

        public PrincipalContext(ContextType contextType, string name, string container, string userName, string password)
        {
            this.name = name;
            this.container = container;
            this.userName = userName;
            this.password = password;
        }

        /// <summary>
        /// True when an enabled account with this sAMAccountName exists and a bind as it with the password
        /// succeeds; accounts with the ACCOUNTDISABLE bit (2) of userAccountControl are refused.
        /// </summary>
        public bool ValidateCredentials(string userName, string password)
        {
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
            {
                return false;
            }
            List<string> found = Search("user", "(sAMAccountName=" + Escape(userName) + ")(!(userAccountControl:1.2.840.113556.1.4.803:=2))");
            if (found.Count != 1)
            {
                return false;
            }
            try
            {
                new DirectoryEntry(Path(found[0]), found[0], password).RefreshCache();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal DirectoryEntry Entry(string dn)
        {
            return new DirectoryEntry(Path(dn), userName, password);
        }

        /// <summary>
        /// DNs of the entries of the given class under the container (or, without one, under the
        /// server's first naming context) that also match the filter.
        /// </summary>
        internal List<string> Search(string objectClass, string filter = "")
        {
            string root = container;
            if (string.IsNullOrEmpty(root))
            {
                DirectoryEntry rootDSE = Entry("");
                rootDSE.RefreshCache(new[] { "namingContexts" });
                root = rootDSE.Properties["namingContexts"][0].ToString();
            }
            DirectorySearcher searcher = new DirectorySearcher(Entry(root), "(&(objectClass=" + objectClass + ")" + filter + ")", new[] { "cn" }, SearchScope.Subtree);
            List<string> dns = new List<string>();
            foreach (SearchResult result in searcher.FindAll())
            {
                // The result's path is "ldap://host[:port]/dn".
                dns.Add(result.Path.Substring(result.Path.IndexOf('/', result.Path.IndexOf("//") + 2) + 1));
            }
            return dns;
        }

        private string Path(string dn)
        {
            return "LDAP://" + name + "/" + dn;
        }

        internal static string Escape(string value)
        {
            StringBuilder escaped = new StringBuilder();
            foreach (char c in value)
            {
                escaped.Append(c == '*' || c == '(' || c == ')' || c == '\\' || c == '\0' ? "\\" + ((int)c).ToString("x2") : c.ToString());
            }
            return escaped.ToString();
        }

        /// <summary>
        /// Each call binds on its own, so no connection is held between calls.
        /// </summary>
        public void Dispose() { }
    }
}
