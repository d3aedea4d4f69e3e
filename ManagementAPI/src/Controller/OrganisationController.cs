/*
 * Exposes organisation records over HTTP by passing each request to an IOrganisationService and
 * wrapping the service's (message, data, status) tuple with APIResponse.GetAPIResponse. Most
 * actions run the same gate in the same order: Globals.ValidateLicenseRequest first, then a check
 * that the Hash environment variable is set, and only then the service call. A failed license
 * check gives 401 with the check's message. A missing Hash variable gives 400 with no message or
 * data, and otherwise the service's own status code becomes the HTTP status. The anonymous list
 * action and the delete action skip this gate.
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
    /// Handles organisation requests
    /// </summary>
    public class OrganisationController : ApiController
    {
        /// <summary>
        /// Created inline when the controller is constructed; there is no constructor parameter, so
        /// using a different IOrganisationService means editing this line.
        /// </summary>
        private readonly IOrganisationService _organisationService = new OrganisationService();





        /// <summary>
        /// retrieves a list of organisations
        /// </summary>
        [AllowAnonymous]
        [HttpGet]
        [Route("api/organisation")]
        public HttpResponseMessage GetOrganisations()
        {
            (string message, object data, HttpStatusCode code) = _organisationService.Get("");

            // Anonymous and ungated: no license or Hash check runs, and an empty string is passed
            // where the other actions pass a route ID.
            return Request.CreateResponse(code, ManagementLib.API.APIResponse.GetAPIResponse(message, data, code));
        }

        /// <summary>
        /// Retrieves an organisations info
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("api/organisation/{organisationID}")]
        public HttpResponseMessage GetOrganisation(string organisationID)
        {
            // Every action in this controller passes these same three arguments. Only the success
            // flag and the message are used, and the message reaches the client only on the 401
            // path below.
            var (succes, message) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (succes)
            {
                // Only the variable's presence is tested; its value is never read here. When it is
                // unset, the service is never reached.
                if (Environment.GetEnvironmentVariable("Hash") != null)
                {
                    (string message2, object data, HttpStatusCode code) = _organisationService.Get(organisationID);
                    // The service decides the status, and the same code is used for the HTTP
                    // response and inside the APIResponse body, so the two match.
                    return Request.CreateResponse(code, ManagementLib.API.APIResponse.GetAPIResponse(message2, data, code));
                }

                // Reached when the license is valid but Hash is unset; with message and data both
                // null, the client gets only the 400 status.
                return Request.CreateResponse(HttpStatusCode.BadRequest, ManagementLib.API.APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
            }

            // The license check's message is passed through so the client can see why the request
            // was refused.
            return Request.CreateResponse(HttpStatusCode.Unauthorized, ManagementLib.API.APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));

        }

        /// <summary>
        /// Returns the user IDs the service links to this organisation, behind the same license and
        /// Hash gate. The controller does not check the ID itself, so any not-found outcome comes
        /// from the status the service returns.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("api/organisation/{organisationID}/user")]
        public HttpResponseMessage GetUsersOfOrganisation(string organisationID)
        {
            var (succes, message) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (succes)
            {
                if (Environment.GetEnvironmentVariable("Hash") != null)
                {
                    (string message2, object data, HttpStatusCode code) = _organisationService.GetUserIDs(organisationID);

                    return Request.CreateResponse(code, ManagementLib.API.APIResponse.GetAPIResponse(message2, data, code));
                }

                return Request.CreateResponse(HttpStatusCode.BadRequest, ManagementLib.API.APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
            }

            return Request.CreateResponse(HttpStatusCode.Unauthorized, ManagementLib.API.APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));

        }

        /// <summary>
        /// Same gate and response shape as GetUsersOfOrganisation, but for group IDs via
        /// GetGroupIDs.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("api/organisation/{organisationID}/group")]
        public HttpResponseMessage GetGroupsOfOrganisation(string organisationID)
        {
            var (succes, message) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (succes)
            {
                if (Environment.GetEnvironmentVariable("Hash") != null)
                {
                    (string message2, object data, HttpStatusCode code) = _organisationService.GetGroupIDs(organisationID);

                    return Request.CreateResponse(code, ManagementLib.API.APIResponse.GetAPIResponse(message2, data, code));
                }

                return Request.CreateResponse(HttpStatusCode.BadRequest, ManagementLib.API.APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
            }

            return Request.CreateResponse(HttpStatusCode.Unauthorized, ManagementLib.API.APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));

        }

        /// <summary>
        /// Same pattern again, for role IDs via GetRoleIDs.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("api/organisation/{organisationID}/role")]
        public HttpResponseMessage GetRolesOfOrganisation(string organisationID)
        {
            var (succes, message) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (succes)
            {
                if (Environment.GetEnvironmentVariable("Hash") != null)
                {
                    (string message2, object data, HttpStatusCode code) = _organisationService.GetRoleIDs(organisationID);

                    return Request.CreateResponse(code, ManagementLib.API.APIResponse.GetAPIResponse(message2, data, code));
                }

                return Request.CreateResponse(HttpStatusCode.BadRequest, ManagementLib.API.APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
            }

            return Request.CreateResponse(HttpStatusCode.Unauthorized, ManagementLib.API.APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));

        }

        /// <summary>
        /// Looks up the database for the route's organisation with true as the second argument.
        /// GetDBInfo below makes the same call with false and the default organisation.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("api/organisation/{organisationID}/database")]
        public HttpResponseMessage GetDBOfOrganisation(string organisationID)
        {
            var (succes, message) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (succes)
            {
                if (Environment.GetEnvironmentVariable("Hash") != null)
                {
                    (string message2, object data, HttpStatusCode code) = _organisationService.GetDatabase(organisationID, true);

                    return Request.CreateResponse(code, ManagementLib.API.APIResponse.GetAPIResponse(message2, data, code));
                }

                return Request.CreateResponse(HttpStatusCode.BadRequest, ManagementLib.API.APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
            }

            return Request.CreateResponse(HttpStatusCode.Unauthorized, ManagementLib.API.APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));

        }

        /// <summary>
        /// Web API attribute routing ranks the literal segment dbinfo ahead of the {organisationID}
        /// parameter, so GET api/organisation/dbinfo reaches this action rather than
        /// GetOrganisation. No ID comes from the route; Globals.DefaultOrganisation is used
        /// instead.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("api/organisation/dbinfo")]
        public HttpResponseMessage GetDBInfo()
        {
            var (succes, message) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (succes)
            {
                if (Environment.GetEnvironmentVariable("Hash") != null)
                {
                    (string message2, object data, HttpStatusCode code) = _organisationService.GetDatabase(Globals.DefaultOrganisation, false);

                    return Request.CreateResponse(code, ManagementLib.API.APIResponse.GetAPIResponse(message2, data, code));
                }

                return Request.CreateResponse(HttpStatusCode.BadRequest, ManagementLib.API.APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
            }

            return Request.CreateResponse(HttpStatusCode.Unauthorized, ManagementLib.API.APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));

        }




        /// <summary>
        /// Adds an organisation
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("api/organisation")]
        public HttpResponseMessage AddOrganisation([FromBody] OrganisationModel organisationData)
        {
            // Any client-supplied ID is replaced with a fresh GUID before the license check, so
            // the server assigns organisation IDs. The body must be present, because a null
            // organisationData throws here before any response is built.
            organisationData.ID = Guid.NewGuid().ToString();

            var (succes, message) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (succes)
            {
                if (Environment.GetEnvironmentVariable("Hash") != null)
                {
                    (string message2, object data, HttpStatusCode code) = _organisationService.Add(organisationData);

                    return Request.CreateResponse(code, ManagementLib.API.APIResponse.GetAPIResponse(message2, data, code));
                }

                return Request.CreateResponse(HttpStatusCode.BadRequest, ManagementLib.API.APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
            }

            return Request.CreateResponse(HttpStatusCode.Unauthorized, ManagementLib.API.APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));

        }




        /// <summary>
        /// Updates an organisation
        /// </summary>
        [Authorize]
        [HttpPatch]
        [Route("api/organisation/{organisationID}")]
        public HttpResponseMessage UpdateOrganisation(string organisationID, [FromBody] OrganisationModel organisationData)
        {
            // The route ID and the body are passed separately. Unlike AddOrganisation, the body's
            // ID is left as sent, and how the two are reconciled is up to the service.
            var (succes, message) = Globals.ValidateLicenseRequest("Version", "", -1);
            if (succes)
            {
                if (Environment.GetEnvironmentVariable("Hash") != null)
                {
                    (string message2, object data, HttpStatusCode code) = _organisationService.Update(organisationID, organisationData);

                    return Request.CreateResponse(code, ManagementLib.API.APIResponse.GetAPIResponse(message2, data, code));
                }

                return Request.CreateResponse(HttpStatusCode.BadRequest, ManagementLib.API.APIResponse.GetAPIResponse(null, null, HttpStatusCode.BadRequest));
            }

            return Request.CreateResponse(HttpStatusCode.Unauthorized, ManagementLib.API.APIResponse.GetAPIResponse(message, null, HttpStatusCode.Unauthorized));

        }




        /// <summary>
        /// Deletes an organisation
        /// </summary>
        [Authorize(Roles = "sys-admin")]
        [HttpDelete]
        [Route("api/organisation/{organisationID}")]
        public HttpResponseMessage DeleteOrganisation(string organisationID)
        {
            // Only sys-admin may call this, but no service call is made: the ID is written to the
            // console and a 200 is returned saying deletion is disabled, so no record is removed.
            Console.WriteLine(organisationID);

            return Request.CreateResponse(HttpStatusCode.OK, ManagementLib.API.APIResponse.GetAPIResponse("Deleting organisations is currently disabled.", null, HttpStatusCode.OK));

        }
        
    }
}
