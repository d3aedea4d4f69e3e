/*
 * Exposes create, read, update and delete endpoints for attributes, open to any bearer token
 * whatever its role. Every endpoint first checks the license and returns 401 with its message on
 * failure. Then it requires the "Hash" environment variable before calling AttributeService, whose
 * message, data and status code go back through APIResponse. The three GET routes share one
 * service method and differ only in which of attributeID and categoryID is filled; the other is an
 * empty string. Writes take the caller's identity from the token's "ID" claim.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Security.Claims;
using System.Web.Http;
using ManagementLib;
using ManagementLib.API;
using ManagementLib.Interfaces;
using ManagementLib.Models;
using ManagementLib.Services;

namespace ManagementAPI.Controller
{
    public class AttributeController : ApiController
    {
        /// <summary>
        /// One service for each controller instance, and so one for each request.
        /// </summary>
        private readonly IAttributeService _attributeService = new AttributeService();

        /// <summary>
        /// Any authenticated token passes this Authorize with no roles. The deleted flag stays a
        /// string and goes to the service as given; when the query omits it, "false" is sent.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route(template: "api/attribute")]
        public HttpResponseMessage GetAttributes(string deleted = "false")
        {
            (bool isValid, string message) = Globals.ValidateLicenseRequest(
                action: "Version",
                license: "",
                callBy: -1);

            // The license check uses fixed arguments and ignores the request.
            if (!isValid)
            {
                return Request.CreateResponse(
                    statusCode: HttpStatusCode.Unauthorized,
                    value: APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));
            }
            
            // Only the presence of the variable is tested.
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                (string message, object responseData, HttpStatusCode responseStatusCode) result =
                    _attributeService.Get(attributeID: "", categoryID: "", deleted: deleted);
                
                // The service's status code sets both the HTTP status and the body, so a not-found
                // or failure from the service reaches the client unchanged.
                return Request.CreateResponse(
                    statusCode: result.responseStatusCode,
                    value: APIResponse.GetAPIResponse(result.message, result.responseData, result.responseStatusCode));
            }
            
            // Without Hash this controller answers 400 with a null message, while ADController
            // answers 403 with LicenseNotFound in the same case.
            return Request.CreateResponse(
                statusCode: HttpStatusCode.BadRequest,
                value: APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }

        /// <summary>
        /// The literal "category" segment keeps this route apart from the by-ID route, because this
        /// one needs four path segments.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route(template: "api/attribute/category/{categoryID}")]
        public HttpResponseMessage GetAttributesByCategoryID(string categoryID, string deleted = "false")
        {
            (bool isValid, string message) = Globals.ValidateLicenseRequest(
                action: "Version",
                license: "",
                callBy: -1);

            if (!isValid)
            {
                return Request.CreateResponse(
                    statusCode: HttpStatusCode.Unauthorized,
                    value: APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));
            }
            
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                (string message, object responseData, HttpStatusCode responseStatusCode) result =
                    _attributeService.Get(attributeID: "", categoryID: categoryID, deleted: deleted);
                
                return Request.CreateResponse(
                    statusCode: result.responseStatusCode,
                    value: APIResponse.GetAPIResponse(result.message, result.responseData, result.responseStatusCode));
            }
            
            return Request.CreateResponse(
                statusCode: HttpStatusCode.BadRequest,
                value: APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }

        /// <summary>
        /// A request to api/attribute/category with nothing after it matches this template, with
        /// "category" taken as attributeID.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route(template: "api/attribute/{attributeID}")]
        public HttpResponseMessage GetAttributeByID(string attributeID, string deleted = "false")
        {
            (bool isValid, string message) = Globals.ValidateLicenseRequest(
                action: "Version",
                license: "",
                callBy: -1);

            if (!isValid)
            {
                return Request.CreateResponse(
                    statusCode: HttpStatusCode.Unauthorized,
                    value: APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));
            }
            
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                (string message, object responseData, HttpStatusCode responseStatusCode) result =
                    _attributeService.Get(attributeID: attributeID, categoryID: "", deleted: deleted);
                
                return Request.CreateResponse(
                    statusCode: result.responseStatusCode,
                    value: APIResponse.GetAPIResponse(result.message, result.responseData, result.responseStatusCode));
            }
            
            return Request.CreateResponse(
                statusCode: HttpStatusCode.BadRequest,
                value: APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }
        
        [Authorize]
        [HttpPost]
        [Route(template: "api/attribute")]
        public HttpResponseMessage AddAttribute([FromBody] AttributeModel attributeData)
        {
            // This check runs before the claim lookup and the license check, so a missing body
            // gets 400 with InvalidAttributeInput.
            if (attributeData == null)
            {
                return Request.CreateResponse(
                    statusCode: HttpStatusCode.BadRequest,
                    value: APIResponse.GetAPIResponse(Strings.InvalidAttributeInput, null, HttpStatusCode.BadRequest));
            }

            // FindFirst returns null when the claim is absent. The code relies on tokens from
            // AuthServerProvider, whose AddClaims always adds "ID", and a refresh keeps it because
            // the whole ticket is serialized.
            string userId = ((ClaimsIdentity) User.Identity).FindFirst("ID").Value;

            // Any ID sent by the client is overwritten with a new GUID.
            attributeData.ID = Guid.NewGuid().ToString();

            // Creation and modify stamps come from two separate local-time DateTime.Now calls, so
            // they can differ by a tick.
            attributeData.CreationDate = DateTime.Now;
            attributeData.CreationUser = userId;
            attributeData.ModifyDate = DateTime.Now;
            attributeData.ModifyUser = userId;

            (bool isValid, string message) = Globals.ValidateLicenseRequest(
                action: "Version",
                license: "",
                callBy: -1);

            // The fields stamped above are set before this check; when the license fails they are
            // dropped with the request.
            if (!isValid)
            {
                return Request.CreateResponse(
                    statusCode: HttpStatusCode.Unauthorized,
                    value: APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));
            }

            // The attribute is stored only after both checks pass.
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                (string message, object responseData, HttpStatusCode responseStatusCode) result =
                    _attributeService.Add(attribute: attributeData);

                return Request.CreateResponse(
                    statusCode: result.responseStatusCode,
                    value: APIResponse.GetAPIResponse(result.message, result.responseData, result.responseStatusCode));
            }

            return Request.CreateResponse(
                statusCode: HttpStatusCode.BadRequest,
                value: APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }

        /// <summary>
        /// The target ID comes from the route and is passed apart from the body, so any ID inside
        /// attributeData is not used to pick the record here.
        /// </summary>
        [Authorize]
        [HttpPatch]
        [Route(template: "api/attribute/{attributeId}")]
        public HttpResponseMessage UpdateAttribute(string attributeId,
            [FromBody] AttributeModel attributeData)
        {
            ClaimsIdentity identity = (ClaimsIdentity) User.Identity;

            // Only the modify fields are stamped here; the creation fields are left as the client
            // sent them.
            attributeData.ModifyDate = DateTime.Now;
            attributeData.ModifyUser = identity.FindFirst("ID").Value;
            
            (bool isValid, string message) = Globals.ValidateLicenseRequest(
                action: "Version",
                license: "",
                callBy: -1);

            if (!isValid)
            {
                return Request.CreateResponse(
                    statusCode: HttpStatusCode.Unauthorized,
                    value: APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));
            }
            
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                (string message, object responseData, HttpStatusCode responseStatusCode) result =
                    _attributeService.Update(attributeId, attributeData);

                return Request.CreateResponse(
                    statusCode: result.responseStatusCode,
                    value: APIResponse.GetAPIResponse(result.message, result.responseData, result.responseStatusCode));
            }

            return Request.CreateResponse(
                statusCode: HttpStatusCode.BadRequest,
                value: APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }

        [Authorize]
        [HttpDelete]
        [Route(template: "api/attribute/{attributeId}")]
        public HttpResponseMessage DeleteAttribute(string attributeId)
        {
            // The caller's ID is read before the license check and goes to the service together
            // with the attribute ID.
            string userId = ((ClaimsIdentity) User.Identity).FindFirst("ID").Value;
           
            (bool isValid, string message) = Globals.ValidateLicenseRequest(
                action: "Version",
                license: "",
                callBy: -1);

            if (!isValid)
            {
                return Request.CreateResponse(
                    statusCode: HttpStatusCode.Unauthorized,
                    value: APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));
            }

            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                (string message, object responseData, HttpStatusCode responseStatusCode) result =
                    _attributeService.Delete(attributeID: attributeId, userID: userId);

                return Request.CreateResponse(
                    statusCode: result.responseStatusCode,
                    value: APIResponse.GetAPIResponse(result.message, result.responseData, result.responseStatusCode));
            }

            return Request.CreateResponse(
                statusCode: HttpStatusCode.BadRequest,
                value: APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }
    }
}
