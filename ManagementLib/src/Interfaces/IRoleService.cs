/*
 * Declares role operations, including listing the category IDs linked to a role. Results come as a
 * message, a model and an HTTP status, and validation reports whether some input is wrong along
 * with the wrong inputs.
 */
using ManagementLib.Models;
using System.Collections.Generic;
using System.Net;

namespace ManagementLib.Interfaces
{
    public interface IRoleService
    {
        (string message, object model, HttpStatusCode statusCode) Get(string roleID = "");
        (string message, object model, HttpStatusCode statusCode) GetCategoryIDs(string roleID);
        (string message, object model, HttpStatusCode statusCode) Add(RoleModel data);
        (string message, object model, HttpStatusCode statusCode) Update(string roleID, RoleModel data);
        (string message, object model, HttpStatusCode statusCode) Delete(string roleID);
        (bool someInputWrong, List<string> wrongInputs) ValidateRoleData(RoleModel roleData);
    }
}
