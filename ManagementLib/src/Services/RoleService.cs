/*
 * Reads, creates, updates and deletes roles stored in SQLite, and returns each outcome as a
 * message, a model and an HTTP status code. Get, Add, Update and Delete each open their own
 * connection through ConfigDatabaseConnector and close it on their normal return paths. Add and
 * Update first check the name and description with ValidateRoleData. They then share InsertData,
 * which binds every role column and writes the role's category links or permission links, chosen
 * by its Static flag. Get reads those links back from the matching relation table, and Delete
 * clears the role's relation rows before removing the role row.
 */
using System;
using System.Collections.Generic;
using System.Net;
using ManagementService;
using ManagementLib.Interfaces;
using ManagementLib.Models;
using System.Linq;
using Microsoft.Data.Sqlite;


namespace ManagementLib.Services
{
    public class RoleService : IRoleService
    {
        /// <summary>
        /// An empty roleID lists every role, and any other value fetches that one role together
        /// with its linked IDs. In both cases the result is built from the same reader loop.
        /// </summary>
        public (string message, object model, HttpStatusCode statusCode) Get(string roleID = "")
        {
            List<RoleModel> roles = new List<RoleModel>();

            SqliteConnection sqliteConn = new ConfigDatabaseConnector().EstablishConnection();
            SqliteCommand cmd = sqliteConn.CreateCommand();

            // For example, Get() lists all roles, while Get("some-id") adds a parameterised filter
            // on RoleID and then takes the single-role branch below.
            if (roleID == "")
            {
                cmd.CommandText = Queries.SelectAllRoles;
            }
            else
            {
                cmd.CommandText = Queries.SelectAllRoles + " WHERE RoleID = @roleID;";
                cmd.Parameters.AddWithValue("@roleID", roleID);
            }

            try
            {
                SqliteDataReader rdr = cmd.ExecuteReader();
                // Column 0 is read as a Guid. The row with this fixed ID is never added, so it can
                // be neither listed nor fetched singly.
                while (rdr.Read())
                {
                    // dont get admin role
                    if (rdr.GetGuid(0).ToString() != "11110000-0000-0000-0000-000000000000") roles.Add(new RoleModel(rdr, false));
                }

                rdr.Close();
                cmd.Dispose();

                // Only the single-role branch loads relation IDs, so listed roles come back
                // without categories or permissions filled in.
                if (roleID == "")
                {
                    sqliteConn.Close();
                    return (Strings.SuccessRoleList, roles, HttpStatusCode.OK);
                }
                else
                {
                    // If no row matches, or the only match is the excluded role, it is not found.
                    RoleModel role = roles.FirstOrDefault();
                    if (role == null)
                    {
                        sqliteConn.Close();
                        return (Strings.InvalidRoleID, null, HttpStatusCode.NotFound);
                    }

                    // get categoryIDs/permissionIDs from rel table
                    if (role.Static)  role.Categories = Globals.SelectIDs("RoleCategories", roleID, sqliteConn).ToArray();
                    else role.Permissions = Globals.SelectIDs("RolePermissions", roleID, sqliteConn).ToArray();

                    // Both relation lookups above run on this still-open connection, so it is
                    // closed only after them.
                    sqliteConn.Close();
                    return (Strings.SuccessRole, role, HttpStatusCode.OK);
                }
            }
            catch (Exception e)
            {
                cmd.Dispose();
                sqliteConn.Close();
                Globals.ExceptionHandler(e, Logger.Role, Logger.API, "err");
                return (e.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Returns the IDs straight from the RoleCategories table with status OK, without checking
        /// that the role exists, so an unknown ID yields an OK result.
        /// </summary>
        public (string message, object model, HttpStatusCode statusCode) GetCategoryIDs(string roleID)
        {
            return (Strings.SuccessRole, Globals.SelectIDs("RoleCategories", roleID, null), HttpStatusCode.OK);
        }

        /// <summary>
        /// The role's ID comes from the request body as given, because ValidateRoleData checks only
        /// the name and description.
        /// </summary>
        public (string message, object model, HttpStatusCode statusCode) Add(RoleModel data)
        {
            var validationResult = ValidateRoleData(data);
            // The model carries the validation tuple, so the caller can see which fields failed,
            // for example ["Name"].
            if (validationResult.someInputWrong)
            {
                return (Strings.InvalidRoleInput, validationResult, HttpStatusCode.BadRequest);
            }

            OrganisationService organisationService = new OrganisationService();

            SqliteConnection sqliteConn = new ConfigDatabaseConnector().EstablishConnection();
            SqliteCommand cmd = sqliteConn.CreateCommand();
            // These parameter names must match those bound in InsertData, and their order must
            // follow the column order that InsertRoles expects.
            cmd.CommandText = Queries.InsertRoles +
                " VALUES (@RoleID, @Rolename, @Roledescription, @AddCategories, @AddAttributes," +
                " @ViewDocuments, @DownloadDocuments, @AlterDocument, @ViewHistory, @UploadDocument," +
                " @DeleteDocument, @DeleteDocumentPermanent, @ViewDeletedDocuments," +
                " @RestoreDocument, @ArchiveDocument, @AddAnnotation, @EditLinks, @ViewLinks, @MoveDocument, @StaticPerm, @ResetIndex, @GlobalSearch);";


            // InsertData logs its own exceptions and reports them as false, so this path has no
            // try block.
            bool success = InsertData(cmd, data);
            cmd.Dispose();

            // This call runs on the same connection as the role insert, so the connection is
            // closed only afterwards. A role that was not inserted gets no organisation entry.
            if (success) organisationService.AddType("role", data.ID, sqliteConn);
            sqliteConn.Close();

            if (success)
            {
                return (Strings.SuccessAddRole, data, HttpStatusCode.OK);
            }
            else
            {
                return (Strings.ErrorAddRole, null, HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// The roleID route value must be a valid Guid. The body must also pass ValidateRoleData,
        /// and the ID check is reported first.
        /// </summary>
        public (string message, object model, HttpStatusCode statusCode) Update(string roleID, RoleModel data)
        {
            var validationResult = ValidateRoleData(data);

            // With a malformed roleID and an empty name, the result is InvalidRoleID, not
            // InvalidRoleInput, because the Guid check wraps the input check.
            if (Validation.ValidateGuid(roleID))
            {
                if (validationResult.someInputWrong)
                {
                    return (Strings.InvalidRoleInput, validationResult, HttpStatusCode.BadRequest);
                }
            }
            else
            {
                return (Strings.InvalidRoleID, null, HttpStatusCode.BadRequest);
            }

            // The route's role is the one updated, whatever ID the body carries.
            data.ID = roleID;
            SqliteConnection sqliteConn = new ConfigDatabaseConnector().EstablishConnection();
            // The links are only replaced together with the role: a failed update keeps the old ones.
            SqliteTransaction transaction = sqliteConn.BeginTransaction();
            SqliteCommand cmd = sqliteConn.CreateCommand();
            // The old category and permission links are cleared so that InsertData can write the
            // full set from the body. For example, a role linked to categories A and B that is
            // updated with [C] ends up linked only to C.
            Globals.DeleteRel("roleC", roleID, cmd);
            Globals.DeleteRel("roleP", roleID, cmd);
            // UpdateRoles reuses the parameters that InsertData binds, so it has to refer to them
            // by the same names.
            cmd.CommandText = Queries.UpdateRoles;

            bool success = InsertData(cmd, data);
            // A false result from InsertData rolls back the relation deletes as well as the
            // update.
            if (success) transaction.Commit(); else transaction.Rollback();
            cmd.Dispose();
            sqliteConn.Close();


            if (success)
            {
                return (Strings.SuccessUpdateRole, data, HttpStatusCode.OK);
            }
            else
            {
                return (Strings.ErrorUpdateRole, null, HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// No Guid check is made here. The five relation tables are cleared on the same command
        /// before the role row itself is deleted.
        /// </summary>
        public (string message, object model, HttpStatusCode statusCode) Delete(string roleID)
        {
            SqliteConnection sqliteConn = new ConfigDatabaseConnector().EstablishConnection();
            SqliteCommand cmd = sqliteConn.CreateCommand();
            Globals.DeleteRel("roleC", roleID, cmd);
            Globals.DeleteRel("roleG", roleID, cmd);
            Globals.DeleteRel("roleO", roleID, cmd);
            Globals.DeleteRel("roleP", roleID, cmd);
            Globals.DeleteRel("roleU", roleID, cmd);
            cmd.CommandText = Queries.DeleteRole;
            cmd.Parameters.AddWithValue("@roleID", roleID);

            try
            {
                // The affected-row count is ignored, so an ID that matches no role still returns
                // SuccessDeleteRole with OK.
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();

                cmd.Dispose();
                sqliteConn.Close();
                return (Strings.SuccessDeleteRole, null, HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                cmd.Dispose();
                sqliteConn.Close();
                Globals.ExceptionHandler(e, Logger.Role, Logger.API, "err");
                return (e.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// The caller sets CommandText to an insert or an update before calling. Twenty-two
        /// parameters are bound, each bool is stored as 1 or 0 through Convert.ToInt32, and the
        /// relation rows are written after the role row.
        /// </summary>
        private bool InsertData(SqliteCommand cmd, RoleModel data)
        {
            try
            {
                cmd.Parameters.AddWithValue("@RoleID", data.ID);
                cmd.Parameters.AddWithValue("@Rolename", data.Name);
                cmd.Parameters.AddWithValue("@Roledescription", data.Description);
                cmd.Parameters.AddWithValue("@AddCategories", Convert.ToInt32(data.AddCategories));
                cmd.Parameters.AddWithValue("@AddAttributes", Convert.ToInt32(data.AddAttributes));
                cmd.Parameters.AddWithValue("@ViewDocuments", Convert.ToInt32(data.ViewDocuments));
                cmd.Parameters.AddWithValue("@DownloadDocuments", Convert.ToInt32(data.DownloadDocument));
                cmd.Parameters.AddWithValue("@AlterDocument", Convert.ToInt32(data.AlterDocument));
                cmd.Parameters.AddWithValue("@ViewHistory", Convert.ToInt32(data.ViewHistory));
                cmd.Parameters.AddWithValue("@UploadDocument", Convert.ToInt32(data.UploadDocument));
                cmd.Parameters.AddWithValue("@DeleteDocument", Convert.ToInt32(data.DeleteDocument));
                cmd.Parameters.AddWithValue("@DeleteDocumentPermanent", Convert.ToInt32(data.DeleteDocumentPermanent));
                cmd.Parameters.AddWithValue("@ViewDeletedDocuments", Convert.ToInt32(data.ViewDeletedDocuments));
                cmd.Parameters.AddWithValue("@RestoreDocument", Convert.ToInt32(data.RestoreDocument));
                cmd.Parameters.AddWithValue("@ArchiveDocument", Convert.ToInt32(data.ArchiveDocument));
                cmd.Parameters.AddWithValue("@AddAnnotation", Convert.ToInt32(data.AddAnnotation));
                cmd.Parameters.AddWithValue("@EditLinks", Convert.ToInt32(data.EditLinks));
                cmd.Parameters.AddWithValue("@ViewLinks", Convert.ToInt32(data.ViewLinks));
                cmd.Parameters.AddWithValue("@MoveDocument", Convert.ToInt32(data.MoveDocument));
                cmd.Parameters.AddWithValue("@StaticPerm", Convert.ToInt32(data.Static));
                cmd.Parameters.AddWithValue("@ResetIndex", Convert.ToInt32(data.ResetIndex));
                cmd.Parameters.AddWithValue("@GlobalSearch", Convert.ToInt32(data.GlobalSearch));
                cmd.ExecuteNonQuery();
                // Clearing here is needed because the link inserts below bind @RoleID again, and a
                // duplicate name would clash with the one already added.
                cmd.Parameters.Clear();

                // Static picks which list is written. A static role stores only its Categories and
                // a non-static role only its Permissions, and a null list writes no links.
                if (data.Static && data.Categories != null)
                {
                    foreach (var categoryID in data.Categories)
                    {
                        // CommandText is set again on each pass because the command still holds
                        // the role statement when the loop starts.
                        cmd.CommandText = Queries.InsertRoleCatRel;
                        cmd.Parameters.AddWithValue("@CategoryID", categoryID);
                        cmd.Parameters.AddWithValue("@RoleID", data.ID);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                }
                else if (!data.Static && data.Permissions != null)
                {
                    foreach (var permissionID in data.Permissions)
                    {
                        cmd.CommandText = Queries.InsertRolePermRel;
                        // The permission link query uses the lower-case names @roleID and @permID,
                        // unlike the category insert.
                        cmd.Parameters.AddWithValue("@roleID", data.ID);
                        cmd.Parameters.AddWithValue("@permID", permissionID);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // Any failure in the role statement or in a link insert ends up here. Rows written
                // before the failure stay unless the caller rolls back, as Update does.
                Globals.ExceptionHandler(e, Logger.Role, Logger.API, "err");
                return false;
            }

        }

        /// <summary>
        /// Returns (true, list of failing field names) when a check fails, and (false, null)
        /// otherwise, so callers must test the flag before reading the list. An invalid name with a
        /// valid description gives (true, ["Name"]).
        /// </summary>
        public (bool someInputWrong, List<string> wrongInputs) ValidateRoleData(RoleModel roleData)
        {

            List<string> wrongInputs = new List<string>();

            if (!Validation.ValidateName(roleData.Name)) wrongInputs.Add("Name");
            if (!Validation.ValidateDescription(roleData.Description)) wrongInputs.Add("Description");

            if (wrongInputs.Any()) return (true, wrongInputs);
            else return (false, null);
        }
    }
}
