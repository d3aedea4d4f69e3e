using ManagementLib;
using ManagementLib.API;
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
    /// Controller for fetching, editing and deleting categories in the database.
    /// </summary>
    public class CategoryController : ApiController
    {
        /// <summary>
        /// Web API creates a new controller for each request, so each request also gets its own
        /// CategoryService and no service state carries over between requests.
        /// </summary>
        private readonly ICategoryService _categoryService = new CategoryService();

        /// <summary>
        /// Fetches the categories in the category group with the provided category group id.
        /// </summary>
        /// <param name="deleted">Defines, if the category should be included if it is inactive.<br />Accepted values: true / false</param>
        /// <param name="cgid">Defines the category group id to use</param>
        /// <returns> HTTP-Status code:<br />200: As body: List of categories<br />204: Empty result<br />400: Invalid request.<br />500: Internal server error (e.g. database error).</returns>
        [Authorize]
        [Route("api/category")]
        [HttpGet]
        public HttpResponseMessage GetCategoryList(string cgid = "", string deleted = "false")
        {
            (bool check, string message) = Globals.ValidateLicenseRequest("Version");
            // Every action here runs the "Version" license check first. When it fails, the answer
            // is 401 with the check's message, and nothing else runs.
            if (!check)
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));

            // The service is reached only when the "Hash" environment variable is set. When it is
            // unset, the action answers 400 with neither message nor data.
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                // An empty category id makes this a lookup by group; cgid itself may also be
                // empty. The "deleted" flag is passed on as text, without parsing.
                var response = _categoryService.Get("", cgid, deleted);
                // The service returns (message, data, status). The status is used both as the HTTP
                // status and inside the response envelope, so the two always match.
                return Request.CreateResponse(response.Item3, APIResponse.GetAPIResponse(response.Item1, response.Item2, response.Item3));
            }

            return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }

        /// <summary>
        /// Fetches the category data using the category id.
        /// </summary>
        /// <param name="categoryID">Category ID</param>
        /// <param name="deleted">Defines, if the category should be included if it is inactive.<br />Accepted values: true / false</param>
        /// <returns> HTTP-Status code:<br />200: As body: Category data/entity<br />204: Empty result<br />400: Invalid request.<br />500: Internal server error (e.g. database error).</returns>
        [Authorize]
        [Route("api/category/{categoryID}")]
        [HttpGet]
        public HttpResponseMessage GetCategoryById(string categoryID, string deleted = "false")
        {
            (bool check, string message) = Globals.ValidateLicenseRequest("Version");
            if (!check)
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));

            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                // An empty group id makes this a lookup by category id alone, the reverse of the
                // list action above.
                var response = _categoryService.Get(categoryID, "", deleted);
                return Request.CreateResponse(response.Item3, APIResponse.GetAPIResponse(response.Item1, response.Item2, response.Item3));
            }

            return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }

        /// <summary>
        /// Fetches all categories from the database which have a permission on the specific role.
        /// </summary>
        /// <param name="roleID">Role ID</param>
        /// <returns>HTTP-Status code:<br />200: As body: A list of categories with the specific roleID<br />400: Invalid request.<br />500: Internal server error (e.g. database error).</returns>
        [Authorize]
        [Route("api/category/role/{roleID}")]
        [HttpGet]
        public HttpResponseMessage GetCategoryListByRoleID(string roleID)
        {
            (bool check, string message) = Globals.ValidateLicenseRequest("Version");
            if (!check)
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));

            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                var response = _categoryService.GetByRole(roleID);
                return Request.CreateResponse(response.Item3, APIResponse.GetAPIResponse(response.Item1, response.Item2, response.Item3));
            }

            return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }

        /// <summary>
        /// Adds a new category to the database.
        /// </summary>
        /// <param name="categoryData">The specification of the category/the whole database entity</param>
        /// <param name="categorygroupid">Defines, under which category-group the category should be created.</param>
        /// <returns>HTTP-Status code:<br />200: Empty result<br />400: Invalid request.<br />403: Forbidden, no license for this operation<br />500: Internal server error (e.g. database error).</returns>
        [Authorize]
        [Route("api/category")]
        [HttpPost]
        public HttpResponseMessage AddCategory([FromBody] CategoryModel categoryData, string categorygroupid = "")
        {
            // These fields are set here and overwrite whatever the body carried, so a client
            // cannot choose the ID, timestamps or author. The token must carry an ID claim, whose
            // value is recorded as both creator and modifier. This runs before the license checks,
            // and both dates come from the local server clock.
            var userClaims = User.Identity as ClaimsIdentity;
            categoryData.ID = Guid.NewGuid().ToString();
            categoryData.CreationDate = DateTime.Now;
            categoryData.CreationUser = userClaims.FindFirst("ID").Value;
            categoryData.ModifyDate = DateTime.Now;
            categoryData.ModifyUser = userClaims.FindFirst("ID").Value;

            (bool versionCheck, string versionMessage) = Globals.ValidateLicenseRequest("Version");
            if (!versionCheck)
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(versionMessage, null, HttpStatusCode.Unauthorized));
                

            (bool check, string message) = Globals.ValidateLicenseRequest("Category");

            // Creating a category also needs the "Category" license. Without it the answer is 403
            // rather than 401, so a client can tell a missing feature license from a failed
            // version check.
            if (check)
            {
                var response = _categoryService.Add(categorygroupid, categoryData);
                return Request.CreateResponse(response.Item3, APIResponse.GetAPIResponse(response.Item1, response.Item2, response.Item3));
            }
            else
                return Request.CreateResponse(HttpStatusCode.Forbidden, APIResponse.GetAPIResponse(message, null, HttpStatusCode.Forbidden));

        }

        /// <summary>
        /// Copys an existing category and adds it under a specified or any category group.
        /// </summary>
        /// <returns>HTTP-Status code:<br />200: As body: Category data/entity<br />201: Created<br />204: Empty result (if the generated 'copy' doesn't appear in search result)<br />400: Invalid request.<br />500: Internal server error (e.g. database error).</returns>
        [Authorize]
        [Route("api/category/copy")]
        [HttpPost]
        public HttpResponseMessage CopyCategory([FromBody] CopyCategoryModel categoryData, string categorygroupid = "")
        {
            (bool versionCheck, string versionMessage) = Globals.ValidateLicenseRequest("Version");
            if (!versionCheck)
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(versionMessage, null, HttpStatusCode.Unauthorized));

            (bool check, string message) = Globals.ValidateLicenseRequest("Category");

            if (check)
            {
                // The caller's ID claim is read only after both license checks pass. The service
                // receives it together with the copy request and the target group id, which may be
                // empty.
                var user = User.Identity as ClaimsIdentity;
                string claimsUser = user.FindFirst("ID").Value;

                var response = _categoryService.Copy(categorygroupid, categoryData, claimsUser);

                return Request.CreateResponse(response.Item3, APIResponse.GetAPIResponse(response.Item1, response.Item2, response.Item3));

            }
            else
                return Request.CreateResponse(HttpStatusCode.Forbidden, APIResponse.GetAPIResponse(message, null, HttpStatusCode.Forbidden));
        }

        /// <summary>
        /// Updates data of a specific category. It is possible to update multiple arguments with one request.
        /// </summary>
        /// <param name="categoryID">Category ID</param>
        /// <param name="categoryData">The specification of the category/the whole database entity</param>
        /// <returns>HTTP-Status code:<br />200: Empty result<br />400: Invalid request.<br />500: Internal server error (e.g. database error).</returns>
        [Authorize]
        [Route("api/category/{categoryID}")]
        [HttpPatch]
        public HttpResponseMessage UpdateCategory(string categoryID, [FromBody] CategoryModel categoryData)
        {
            var userClaims = User.Identity as ClaimsIdentity;
            // The route id replaces any ID in the body, so a PATCH can only change the category
            // named in the URL. The modify fields are set here, while the creation fields are left
            // as the body sent them.
            categoryData.ID = categoryID;
            categoryData.ModifyDate = DateTime.Now;
            categoryData.ModifyUser = userClaims.FindFirst("ID").Value;

            (bool versionCheck, string versionMessage) = Globals.ValidateLicenseRequest("Version");
            if (!versionCheck)
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(versionMessage, null, HttpStatusCode.Unauthorized));

            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                var response = _categoryService.Update(categoryID, categoryData);
                return Request.CreateResponse(response.Item3, APIResponse.GetAPIResponse(response.Item1, response.Item2, response.Item3));
            }

            return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }

        /// <summary>
        /// Removes a category from the database. Make sure that no documents are getting archieved in this category.
        /// </summary>
        /// <param name="categoryID">Category ID</param>
        /// <param name="permanent">Defines, if the entity is getting deleted permanently or is removed and hidden from search requests.</param>
        /// <returns>HTTP-Status code:<br />200: Empty result<br />400: Invalid request.<br />500: Internal server error (e.g. database error).</returns>
        [Authorize]
        [Route("api/category/{categoryID}")]
        [HttpDelete]
        public HttpResponseMessage DeleteCategory(string categoryID, bool permanent = false)
        {
            var userClaims = User.Identity as ClaimsIdentity;
            // The caller's ID claim is read before the license check and passed to the service
            // together with the permanent flag. By default the flag asks for a non-permanent
            // delete.
            string claimsUserID = userClaims.FindFirst("ID").Value;

            (bool versionCheck, string versionMessage) = Globals.ValidateLicenseRequest("Version");
            if (!versionCheck)
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(versionMessage, null, HttpStatusCode.Unauthorized));

            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                var response = _categoryService.Delete(categoryID, claimsUserID, permanent);
                return Request.CreateResponse(response.Item3, APIResponse.GetAPIResponse(response.Item1, response.Item2, response.Item3));
            }

            return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }
    }
}
