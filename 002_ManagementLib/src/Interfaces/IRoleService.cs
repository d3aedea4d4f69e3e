using ManagementLib.Models;
using System.Collections.Generic;
using System.Net;

namespace ManagementLib.Interfaces
{
    /// <summary>
    /// Roles grant access to categories; GetCategoryIDs lists those of one role.
    /// </summary>
    public interface IRoleService
    {
        (string, object, HttpStatusCode) Get(string roleID = "");
        (string, object, HttpStatusCode) GetCategoryIDs(string roleID);
        (string, object, HttpStatusCode) Add(RoleModel data);
        (string, object, HttpStatusCode) Update(string roleID, RoleModel data);
        (string, object, HttpStatusCode) Delete(string roleID);
        (bool, List<string>) ValidateRoleData(RoleModel roleData);
    }
}
