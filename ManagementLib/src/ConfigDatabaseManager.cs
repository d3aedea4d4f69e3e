/*
 * Stores and reads archive database records and their organisation links in a local SQLite
 * configuration database reached through ConfigDatabaseConnector. Each method opens its own
 * connection, runs one parameterised query from Queries, closes the connection and wraps the
 * outcome in an APIResponse, a string ID or a bool. Saving or updating a record also replaces
 * Globals.DBInfo, which ArchiveDatabaseManager's parameterless constructor reads. UpdateDatabase
 * first proves the new settings through ArchiveDatabaseManager, logging in at server level and
 * then to the named database. It writes the row only when both checks succeed.
 */
using ManagementService;
using ManagementLib.API;
using ManagementLib.EncodingLib;
using ManagementLib.Models;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Net;

namespace ManagementLib
{
    public class ConfigDatabaseManager : IDisposable
    {
        /// <summary>
        /// One connector serves each manager, and every method asks it for a new SQLite connection.
        /// </summary>
        private readonly ConfigDatabaseConnector _connector = new ConfigDatabaseConnector();
        private bool disposed = false;

        /// <summary>
        /// Picks one query by precedence: with no filters it lists all records; otherwise
        /// databaseID wins over organisationID, which wins over defaultDB. Listing all and the
        /// default query force skipCredentials to false, so those rows are read with credentials,
        /// while the ID and organisation lookups use the caller's flag. No matching rows still
        /// gives a success response with an empty list.
        /// </summary>
        public APIResponse GetDatabase(string databaseID = "", string organisationID = "", bool defaultDB = false, bool skipCredentials = true)
        {
            List<Database> result = new List<Database>();
            // The connection is opened before the try, so a failure to open it throws to the
            // caller.
            SqliteConnection con = _connector.EstablishConnection();
            SqliteCommand com = con.CreateCommand();
            if (databaseID == "" && organisationID == "" && !defaultDB)
            {
                com.CommandText = Queries.SelectDBList;
                skipCredentials = false;
            }
            else if (databaseID != "")
            {
                com.CommandText = Queries.SelectSpecificDB;
                com.Parameters.AddWithValue("@databaseID", databaseID);
            }
            else if (organisationID != "")
            {
                com.CommandText = Queries.SelectDBByOrganisationID;
                com.Parameters.AddWithValue("@OrganisationID", organisationID);
            }
            else if (defaultDB)
            {
                com.CommandText = Queries.SelectDefaultDB;
                skipCredentials = false;
            }

            try
            {
                SqliteDataReader r = com.ExecuteReader();
                if (r.HasRows)
                {
                    while (r.Read())
                    {
                        var database = new Database(r, false, skipCredentials);
                        result.Add(database);
                    }
                }
                r.Close();
                con.Close();
                return APIResponse.GetAPIResponse(Strings.SuccessDBInfo, result, HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                // The connection is closed only if it is not already closed, since the failure may
                // come after the earlier Close.
                if (con.State != ConnectionState.Closed)
                {
                    con.Close();
                }
                Logger.EventViewLog(Logger.defaultSource, e.ToString(), EventLogEntryType.Error, Logger.DatabaseSettings, Logger.API);
                return APIResponse.GetAPIResponse(e.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Inserts a record under a fresh GUID and returns that ID, or an empty string on any
        /// failure. It changes the caller's object: ID is overwritten and Password is replaced by
        /// its encoded form.
        /// </summary>
        public string SaveDBCredentials(Database dbData)
        {
            SqliteConnection con = _connector.EstablishConnection();

            dbData.ID = Guid.NewGuid().ToString();
            // Base64Encode is applied twice. This stored form is what ArchiveDatabaseManager's
            // constructors later pass through DatabaseB64Decode once this record becomes
            // Globals.DBInfo.
            dbData.Password = EncodingHandler.Base64Encode(
                EncodingHandler.Base64Encode(dbData.Password));

            SqliteCommand com = con.CreateCommand();
            com.CommandText = Queries.InsertCredentials;
            try
            {
                com.Parameters.AddWithValue("@DatabaseID", dbData.ID);
                com.Parameters.AddWithValue("@DBName", dbData.Name);
                // Only MySQL records keep a port; others store an empty string, which matches
                // MSSQL connections that use no port.
                if (dbData.Type == "MySQL")
                {
                    com.Parameters.AddWithValue("@DBPort", dbData.Port);
                }
                else
                {
                    com.Parameters.AddWithValue("@DBPort", "");
                }
                com.Parameters.AddWithValue("@DBType", dbData.Type);
                com.Parameters.AddWithValue("@DBServername", dbData.Servername);
                com.Parameters.AddWithValue("@DBUsername", dbData.Username);
                com.Parameters.AddWithValue("@encodedPassword", dbData.Password);
                com.ExecuteNonQuery();
                com.Parameters.Clear();
                com.Dispose();
                con.Close();
                // The saved record, with its encoded password, becomes the current database for
                // later parameterless ArchiveDatabaseManager instances.
                Globals.DBInfo = dbData;
                return dbData.ID;
            }
            catch (Exception e)
            {
                if (con.State != ConnectionState.Closed)
                {
                    con.Close();
                }
                Logger.EventViewLog(Logger.defaultSource, e.ToString(), EventLogEntryType.Error, Logger.DatabaseSettings, Logger.API);
                return "";
            }
        }

        /// <summary>
        /// An empty OrganisationID falls back to Globals.DefaultOrganisation. An empty DatabaseID
        /// skips the insert but still returns true, so only an exception returns false.
        /// </summary>
        public bool LinkOrganisationWithDB(string DatabaseID, string OrganisationID = "")
        {
            if (string.IsNullOrEmpty(OrganisationID)) OrganisationID = Globals.DefaultOrganisation;
            SqliteConnection con = _connector.EstablishConnection();
            SqliteCommand com = con.CreateCommand();
            try
            {
                if (!string.IsNullOrEmpty(DatabaseID))
                {
                    com.CommandText = Queries.InsertOrgDBRel;
                    com.Parameters.AddWithValue("@OrganisationID", OrganisationID);
                    com.Parameters.AddWithValue("@DatabaseID", DatabaseID);
                    com.ExecuteNonQuery();
                    com.Parameters.Clear();
                }
                com.Dispose();
                con.Close();
                return true;
            }
            catch (Exception e)
            {
                Logger.EventViewLog(Logger.defaultSource, e.ToString(), EventLogEntryType.Error, Logger.DatabaseSettings, Logger.API);
                com.Dispose();
                con.Close();
                return false;
            }
        }

        /// <summary>
        /// Validates and saves new settings for the record databaseID. dbData.Password must already
        /// be in the stored encoded form, because ArchiveDatabaseManager decodes it and the row is
        /// then written with it unchanged.
        /// </summary>
        public APIResponse UpdateDatabase(string databaseID, Database dbData)
        {
            // Settings identical to the current Globals.DBInfo are rejected as no change with 400.
            // The password is compared in its stored form.
            if (dbData.Servername == Globals.DBInfo.Servername &&
                dbData.Port == Globals.DBInfo.Port &&
                dbData.Type == Globals.DBInfo.Type &&
                dbData.Name == Globals.DBInfo.Name &&
                dbData.Password == Globals.DBInfo.Password &&
                dbData.Username == Globals.DBInfo.Username)
            {
                return APIResponse.GetAPIResponse(
                    Strings.WarningNoChanges, null, HttpStatusCode.BadRequest);
            }

            bool conectionWithCreds = true;
            ArchiveDatabaseManager adm = new ArchiveDatabaseManager(dbData);
            try
            {
                // The server-level login runs first, so a bad host or bad credentials get the
                // type-specific credentials message. An unknown Type returns null, and the
                // exception that follows also lands in this catch.
                IDbConnection con = adm.EstablishCreateConnection();
                if (con.State != ConnectionState.Open)
                {
                    conectionWithCreds = false;
                }
                con.Close();
                con.Dispose();
            }
            catch (Exception)
            {
                adm.Dispose();
                if (dbData.Type == "MySQL")
                {
                    return APIResponse.GetAPIResponse(
                        Strings.InvalidDBConnectionCredentialsMYSQL,
                        null, HttpStatusCode.BadRequest);
                }
                return APIResponse.GetAPIResponse(
                    Strings.InvalidDBConnectionCredentialsMSSQL,
                    null, HttpStatusCode.BadRequest);
            }

            if (!conectionWithCreds)
            {
                if (dbData.Type == "MySQL")
                {
                    return APIResponse.GetAPIResponse(
                        Strings.InvalidDBConnectionCredentialsMYSQL,
                        null, HttpStatusCode.BadRequest);
                }
                return APIResponse.GetAPIResponse(
                    Strings.InvalidDBConnectionCredentialsMSSQL,
                    null, HttpStatusCode.BadRequest);
            }

            try
            {
                // The second check adds the database name, so working credentials with a missing
                // or unreachable database get the generic connection message.
                IDbConnection con = adm.EstablishConnection();
                if (con.State != ConnectionState.Open)
                {
                    conectionWithCreds = false;
                }
                con.Close();
                con.Dispose();
            }
            catch (Exception)
            {
                adm.Dispose();
                return APIResponse.GetAPIResponse(
                    Strings.InvalidDBConnection,
                    null, HttpStatusCode.BadRequest);
            }

            if (!conectionWithCreds)
            {
                return APIResponse.GetAPIResponse(
                    Strings.InvalidDBConnection,
                    null, HttpStatusCode.BadRequest);
            }

            // This point is reached only after both checks opened a connection.
            SqliteConnection con2 = _connector.EstablishConnection();
            SqliteCommand com = con2.CreateCommand();
            com.CommandText = Queries.UpdateDB;
            try
            {
                com.Parameters.AddWithValue("@DBName", dbData.Name);
                // Unlike SaveDBCredentials, this writes the port for every Type and stores the
                // password as received.
                com.Parameters.AddWithValue("@DBPort", dbData.Port);
                com.Parameters.AddWithValue("@DBType", dbData.Type);
                com.Parameters.AddWithValue("@DBServer", dbData.Servername);
                com.Parameters.AddWithValue("@DBUsername", dbData.Username);
                com.Parameters.AddWithValue("@DBPassword", dbData.Password);
                com.Parameters.AddWithValue("@DatabaseID", databaseID);
                com.ExecuteNonQuery();
                com.Parameters.Clear();
                com.Dispose();
                con2.Close();
                // The updated settings become the current database for later parameterless
                // ArchiveDatabaseManager instances.
                Globals.DBInfo = dbData;
                return APIResponse.GetAPIResponse(Strings.SuccessUpdateDB, null, HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                if (con2.State != ConnectionState.Closed)
                {
                    con2.Close();
                }
                Logger.EventViewLog(Logger.defaultSource, e.ToString(), EventLogEntryType.Error, Logger.DatabaseSettings, Logger.API);
                return APIResponse.GetAPIResponse(e.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        public APIResponse DeleteDatabase()
        {
            return APIResponse.GetAPIResponse("nice try.", null, HttpStatusCode.OK);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
            }
            disposed = true;
        }
    }
}
