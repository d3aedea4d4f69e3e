using ManagementLib;
using ManagementLib.API;
using ManagementLib.Interfaces;
using ManagementLib.Models;
using ManagementLib.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Claims;
using System.Web.Http;

namespace ManagementAPI.Controller
{
    /// <summary>
    /// Controller for fetching, editing and deleting category groups in the database.
    /// </summary>
    public class CategoryGroupController : ApiController
    {
        /// <summary>
        /// Web API creates a new controller for each request, so a new CategoryGroupService is
        /// built each time as well.
        /// </summary>
        private readonly ICategoryGroupService _categoryGroupService = new CategoryGroupService();

        /// <summary>
        /// Fetches info of all category groups.
        /// </summary>
        /// <returns>HTTP-Status code:<br />200: As body: List of categorygroups<br />400: Invalid request.<br />401: Not authenticated<br />403: no license for this operation<br />500: Internal server error (e.g. database error).</returns>
        [Authorize]
        [Route("api/categorygroup")]
        [HttpGet]
        public HttpResponseMessage GetCategoryGroups(string deleted = "false")
        {
            (bool check, string message) = Globals.ValidateLicenseRequest("Version");
            // Same order in every action: the version license check first (401 on failure), then
            // the "Hash" variable check (400 when unset), then the service call.
            if (!check)
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));

            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                var response = _categoryGroupService.GetAll(deleted);
                return Request.CreateResponse(response.Item3, APIResponse.GetAPIResponse(response.Item1, response.Item2, response.Item3));
            }

            return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }

        /// <summary>
        /// Creates a new category group with the data you supply.
        /// </summary>
        /// <param name="cGroupData">The payload should be the whole database entity.</param>
        /// <returns>HTTP-Status code:<br />200: Empty result<br />400: Invalid request.<br />401: Not authenticated<br />403: no license for this operation<br />500: Internal server error (e.g. database error).</returns>
        [Authorize]
        [Route("api/categorygroup")]
        [HttpPost]
        public HttpResponseMessage AddCategoryGroup(CategoryGroupModelSimple cGroupData)
        {
            // A fresh GUID replaces any group id the client sent, so a new group never reuses a
            // supplied id. It is assigned before the license checks, but the group is stored only
            // once both pass.
            cGroupData.CGroupID = Guid.NewGuid().ToString();

            (bool check, string message) = Globals.ValidateLicenseRequest("Version");
            if (!check)
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));

            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                var response = _categoryGroupService.Add(cGroupData);
                return Request.CreateResponse(response.Item3, APIResponse.GetAPIResponse(response.Item1, response.Item2, response.Item3));
            }

            return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }

        /// <summary>
        /// Adds the specified category to the specified category group/folder.
        /// </summary>
        /// <param name="categorygroupid">ID of the category group/folder</param>
        /// <param name="categoryid">ID of the category</param>
        /// <returns>HTTP-Status code:<br />200: Empty result<br />400: Invalid request.<br />401: Not authenticated<br />403: no license for this operation<br />500: Internal server error (e.g. database error).</returns>
        [Authorize]
        [Route("api/categorygroup/{categorygroupid}/category/{categoryid}")]
        [HttpPost]
        public HttpResponseMessage AddCategoryToCategoryGroup(string categorygroupid, string categoryid)
        {
            (bool check, string message) = Globals.ValidateLicenseRequest("Version");
            if (!check)
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));

            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                // The group and category come only from the route. Whether a category can sit in
                // more than one group is left to the service.
                var response = _categoryGroupService.AddCategory(categorygroupid, categoryid);
                return Request.CreateResponse(response.Item3, APIResponse.GetAPIResponse(response.Item1, response.Item2, response.Item3));
            }

            return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }

        /// <summary>
        /// Export of category-group settings. The route sits under api/general although the action
        /// lives in this controller. Beyond the two standard checks, the list is passed to the
        /// service as received, including null or empty.
        /// </summary>
        [Authorize]
        [Route("api/general/export")]
        [HttpPost]
        public HttpResponseMessage ExportArchiveSettings([FromBody] List<CGExport> content)
        {
            (bool check, string message) = Globals.ValidateLicenseRequest("Version");
            if (!check)
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));

            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                var response = _categoryGroupService.Export(content);
                return Request.CreateResponse(response.Item3, APIResponse.GetAPIResponse(response.Item1, response.Item2, response.Item3));
            }

            return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }


        /// <summary>
        /// Import counterpart of the export route above. It must accept the shape that export
        /// produces, and the caller's ID claim is handed to the service with the list.
        /// </summary>
        [Authorize]
        [Route("api/general/import")]
        [HttpPost]
        public HttpResponseMessage ImportArchiveSettings([FromBody] List<CGExport> content)
        {
            (bool check, string message) = Globals.ValidateLicenseRequest("Version");
            if (!check)
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));

            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                var userClaims = User.Identity as ClaimsIdentity;
                string claimsUserID = userClaims.FindFirst("ID").Value;
                // A null or empty list skips the compatibility check below and still goes to the
                // service.
                if (content != null && content.Count > 0)
                {
                    // Check if payload contains an old export file, which is not compatible
                    if (content.First().Categories.All(x => x.Name == null))
                    {
                        // Only the first group is inspected, and the whole payload is rejected
                        // when none of its categories has a Name. Because All() is true on an
                        // empty sequence, a first group with no categories is rejected the same
                        // way.
                        return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse("Import data originates from a version prior to 1.7 and is therefore too old.", null, HttpStatusCode.BadRequest));

                    }
                }
                var response = _categoryGroupService.Import(content, claimsUserID);
                return Request.CreateResponse(response.Item3, APIResponse.GetAPIResponse(response.Item1, response.Item2, response.Item3));
            }

            return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }

        /// <summary>
        /// Updates label of a category group or makes it default cat group depending on the request body. For make default cat group: add Default="true" in the payload.
        /// </summary>
        /// <param name="cGroupData"> payload should be same as AddCategoryGroup, but without CategoryList. For make default cat group, add Default="true" in the payload.</param>
        /// <returns>HTTP-Status code:<br />200: Empty result<br />400: Invalid request.<br />401: Not authenticated<br />403: Account doesn't have permissions for this operation<br />500: Internal server error (e.g. database error).</returns>
        [Authorize]
        [Route("api/categorygroup")]
        [HttpPatch]
        public HttpResponseMessage UpdateCategoryGroup(CategoryGroupModelSimple cGroupData)
        {
            (bool check, string message) = Globals.ValidateLicenseRequest("Version");
            if (!check)
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));

            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                // Whether this renames the group or makes it the default is decided by the service
                // from the body. Per the summary, Default="true" selects the latter.
                var response = _categoryGroupService.Update(cGroupData);
                return Request.CreateResponse(response.Item3, APIResponse.GetAPIResponse(response.Item1, response.Item2, response.Item3));
            }

            return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }

        /// <summary>
        /// Updates order index of a category in a category group.
        /// </summary>
        /// <param name="order">New order index of the category</param>
        /// <returns>HTTP-Status code:<br />200: Empty result<br />400: Invalid request.<br />401: Not authenticated<br />403: no license for this operation<br />500: Internal server error (e.g. database error).</returns>
        [Authorize]
        [Route("api/categorygroup/{categorygroupid}/category/{categoryid}/order/{order}")]
        [HttpPatch]
        public HttpResponseMessage UpdateCategoryOrderInGroup(string categorygroupid, string categoryid, int order)
        {
            (bool check, string message) = Globals.ValidateLicenseRequest("Version");
            if (!check)
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));

            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                // The order value arrives as an int from the route, and its range is not checked
                // before it reaches the service.
                var response = _categoryGroupService.UpdateOrder(categorygroupid, categoryid, order);
                return Request.CreateResponse(response.Item3, APIResponse.GetAPIResponse(response.Item1, response.Item2, response.Item3));
            }

            return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }

        /// <summary>
        /// Deletes a category group.
        /// </summary>
        [Authorize]
        [Route("api/categorygroup/{cgroupid}")]
        [HttpDelete]
        public HttpResponseMessage DeleteCategoryGroup(string cgroupid)
        {
            (bool check, string message) = Globals.ValidateLicenseRequest("Version");
            if (!check)
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));

            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                // The group is deleted by its route id alone. Unlike category deletion, no caller
                // id or permanent flag is passed.
                var response = _categoryGroupService.Delete(cgroupid);
                return Request.CreateResponse(response.Item3, APIResponse.GetAPIResponse(response.Item1, response.Item2, response.Item3));
            }

            return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }
    }
}
