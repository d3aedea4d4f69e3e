using System;

namespace ManagementLib.Models
{
    /// <summary>
    /// Credentials as posted to the API.
    /// </summary>
    public class APIAuthModel
    {
        public String UserName { get; set; }
        public String Password { get; set; }
    }

    /// <summary>
    /// ValidOrg records whether the ID matched a valid organisation.
    /// </summary>
    public class InternalAuthModel
    {
        public String ID { get; set; }
        public String PW { get; set; }
        public bool ValidOrg { get; set; }

        public InternalAuthModel(String iD, String pW, bool valid)
        {
            ID = iD;
            PW = pW;
            ValidOrg = valid;
        }

        public InternalAuthModel() { }
    }
}
