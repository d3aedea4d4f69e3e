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
    /// The controller for application REST Endpoints
    /// </summary>
    public class GeneralController : ApiController
    {
        #region Members

        /// <summary>
        /// The service layer for licenses
        /// </summary>
        private readonly ILicenseService _licenseService = new LicenseService();

        private readonly IInternalService _internalService = new InternalService();

        #endregion 
        #region Methods

        #region Upload licensce
        /// <summary>
        /// Add licensce is called when client calls upload license endpoint
        /// </summary>
        /// <param name="value">The license from client</param>
        /// <returns>State of upload operation</returns>
        [Authorize(Roles = "sys-admin")]
        [HttpPost, Route("api/general/license")]
        public HttpResponseMessage UploadLicense([FromBody]LicenseUpload value)
        {
            var (message, body, statusCode) = _licenseService.Add(value);
            return Request.CreateResponse(statusCode, APIResponse.GetAPIResponse(message, body, statusCode));
        }

        #endregion

        #region Pass on the license information.
        /// <summary>
        /// Returns the archive API regarding the license infomration
        /// </summary>
        [Authorize]
        [HttpGet, Route("api/general/license")]
        public HttpResponseMessage PassLicenseToArchive()
        {
            var (message, body, statusCode) = _licenseService.Get();
            if (body != null)
                return Request.CreateResponse(HttpStatusCode.OK, body);
            return Request.CreateResponse(HttpStatusCode.InternalServerError, "");
        }
        #endregion

        #region GetLicenseInfo

        /// <summary>
        /// Gets all licensce information 
        /// </summary>
        [Authorize]
        [HttpGet, Route("api/general/license/all")]
        public HttpResponseMessage GetLicenseInfo()
        {
            var (message, body, statusCode) = _licenseService.Get();
            return Request.CreateResponse(statusCode, APIResponse.GetAPIResponse(message, body, statusCode));
        }

        #endregion

        #region UploadLogo
        /// <summary>
        /// Uploading the logo which is previoulsy encrypted by the user.
        /// </summary>
        /// <param name="value">The currently uploaded logo</param>
        /// <returns>The state of the operation</returns>
        [Authorize]
        [HttpPost, Route("api/general/Logo")]
        public HttpResponseMessage UploadLogo ([FromBody]LogoModel value)
        {
            (bool validLicense, string resp) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (!validLicense)
            {
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(resp, null, HttpStatusCode.Unauthorized));
            }
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                var (message, body, statusCode) = _internalService.LogoUpload(value);
                return Request.CreateResponse(statusCode, APIResponse.GetAPIResponse(message, body, statusCode));
            }
            
            return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }
        #endregion

        #region DeleteLogo

        /// <summary>
        /// Deletes the currently available logo
        /// </summary>
        /// <returns>The state of the operation</returns>
        [Authorize]
        [HttpDelete, Route("api/general/Logo")]
        public HttpResponseMessage DeleteLogo()
        {
            (bool validLicense, string resp) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (!validLicense)
            {
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(resp, null, HttpStatusCode.Unauthorized));
            }
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                var (message, body, statusCode) = _internalService.LogoDelete();
                return Request.CreateResponse(statusCode, APIResponse.GetAPIResponse(message, body, statusCode));
            }

            return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }
        #endregion

        #region Set SessionTimeout
        /// <summary>
        /// Local method used to post a new session timeout everytime the client changes it using the API.
        /// </summary>
        /// <param name="value">The new session timeout change which has to be applied across the software</param>
        /// <returns>Whether the session timeout has been successfully applied.</returns>
        [Authorize]
        [HttpPost, Route("api/general/sessiontimeout")]
        public HttpResponseMessage SetSessionTimeout([FromBody]int value)
        {
            (bool validLicense, string resp) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (!validLicense)
            {
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse(resp, null, HttpStatusCode.Unauthorized));
            }
            if (Environment.GetEnvironmentVariable("Hash") != null)
            {
                (string message, HttpStatusCode statusCode) = _internalService.SetSessionTimeout(value);
                return Request.CreateResponse(statusCode, APIResponse.GetAPIResponse(message, null, statusCode));
            }
            
            return Request.CreateResponse(HttpStatusCode.BadRequest, APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
        }
        #endregion

        #region Get SessionTimeout

        /// <summary>
        /// Local method used for client to call so we can get the current session timeout. 
        /// </summary>
        /// <returns>The latest session timeout locally on Management.API</returns>
        [Authorize]
        [HttpGet, Route("api/general/sessiontimeout")]
        public HttpResponseMessage GetSessionTimeout()
        {
            return Request.CreateResponse(HttpStatusCode.OK, Globals.sessionTimeout);
        }
        #endregion
        #region Logiut
        /// <summary>
        /// Logs out the currently authenticated user.
        /// </summary>
        /// <returns>A confirmation response on logout</returns>
        [HttpGet, Route("api/general/logout")]
        public HttpResponseMessage Logout()
        {
            return Request.CreateResponse(HttpStatusCode.OK, APIResponse.GetAPIResponse(Strings.Logout, null, HttpStatusCode.OK));
        }
        #endregion
        #endregion

    }
}
