using System;

namespace ManagementLib.Models
{
    /// <summary>
    /// Flat directory-entry record pairing account data with the role, group and organisation IDs
    /// it is assigned to.
    /// </summary>
    public class ADEntry
    {
        public string SAMAccountName { get; set; }
        public string LDAPPath { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string EMail { get; set; }
        public bool Enabled { get; set; }
        public string Type { get; set; }
        public string RoleID { get; set; }
        public string GroupID { get; set; }
        public string OrganisationID { get; set; }
    }
}
