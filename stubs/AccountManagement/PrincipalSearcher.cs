// Stand-in for PrincipalSearcher of System.DirectoryServices.AccountManagement: finds every
// entry of the query principal's kind (user or group) under its context's container.
using System.Collections.Generic;

namespace System.DirectoryServices.AccountManagement
{
    public class PrincipalSearcher
    {
        private readonly Principal queryFilter;

        public PrincipalSearcher(Principal queryFilter)
        {
            this.queryFilter = queryFilter;
        }

        public IEnumerable<Principal> FindAll()
        {
            List<Principal> found = new List<Principal>();
            foreach (string dn in queryFilter.Context.Search(queryFilter.ObjectClass))
            {
                found.Add(Principal.Of(queryFilter.Context, dn, queryFilter.ObjectClass));
            }
            return found;
        }
    }
}
