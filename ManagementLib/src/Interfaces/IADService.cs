/*
 * Declares the Active Directory contract. Service operations return a message, a payload and an
 * HTTP status. The helper members return plain entry lists, a boolean account-name check or the
 * stored sync user.
 */
using ManagementLib.Models;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Net;

namespace ManagementLib.Interfaces
{
    public interface IADService
    {
        #region Synchro
        (string, object, HttpStatusCode) Update();
        #endregion
        #region Config
        (string, object, HttpStatusCode) SetSyncUser(LDAPModel access);
        #endregion
        #region LDAP Search
        (string, object, HttpStatusCode) GetDirectoryEntries(LDAPModel access);
        List<ADEntry> GetADElementsFromPath(ADEntry TemplateEntry);
        bool ValidatesAMAccountName(string LDAPPath, string loginName);
        #endregion
        LDAPModel GetSyncUser();
    }
}
