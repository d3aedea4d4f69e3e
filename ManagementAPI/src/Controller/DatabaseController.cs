/*
 * Serves HTTP endpoints for database entries. Create and connection-test requests hand the posted
 * Database to a new ArchiveDatabaseManager. Listing, lookup, update and delete requests each use a
 * new ConfigDatabaseManager, and the controller itself keeps no fields.
 */
using ManagementLib;
using ManagementLib.API;
using ManagementLib.Models;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web.Http;


namespace ManagementAPI.Controller
{
    public class DatabaseController : ApiController
    {///////////////////////////////////////////////////
     // DATABASES
     ///////////////////////////////////////////////////
        [Authorize(Roles = "sys-admin")]
        [Route("api/database")]
        [HttpPost]
        public APIResponse AddDatabase([FromBody] Database data)
        {
            // The APIResponse is returned as the body, so its Status does not set the HTTP status,
            // unlike the actions that build an HttpResponseMessage.
            return new ArchiveDatabaseManager(data).CreateArchiveDatabase();
        }

        [Authorize(Roles = "sys-admin")]
        [Route("api/database/check")]
        [HttpPost]
        public APIResponse CheckDatabaseConnection([FromBody] Database data)
        {
            return new ArchiveDatabaseManager(data).TestConnection();
        }

        /// <summary>
        /// Open to the sys-admin, system and admin roles; every other action here needs sys-admin.
        /// </summary>
        [Authorize(Roles = "sys-admin, system, admin")]
        [Route("api/database")]
        [HttpGet]
        public HttpResponseMessage GetDatabases()
        {
            // A null Content stays null through the cast and leads to the 500 branch below.
            var content = (List<Database>)new ConfigDatabaseManager().GetDatabase("", "", false, true).Content;
            if (content == null)
            {
                // Content is null on this branch, so the 500 response has no list in it.
                return Request.CreateResponse(HttpStatusCode.InternalServerError, content);
            }
            else
            {
                return Request.CreateResponse(HttpStatusCode.OK, content);
            }
        }

        [Authorize(Roles = "sys-admin")]
        [Route("api/database/{databaseID}")]
        [HttpGet]
        public HttpResponseMessage GetDatabaseById(string databaseID)
        {
            APIResponse response = new ConfigDatabaseManager().GetDatabase(databaseID, "", false, false);
            // Casting Status makes the HTTP status match the wrapped result, and the whole
            // APIResponse is the body, not a bare list as in GetDatabases.
            return Request.CreateResponse((HttpStatusCode)response.Status, response);
        }

        [Authorize(Roles = "sys-admin")]
        [Route("api/database/{databaseID}")]
        [HttpPatch]
        public HttpResponseMessage UpdateDatabase(string databaseID, [FromBody] Database data)
        {
            APIResponse response = new ConfigDatabaseManager().UpdateDatabase(databaseID, data);
            return Request.CreateResponse((HttpStatusCode)response.Status, response);
        }

        [Authorize(Roles = "sys-admin")]
        [Route("api/database/{databaseID}")]
        [HttpDelete]
        public APIResponse DeleteDatabase(string databaseID)
        {
            return new ConfigDatabaseManager().DeleteDatabase();
        }
    }
}
