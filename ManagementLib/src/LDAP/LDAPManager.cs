using System;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Linq;

namespace ManagementLib.LDAP
{
    public class LDAPManager
    {
        /// <summary>
        /// Get Active-Directory root node
        /// </summary>
        /// <returns>DirectoryEntry of LADAP node</returns>
        public static DirectoryEntry GetLDAPPathInfo(string LDAPPath)
        {
            string loginPath = "";

            if (loginPath == "")
            {
                return LDAPRootElement(loginPath);
            }
            return LDAPRootElement(LDAPPath);
        }

        /// <summary>
        /// Get the root-element from ldap
        /// </summary>
        /// <returns>DirectoryEntry of LDAP node</returns>
        public static DirectoryEntry LDAPRootElement(string Path)
        {
            if (Path.ToLower() == "ldap://dc=local" || Path.ToLower() == "local")
            {
                return GetLDAPRootNode("");
            }

            return GetLDAPRootNode(Path);
        }

        /// <summary>
        /// Gets the LDAP root node
        /// </summary>
        /// <param name="path">LDAP path</param>
        /// <returns></returns>
        public static DirectoryEntry GetLDAPRootNode(string path)
        {
            // An empty path makes DirectorySearcher bind to the domain of the current context. The
            // first object found with any objectClass becomes the root entry.
            if (path == "")
            {
                // FindOne returns null when nothing matches, so GetDirectoryEntry would then
                // throw.
                return new DirectorySearcher("")
                {
                    Filter = "(objectClass=*)"
                }.FindOne().GetDirectoryEntry();
            }
            else
            {
                // The entry is only bound to the given path here, so a bad path surfaces later,
                // when its properties or children are first read.
                return new DirectoryEntry(path);
            }
        }

        /// <summary>
        /// Get the tree from the given node
        /// </summary>
        /// <param name="node">Ldap node</param>
        /// <returns>nodes as treeItems</returns>
        public static TreeItem GetTree(DirectoryEntry node)
        {
            // Create New TreeItem for the Root node
            TreeItem treeItem = new TreeItem(node);


            // Enumerating Children queries the directory, and each new TreeItem reads several
            // properties per child.
            foreach (DirectoryEntry child in node.Children)
            {  // For each of the child directory add it to the tree as child
                treeItem.Children.Add(new TreeItem(child));
            }
            
            return treeItem;
        }
    }
}
