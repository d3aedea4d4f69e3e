using ManagementLib;
using ManagementLib.API;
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
    /// The controller for dynamic permissions REST Endpoints
    /// </summary>
    public class DynPermController: ApiController
    {
        #region Members
        /// <summary>
        /// The service layer for dynamic permissions
        /// </summary>
        private readonly IDynPermissionsService _dynpermService = new DynPermissionsService();
        #endregion 

        #region Methods

        #region Get

        /// <summary>
        /// Gets all dynamic permissions or by matching type.
        /// If the type is empty, then fetch the whole dynamic permissions templates
        /// If the type does not exist, then find match in permissions
        /// </summary>
        /// <param name="type">The type of dynamic permission to fetch</param>
        /// <returns>The all dynamic permissions template or one of the dynamic permissions template.</returns>
        [Authorize]
        [HttpGet, Route("api/dynperm")]
        public HttpResponseMessage Get(string type = "")
        {
            (bool validLicense, string resp) = Globals.ValidateLicenseRequest("Version", "", -1);
            // The licence check runs first, so an unlicensed caller gets 401 whether or not the
            // Hash variable is set.
            if (!validLicense)
            {
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(resp, null, HttpStatusCode.Unauthorized));
            }

            // Only the presence of the Hash environment variable is tested; its value is never
            // read here.
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                var (message, body, statusCode) = _dynpermService.Get(type);
                // The HTTP status comes from the service result, so the service alone decides
                // between success and error codes.
                return Request.CreateResponse(statusCode, APIResponse.GetAPIResponse(message, body, statusCode));
            }
            
            // Without the Hash variable every call ends here with 400 and neither message nor
            // body.
            return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }
        #endregion

        #region Add
         
         /// <summary>
         /// Add a new Dynamic Permisson template.
         /// </summary>
         /// <param name="template">The dynamic permissions template</param>
         /// <returns>Add new dynamic permissions template to database.</returns>
         [Authorize]
         [HttpPost, Route("api/dynperm")]
         public HttpResponseMessage Add([FromBody]DynPermTemplate template)
         {
             (bool validLicense, string resp) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (!validLicense)
            {
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(resp, null, HttpStatusCode.Unauthorized));
            }
            // Same order as Get: licence first, then the Hash variable, then the service call.
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                // Generate new guid
                template.ID = Guid.NewGuid().ToString();

                // Any ID sent in the body was just replaced by a fresh GUID, so the client cannot
                // choose the stored ID.
                var (message, body, statusCode) = _dynpermService.Save(template, "add");
                return Request.CreateResponse(statusCode, APIResponse.GetAPIResponse(message, body, statusCode));
            }
            
            return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }

        #endregion

        #region Delete

        /// <summary>
        /// Delete dynamic permissions template by ID
        /// </summary>
        /// <param name="ID">The ID of tempalte to delete</param>
        /// <returns> Responds with [OK:200, BadRequest: 400, Forbidden: 403]</returns>
        [Authorize]
        [HttpDelete, Route("api/dynperm/{ID}")]
        public HttpResponseMessage Delete(string ID)
        {
            (bool validLicense, string resp) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (!validLicense)
            {
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(resp, null, HttpStatusCode.Unauthorized));
            }
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                // The route ID goes to the service unchanged, and the status the service returns
                // becomes the HTTP status.
                var (message, body, statusCode) = _dynpermService.Delete(ID);
                return Request.CreateResponse(statusCode, APIResponse.GetAPIResponse(message, body, statusCode));
            }

            // Without the Hash variable no delete is attempted and the caller gets a bare 400.
            return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }
        #endregion  

        #endregion 
    }
}
