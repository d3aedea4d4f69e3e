// Stand-in for Principal, UserPrincipal and GroupPrincipal of
// System.DirectoryServices.AccountManagement: a user or group entry of the directory, or,
// when made from a context alone, the kind of entry a PrincipalSearcher looks for.
using System.Collections.Generic;

namespace System.DirectoryServices.AccountManagement
{
    public abstract class Principal
    {
        internal PrincipalContext Context;
        internal DirectoryEntry Entry;

        internal abstract string ObjectClass { get; }

        internal static Principal Of(PrincipalContext context, string dn, string objectClass)
        {
            Principal principal = objectClass == "group" ? new GroupPrincipal(context) : new UserPrincipal(context);
            principal.Entry = context.Entry(dn);
            return principal;
        }

        public object GetUnderlyingObject()
        {
            return Entry;
        }
    }

    public class UserPrincipal : Principal
    {
        public UserPrincipal(PrincipalContext context)
        {
            Context = context;
        }

        internal override string ObjectClass => "user";
    }

    public class GroupPrincipal : Principal
    {
        public GroupPrincipal(PrincipalContext context)
        {
            Context = context;
        }

        internal override string ObjectClass => "group";

        /// <summary>
        /// The group with this sAMAccountName under the context's container, or null.
        /// </summary>
        public static GroupPrincipal FindByIdentity(PrincipalContext context, string identityValue)
        {
            List<string> found = context.Search("group", "(sAMAccountName=" + PrincipalContext.Escape(identityValue) + ")");
            return found.Count == 0 ? null : (GroupPrincipal)Of(context, found[0], "group");
        }

        /// <summary>
        /// The direct members (users and groups) named by the group's member attribute.
        /// </summary>
        public IEnumerable<Principal> GetMembers()
        {
            List<Principal> members = new List<Principal>();
            foreach (object dn in Entry.Properties["member"])
            {
                members.Add(Of(Context, dn.ToString(), Context.Entry(dn.ToString()).SchemaClassName));
            }
            return members;
        }
    }
}
