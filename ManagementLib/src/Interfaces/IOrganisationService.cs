/*
 * Declares organisation operations, including a default organisation ID and the group, role, user
 * and database IDs tied to an organisation. Most members return an unnamed tuple of message, data
 * and HTTP status.
 */
using ManagementLib.Models;
using Microsoft.Data.Sqlite;
using System.Collections.Generic;
using System.Net;

namespace ManagementLib.Interfaces
{
    public interface IOrganisationService
    {
        (string, object, HttpStatusCode) Get(string organisationID = "");
        string GetDefaultID();
        (string, object, HttpStatusCode) GetGroupIDs(string organisationID);
        (string, object, HttpStatusCode) GetRoleIDs(string organisationID);
        (string, object, HttpStatusCode) GetUserIDs(string organisationID);
        (string, object, HttpStatusCode) GetDatabase(string organisationID, bool onlyIDs = false);
        (string, object, HttpStatusCode) Add(OrganisationModel data);
        /// <summary>
        /// Unlike the other members, it receives a SqliteConnection from the caller and returns a
        /// bool instead of a message tuple.
        /// </summary>
        bool AddType(string type, string id, SqliteConnection con);
        (string, object, HttpStatusCode) Update(string organisationID, OrganisationModel data);
        (string, object, HttpStatusCode) Delete(string organisationID);
        (bool, List<string>) ValidateOrganisationData(OrganisationModel data);
    }
}
