/*
 * Exposes reading, creating, updating and deleting groups over HTTP by passing each request to the
 * one IGroupService held in a field. Every action gates in the same order: license validation
 * through Globals.ValidateLicenseRequest, then a check that the "Hash" environment variable
 * exists, and only then the service call. The service returns a message, a body and a status code.
 * That one status code becomes both the HTTP status and the status inside the APIResponse
 * envelope, so the controller never maps service results itself. When the variable is missing,
 * every action answers 403 with the LicenseNotFound message and no body.
 */
using ManagementLib;
using ManagementLib.API;
using ManagementLib.Interfaces;
using ManagementLib.Models;
using ManagementLib.Services;
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using static ManagementLib.Strings;

namespace ManagementAPI.Controller
{
    /// <summary>
    /// The controller for group REST Endpoints
    /// </summary>
    public class GroupController : ApiController
    {
        #region Members

        /// <summary>
        /// The service layer for groups
        /// </summary>
        private readonly IGroupService _groupService = new GroupService();

        #endregion 
        #region Methods

        #region GetGroups

        /// <summary>
        /// Gets all groups
        /// </summary>
        /// <returns>A list of groups</returns>
        [Authorize]
        [HttpGet, Route("api/group")]
        public HttpResponseMessage GetGroups()
        {
            (bool validLicense, string resp) = Globals.ValidateLicenseRequest("Version", "", -1);
            // A failed validation returns 401 at once with the text that validation produced, so
            // neither the environment check nor the service is reached.
            if (!validLicense)
            {
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(resp, null, HttpStatusCode.Unauthorized));
            }
            // Only whether the variable exists is tested here; its value is never read in this
            // controller.
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                // An empty ID goes to the same Get that GetGroup calls with a route ID, so what an
                // empty ID selects is decided inside the service.
                var (message, body, statusCode) = _groupService.Get("");
                return Request.CreateResponse(statusCode, APIResponse.GetAPIResponse(message, body, statusCode));
            }
            
            // This line is reached only when the license check passed but the variable is absent,
            // and it answers 403 rather than the bare 400 that the other controllers' fallbacks
            // return.
            return Request.CreateResponse(HttpStatusCode.Forbidden, APIResponse.GetAPIResponse(LicenseNotFound, null, HttpStatusCode.Forbidden));
        }

        #endregion 

        #region GetGroup

        /// <summary>
        /// Gets a single group by group id
        /// </summary>
        /// <param name="groupID">The id of the group to find</param>
        /// <returns>A group instance that matches the group id</returns>
        [Authorize]
        [HttpGet, Route("api/group/{groupID}")]
        public HttpResponseMessage GetGroup(string groupID)
        {
            (bool validLicense, string resp) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (!validLicense)
            {
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(resp, null, HttpStatusCode.Unauthorized));
            }
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                // groupID is the route segment as received; nothing here trims it or checks its
                // format before the service sees it.
                var (message, body, statusCode) = _groupService.Get(groupID);
                return Request.CreateResponse(statusCode, APIResponse.GetAPIResponse(message, body, statusCode));
            }
            
            return Request.CreateResponse(HttpStatusCode.Forbidden, APIResponse.GetAPIResponse(LicenseNotFound, null, HttpStatusCode.Forbidden));
        }

        #endregion

        #region GetGroupRole

        /// <summary>
        /// Gets the role ids of a group
        /// </summary>
        /// <param name="groupID">The id of the group to find</param>
        /// <returns>Role ids of group</returns>
        [Authorize]
        [HttpGet, Route("api/group/{groupID}/role")]
        public HttpResponseMessage GetRolesOfGroup(string groupID)
        {
            (bool validLicense, string resp) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (!validLicense)
            {
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(resp, null, HttpStatusCode.Unauthorized));
            }
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                // This returns the role IDs linked to the group rather than the group itself; the
                // route differs from GetGroup only by the trailing /role segment.
                var (message, body, statusCode) = _groupService.GetRoleIDs(groupID);
                return Request.CreateResponse(statusCode, APIResponse.GetAPIResponse(message, body, statusCode));
            }
            
            return Request.CreateResponse(HttpStatusCode.Forbidden, APIResponse.GetAPIResponse(LicenseNotFound, null, HttpStatusCode.Forbidden));
        }

        #endregion 

        #region AddGroup

        /// <summary>
        /// Adds a group
        /// </summary>
        /// <param name="groupData">The details of the group</param>
        /// <returns>The status of the operation.</returns>
        [Authorize(Roles = "sys-admin, system, admin")]
        [HttpPost, Route("api/group")]
        public HttpResponseMessage AddGroup([FromBody]GroupModel groupData)
        {
            // A missing body binds to null, and checking it first keeps the ID assignment below
            // from throwing. Because this check comes first, a null body gets 400 even before the
            // license is validated.
            if (groupData == null)
            {
                return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(InvalidGroupInput, null, HttpStatusCode.BadRequest));
            }
            // Any ID sent by the client is overwritten with a fresh GUID, so callers cannot choose
            // group IDs. The ID is set before the license check but has no effect if that check
            // fails.
            groupData.ID = Guid.NewGuid().ToString();
            (bool validLicense, string resp) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (!validLicense)
            {
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(resp, null, HttpStatusCode.Unauthorized));
            }
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                // The service receives groupData carrying the server-made ID, and its result tuple
                // is returned unchanged.
                var (message, body, statusCode) = _groupService.Add(groupData);
                return Request.CreateResponse(statusCode, APIResponse.GetAPIResponse(message, body, statusCode));
            }
            return Request.CreateResponse(HttpStatusCode.Forbidden, APIResponse.GetAPIResponse(LicenseNotFound, null, HttpStatusCode.Forbidden));
        }

        #endregion

        #region UpdateGroup

        /// <summary>
        /// Updates a group
        /// </summary>
        /// <param name="groupID">The id of the group to update</param>
        /// <param name="groupData">The details of the group</param>
        /// <returns>The status of the operation</returns>
        [Authorize(Roles = "sys-admin, system, admin")]
        [HttpPatch, Route("api/group/{groupID}")]
        public HttpResponseMessage UpdateGroup(string groupID, [FromBody]GroupModel groupData)
        {
            (bool validLicense, string resp) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (!validLicense)
            {
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(resp, null, HttpStatusCode.Unauthorized));
            }
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                // The route groupID and the body are passed separately, so any ID inside the body
                // is left as sent and matching the two is up to the service. Unlike AddGroup, this
                // method does no null check on the body.
                var (message, body, statusCode) = _groupService.Update(groupID, groupData);
                return Request.CreateResponse(statusCode, APIResponse.GetAPIResponse(message, body, statusCode));
            }
            
            return Request.CreateResponse(HttpStatusCode.Forbidden, APIResponse.GetAPIResponse(LicenseNotFound, null, HttpStatusCode.Forbidden));
        }

        #endregion

        #region DeleteGroup

        /// <summary>
        /// Deletes a group
        /// </summary>
        /// <param name="groupID">The id of the group to delete</param>
        /// <returns>The status of the operation</returns>
        [Authorize(Roles = "sys-admin, system, admin")]
        [HttpDelete, Route("api/group/{groupID}")]
        public HttpResponseMessage DeleteGroup(string groupID)
        {
            (bool validLicense, string resp) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (!validLicense)
            {
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(resp, null, HttpStatusCode.Unauthorized));
            }
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                // Deletion goes by the route ID alone; whether an unknown group gives 404 or
                // another code comes from the service's status code.
                var (message, body, statusCode) = _groupService.Delete(groupID);
                return Request.CreateResponse(statusCode, APIResponse.GetAPIResponse(message, body, statusCode));
            }
            
            return Request.CreateResponse(HttpStatusCode.Forbidden, APIResponse.GetAPIResponse(LicenseNotFound, null, HttpStatusCode.Forbidden));
        }

        #endregion 

        #endregion 
    }
}
