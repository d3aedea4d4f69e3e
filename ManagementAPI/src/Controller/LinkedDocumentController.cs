/*
 * Serves listing, creating, updating and deleting of linked-document templates by passing each
 * request to the one ILinkedDocumentService held in a field. Each action first validates the
 * license, then requires the "Hash" environment variable to be present. It returns the service's
 * message, body and status code wrapped in an APIResponse that carries that same status code.
 * Create and update share the service's Save method and differ only in the mode string and in
 * whether the ID is replaced. If the variable is missing, the response is 400 with no message and
 * no body.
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
    /// The controller for linked documents REST Endpoints
    /// </summary>
    public class LinkedDocumentController: ApiController
    {
        #region Members

        /// <summary>
        /// The service layer for linked templates
        /// </summary>
        private readonly ILinkedDocumentService _linkService = new LinkedDocumentService();
        #endregion

        #region Methods

        #region Get

        /// <summary>
        /// Gets all linked documents templates
        /// </summary>
        /// <returns>Linked documents templates in template database</returns>
        [Authorize]
        [HttpGet, Route("api/documentlinks")]
        public HttpResponseMessage GetDLTemplates()
        {
            (bool validLicense, string resp) = Globals.ValidateLicenseRequest("Version", "", -1);
            // On a failed check, the 401 response carries the validation message and nothing else
            // runs.
            if (!validLicense)
            {
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(resp, null, HttpStatusCode.Unauthorized));
            }
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                // Get takes no filter here, so all templates the service returns come back in one
                // call.
                var (message, body, statusCode) = _linkService.Get();
                return Request.CreateResponse(statusCode, APIResponse.GetAPIResponse(message, body, statusCode));
            }
            
            // Unlike the group endpoints, this fallback gives no reason text, so callers see only
            // the 400 status.
            return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }
        #endregion
        #region Save
        /// <summary>
        /// Add a new Linked Document template.
        /// </summary>
        /// <param name="config">The document link</param>
        /// <returns>Add new template to database. </returns>
        [Authorize]
        [HttpPost, Route("api/documentlinks")]
        public HttpResponseMessage SaveDLTemplate([FromBody]LDTemplate config)
        {
            (bool validLicense, string resp) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (!validLicense)
            {
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(resp, null, HttpStatusCode.Unauthorized));
            }

            // The ID is set inside this branch, so a request that fails the license or variable
            // check leaves the body untouched.
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                // Generate new guid
                config.ID = Guid.NewGuid().ToString();

                // The "add" mode goes with the ID set just above, which replaces any client-sent
                // ID with a new GUID before Save sees it.
                var (message, body, statusCode) = _linkService.Save(config, "add");
                return Request.CreateResponse(statusCode, APIResponse.GetAPIResponse(message, body, statusCode));
            }
            
            return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }
        #endregion
        #region Update
        /// <summary>
        /// Updates an existing Linked Document template.
        /// </summary>
        /// <param name="config">The document link template</param>
        /// <returns>Update a template to database. </returns>
        [Authorize]
        [HttpPatch, Route("api/documentlinks")]
        public HttpResponseMessage UpdateDLTemplate([FromBody]LDTemplate config)
        {
            (bool validLicense, string resp) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (!validLicense)
            {
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(resp, null, HttpStatusCode.Unauthorized));
            }
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                // Here the ID arrives in the body, not the route, and is kept as sent, since no ID
                // is generated for "update" mode.
                var (message, body, statusCode) = _linkService.Save(config, "update");
                return Request.CreateResponse(statusCode, APIResponse.GetAPIResponse(message, body, statusCode));
            }

            return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }
        #endregion
        #region Delete
        /// <summary>
        /// Deletes a document link template
        /// </summary>
        /// <param name="ID">The id of the template to delete</param>
        /// <returns>The status of the operation</returns>
        [Authorize]
        [HttpDelete, Route("api/documentlinks/{ID}")]
        public HttpResponseMessage DeleteDLTemplate(string ID)
        {
            (bool validLicense, string resp) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (!validLicense)
            {
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(resp, null, HttpStatusCode.Unauthorized));
            }
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                // Deletion takes its ID from the route, while update reads it from the body. The
                // status code, including the one for an unknown ID, comes from the service.
                var (message, body, statusCode) = _linkService.Delete(ID);
                return Request.CreateResponse(statusCode, APIResponse.GetAPIResponse(message, body, statusCode));
            }

            return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }
        #endregion
        #endregion
    }
}
