/*
 * Exposes three LDAP endpoints that need a token with the "sys-admin" role. Each runs the same
 * gate. A failed license check returns 401 with its message, and a missing "Hash" environment
 * variable returns 403 with LicenseNotFound. Only after both checks is the call handed to
 * ADService, whose message, data and status code are wrapped by APIResponse and sent back.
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

namespace ManagementAPI.Controller
{
    public class ADController : ApiController
    {
        /// <summary>
        /// A new service for each controller instance, and Web API creates a controller for each
        /// request.
        /// </summary>
        private readonly IADService _ADService = new ADService();
        
        /// <summary>
        /// This is the stock Authorize attribute, not AuthAttribute, so a valid token with another
        /// role also gets 401. AuthServerProvider gives "sys-admin" to non-SYSTEM users who hold
        /// the fixed admin role ID.
        /// </summary>
        [Authorize(Roles = "sys-admin")]
        [HttpPost]
        [Route(template: "api/ldap")]
        public HttpResponseMessage GetLdapPath([FromBody] LDAPModel ldapAccess)
        {
            (bool isValid, string message) = Globals.ValidateLicenseRequest(
                action: "Version",
                license: "",
                callBy: -1);

            // The license check uses fixed arguments and does not depend on the request.
            if (!isValid)
            {
                return Request.CreateResponse(
                    statusCode: HttpStatusCode.Unauthorized,
                    value: APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));
            }

            // Only the presence of the variable is tested; its value is not read here.
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                (string message, object responseData, HttpStatusCode responseStatusCode) result =
                    _ADService.GetDirectoryEntries(ldapAccess);
                
                // The service's status code sets both the HTTP status and the code inside the
                // body.
                return Request.CreateResponse(
                    statusCode: result.responseStatusCode,
                    value: APIResponse.GetAPIResponse(result.message, result.responseData, result.responseStatusCode));
            }
            
            // Reached only when the license check passed but Hash is unset.
            return Request.CreateResponse(
                statusCode: HttpStatusCode.Forbidden,
                value: APIResponse.GetAPIResponse(Strings.LicenseNotFound, null, HttpStatusCode.Forbidden));
        }
        
        /// <summary>
        /// A GET with no input that runs the sync through ADService.Update behind the same gate.
        /// </summary>
        [Authorize(Roles = "sys-admin")]
        [HttpGet]
        [Route(template: "api/ldap/sync")]
        public HttpResponseMessage SyncLdap()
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
                    _ADService.Update();
                
                return Request.CreateResponse(
                    statusCode: result.responseStatusCode,
                    value: APIResponse.GetAPIResponse(result.message, result.responseData, result.responseStatusCode));
            }
            
            return Request.CreateResponse(
                statusCode: HttpStatusCode.Forbidden,
                value: APIResponse.GetAPIResponse(Strings.LicenseNotFound, null, HttpStatusCode.Forbidden));
        }
        
        /// <summary>
        /// The posted LDAPModel goes to SetSyncUser with no check of its own in this method.
        /// </summary>
        [Authorize(Roles = "sys-admin")]
        [HttpPost]
        [Route(template: "api/ldap/user")]
        public HttpResponseMessage SetLdapUser([FromBody] LDAPModel ldapAccess)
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
                    _ADService.SetSyncUser(ldapAccess);
                
                return Request.CreateResponse(
                    statusCode: result.responseStatusCode,
                    value: APIResponse.GetAPIResponse(result.message, result.responseData, result.responseStatusCode));
            }
            
            return Request.CreateResponse(
                statusCode: HttpStatusCode.Forbidden,
                value: APIResponse.GetAPIResponse(Strings.LicenseNotFound, null, HttpStatusCode.Forbidden));
        }
    }
}
