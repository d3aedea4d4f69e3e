/*
 * Exposes role records over HTTP by passing each request to an IRoleService and wrapping its
 * (message, data, status) tuple with APIResponse.GetAPIResponse. Every action first calls
 * Globals.ValidateLicenseRequest and answers 401 with its message on failure. It then requires the
 * Hash environment variable to be set and answers 400 with no message when it is not. Only then
 * does it call the service, whose status becomes the HTTP status. Reads need any authenticated
 * user, while add, update and delete also require one of the sys-admin, system or admin roles.
 */
using ManagementLib;
using ManagementLib.Interfaces;
using ManagementLib.Models;
using ManagementLib.Services;
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace ManagementAPI.Controller
{
    /// <summary>
    /// Handles role requests
    /// </summary>
    public class RoleController : ApiController
    {
        /// <summary>
        /// Created inline per controller instance; there is no constructor parameter for supplying
        /// another IRoleService.
        /// </summary>
        private readonly IRoleService _roleService = new RoleService();






        /// <summary>
        /// retrieves a list of roles
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("api/role")]
        public HttpResponseMessage GetRoles()
        {
            // Calls the same Get as the single-role action below, but with an empty string in
            // place of a role ID.
            var (succes, message) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (succes)
            {
                // Only the presence of Hash is tested; its value is never read here.
                if (Environment.GetEnvironmentVariable("Hash") != null)
                {
                    (string message2, object data, HttpStatusCode code) = _roleService.Get("");

                    return Request.CreateResponse(code, ManagementLib.API.APIResponse.GetAPIResponse(message2, data, code));
                }

                return Request.CreateResponse(HttpStatusCode.BadRequest, ManagementLib.API.APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
            }

            return Request.CreateResponse(HttpStatusCode.Unauthorized, ManagementLib.API.APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));

        }

        /// <summary>
        /// retrieves information about a role
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("api/role/{roleID}")]
        public HttpResponseMessage Get(string roleID)
        {
            // The route's roleID goes straight to the service unchecked, so a missing role shows
            // up only through the status the service returns.
            var (succes, message) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (succes)
            {
                if (Environment.GetEnvironmentVariable("Hash") != null)
                {
                    (string message2, object data, HttpStatusCode code) = _roleService.Get(roleID);

                    return Request.CreateResponse(code, ManagementLib.API.APIResponse.GetAPIResponse(message2, data, code));
                }

                return Request.CreateResponse(HttpStatusCode.BadRequest, ManagementLib.API.APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
            }

            return Request.CreateResponse(HttpStatusCode.Unauthorized, ManagementLib.API.APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));

        }




        /// <summary>
        /// Adds a role
        /// </summary>
        [Authorize(Roles = "sys-admin, system, admin")]
        [HttpPost]
        [Route("api/role")]
        public HttpResponseMessage AddRole([FromBody] RoleModel roleData)
        {
            // Overwrites any client-supplied ID with a new GUID before the license check, so
            // callers cannot choose role IDs. A missing body leaves roleData null and this line
            // throws.
            roleData.ID = Guid.NewGuid().ToString();

            var (succes, message) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (succes)
            {
                if (Environment.GetEnvironmentVariable("Hash") != null)
                {
                    (string message2, object data, HttpStatusCode code) = _roleService.Add(roleData);

                    return Request.CreateResponse(code, ManagementLib.API.APIResponse.GetAPIResponse(message2, data, code));
                }

                return Request.CreateResponse(HttpStatusCode.BadRequest, ManagementLib.API.APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
            }

            return Request.CreateResponse(HttpStatusCode.Unauthorized, ManagementLib.API.APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));

        }




        /// <summary>
        /// updates a role
        /// </summary>
        [Authorize(Roles = "sys-admin, system, admin")]
        [HttpPatch]
        [Route("api/role/{roleID}")]
        public HttpResponseMessage UpdateRole(string roleID, [FromBody] RoleModel roleData)
        {
            // As in UpdateOrganisation, the route ID and the body are passed separately, and the
            // body's ID is not reset here.
            var (succes, message) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (succes)
            {
                if (Environment.GetEnvironmentVariable("Hash") != null)
                {
                    (string message2, object data, HttpStatusCode code) = _roleService.Update(roleID, roleData);

                    return Request.CreateResponse(code, ManagementLib.API.APIResponse.GetAPIResponse(message2, data, code));
                }

                return Request.CreateResponse(HttpStatusCode.BadRequest, ManagementLib.API.APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
            }

            return Request.CreateResponse(HttpStatusCode.Unauthorized, ManagementLib.API.APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));

        }




        /// <summary>
        /// deletes a role
        /// </summary>
        [Authorize(Roles = "sys-admin, system, admin")]
        [HttpDelete]
        [Route("api/role/{roleID}")]
        public HttpResponseMessage DeleteRole(string roleID)
        {
            // Unlike DeleteOrganisation, this passes the ID on to the service and returns whatever
            // status the service reports.
            var (succes, message) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (succes)
            {
                if (Environment.GetEnvironmentVariable("Hash") != null)
                {
                    (string message2, object data, HttpStatusCode code) = _roleService.Delete(roleID);

                    return Request.CreateResponse(code, ManagementLib.API.APIResponse.GetAPIResponse(message2, data, code));
                }

                return Request.CreateResponse(HttpStatusCode.BadRequest, ManagementLib.API.APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
            }

            return Request.CreateResponse(HttpStatusCode.Unauthorized, ManagementLib.API.APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));

        }
    }
}
