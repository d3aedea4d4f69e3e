/*
 * Manages user accounts in a SQLite configuration database and answers the HTTP layer with
 * (message, content, status code) tuples. Reads return one user or a list, the user's groups or
 * roles, or the permissions folded from all of the user's roles. Login finds the user by name and
 * either checks a hashed password in the query or checks the credentials against a directory
 * domain, then gathers role, category and permission IDs. Writes go through validation, then
 * ExecuteAdd or ExecuteUpdate, which rewrite the user row and its group, role and organisation
 * link rows. Connections passed in by a caller are shared across these steps.
 */
using ManagementLib.EncodingLib;
using ManagementLib.Interfaces;
using ManagementLib.Models;
using ManagementService;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Net;

namespace ManagementLib.Services
{
    public class UserService : IUserService
    {
        /// <summary>
        /// When con is null a connection is opened here and closed on every exit; a connection
        /// passed in by the caller is left open, so Update can keep using it. With an empty userID
        /// the result is the full list; otherwise it is a single UserModel with Groups and Roles
        /// filled in. The simple flag is passed on to each UserModel built from a row.
        /// </summary>
        public (string, object, HttpStatusCode) Get(string userID = "", bool simple = false, SqliteConnection con = null)
        {
            List<UserModel> users = new List<UserModel>();
            bool openedCon = false;
            if (con == null)
            {
                con = new ConfigDatabaseConnector().EstablishConnection();
                openedCon = true;
            }
            SqliteCommand cmd = con.CreateCommand();
            // Only the empty string selects all users; a null userID takes the else branch and is
            // bound as the parameter.
            if (userID == "") { cmd.CommandText = Queries.SelectAllUsers; }
            else
            {
                // The filter is appended to the shared select query, so a matching row builds the
                // same UserModel shape as the list case.
                cmd.CommandText = Queries.SelectAllUsers + " WHERE UserID=@userID;";
                cmd.Parameters.AddWithValue("@userID", userID);
            }
            try
            {
                SqliteDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    users.Add(new UserModel(reader, simple));
                }
                reader.Close();
                cmd.Dispose();
                // The list case returns OK even when no rows match, with an empty list as content.
                if (userID == "")
                {
                    if (openedCon)
                    {
                        con.Close();
                    }
                    return (Strings.SuccessUserList, users, HttpStatusCode.OK);
                }
                else
                {
                    // At most the first row is used; no row means the ID is unknown, giving
                    // NotFound with null content.
                    UserModel user = users.FirstOrDefault();
                    if (user == null)
                    {
                        if (openedCon)
                        {
                            con.Close();
                        }
                        return (Strings.ErrorUserNotFound, null, HttpStatusCode.NotFound);
                    }
                    // Group and role IDs come from the link tables over the same connection, so
                    // this must run before the connection is closed below.
                    user.Groups = Globals.SelectIDs("UserGroups", userID, con).ToArray();
                    user.Roles = Globals.SelectIDs("UserRoles", userID, con).ToArray();
                    if (openedCon)
                    {
                        con.Close();
                    }
                    return (Strings.SuccessUser, user, HttpStatusCode.OK);
                }

            }
            catch (Exception ex)
            {
                cmd.Dispose();
                if (openedCon)
                {
                    con.Close();
                }
                // On any failure the exception message itself becomes the response message, with
                // status 500 and null content.
                Globals.ExceptionHandler(ex, Logger.User, Logger.API, "err");
                return (ex.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Delegates to GetGroupsOrRoles, which opens and closes its own connection.
        /// </summary>
        public (string, object, HttpStatusCode) GetGroups(string userID)
        {
            return GetGroupsOrRoles("groups", userID);
        }

        public (string, object, HttpStatusCode) GetRoles(string userID)
        {
            return GetGroupsOrRoles("roles", userID);
        }

        /// <summary>
        /// Builds a PermissionModel for the user: role IDs and every permission flag come from the
        /// user's roles, and category IDs come from a separate per-user query. If loading the roles
        /// fails, GetRoles returns null content and this method answers 500 with its own error
        /// message before opening a connection.
        /// </summary>
        public (string, object, HttpStatusCode) GetPermissions(string userID)
        {
            // GetRoles returns the role list as an object; the cast holds because the "roles"
            // branch of GetGroupsOrRoles always returns a List<RoleModel> on success.
            List<RoleModel> roles = (List<RoleModel>)GetRoles(userID).Item2;
            if (roles == null)
            {
                return (Strings.ErrorPermissionOfUser, null, HttpStatusCode.InternalServerError);
            }
            PermissionModel permissionModel = new PermissionModel();
            List<string> categoryIDs = new List<string>();
            List<string> roleIDs = new List<string>();
            permissionModel.UserID = userID;
            // For each role, each flag is converted to an int and passed with the running value to
            // CheckForOverride. The model therefore ends up with the result of folding that flag
            // over all of the user's roles in the order they were read. With no roles, the flags
            // keep whatever PermissionModel starts with.
            foreach (RoleModel role in roles)
            {
                roleIDs.Add(role.ID);
                permissionModel.AddCategory = Globals.CheckForOverride(permissionModel.AddCategory, Convert.ToInt32(role.AddCategories));
                permissionModel.AddAttribute = Globals.CheckForOverride(permissionModel.AddAttribute, Convert.ToInt32(role.AddAttributes));
                permissionModel.ViewDocument = Globals.CheckForOverride(permissionModel.ViewDocument, Convert.ToInt32(role.ViewDocuments));
                permissionModel.DownloadDocument = Globals.CheckForOverride(permissionModel.DownloadDocument, Convert.ToInt32(role.DownloadDocument));
                permissionModel.AlterDocument = Globals.CheckForOverride(permissionModel.AlterDocument, Convert.ToInt32(role.AlterDocument));
                permissionModel.ViewHistory = Globals.CheckForOverride(permissionModel.ViewHistory, Convert.ToInt32(role.ViewHistory));
                permissionModel.UploadDocument = Globals.CheckForOverride(permissionModel.UploadDocument, Convert.ToInt32(role.UploadDocument));
                permissionModel.DeleteDocument = Globals.CheckForOverride(permissionModel.DeleteDocument, Convert.ToInt32(role.DeleteDocument));
                permissionModel.DeleteDocumentPermanent = Globals.CheckForOverride(permissionModel.DeleteDocumentPermanent, Convert.ToInt32(role.DeleteDocumentPermanent));
                permissionModel.ViewDeletedDocument = Globals.CheckForOverride(permissionModel.ViewDeletedDocument, Convert.ToInt32(role.ViewDeletedDocuments));
                permissionModel.RestoreDocument = Globals.CheckForOverride(permissionModel.RestoreDocument, Convert.ToInt32(role.RestoreDocument));
                permissionModel.ArchiveDocument = Globals.CheckForOverride(permissionModel.ArchiveDocument, Convert.ToInt32(role.ArchiveDocument));
                permissionModel.AddAnnotation = Globals.CheckForOverride(permissionModel.AddAnnotation, Convert.ToInt32(role.AddAnnotation));
                permissionModel.EditLinks = Globals.CheckForOverride(permissionModel.EditLinks, Convert.ToInt32(role.EditLinks));
                permissionModel.ViewLinks = Globals.CheckForOverride(permissionModel.ViewLinks, Convert.ToInt32(role.ViewLinks));
                permissionModel.MoveDocument = Globals.CheckForOverride(permissionModel.MoveDocument, Convert.ToInt32(role.MoveDocument));
                permissionModel.ResetIndex = Globals.CheckForOverride(permissionModel.ResetIndex, Convert.ToInt32(role.ResetIndex));
                permissionModel.GlobalSearch = Globals.CheckForOverride(permissionModel.GlobalSearch, Convert.ToInt32(role.GlobalSearch));
            }
            // Category IDs are loaded for the user directly, not for each role, on a new
            // connection separate from the one GetRoles used.
            SqliteConnection con = new ConfigDatabaseConnector().EstablishConnection();
            SqliteCommand cmd = con.CreateCommand();
            cmd.CommandText = Queries.SelectCategoriesForUser;
            cmd.Parameters.AddWithValue("@userID", userID);
            try
            {
                SqliteDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    categoryIDs.Add(reader.GetString(0));
                }
                reader.Close();
                cmd.Dispose();
                con.Close();
                // The arrays are filled only after the reader has been fully consumed, so a failed
                // query leaves the model unreturned.
                permissionModel.CategoryIDs = categoryIDs.ToArray();
                permissionModel.RoleIDs = roleIDs.ToArray();
                return (Strings.SuccessPermissionOfUser, permissionModel, HttpStatusCode.OK);
            }
            catch (Exception ex)
            {
                cmd.Dispose();
                con.Close();
                Globals.ExceptionHandler(ex, Logger.User, Logger.API, "err");
                return (ex.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Reads the user's role IDs and stops at the first one equal to the fixed GUID in
        /// systemAdmin. No rows, no match and any failure all give false, so a caller cannot tell
        /// an error from "not in role" except through the logged exception.
        /// </summary>
        public bool UserInSystemRole(string userID)
        {
            bool inRole = false;
            Guid systemAdmin = Guid.Parse("11110000-0000-0000-0000-000000000000");
            SqliteConnection con = new ConfigDatabaseConnector().EstablishConnection();
            SqliteCommand cmd = con.CreateCommand();
            cmd.CommandText = Queries.SelectUserRoleIDs;
            cmd.Parameters.AddWithValue("@userID", userID);
            try
            {
                SqliteDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    if (reader.GetGuid(0) == systemAdmin)
                    {
                        inRole = true;
                        break;
                    }
                }
                reader.Close();
                cmd.Dispose();
                con.Close();
                return inRole;
            }
            catch (Exception ex)
            {
                cmd.Dispose();
                con.Close();
                Globals.ExceptionHandler(ex, Logger.User, Logger.API, "err");
                return false;
            }
        }

        /// <summary>
        /// Without a userID this runs the CountNamedUser query; with one it runs GetUserType for
        /// that user. Either way the result is column 0 of the last row read. For example, zero
        /// rows give 0, and a failure gives -1, so callers can tell failure apart from a count.
        /// </summary>
        public int CountNamedUser(string userID = "")
        {
            int namedUsers = 0;
            SqliteConnection con = new ConfigDatabaseConnector().EstablishConnection();
            SqliteCommand cmd = con.CreateCommand();
            if (string.IsNullOrEmpty(userID)) { cmd.CommandText = Queries.CountNamedUser; }
            else
            {
                cmd.CommandText = Queries.GetUserType;
                cmd.Parameters.AddWithValue("@UserID", userID);
            }
            try
            {
                SqliteDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    namedUsers = reader.GetInt32(0);
                }
                reader.Close();
                cmd.Dispose();
                con.Close();
                return namedUsers;
            }
            catch (Exception ex)
            {
                cmd.Dispose();
                con.Close();
                Globals.ExceptionHandler(ex, Logger.User, Logger.API, "err");
                return -1;
            }
        }

        /// <summary>
        /// Uses the caller's connection and never closes it. The login name and the default
        /// organisation are bound, and the two boolean columns of the last row are returned. With
        /// no rows or on error, both are false.
        /// </summary>
        public (bool, bool) UserInOrganisationAndSystemRole(string loginName, SqliteConnection con)
        {
            bool inRole = false;
            bool inSys = false;
            SqliteCommand cmd = con.CreateCommand();
            cmd.CommandText = Queries.UserInOrgAndSystemGroup;
            cmd.Parameters.AddWithValue("@LoginName", loginName);
            cmd.Parameters.AddWithValue("@OrganisationID", Globals.DefaultOrganisation);
            try
            {
                SqliteDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    inRole = reader.GetBoolean(0);
                    inSys = reader.GetBoolean(1);
                }
                reader.Close();
                cmd.Dispose();
                return (inRole, inSys);
            }
            catch (Exception ex)
            {
                cmd.Dispose();
                Globals.ExceptionHandler(ex, Logger.User, Logger.API, "err");
                return (false, false);
            }
        }

        /// <summary>
        /// Returns null for every failed login: empty password, unknown user, failed directory
        /// check, or an exception. Wrong-credential cases are also logged to the event log. The
        /// command object is reused for all three queries, so its parameters are cleared between
        /// them.
        /// </summary>
        public UserAPIModel LoginAndGetPermissions(string loginName, string password, SqliteConnection con, string Domain = "")
        {
            // Checked before any query, so an empty password is rejected even for domain logins.
            if (string.IsNullOrEmpty(password))
            {
                Logger.EventViewLog(Logger.defaultSource, Strings.ErrorWrongCredentials, System.Diagnostics.EventLogEntryType.Error,
                            Logger.User, Logger.API);
                return null;
            }
            SqliteCommand cmd = con.CreateCommand();
            UserAPIModel user = new UserAPIModel();
            List<string> roleIDs = new List<string>();
            cmd.CommandText = Queries.SelectLoginPermission;
            cmd.Parameters.AddWithValue("@loginName", loginName);
            // Without a domain, the password is replaced by its encoding with the login name and
            // appended as an extra condition. A wrong password then simply matches no row. With a
            // domain, the query matches on login name only and the password is checked later
            // against the directory.
            if (string.IsNullOrEmpty(Domain))
            {
                password = EncodingHandler.CreateSHA1Encoding(loginName, password);
                cmd.CommandText += "AND password = @password;";
                cmd.Parameters.AddWithValue("@password", password);
            }
            try
            {
                SqliteDataReader reader = cmd.ExecuteReader();
                // If several rows match, the last one wins; if none match, user keeps the value
                // from the parameterless constructor.
                while (reader.Read())
                {
                    user = new UserAPIModel(reader);
                }
                reader.Close();
                // Clearing parameters here lets the same command be reused for the role query
                // further down.
                cmd.Parameters.Clear();
                if (string.IsNullOrEmpty(user.ID))
                {
                    cmd.Dispose();
                    Logger.EventViewLog(Logger.defaultSource, Strings.ErrorWrongCredentials, System.Diagnostics.EventLogEntryType.Error,
                            Logger.User, Logger.API);
                    return null;
                }
                //case Active Directory
                if (Domain != "")
                {
                    bool valid = false;
                    // The literal "SSO" skips the password check: the account is instead validated
                    // through ADService using the LDAP path stored for the user and the login
                    // name.
                    if (password == "SSO")
                    {
                        ADService service = new ADService();
                        valid = service.ValidatesAMAccountName(user.LDAPPath, loginName);
                    }
#pragma warning disable CA1416
                    else
                    {
                        // Any other password is validated against the named domain; the context is
                        // disposed right after the check.
                        using (PrincipalContext pc = new PrincipalContext(ContextType.Domain, Domain))
                        {
                            valid = pc.ValidateCredentials(loginName, password);
                        }
                    }
#pragma warning restore CA1416
                    if (!valid)
                    {
                        cmd.Dispose();
                        Logger.EventViewLog(Logger.defaultSource, Strings.ErrorWrongCredentials, System.Diagnostics.EventLogEntryType.Error,
                            Logger.User, Logger.API);
                        return null;
                    }
                }
                // Role rows supply the role ID in column 0 and the permission flags in columns 3
                // to 21, in the order listed below. Each flag is folded over all roles through
                // CheckForOverride, starting from the user's current value.
                cmd.CommandText = Queries.SelectUserRoles;
                cmd.Parameters.AddWithValue("@userID", user.ID);
                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        roleIDs.Add(reader.GetString(0));
                        user.AddCategory = Globals.CheckForOverride(user.AddCategory, reader.GetInt32(3));
                        user.AddAttribute = Globals.CheckForOverride(user.AddAttribute, reader.GetInt32(4));
                        user.ViewDocument = Globals.CheckForOverride(user.ViewDocument, reader.GetInt32(5));
                        user.DownloadDocument = Globals.CheckForOverride(user.DownloadDocument, reader.GetInt32(6));
                        user.AlterDocument = Globals.CheckForOverride(user.AlterDocument, reader.GetInt32(7));
                        user.ViewHistory = Globals.CheckForOverride(user.ViewHistory, reader.GetInt32(8));
                        user.UploadDocument = Globals.CheckForOverride(user.UploadDocument, reader.GetInt32(9));
                        user.DeleteDocument = Globals.CheckForOverride(user.DeleteDocument, reader.GetInt32(10));
                        user.DeleteDocumentPermanent = Globals.CheckForOverride(user.DeleteDocumentPermanent, reader.GetInt32(11));
                        user.ViewDeletedDocuments = Globals.CheckForOverride(user.ViewDeletedDocuments, reader.GetInt32(12));
                        user.RestoreDocument = Globals.CheckForOverride(user.RestoreDocument, reader.GetInt32(13));
                        user.ArchiveDocument = Globals.CheckForOverride(user.ArchiveDocument, reader.GetInt32(14));
                        user.AddAnnotation = Globals.CheckForOverride(user.AddAnnotation, reader.GetInt32(15));
                        user.EditLinks = Globals.CheckForOverride(user.EditLinks, reader.GetInt32(16));
                        user.ViewLinks = Globals.CheckForOverride(user.ViewLinks, reader.GetInt32(17));
                        user.MoveDocument = Globals.CheckForOverride(user.MoveDocument, reader.GetInt32(18));
                        // Static is folded like the other flags, and its final value chooses
                        // between categories and permissions in the loop below.
                        user.Static = Globals.CheckForOverride(user.Static, reader.GetInt32(19));
                        user.ResetIndex = Globals.CheckForOverride(user.ResetIndex, reader.GetInt32(20));
                        user.GlobalSearch = Globals.CheckForOverride(user.GlobalSearch, reader.GetInt32(21));
                    }
                }
                reader.Close();
                cmd.Parameters.Clear();
                List<string> categories = new List<string>();
                List<string> permissions = new List<string>();
                // The choice uses the folded Static value, not a per-role value, so all roles
                // contribute the same kind of ID. When Static is 1, category IDs are gathered;
                // otherwise permission IDs are gathered.
                foreach (string roleID in roleIDs)
                {
                    if (user.Static == 1)
                    {
                        categories.AddRange(Globals.SelectIDs("RoleCategories", roleID, con));
                    }
                    else
                    {
                        permissions.AddRange(Globals.SelectIDs("RolePermissions", roleID, con));
                    }
                }
                cmd.Dispose();
                user.RoleIDs = roleIDs.ToArray();
                // Distinct removes IDs shared by several roles; for example, two roles both
                // linking category X yield X once. The list that was not chosen stays empty.
                user.CategoryIDs = categories.Distinct().ToArray();
                user.PermissionIDs = permissions.Distinct().ToArray();
                return user;
            }
            catch (Exception ex)
            {
                cmd.Dispose();
                Globals.ExceptionHandler(ex, Logger.User, Logger.API, "err");
                return null;
            }
        }

        public UserAPIModel GetSystemUser()
        {
            return new UserAPIModel(true);
        }

        /// <summary>
        /// Validation runs first, and on failure the content is the (invalid flag, field list)
        /// tuple with BadRequest. On success, ExecuteAdd does the insert on a fresh connection, and
        /// this method closes it again.
        /// </summary>
        public (string, object, HttpStatusCode) Add(UserModel data)
        {
            (bool invalidValue, List<string> invalidFields) = ValidateUserData(data);
            if (invalidValue)
            {
                return (Strings.InvalidUserInput, (invalidValue, invalidFields), HttpStatusCode.BadRequest);
            }
            SqliteConnection con = new ConfigDatabaseConnector().EstablishConnection();
            (string message, object content, HttpStatusCode statusCode) = ExecuteAdd(data, con);
            con.Close();
            return (message, content, statusCode);
        }

        /// <summary>
        /// Fields are validated first, then the ID must be a GUID, then the user must exist with
        /// the same login name, so a login name can never be changed here. The stricter rules for
        /// the fixed ID are checked only when the basic checks pass. In that case email must be
        /// empty, Groups and Roles must be null, NamedUser must be 1, and Archive and Enabled must
        /// be true.
        /// </summary>
        public (string, object, HttpStatusCode) Update(string userID, UserModel data)
        {
            (bool invalidValue, List<string> invalidFields) = ValidateUserData(data);
            if (userID == "00000000-0000-0000-0000-000000000001" && !invalidValue)
            {
                invalidFields = new List<string>();
                if (!string.IsNullOrEmpty(data.EMail)) { invalidFields.Add("EMail"); }
                if (data.Groups != null) { invalidFields.Add("Groups"); }
                if (data.Roles != null) { invalidFields.Add("Roles"); }
                if (data.NamedUser != 1) { invalidFields.Add("NamedUser"); }
                if (!data.Archive) { invalidFields.Add("Archive"); }
                if (!data.Enabled) { invalidFields.Add("Enabled"); }
                if (invalidFields.Any()) { invalidValue = true; }
            }
            // An ID that is not a GUID returns InvalidUserID even when field errors were also
            // found.
            if (Validation.ValidateGuid(userID))
            {
                if (invalidValue)
                {
                    return (Strings.InvalidUserInput, (invalidValue, invalidFields), HttpStatusCode.BadRequest);
                }
            }
            else { return (Strings.InvalidUserID, null, HttpStatusCode.BadRequest); }
            SqliteConnection con = new ConfigDatabaseConnector().EstablishConnection();
            con.Open();
            // Get receives the connection, so it leaves it open for ExecuteUpdate; content is null
            // when the user is not found.
            UserModel existingUser = (UserModel)Get(userID, false, con).Item2;
            if (existingUser == null)
            {
                con.Close();
                return (Strings.ErrorUserNotFound, null, HttpStatusCode.NotFound);
            }
            // The comparison is exact, so a change in letter case alone is refused.
            if (existingUser.Loginname != data.Loginname)
            {
                con.Close();
                return (Strings.LoginNameDenied, null, HttpStatusCode.BadRequest);
            }
            (string message, object content, HttpStatusCode statusCode) = ExecuteUpdate(userID, data, con);
            con.Close();
            return (message, content, statusCode);
        }

        /// <summary>
        /// Synchronises one directory entry into the user table over the caller's connection. The
        /// user is looked up by LDAP path and lower-cased account name. No match creates a new user
        /// from the entry. A match that has an LDAP path is updated with the entry's single role
        /// and group. A match without one is not overwritten, and an error naming the user ID is
        /// added to Globals.ADErrors instead.
        /// </summary>
        public void ADUpdate(ADEntry data, SqliteConnection con)
        {
            UserModel userModel = new UserModel();
            SqliteCommand cmd = con.CreateCommand();
            cmd.CommandText = Queries.SelectUserByLDAP;
            cmd.Parameters.AddWithValue("@LDAPPath", data.LDAPPath);
            cmd.Parameters.AddWithValue("@LoginName", data.SAMAccountName.ToLower());
            try
            {
                SqliteDataReader reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    // With several matching rows the last one is used.
                    while (reader.Read())
                    {
                        userModel = new UserModel(reader, false);
                    }
                }
                reader.Close();
                cmd.Parameters.Clear();
                userModel.Password = "";
                // A null login name means no row was read, so the user is built from the directory
                // entry and inserted.
                if (userModel.Loginname == null)
                {
                    userModel = new UserModel(data);
                    ExecuteAdd(userModel, con);
                }
                else if (userModel.LDAPPath != "")
                {
                    // Roles and Groups are replaced by exactly one ID each, so ExecuteUpdate drops
                    // the user's existing group and role links before writing these.
                    userModel.Roles = new string[] { data.RoleID };
                    userModel.Groups = new string[] { data.GroupID };
                    ExecuteUpdate(userModel.ID, userModel, con);
                }
                else
                {
                    Globals.ADErrors.Add(Strings.OverwriteUserError + userModel.ID);
                    cmd.Dispose();
                    return;
                }
                cmd.Dispose();
            }
            catch (Exception ex)
            {
                cmd.Dispose();
                Globals.ExceptionHandler(ex, Logger.User, Logger.API, "err");
                return;
            }
        }

        /// <summary>
        /// The fixed ID is refused with Forbidden before any connection is opened. Otherwise the
        /// group, organisation and role link rows are removed through the shared command, then the
        /// user row is deleted. Those link deletions run outside the try block, so a failure in
        /// them is not turned into a 500 response here.
        /// </summary>
        public (string, object, HttpStatusCode) Delete(string userID)
        {
            if (userID == "00000000-0000-0000-0000-000000000001")
            {
                return (Strings.AdminDeleteUser, null, HttpStatusCode.Forbidden);
            }
            SqliteConnection con = new ConfigDatabaseConnector().EstablishConnection();
            SqliteCommand cmd = con.CreateCommand();
            Globals.DeleteRel("userG", userID, cmd);
            Globals.DeleteRel("userO", userID, cmd);
            Globals.DeleteRel("userR", userID, cmd);
            cmd.CommandText = Queries.DeleteUser;
            cmd.Parameters.AddWithValue("@userID", userID);
            try
            {
                cmd.ExecuteNonQuery();
                // Success is reported whether or not a row was actually deleted, since the
                // affected-row count is not checked.
                cmd.Parameters.Clear();
                cmd.Dispose();
                con.Close();
                return (Strings.SuccessDeleteUser, null, HttpStatusCode.OK);
            }
            catch (Exception ex)
            {
                cmd.Dispose();
                con.Close();
                Globals.ExceptionHandler(ex, Logger.User, Logger.API, "err");
                return (ex.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        #region Internal Functions
        /// <summary>
        /// Inserts the user row with data.Password written as given, then one link row per group
        /// and per role, then the organisation link through OrganisationService. The command is
        /// reused with cleared parameters for each insert. The connection is closed on both success
        /// and failure, including one passed in by ADUpdate.
        /// </summary>
        private (string, object, HttpStatusCode) ExecuteAdd(UserModel data, SqliteConnection con)
        {
            SqliteCommand cmd = con.CreateCommand();
            cmd.CommandText = Queries.InsertUser + " VALUES (@userID, @Fullname, @Loginname, @Password, @EMail, @LDAPPath, @Named, @Archive, @Enabled);";
            cmd.Parameters.AddWithValue("@userID", data.ID);
            cmd.Parameters.AddWithValue("@Fullname", data.Name);
            cmd.Parameters.AddWithValue("@Loginname", data.Loginname);
            cmd.Parameters.AddWithValue("@Password", data.Password);
            cmd.Parameters.AddWithValue("@EMail", data.EMail ?? "");
            // A null LDAP path is stored as an empty string. ADUpdate relies on a non-empty path
            // to decide whether a directory sync may overwrite a user.
            if(data.LDAPPath == null) { cmd.Parameters.AddWithValue("@LDAPPath", ""); } 
            else { cmd.Parameters.AddWithValue("@LDAPPath", data.LDAPPath);}
            cmd.Parameters.AddWithValue("@Named", data.NamedUser);
            cmd.Parameters.AddWithValue("@Archive", data.Archive);
            cmd.Parameters.AddWithValue("@Enabled", data.Enabled);
            try
            {
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
                // Insert Groups:
                if (data.Groups != null)
                {
                    foreach (string group in data.Groups)
                    {
                        cmd.CommandText = Queries.InsertUserGroupRel;
                        cmd.Parameters.AddWithValue("@UserID", data.ID);
                        cmd.Parameters.AddWithValue("@GroupID", group);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                }
                // Insert Roles:
                if (data.Roles != null)
                {
                    foreach (string role in data.Roles)
                    {
                        cmd.CommandText = Queries.InsertUserRoleRel;
                        cmd.Parameters.AddWithValue("@UserID", data.ID);
                        cmd.Parameters.AddWithValue("@RoleID", role);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                }
                cmd.Dispose();
                OrganisationService organisationService = new OrganisationService();
                // The organisation link is added only after every user, group and role insert has
                // succeeded, on the same connection.
                organisationService.AddType("user", data.ID, con);
                con.Close();
                return (Strings.SuccessAddUser, data, HttpStatusCode.OK);
            }
            catch (Exception ex)
            {
                cmd.Dispose();
                con.Close();
                Globals.ExceptionHandler(ex, Logger.User, Logger.API, "err");
                return (ex.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Rewrites an existing user over the caller's connection, which is left open for the
        /// caller to close. The organisation link is always deleted first and re-added at the end
        /// through AddType. Group and role links are replaced only when the matching array is
        /// non-null.
        /// </summary>
        private (string, object, HttpStatusCode) ExecuteUpdate(string userID, UserModel data, SqliteConnection con)
        {
            SqliteCommand cmd = con.CreateCommand();
            // Groups or roles left out of the data (as for the administrator) keep their links.
            if (data.Groups != null) { Globals.DeleteRel("userG", userID, cmd); }
            Globals.DeleteRel("userO", userID, cmd);
            if (data.Roles != null) { Globals.DeleteRel("userR", userID, cmd); }
            cmd.CommandText = Queries.UpdateUsers;
            // An empty password keeps the UpdateUsers query, which leaves the stored password
            // unchanged. A non-empty one switches to UpdateUsersPassword. It is passed through
            // Base64Decode, then CreateSHA1String with the login name, then CreateSHAHash, and the
            // result is bound.
            if (!string.IsNullOrEmpty(data.Password))
            {
                cmd.CommandText = Queries.UpdateUsersPassword;
                // data.Password is overwritten with the computed value, so the data object
                // returned on success carries that value rather than the input.
                data.Password = EncodingHandler.CreateSHAHash(EncodingHandler.CreateSHA1String(data.Loginname, EncodingHandler.Base64Decode(data.Password), ""));
                cmd.Parameters.AddWithValue("@Password", data.Password);
            }
            cmd.Parameters.AddWithValue("@Fullname", data.Name);
            cmd.Parameters.AddWithValue("@Loginname", data.Loginname);
            cmd.Parameters.AddWithValue("@Email", data.EMail ?? "");
            cmd.Parameters.AddWithValue("@Archive", data.Archive);
            cmd.Parameters.AddWithValue("@Enabled", data.Enabled);
            cmd.Parameters.AddWithValue("@NamedUser", data.NamedUser);
            cmd.Parameters.AddWithValue("@UserID", userID);
            try
            {
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
                // An empty array clears all group links without adding any; a null array leaves
                // the existing links untouched.
                if (data.Groups != null)
                {
                    foreach (string group in data.Groups)
                    {
                        cmd.CommandText = Queries.InsertUserGroupRel;
                        cmd.Parameters.AddWithValue("@UserID", userID);
                        cmd.Parameters.AddWithValue("@GroupID", group);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                }
                // Insert Roles:
                if (data.Roles != null)
                {
                    foreach (string role in data.Roles)
                    {
                        cmd.CommandText = Queries.InsertUserRoleRel;
                        cmd.Parameters.AddWithValue("@UserID", userID);
                        cmd.Parameters.AddWithValue("@RoleID", role);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                }
                OrganisationService organisationService = new OrganisationService();
                organisationService.AddType("user", userID, con);
                cmd.Dispose();
                return (Strings.SuccessUpdateUser, data, HttpStatusCode.OK);
            }
            catch (Exception ex)
            {
                cmd.Dispose();
                Globals.ExceptionHandler(ex, Logger.User, Logger.API, "err");
                return (ex.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Shared by GetGroups and GetRoles: the type string picks the query, the success message
        /// and the model built from each row. Any other type returns BadRequest before a query
        /// runs. On success the content is a List&lt;GroupModel&gt; or a List&lt;RoleModel&gt;,
        /// which GetPermissions relies on when it casts the result.
        /// </summary>
        private (string, object, HttpStatusCode) GetGroupsOrRoles(string type, string userID)
        {
            List<GroupModel> groups = new List<GroupModel>();
            List<RoleModel> roles = new List<RoleModel>();
            string message = "";
            SqliteConnection con = new ConfigDatabaseConnector().EstablishConnection();
            SqliteCommand cmd = con.CreateCommand();
            switch (type)
            {
                case "groups":
                    cmd.CommandText = Queries.SelectUserGroups;
                    message = Strings.SuccessGroupsOfUser;
                    break;
                case "roles":
                    cmd.CommandText = Queries.SelectUserRoles;
                    message = Strings.SuccessRolesOfUser;
                    break;
                // The connection and command opened above are not closed on this path; only
                // "groups" and "roles" are passed by the methods in this class.
                default:
                    return ("Invalid type", null, HttpStatusCode.BadRequest);
            }
            cmd.Parameters.AddWithValue("@userID", userID);
            try
            {
                SqliteDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    if (type == "groups")
                    {
                        groups.Add(new GroupModel(reader, false));
                    }
                    else
                    {
                        roles.Add(new RoleModel(reader, false));
                    }
                }
                reader.Close();
                cmd.Dispose();
                con.Close();
                if (type == "groups")
                {
                    return (message, groups, HttpStatusCode.OK);
                }
                else
                {
                    return (message, roles, HttpStatusCode.OK);
                }
            }
            catch (Exception ex)
            {
                cmd.Dispose();
                con.Close();
                Globals.ExceptionHandler(ex, Logger.User, Logger.API, "err");
                return (ex.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Checks the name, login name and email with Validation and reports every failing field,
        /// not just the first. For example, a bad email alone gives (true, ["EMail"]). On success
        /// the list is null, not empty, so callers must check the flag before using the list.
        /// </summary>
        public (bool, List<string>) ValidateUserData(UserModel data)
        {
            List<string> invalidFields = new List<string>();
            if (!Validation.ValidateFullname(data.Name)) { invalidFields.Add("Name"); }
            if (!Validation.ValidateUsername(data.Loginname)) { invalidFields.Add("Loginname"); }
            if (!Validation.ValidateEmail(data.EMail)) { invalidFields.Add("EMail"); }
            if (invalidFields.Any()) { return (true, invalidFields); }
            return (false, null);
        }

        #endregion
    }
}
