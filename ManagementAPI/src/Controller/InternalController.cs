using ManagementLib;
using ManagementLib.API;
using ManagementLib.Interfaces;
using ManagementLib.Models;
using ManagementLib.Services;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using static ManagementLib.EncodingLib.EncodingHandler;

namespace ManagementAPI.Controller
{
    /// <summary>
    /// The controller for internal REST Endpoints
    /// </summary>
    public class InternalController : ApiController
    {
        #region Methods

        #region Authentication

        /// <summary>
        /// Authenticates via internal API calls
        /// </summary>
        /// <param name="data">The username and password combo</param>
        /// <returns>Details of whether authentication was successful or not</returns>
        [Authorize(Roles = "system")]
        [HttpPost, Route("api/internal/auth")]
        public HttpResponseMessage ArchiveAuthentication([FromBody]APIAuthModel data)
        {
            AuthenticationService _authService = new AuthenticationService();
            // The literal "SSO" is passed through unchanged. Every other password is expected in
            // Base64 and is decoded before login.
            data.Password = data.Password == "SSO" ? data.Password : Base64Decode(data.Password);
            (UserAPIModel oUser, bool auth) = _authService.PerformLogin(data.UserName, data.Password, false);
            // Every failed login is reported as 401 "invalid organisation", whatever the actual
            // cause.
            if (auth)
            {
                return Request.CreateResponse(HttpStatusCode.OK, APIResponse.GetAPIResponse("", oUser, HttpStatusCode.OK));
            }
            else
                return Request.CreateResponse(HttpStatusCode.Unauthorized, APIResponse.GetAPIResponse("invalid organisation", null, HttpStatusCode.Unauthorized));
        }

        #endregion

        /// <summary>
        /// Gets the default org id
        /// </summary>
        /// <returns>The default org id if valid, otherwise empty</returns>
        [Authorize(Roles = "system")]
        [HttpGet, Route("api/internal/orgid")]
        public HttpResponseMessage GetDefaultOrgID()
        {
            // This is always 200. An empty value, not an error status, tells the caller there is
            // no valid default.
            return Request.CreateResponse(HttpStatusCode.OK, Globals.DefaultOrganisation);
        }

        #endregion 
    }
}
