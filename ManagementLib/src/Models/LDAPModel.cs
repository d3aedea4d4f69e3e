using System;

namespace ManagementLib.Models
{
    /// <summary>
    /// With CustomLogin, UserName and Password are meant for the bind to Path.
    /// </summary>
    public class LDAPModel
    {
        public string Path { get; set; }
        public Boolean CustomLogin { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
