/*
 * Declares user operations: lookup with an optional simple form and a caller-supplied
 * SqliteConnection, queries for groups, roles and permissions, named-user counting, login with
 * permission loading, a system user, and add, update, delete and validation.
 */
using ManagementLib.Models;
using Microsoft.Data.Sqlite;
using System.Collections.Generic;
using System.Net;

namespace ManagementLib.Interfaces
{
    public interface IUserService
    {
        (string, object, HttpStatusCode) Get(string userID = "", bool simple = false, SqliteConnection con = null);
        (string, object, HttpStatusCode) GetGroups(string userID);
        (string, object, HttpStatusCode) GetRoles(string userID);
        (string, object, HttpStatusCode) GetPermissions(string userID);
        bool UserInSystemRole(string userID);
        int CountNamedUser(string userID = "");
        (bool, bool) UserInOrganisationAndSystemRole(string loginName, SqliteConnection con);
        /// <summary>
        /// Login takes the caller's SqliteConnection and an optional Domain that defaults to empty.
        /// It returns a UserAPIModel directly rather than a status tuple.
        /// </summary>
        UserAPIModel LoginAndGetPermissions(string loginName, string password, SqliteConnection con, string Domain = "");
        UserAPIModel GetSystemUser();
        (string, object, HttpStatusCode) Add(UserModel data);
        (string, object, HttpStatusCode) Update(string userID, UserModel data);
        (string, object, HttpStatusCode) Delete(string userID);
        (bool, List<string>) ValidateUserData(UserModel data);
    }
}
