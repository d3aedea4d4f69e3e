/*
 * Exposes HTTP endpoints for listing, reading, adding, updating and deleting users, and for
 * reading a user's groups, roles and permissions. Most actions follow the same path. First a
 * "Version" license check through Globals.ValidateLicenseRequest returns 401 with its message on
 * failure. Then a check that the "Hash" environment variable is set returns 400 with no message
 * when it is not. Finally a call to the shared IUserService returns a (message, data, status)
 * tuple, which APIResponse.GetAPIResponse wraps and which is sent with that same status.
 * IsSystemRole skips both checks and reads only the caller's role claims, while write actions
 * require the sys-admin, system or admin role and add license checks tied to named users.
 */
using ManagementLib;
using ManagementLib.API;
using ManagementLib.EncodingLib;
using ManagementLib.Interfaces;
using ManagementLib.Models;
using ManagementLib.Services;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Claims;
using System.Web.Http;

namespace ManagementAPI.Controller
{
    /// <summary>
    /// API Controller to manage users
    /// </summary>
	public class UserController : ApiController
	{
        /// <summary>
        /// The field initializer creates the service, so each controller instance holds its own
        /// UserService; every action except IsSystemRole delegates to it and receives a tuple of
        /// message, data and HTTP status.
        /// </summary>
        private readonly IUserService _userService = new UserService();

        /// <summary>
        /// Returns all existing users or just userIDs
        /// </summary>
        /// <param name="simple">yes: only userIDs, no: all user data</param>
        /// <returns></returns>
        [Authorize]
        [HttpGet]
        [Route("api/user")]
        public HttpResponseMessage GetUsers(bool simple = false)
        {
            // Validate License
            var validatedLicense = Globals.ValidateLicenseRequest("Version", string.Empty);
            // Item1 of the license result is the pass flag and Item2 is its message; the message
            // goes into the response body so the client sees why it was refused.
            if (!validatedLicense.Item1)
            {
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(validatedLicense.Item2, null, HttpStatusCode.Unauthorized));
            }

            // When the "Hash" variable is absent the service is never called, and the client gets
            // 400 with a null message and null data.
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                (string msg, object data, HttpStatusCode httpStatus) = _userService.Get(string.Empty, simple);
                // The service picks the status code, and the same value is used for the HTTP
                // response and inside the APIResponse body, so the two always agree.
                return Request.CreateResponse(httpStatus, APIResponse.GetAPIResponse(msg, data, httpStatus));
            }
            else
            {
                return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
            }
        }

        /// <summary>
        /// Returns specific user
        /// </summary>
        /// <param name="userID">user ID of specific user</param>
        /// <returns></returns>
        [Authorize]
        [HttpGet]
        [Route("api/user/{userID}")]
        public HttpResponseMessage GetUser(string userID)
        {
            // Validate License
            var validatedLicense = Globals.ValidateLicenseRequest("Version", string.Empty);
            if (!validatedLicense.Item1)
            {
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(validatedLicense.Item2, null, HttpStatusCode.Unauthorized));
            }

            // This is the same Get call that GetUsers makes with an empty ID, here with the
            // route's userID and the simple flag fixed to false.
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                (string msg, object data, HttpStatusCode httpStatus) = _userService.Get(userID, false);
                return Request.CreateResponse(httpStatus, APIResponse.GetAPIResponse(msg, data, httpStatus));
            }
            else
            {
                return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
            }
        }

        /// <summary>
        /// Returns all groups (assigned or not) of specific user
        /// </summary>
        /// <param name="userID">user ID of specific user</param>
        /// <returns></returns>
        [Authorize]
        [HttpGet]
        [Route("api/user/{userID}/group")]
        public HttpResponseMessage GetGroupsOfUser(string userID)
        {
            // Validate License
            var validatedLicense = Globals.ValidateLicenseRequest("Version", string.Empty);
            if (!validatedLicense.Item1)
            {
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(validatedLicense.Item2, null, HttpStatusCode.Unauthorized));
            }

            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                (string msg, object data, HttpStatusCode httpStatus) = _userService.GetGroups(userID);
                // Any status the service returns, including errors for an unknown userID, is
                // passed through unchanged.
                return Request.CreateResponse(httpStatus, APIResponse.GetAPIResponse(msg, data, httpStatus));
            }
            else
            {
                return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
            }
        }

        /// <summary>
        /// Returns all roles (assigned or not) of specific user
        /// </summary>
        /// <param name="userID">user ID of specific user</param>
        /// <returns></returns>
        [Authorize]
        [HttpGet]
        [Route("api/user/{userID}/role")]
        public HttpResponseMessage GetRolesOfUser(string userID)
        {
            // Validate License
            var validatedLicense = Globals.ValidateLicenseRequest("Version", string.Empty);
            if (!validatedLicense.Item1)
            {
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(validatedLicense.Item2, null, HttpStatusCode.Unauthorized));
            }

            // Roles are fetched only by the route's userID; the caller's own claims play no part
            // beyond passing Authorize.
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                (string msg, object data, HttpStatusCode httpStatus) = _userService.GetRoles(userID);
                return Request.CreateResponse(httpStatus, APIResponse.GetAPIResponse(msg, data, httpStatus));
            }
            else
            {
                return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
            }
        }

        /// <summary>
        /// Returns whether the current user has the sys-admin role
        /// </summary>
        /// <returns></returns>
        [Authorize]
        [HttpGet]
        [Route("api/user/system")]
        public HttpResponseMessage IsSystemRole()
        {
            // Role claims of the token identity are collected and searched for the exact string
            // "sys-admin"; the match is case-sensitive, so a claim of "Sys-Admin" gives false.
            if ((from c in ((ClaimsIdentity)User.Identity).Claims
                 where c.Type == ClaimTypes.Role
                 select c.Value).ToList().Contains("sys-admin"))
            {
                // The answer is always 200, so a caller without the role receives false rather
                // than an error status.
                return Request.CreateResponse(HttpStatusCode.OK, true);
            }
            else
            {
                return Request.CreateResponse(HttpStatusCode.OK, false);
            }

        }

        /// <summary>
        /// Returns all permissions of current user
        /// </summary>
        /// <returns></returns>
        [Authorize]
        [HttpGet]
        [Route("api/user/permission")]
        public HttpResponseMessage GetPermissionsOfUser()
        {
            // Get UserID from AuthToken
            var claimsID = (ClaimsIdentity)User.Identity;

            // Validate License
            var validatedLicense = Globals.ValidateLicenseRequest("Version", string.Empty);
            if (!validatedLicense.Item1)
            {
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(validatedLicense.Item2, null, HttpStatusCode.Unauthorized));
            }

            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                (string msg, object data, HttpStatusCode httpStatus) = _userService.GetPermissions(claimsID.FindFirst("ID").Value);
                // The user ID comes from the token's "ID" claim, not from the route, so a caller
                // can query only its own permissions; claimsID is read before the license check
                // but used only here.
                return Request.CreateResponse(httpStatus, APIResponse.GetAPIResponse(msg, data, httpStatus));
            }
            else
            {
                return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
            }
        }

        /// <summary>
        /// Add user per DB
        /// </summary>
        /// <param name="userData">user data to add</param>
        /// <returns></returns>
        [Authorize(Roles = "sys-admin, system, admin")]
        [HttpPost]
        [Route("api/user")]
        public HttpResponseMessage AddUser([FromBody] UserModel userData)
        {
            // Any ID sent by the client is replaced with a new GUID, so the server alone assigns
            // user IDs.
            userData.ID = Guid.NewGuid().ToString();
            // The login name is lowercased before hashing, so the hash is built from the same name
            // that is stored; "Admin" and "admin" with one password give the same hash.
            userData.Loginname = userData.Loginname.ToLower();
            if (userData.Password != null)
            {
                // The password arrives Base64 encoded; it is decoded and then hashed together with
                // the login name, while a null password stays null and reaches the service
                // unchanged.
                userData.Password = EncodingHandler.CreateSHA1Encoding(userData.Loginname, EncodingHandler.Base64Decode(userData.Password));
            }

            // Holds whether the named-user license allows this add; both branches below assign it
            // before use.
            bool licensedUserCheckResult;

            // Validate License
            var validatedLicense = Globals.ValidateLicenseRequest("Version", string.Empty);
            if (!validatedLicense.Item1)
            {
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(validatedLicense.Item2, null, HttpStatusCode.Unauthorized));
            }

            // Only NamedUser values 1 and 2 count against the named-user license; for example 0 or
            // 3 skips the extra check and the flag becomes true.
            if (userData.NamedUser == 1 || userData.NamedUser == 2)
            {
                // validate count license named user
                licensedUserCheckResult = Globals.ValidateLicenseRequest("existingNamedUser", string.Empty).Item1;
            }
            else
            {
                // no license check needed
                licensedUserCheckResult = true;
            }

            // Both conditions must hold to reach the service; the two branches below tell the
            // failures apart.
            if (licensedUserCheckResult && Environment.GetEnvironmentVariable("Hash") != null)
            {
                (string msg, object data, HttpStatusCode httpStatus) = _userService.Add(userData);
                return Request.CreateResponse(httpStatus, APIResponse.GetAPIResponse(msg, data, httpStatus));
            }
            else if(!licensedUserCheckResult)
            {
                // A failed named-user check gives 400 with the named-user violation text, whether
                // or not "Hash" is set.
                return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(Strings.ErrorNamedUserViolation, null, HttpStatusCode.BadRequest));
            }
            else
            {
                // Reached only when the license allowed the add but "Hash" is unset.
                return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
            }
        }

        /// <summary>
        /// Update user per DB
        /// </summary>
        /// <param name="userID">user ID to update</param>
        /// <param name="userData">user data to update</param>
        [Authorize(Roles = "sys-admin, system, admin")]
        [HttpPatch]
        [Route("api/user/{userID}")]
        public HttpResponseMessage UpdateUser(string userID, [FromBody] UserModel userData)
        {
            // Validate License
            var validatedLicense = Globals.ValidateLicenseRequest("Version", string.Empty);
            if (!validatedLicense.Item1)
            {
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(validatedLicense.Item2, null, HttpStatusCode.Unauthorized));
            }

            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                // A second, update-specific license check receives the target userID and the
                // requested NamedUser value so the change can be judged against the license before
                // anything is written.
                var validatedLicenseForUpdate = Globals.ValidateLicenseRequest("updateUser", userID, userData.NamedUser);
                if (validatedLicenseForUpdate.Item1)
                {
                    (string msg, object data, HttpStatusCode httpStatus) = _userService.Update(userID, userData);
                    return Request.CreateResponse(httpStatus, APIResponse.GetAPIResponse(msg, data, httpStatus));
                }
                else
                {
                    // On refusal the update check's own message is returned with 400, unlike the
                    // general license failure, which uses 401.
                    return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(validatedLicenseForUpdate.Item2, null, HttpStatusCode.BadRequest));
                }
            }
            else
            {
                return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
            }
        }

        /// <summary>
        /// Delete user per DB
        /// </summary>
        /// <param name="userID">user ID to delete</param>
        [Authorize(Roles = "sys-admin, system, admin")]
        [HttpDelete]
        [Route("api/user/{userID}")]
        public HttpResponseMessage DeleteUser(string userID)
        {
            // Validate License
            var validatedLicense = Globals.ValidateLicenseRequest("Version", string.Empty);
            if (!validatedLicense.Item1)
            {
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(validatedLicense.Item2, null, HttpStatusCode.Unauthorized));
            }

            // Delete runs only the two common checks; no named-user license check is made before
            // the service removes the user.
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                (string msg, object data, HttpStatusCode httpStatus) = _userService.Delete(userID);
                return Request.CreateResponse(httpStatus, APIResponse.GetAPIResponse(msg, data, httpStatus));
            }
            else
            {
                return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
            }
        }
    }
}
