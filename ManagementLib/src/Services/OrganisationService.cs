/*
 * Provides organisation operations over the SQLite configuration database: reading organisations
 * and their linked IDs, looking up the default organisation, reading an organisation's database
 * credentials, and adding, updating and deleting organisations. Each public operation except
 * AddType and the three ID getters opens its own connection through ConfigDatabaseConnector and
 * closes it on every return path. Add and Update first validate the model, write the organisation
 * row, then hand the same open connection to InsertData. InsertData writes the group, role, user
 * and database links through InsertRel, which also pulls role members into the organisation.
 * Results are returned as a message, a payload and an HTTP status.
 */
using ManagementService;
using ManagementLib.Interfaces;
using ManagementLib.Models;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace ManagementLib.Services
{
    public class OrganisationService : IOrganisationService
    {
        /// <summary>
        /// An empty organisationID lists every organisation, and any other value looks up one. For
        /// a single match, the group, role and user ID lists are filled in over the same still-open
        /// connection before it is closed.
        /// </summary>
        public (string, object, HttpStatusCode) Get(string organisationID = "")
        {
            List<OrganisationModel> list = new List<OrganisationModel>();
            ConfigDatabaseConnector cD = new ConfigDatabaseConnector();
            SqliteConnection connection = cD.EstablishConnection();
            SqliteCommand command = connection.CreateCommand();
            if (organisationID == "")
            {
                command.CommandText = Queries.SelectAllOrgs;
            }
            else
            {
                // The filter is appended to the end of SelectAllOrgs, so that query text must end
                // where a WHERE clause can follow. The ID itself is bound as a parameter rather
                // than spliced into the SQL.
                command.CommandText = Queries.SelectAllOrgs + " WHERE Org.OrganisationID = @organisationID;";
                command.Parameters.AddWithValue("@organisationID", organisationID);
            }
            try
            {
                SqliteDataReader readerInfo = command.ExecuteReader();
                while (readerInfo.Read())
                {
                    list.Add(new OrganisationModel(readerInfo));
                }
                readerInfo.Close();
                command.Parameters.Clear();
                command.Dispose();

                // The list path returns OK even when no rows exist, giving an empty list. Only the
                // single-ID path can report NotFound.
                if (organisationID == "")
                {
                    connection.Close();
                    return (Strings.SuccessOrganisationList, list, HttpStatusCode.OK);
                }
                else
                {
                    // If no row matches, the organisation is not found.
                    OrganisationModel organisation = list.FirstOrDefault();
                    if (organisation == null)
                    {
                        connection.Close();
                        return (Strings.InvalidOrganisationID, null, HttpStatusCode.NotFound);
                    }
                    // These lookups need the connection still open, so the close comes after them.
                    organisation.Groups = Globals.SelectIDs("OrganisationGroups", organisationID, connection);
                    organisation.Roles = Globals.SelectIDs("OrganisationRoles", organisationID, connection);
                    organisation.Users = Globals.SelectIDs("OrganisationUsers", organisationID, connection);
                    connection.Close();
                    return (Strings.SuccessOrganisation, organisation, HttpStatusCode.OK);
                }
            }
            catch (Exception e)
            {
                command.Dispose();
                connection.Close();
                Globals.ExceptionHandler(e, Logger.Organisation, Logger.API, "err");
                return (e.Message, null, HttpStatusCode.InternalServerError);
            }
        }
        /// <summary>
        /// Returns the first column of the last row read by SelectDefaultOrg. The result is an
        /// empty string when there are no rows or when the query throws, so callers cannot tell
        /// those two cases apart.
        /// </summary>
        public string GetDefaultID()
        {
            string organisationID = "";
            ConfigDatabaseConnector cD = new ConfigDatabaseConnector();
            SqliteConnection connection = cD.EstablishConnection();
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = Queries.SelectDefaultOrg;
            try
            {
                SqliteDataReader readerInfo = command.ExecuteReader();
                while (readerInfo.Read())
                {
                    organisationID = readerInfo.GetString(0);
                }
                readerInfo.Close();
                command.Dispose();
                connection.Close();
                return organisationID;
            }
            catch (Exception e)
            {
                command.Dispose();
                connection.Close();
                Globals.ExceptionHandler(e, Logger.Organisation, Logger.API, "err");
                return "";
            }
        }
        /// <summary>
        /// The three ID getters report OK for whatever list SelectIDs returns, including an empty
        /// one. They pass no connection of their own.
        /// </summary>
        public (string, object, HttpStatusCode) GetGroupIDs(string organisationID)
        {
            List<string> groupIDs = Globals.SelectIDs("OrganisationGroups", organisationID, null);
            return (Strings.SuccessOrganisationGroup, groupIDs, HttpStatusCode.OK);
        }
        public (string, object, HttpStatusCode) GetRoleIDs(string organisationID)
        {
            List<string> roleIDs = Globals.SelectIDs("OrganisationRoles", organisationID, null);
            return (Strings.SuccessOrganisationRole, roleIDs, HttpStatusCode.OK);
        }
        public (string, object, HttpStatusCode) GetUserIDs(string organisationID)
        {
            List<string> userIDs = Globals.SelectIDs("OrganisationUsers", organisationID, null);
            return (Strings.SuccessOrganisationUser, userIDs, HttpStatusCode.OK);
        }
        /// <summary>
        /// When several credential rows come back, each row overwrites the previous one and the
        /// last row wins. With no rows, a default-constructed Database is still returned with OK.
        /// The onlyIDs flag only chooses which constructor arguments are used for each row.
        /// </summary>
        public (string, object, HttpStatusCode) GetDatabase(string organisationID, bool onlyIDs = false)
        {
            Database database = new Database();
            ConfigDatabaseConnector cD = new ConfigDatabaseConnector();
            SqliteConnection connection = cD.EstablishConnection();
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = Queries.SelectOrgDBCredentials;
            command.Parameters.AddWithValue("@organisationID", organisationID);
            try
            {
                SqliteDataReader readerInfo = command.ExecuteReader();
                while (readerInfo.Read())
                {
                    if (onlyIDs)
                    {
                        database = new Database(readerInfo, true, true);
                    }
                    else
                    {
                        database = new Database(readerInfo, false, false);
                    }
                }
                readerInfo.Close();
                command.Dispose();
                connection.Close();
                return (Strings.SuccessOrganisationDatabase, database, HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                command.Dispose();
                connection.Close();
                Globals.ExceptionHandler(e, Logger.Organisation, Logger.API, "err");
                return (e.Message, null, HttpStatusCode.InternalServerError);
            }
        }
        public (string, object, HttpStatusCode) Add(OrganisationModel data)
        {
            (bool, List<string>) validation = ValidateOrganisationData(data);
            // Item1 is true when validation failed. The whole tuple, including the list of invalid
            // field names, is sent back as the BadRequest payload.
            if(validation.Item1)
            {
                return(Strings.InvalidOrganisationInput, validation, HttpStatusCode.BadRequest);
            }
            ConfigDatabaseConnector cD = new ConfigDatabaseConnector();
            SqliteConnection connection = cD.EstablishConnection();
            SqliteCommand command = connection.CreateCommand();
            // The VALUES clause is appended here, so InsertOrganisation must end just before it.
            // Its column order must match ID, name, description.
            command.CommandText = Queries.InsertOrganisation +
                " VALUES (@OrganisationID, @Organisationname, @Organisationdescription);";
            command.Parameters.AddWithValue("@OrganisationID", data.ID);
            command.Parameters.AddWithValue("@Organisationname", data.Name);
            command.Parameters.AddWithValue("@Organisationdescription", data.Description);
            try
            {
                command.ExecuteNonQuery();
                command.Parameters.Clear();
                command.Dispose();
                // Links are written only after the organisation row exists, using the same open
                // connection. The returned model may gain users who were pulled in through its
                // roles.
                data = InsertData(data, connection);
                connection.Close();

                return (Strings.SuccessAddOrganisation, data, HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                command.Dispose();
                connection.Close();
                Globals.ExceptionHandler(e, Logger.Organisation, Logger.API, "err");
                return (e.Message, null, HttpStatusCode.InternalServerError);
            }
        }
        /// <summary>
        /// Links one ID to Globals.DefaultOrganisation, not to a caller-chosen organisation, over a
        /// connection the caller owns and keeps open. An unrecognised type returns false before
        /// anything is written, and a database error is logged and also returns false.
        /// </summary>
        public bool AddType(string type, string id, SqliteConnection con)
        {
            try
            {
                SqliteCommand cmd = con.CreateCommand();
                switch (type)
                {
                    case "user":
                        cmd.CommandText = Queries.InsertOrgUserRel;
                        cmd.Parameters.AddWithValue("@UserID", id);
                        break;
                    case "group":
                        cmd.CommandText = Queries.InsertOrgGroupRel;
                        cmd.Parameters.AddWithValue("@GroupID", id);
                        break;
                    case "role":
                        cmd.CommandText = Queries.InsertOrgRoleRel;
                        cmd.Parameters.AddWithValue("@RoleID", id);
                        break;
                    default:
                        return false;
                }
                cmd.Parameters.AddWithValue("@OrganisationID", Globals.DefaultOrganisation);
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
                return true;
            }
            catch (Exception e)
            {
                Globals.ExceptionHandler(e, Logger.Organisation, Logger.API, "err");
                return false;
            }
        }
        public (string, object, HttpStatusCode) Update(string organisationID, OrganisationModel data)
        {
            (bool, List<string>) validation = ValidateOrganisationData(data);
            // The route ID must be a valid GUID before the body's validation result is used. With
            // a bad ID, the reply is InvalidOrganisationID even when the body is also invalid.
            if (Validation.ValidateGuid(organisationID))
            {
                if (validation.Item1)
                {
                    return (Strings.InvalidOrganisationInput, validation, HttpStatusCode.BadRequest);
                }
            }
            else
            {
                return (Strings.InvalidOrganisationID, null, HttpStatusCode.BadRequest);
            }
            // The route's organisation is the one updated, whatever ID the body carries.
            data.ID = organisationID;
            ConfigDatabaseConnector cD = new ConfigDatabaseConnector();
            SqliteConnection connection = cD.EstablishConnection();
            // The relations are only replaced together with the row: a failed update keeps the old ones.
            SqliteTransaction transaction = connection.BeginTransaction();
            SqliteCommand command = connection.CreateCommand();

            // All four link kinds (database, group, role, user) are removed before being
            // re-inserted from the body. Any list that is null in the body leaves that kind of
            // link empty after the update, apart from the default role that InsertData always adds
            // back.
            Globals.DeleteRel("orgDB", organisationID, command);
            Globals.DeleteRel("orgG", organisationID, command);
            Globals.DeleteRel("orgR", organisationID, command);
            Globals.DeleteRel("orgU", organisationID, command);

            command.CommandText = Queries.UpdateOrganisation;
            command.Parameters.AddWithValue("@OrganisationID", data.ID);
            command.Parameters.AddWithValue("@Organisationname", data.Name);
            command.Parameters.AddWithValue("@Organisationdescription", data.Description);

            try
            {
                command.ExecuteNonQuery();
                command.Parameters.Clear();
                command.Dispose();
                
                // The commit happens only after every link insert has succeeded. An exception
                // anywhere in InsertData reaches the catch block and rolls back.
                data = InsertData(data, connection);
                transaction.Commit();
                connection.Close();
                return (Strings.SuccessUpdateOrganisation, data, HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                command.Dispose();
                transaction.Rollback();
                connection.Close();
                Globals.ExceptionHandler(e, Logger.Organisation, Logger.API, "err");
                return (e.Message, null, HttpStatusCode.InternalServerError);
            }
        }
        /// <summary>
        /// The organisation's links are removed before its row, using one shared command. The
        /// number of affected rows is ignored, so an unknown ID still reports OK.
        /// </summary>
        public (string, object, HttpStatusCode) Delete(string organisationID)
        {
            ConfigDatabaseConnector cD = new ConfigDatabaseConnector();
            SqliteConnection connection = cD.EstablishConnection();
            SqliteCommand command = connection.CreateCommand();
            Globals.DeleteRel("orgDB", organisationID, command);
            Globals.DeleteRel("orgG", organisationID, command);
            Globals.DeleteRel("orgR", organisationID, command);
            Globals.DeleteRel("orgU", organisationID, command);
            command.CommandText = Queries.DeleteOrganisation;
            command.Parameters.AddWithValue("@organisationID", organisationID);

            try
            {
                command.ExecuteNonQuery();
                command.Parameters.Clear();
                command.Dispose();
                connection.Close();

                return (Strings.SuccessDeleteOrganisation, null, HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                command.Dispose();
                connection.Close();
                Globals.ExceptionHandler(e, Logger.Organisation, Logger.API, "err");
                return (e.Message, null, HttpStatusCode.InternalServerError);
            }
        }
        
        /// <summary>
        /// Writes links in a fixed order: groups, roles, the default role, users, then databases.
        /// The users list collects members found through the roles. It is handed to the user insert
        /// so that those members are carried into the returned model.
        /// </summary>
        private OrganisationModel InsertData(OrganisationModel data, SqliteConnection con)
        {
            SqliteCommand cmd = con.CreateCommand();
            List<string> users = new List<string>();

            if(data.Groups != null)
            {
                InsertRel("group", data.Groups, null, data.ID, con);
            }
            if(data.Roles != null)
            {
                // For example, if the roles contain members u1 and u2, InsertRel returns [u1, u2],
                // and concatenating with the empty list gives [u1, u2].
                users = users.Concat(InsertRel("role", data.Roles, users, data.ID, con)).ToList();
            }
            //assigns the user org default role
            cmd.CommandText = Queries.InsertOrgRoleRel;
            cmd.Parameters.AddWithValue("@OrganisationID", data.ID);
            cmd.Parameters.AddWithValue("@RoleID", "11110000-0000-0000-0000-000000000000");
            cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            if(data.Users != null)
            {
                // A user insert never adds members itself, so InsertRel hands back the list it was
                // given. Concatenating it again doubles the entries, for example [u1, u2, u1, u2];
                // the Union below removes the repeats.
                users = users.Concat(InsertRel("user", data.Users, users, data.ID, con)).ToList();
            }
            if(data.Databases != null)
            {
                InsertRel("database", data.Databases, null, data.ID, con);
            }
            cmd.Parameters.Clear();
            cmd.Dispose();
            // Role members are merged into data.Users only when the body supplied a user list.
            // With a null list, they are written to the database but do not appear in the returned
            // model.
            if(data.Users != null)
            {
                // Union keeps the caller's order first and drops duplicates. For example, body
                // users [u3, u1] and role members [u1, u2, u1, u2] give [u3, u1, u2].
                data.Users = data.Users.Union(users).ToList();
            }
            return data;
        }
        /// <summary>
        /// Reuses one command for every ID, clearing its parameters after each execution so the
        /// next statement starts clean. addedUserList may be null for group and database links
        /// because the result is not read for those types.
        /// </summary>
        private List<string> InsertRel(string type, List<string> ids, List<string> addedUserList, string organisationID, SqliteConnection con)
        {
            SqliteCommand cmd = con.CreateCommand();
            foreach (var id in ids)
            {
                switch (type)
                {
                    case "database":
                        cmd.CommandText = Queries.InsertOrgDBRel;
                        cmd.Parameters.AddWithValue("@DatabaseID", id.ToString());
                        break;
                    case "group":
                        cmd.CommandText = Queries.InsertOrgGroupRel;
                        cmd.Parameters.AddWithValue("@GroupID", id.ToString());
                        break;
                    case "role":
                        cmd.CommandText = Queries.InsertOrgRoleRel;
                        cmd.Parameters.AddWithValue("@RoleID", id.ToString());
                        break;
                    case "user":
                        cmd.CommandText = Queries.InsertOrgUserRel;
                        cmd.Parameters.AddWithValue("@UserID", id.ToString());
                        break;
                }
                cmd.Parameters.AddWithValue("@OrganisationID", organisationID);
                // Each ID is written immediately, so a failure part way through leaves the earlier
                // IDs already inserted unless the caller's transaction is rolled back.
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();

                if(type == "role")
                {
                    //Users added directly via roles need to be added to the organisation
                    List<string> userList = new List<string>();
                    // The reader must be closed before the command is used again for the recursive
                    // user inserts that follow.
                    cmd.CommandText = Queries.SelectUsersInRoles;
                    cmd.Parameters.AddWithValue("@RoleID", id.ToString());
                    SqliteDataReader reader = cmd.ExecuteReader();
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            userList.Add(reader.GetString(0));
                        }
                    }
                    reader.Close();
                    cmd.Parameters.Clear();
                    if(userList.Count > 0)
                        addedUserList = InsertRel("user", userList, addedUserList, organisationID, con).Concat(userList).ToList();
                }
            }
            return addedUserList;
        }

        /// <summary>
        /// Reports every field that fails rather than stopping at the first one. For example, a bad
        /// name with a good description gives (true, ["Name"]), while valid data gives (false,
        /// null).
        /// </summary>
        public (bool, List<string>) ValidateOrganisationData(OrganisationModel data)
        {
            List<string> invalid = new List<string>();
            if (!Validation.ValidateName(data.Name))
            {
                invalid.Add("Name");
            }
            if (!Validation.ValidateDescription(data.Description))
            {
                invalid.Add("Description");
            }
            if (invalid.Any())
            {
                return (true, invalid);
            }
            return (false, null);
        }
    }
}
