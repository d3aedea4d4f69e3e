using ManagementLib.Models;
using ManagementLib.Services;
using ManagementService;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace ManagementLib
{
    /// <summary>
    /// Process-wide state and the small database helpers shared by the services.
    /// </summary>
    public static class Globals
    {
        public static string DefaultOrganisation;
        public static Database DBInfo;
        public static Version SystemVersion = typeof(Globals).Assembly.GetName().Version;

        /// <summary>
        /// Session length in minutes, as stored in the Config table.
        /// </summary>
        public static int sessionTimeout => new InternalService().GetSessionTimeout();

        public static Dictionary<string, InternalAuthModel> InternalUser = new Dictionary<string, InternalAuthModel>();
        public static Dictionary<string, UserAPIModel> LoggedUser = new Dictionary<string, UserAPIModel>();
        public static List<string> ADErrors = new List<string>();

        private static readonly Dictionary<string, string> SelectQueries = new Dictionary<string, string>
        {
            { "GroupRoles", Queries.SelectGroupRoles },
            { "OrganisationGroups", Queries.SelectOrgGroups },
            { "OrganisationRoles", Queries.SelectOrgRoles },
            { "OrganisationUsers", Queries.SelectOrgUserIDs },
            { "RoleCategories", Queries.SelectCategoriesOfRole },
            { "RolePermissions", Queries.SelectRolePermRel },
            { "UserGroups", Queries.SelectUserGroupIDs },
            { "UserRoles", Queries.SelectUserRoleIDs }
        };

        private static readonly Dictionary<string, string> DeleteQueries = new Dictionary<string, string>
        {
            { "groupO", Queries.DeleteGroupOrgRel },
            { "groupR", Queries.DeleteGroupRoleRel },
            { "groupU", Queries.DeleteGroupUserRel },
            { "orgDB", Queries.DeleteOrgDBRel },
            { "orgG", Queries.DeleteOrgGroupRel },
            { "orgR", Queries.DeleteOrgRoleRel },
            { "orgU", Queries.DeleteOrgUserRel },
            { "roleC", Queries.DeleteRoleCatRel },
            { "roleG", Queries.DeleteRoleGroupRel },
            { "roleO", Queries.DeleteRoleOrgRel },
            { "roleP", Queries.DeleteRolePermRel },
            { "roleU", Queries.DeleteRoleUserRel },
            { "userG", Queries.DeleteUserGroupRel },
            { "userO", Queries.DeleteUserOrgRel },
            { "userR", Queries.DeleteUserRoleRel }
        };

        public static void AddParam(IDbCommand cmd, string name, object value)
        {
            IDbDataParameter param = cmd.CreateParameter();
            param.ParameterName = name;
            param.Value = value ?? DBNull.Value;
            cmd.Parameters.Add(param);
        }

        public static string GetStringSql(IDataReader reader, int index)
        {
            if (reader.IsDBNull(index))
                return null;
            object value = reader.GetValue(index);
            return value is byte[] bytes ? Encoding.UTF8.GetString(bytes) : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static int GetIntSql(IDataReader reader, int index)
        {
            return reader.IsDBNull(index) ? 0 : Convert.ToInt32(reader.GetValue(index), CultureInfo.InvariantCulture);
        }

        public static short GetShortSql(IDataReader reader, int index)
        {
            return reader.IsDBNull(index) ? (short)0 : Convert.ToInt16(reader.GetValue(index), CultureInfo.InvariantCulture);
        }

        public static bool GetBoolSql(IDataReader reader, int index)
        {
            if (reader.IsDBNull(index))
                return false;
            object value = reader.GetValue(index);
            if (value is string text)
                return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
            return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        public static DateTime GetDateTimeSql(IDataReader reader, int index)
        {
            return reader.IsDBNull(index) ? DateTime.MinValue : Convert.ToDateTime(reader.GetValue(index), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A right granted by any of a user's roles stays granted.
        /// </summary>
        public static int CheckForOverride(int current, int next)
        {
            return current == 1 ? 1 : next;
        }

        public static List<string> SelectIDs(string relation, string id, SqliteConnection con = null)
        {
            List<string> ids = new List<string>();
            bool openedCon = con == null;
            if (openedCon)
                con = new ConfigDatabaseConnector().EstablishConnection();
            SqliteCommand cmd = con.CreateCommand();
            cmd.CommandText = SelectQueries[relation];
            cmd.Parameters.AddWithValue(ParameterOf(cmd.CommandText), id);
            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                    ids.Add(reader.GetString(0));
            }
            cmd.Dispose();
            if (openedCon)
                con.Close();
            return ids;
        }

        public static void DeleteRel(string relation, string id, SqliteCommand cmd)
        {
            cmd.CommandText = DeleteQueries[relation];
            cmd.Parameters.AddWithValue(ParameterOf(cmd.CommandText), id);
            cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
        }

        private static string ParameterOf(string query)
        {
            return Regex.Match(query, @"@\w+").Value;
        }

        public static void ExceptionHandler(Exception ex, int eventID, short category, string type = "")
        {
            Logger.EventViewLog(Logger.defaultSource, ex.ToString(),
                type == "err" ? EventLogEntryType.Error : EventLogEntryType.Warning, eventID, category);
        }

        public static bool IsCategoryEmpty(IDbConnection con, string id, string type)
        {
            IDbCommand cmd = con.CreateCommand();
            cmd.CommandText = "SELECT COUNT(*) FROM Document WHERE CategoryID = @ID";
            AddParam(cmd, "@ID", id);
            bool empty = Convert.ToInt64(cmd.ExecuteScalar()) == 0;
            cmd.Dispose();
            return empty;
        }

        public static string ParseAttributeVisibility(AttributeVisibility visibility)
        {
            return (visibility.DocumentList ? "1" : "0") + (visibility.DocumentDialogue ? "1" : "0") + (visibility.ExtendedSearch ? "1" : "0");
        }

        /// <summary>
        /// The name is spliced into CREATE DATABASE, so only letters, digits and underscores pass.
        /// </summary>
        public static bool DBCreationQueryIsValid(string name)
        {
            return !string.IsNullOrEmpty(name) && Regex.IsMatch(name, @"^\w+$", RegexOptions.ECMAScript);
        }

        /// <summary>
        /// Keeps the uploaded logo's file name as the Setting "Logo" of the Config table.
        /// </summary>
        public static bool NotifyArchiveLogo(LogoModel data, bool delete = false)
        {
            SqliteConnection con = new ConfigDatabaseConnector().EstablishConnection();
            SqliteCommand cmd = con.CreateCommand();
            try
            {
                cmd.CommandText = Queries.DelConfigSetting;
                cmd.Parameters.AddWithValue("@Setting", "Logo");
                cmd.ExecuteNonQuery();
                if (!delete)
                {
                    cmd.CommandText = "INSERT INTO Config VALUES(@Setting, @Value)";
                    cmd.Parameters.AddWithValue("@Value", data.FileName);
                    cmd.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex, Logger.Internal, Logger.API, "err");
                return false;
            }
            finally
            {
                cmd.Dispose();
                con.Close();
            }
        }

        /// <summary>
        /// Checks an action against the licence that LicenseService.Init validated and left in the
        /// process environment.
        /// </summary>
        public static (bool, string) ValidateLicenseRequest(string action, string license = "", int callBy = -1)
        {
            string version = Environment.GetEnvironmentVariable("Version");
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("Hash")) || string.IsNullOrEmpty(version))
                return (false, Strings.LicenseNotFound);
            if (version != "DEV" && (!Version.TryParse(version, out Version licenseVersion) ||
                licenseVersion.Major != SystemVersion.Major || licenseVersion.Minor != SystemVersion.Minor))
                return (false, Strings.ErrorLicenseVersionMismatch);

            int.TryParse(Environment.GetEnvironmentVariable("NamedUser"), out int namedUsers);
            // A count of -1 means the count failed: it refuses the action.
            bool Below(int count, int limit) => count >= 0 && count < limit;
            switch (action)
            {
                case "Category":
                    int.TryParse(Environment.GetEnvironmentVariable("Categories"), out int categories);
                    return Below(new CategoryService().CountCategories(), categories) ? (true, "") : (false, Strings.LicenseNotFound);
                case "existingNamedUser":
                    return Below(new UserService().CountNamedUser(), namedUsers) ? (true, "") : (false, Strings.ErrorNamedUserViolation);
                case "updateUser":
                    UserService userService = new UserService();
                    if (callBy != 1 || userService.CountNamedUser(license) == 1 || Below(userService.CountNamedUser(), namedUsers))
                        return (true, "");
                    return (false, Strings.ErrorNamedUserViolation);
                default:
                    return (true, "");
            }
        }
    }
}
