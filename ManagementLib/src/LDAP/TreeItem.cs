using System;
using System.Collections.Generic;
using System.DirectoryServices;

namespace ManagementLib.LDAP
{
    /// <summary>
    /// Flat snapshot of one directory entry as it is sent to clients. Missing attributes become
    /// empty strings rather than null, except Name, which falls back to the RDN.
    /// </summary>
    public class TreeItem
    {
        public string Name;
        public string UserName;
        public string Type;
        public string EMail;
        public string LDAPPath;
        public List<TreeItem> Children = new List<TreeItem>();
        
        

        /// <summary>
        /// Construtor takes Directory-Entry and try to find corrisponding Values. Add those variables.
        /// </summary>
        /// <param name="directoryEntry"></param>
        public TreeItem(DirectoryEntry directoryEntry)
        {
            // Create TreeItem with the received DirectoryEntry
            UserName = GetUsernameFromAD(directoryEntry);
            // The order of these reads does not matter; each one looks at the entry independently.
            Type = GetTypeFromAD(directoryEntry);
            Name = GetNameFromAD(directoryEntry);
            EMail = GetMailFromAD(directoryEntry);
            LDAPPath = directoryEntry.Path;
        }

        /// <summary>
        /// Trys to find a corrisponding Name attribute in ActiveDirectory
        /// </summary>
        /// <param name="directoryEntry"></param>
        /// <returns></returns>
        private string GetNameFromAD(DirectoryEntry directoryEntry)
        {
            // Preference order is displayName, then name, then the value part of the entry's RDN.
            object res = directoryEntry.Properties["displayName"].Value;
            object res1 = directoryEntry.Properties["name"].Value;
            if (res != null)
            {
                return res.ToString();
            }
            else
            {
                if(res1 != null)
                {
                    return res1.ToString();
                }
            }
            // For an RDN such as "CN=Smith" this yields "Smith". An RDN whose value itself
            // contains '=' is cut at the second '=', and an RDN without '=' throws
            // IndexOutOfRangeException.
            return directoryEntry.Name.Split('=')[1];


        }

        /// <summary>
        /// Trys to find a corrisponding Mail attribute in ActiveDirectory
        /// </summary>
        /// <param name="directoryEntry"></param>
        /// <returns></returns>
        private string GetMailFromAD(DirectoryEntry directoryEntry)
        {
            object res = directoryEntry.Properties["mail"].Value;
            if (res != null)
            {
                return res.ToString();
            }
            return "";
        }

        /// <summary>
        /// Trys to find a corrisponding type in ActiveDirectory
        /// </summary>
        /// <param name="directoryEntry"></param>
        /// <returns></returns>
        private string GetTypeFromAD(DirectoryEntry directoryEntry)
        {
            // A multi-valued objectClass comes back as object[], and its last value is taken as
            // the type, e.g. "user" from [top, person, organizationalPerson, user]. A
            // single-valued attribute is not an array, so this cast throws InvalidCastException.
            object[] res = (object[])directoryEntry.Properties["objectClass"].Value;
            if (res != null && res.Length != 0)
            {

                return res[res.Length - 1].ToString();
            }
            return "";
        }

        /// <summary>
        /// Trys to find a corrisponding sAMAccountName attribute in ActiveDirectory
        /// </summary>
        /// <param name="directoryEntry"></param>
        /// <returns></returns>
        private string GetUsernameFromAD(DirectoryEntry directoryEntry)
        {
            // Entries without an account, such as containers, get "" rather than null.
            object res = directoryEntry.Properties["sAMAccountName"].Value;
            if (res != null)
            {
                return res.ToString();
            }
            return "";
        }
    }
}
