/*
 * Opens connections to an archive database on MSSQL or MySQL, chosen by the Type string, and
 * builds a new archive database with its tables, indices and binary-data schema. Each instance
 * copies the server, port, name, user and decoded password once at construction, either from a
 * given Database record or from Globals.DBInfo, and every method reads those copies.
 * EstablishCreateConnection logs in at server level so the database can be created first.
 * EstablishConnection then targets the named database for table setup and tests. After creation
 * the credentials go to ConfigDatabaseManager to be stored and linked to the default organisation.
 */
using ManagementLib.API;
using ManagementLib.EncodingLib;
using ManagementLib.Models;
using MySql.Data.MySqlClient;
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Net;

namespace ManagementLib
{
    public class ArchiveDatabaseManager : IDisposable
    {
        private bool disposed = false;

        /// <summary>
        /// These fields are copies of the source record's values taken in the constructor, so a
        /// later change to Globals.DBInfo does not update an existing instance.
        /// </summary>
        public string DatabaseID;
        /// <summary>
        /// Port is only placed in MySQL connection strings; MSSQL connections use the server string
        /// alone.
        /// </summary>
        public int Port;
        public string Server;
        /// <summary>
        /// Type is matched case-sensitively against "MSSQL" and "MySQL" in the connection builders,
        /// while the creation steps treat every value other than "MySQL" as MSSQL.
        /// </summary>
        public string Type;
        public string Name;
        public string UserName;
        public string Password;

        public ArchiveDatabaseManager(Database database)
        {
            DatabaseID = database.ID;
            Port = database.Port;
            Server = database.Servername;
            Type = database.Type;
            Name = database.Name;
            UserName = database.Username;
            // The record holds the password in its stored form, so it is passed through
            // DatabaseB64Decode here, and every connection string uses this decoded value.
            Password = EncodingHandler.DatabaseB64Decode(database.Password);
        }

        public ArchiveDatabaseManager()
        {
            // Reads the process-wide current database record, so Globals.DBInfo must be set before
            // this constructor runs.
            Database database = Globals.DBInfo;

            DatabaseID = database.ID;
            Port = database.Port;
            Server = database.Servername;
            Type = database.Type;
            Name = database.Name;
            UserName = database.Username;
            Password = EncodingHandler.DatabaseB64Decode(database.Password);
        }

        /// <summary>
        /// Builds and opens a server-level connection with no database or catalog, so it works
        /// before the archive database exists. Any Type other than the two exact strings returns
        /// null without opening anything. A failure in Open throws to the caller.
        /// </summary>
        public IDbConnection EstablishCreateConnection()
        {
            IDbConnection con;
            switch (Type)
            {
                case "MSSQL":
                    SqlConnectionStringBuilder sb = new SqlConnectionStringBuilder()
                    {
                        DataSource = Server,
                        UserID = UserName,
                        Password = Password
                    };
                    // The connection comes from the provider factory registered under this
                    // invariant name, so GetFactory throws if that provider is not registered.
                    DbProviderFactory mssqlFactory = DbProviderFactories.GetFactory("System.Data.SqlClient");
                    con = mssqlFactory.CreateConnection();
                    con.ConnectionString = sb.ConnectionString;
                    break;
                case "MySQL":
                    MySqlConnectionStringBuilder mySqlSb = new MySqlConnectionStringBuilder()
                    {
                        Server = Server,
                        Port = Convert.ToUInt32(Port),
                        UserID = UserName,
                        Password = Password
                    };
                    DbProviderFactory mySqlFactory = DbProviderFactories.GetFactory("MySql.Data.MySqlClient");
                    con = mySqlFactory.CreateConnection();
                    con.ConnectionString = mySqlSb.ConnectionString;
                    break;
                default:
                    return null;
            }
            con.Open();
            return con;
        }

        /// <summary>
        /// Works like EstablishCreateConnection but adds Name as the initial catalog or database.
        /// Commands on the returned open connection therefore run inside the archive database, and
        /// opening fails if that database does not exist yet.
        /// </summary>
        public IDbConnection EstablishConnection()
        {
            IDbConnection con;
            switch (Type)
            {
                case "MSSQL":
                    SqlConnectionStringBuilder sb = new SqlConnectionStringBuilder()
                    {
                        DataSource = Server,
                        InitialCatalog = Name,
                        UserID = UserName,
                        Password = Password
                    };
                    DbProviderFactory mssqlFactory = DbProviderFactories.GetFactory("System.Data.SqlClient");
                    con = mssqlFactory.CreateConnection();
                    con.ConnectionString = sb.ConnectionString;
                    break;
                case "MySQL":
                    MySqlConnectionStringBuilder mySqlSb = new MySqlConnectionStringBuilder()
                    {
                        Server = Server,
                        Database = Name,
                        Port = Convert.ToUInt32(Port),
                        UserID = UserName,
                        Password = Password
                    };
                    DbProviderFactory mySqlFactory = DbProviderFactories.GetFactory("MySql.Data.MySqlClient");
                    con = mySqlFactory.CreateConnection();
                    con.ConnectionString = mySqlSb.ConnectionString;
                    break;
                default:
                    return null;
            }
            con.Open();
            return con;
        }

        /// <summary>
        /// Reports whether EstablishConnection can open the configured database. For an unknown
        /// Type the null result makes con.State throw, so the catch logs it and returns the same
        /// error response as any connection failure.
        /// </summary>
        public APIResponse TestConnection()
        {
            try
            {
                IDbConnection con = EstablishConnection();
                if (con.State == ConnectionState.Open)
                {
                    // The connection is disposed only on this success path.
                    con.Dispose();
                    return APIResponse.GetAPIResponse(Strings.SuccessCheckDBCon, true, HttpStatusCode.OK);
                }
                return APIResponse.GetAPIResponse(Strings.ErrorCheckDBCon, false, HttpStatusCode.InternalServerError);
            }
            catch (Exception ex)
            {
                Globals.ExceptionHandler(ex, Logger.DatabaseSettings, Logger.API, "err");
                return APIResponse.GetAPIResponse(Strings.ErrorCheckDBCon, false, HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Creates the database named Name, then its main tables and indices, then the binary-data
        /// schema, and finally stores and links the credentials. The connection and command are
        /// created before the try, so a server connection failure throws to the caller instead of
        /// returning a response.
        /// </summary>
        public APIResponse CreateArchiveDatabase()
        {
            IDbConnection con = EstablishCreateConnection();
            IDbCommand com = con.CreateCommand();
            com.CommandType = CommandType.Text;
            // Name is put into the CREATE text by string replacement, not as a parameter, so it
            // must pass this check before any SQL runs.
            if (!Globals.DBCreationQueryIsValid(Name))
            {
                Console.WriteLine("invalid sql command");
                com.Dispose();
                con.Close();
                return APIResponse.GetAPIResponse(Strings.ErrorDBCreation, null, HttpStatusCode.InternalServerError);
            }
            try
            {
                com.CommandText = Queries.CreateDB.Replace("@DBName", Name);
                com.ExecuteNonQuery();
                com.Dispose();
                // The server-level connection is closed and a database-scoped one opened, so the
                // following table queries run inside the newly created database.
                con.Close();
                con = EstablishConnection();
                com = con.CreateCommand();
                com.CommandText = Queries.CreateTableQuery;
                com.ExecuteNonQuery();
                // Any Type other than "MySQL" takes the MSSQL branch here.
                if (Type == "MySQL")
                {
                    com.CommandText = Queries.MySQLMetadataQuery;
                    com.ExecuteNonQuery();
                    com.CommandText = Queries.MySQLMainIndices;
                    com.ExecuteNonQuery();
                }
                else
                {
                    com.CommandText = Queries.MSSQLMetadataQuery;
                    com.ExecuteNonQuery();
                    com.CommandText = Queries.MSSQLMainIndices;
                    com.ExecuteNonQuery();
                }
                com.Dispose();
                // Runs on the still-open database connection, before it is closed.
                CreateBinaryDB(con);
                con.Close();

                // Password here is the decoded value. SaveDBCredentials encodes it before storage
                // and assigns a new ID, which becomes this instance's DatabaseID.
                ConfigDatabaseManager manager = new ConfigDatabaseManager();
                Database credentials = new Database
                {
                    Name = Name,
                    Servername = Server,
                    Type = Type,
                    Port = Port,
                    Username = UserName,
                    Password = Password
                };
                DatabaseID = manager.SaveDBCredentials(credentials);

                // SaveDBCredentials returns an empty string on failure.
                if (string.IsNullOrEmpty(DatabaseID))
                {
                    return APIResponse.GetAPIResponse(Strings.ErrorDBCreation, null, HttpStatusCode.InternalServerError);
                }

                // No organisation ID is passed, so the link goes to the default organisation. A
                // link failure still returns the new ID along with the error message.
                if (manager.LinkOrganisationWithDB(DatabaseID))
                {
                    return APIResponse.GetAPIResponse(Strings.SuccessCreateDB, DatabaseID, HttpStatusCode.OK);
                }
                return APIResponse.GetAPIResponse(Strings.ErrorLinkingDBOrganisation, DatabaseID, HttpStatusCode.InternalServerError);
            }
            catch (Exception e)
            {
                // Errors from any step, including saving credentials, are logged and their message
                // is returned. Steps that already ran are not undone.
                Logger.EventViewLog(Logger.defaultSource, e.ToString(), EventLogEntryType.Error, Logger.DatabaseSettings, Logger.API);
                com.Dispose();
                con.Close();
                return APIResponse.GetAPIResponse(e.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        public void CreateBinaryDB(IDbConnection con)
        {
            IDbCommand com = con.CreateCommand();
            com.CommandText = Queries.CreateBinaryDB.Replace("@DBName", Name);
            com.ExecuteNonQuery();
            if (Type == "MySQL")
            {
                com.CommandText = Queries.MySQLDataQuery.Replace("@DBName", Name);
                com.ExecuteNonQuery();
                com.CommandText = Queries.MySQLFileTextQuery.Replace("@DBName", Name);
                com.ExecuteNonQuery();
                com.CommandText = Queries.MySQLPreviewQuery.Replace("@DBName", Name);
                com.ExecuteNonQuery();
                com.CommandText = Queries.MySQLBinIndices.Replace("@DBName", Name);
                com.ExecuteNonQuery();
            }
            else
            {
                com.CommandText = Queries.MSSQLDataQuery.Replace("@DBName", Name);
                com.ExecuteNonQuery();
                com.CommandText = Queries.MSSQLFileTextQuery.Replace("@DBName", Name);
                com.ExecuteNonQuery();
                com.CommandText = Queries.MSSQLPreviewQuery.Replace("@DBName", Name);
                com.ExecuteNonQuery();
                com.CommandText = Queries.MSSQLBinIndices.Replace("@DBName", Name);
                com.ExecuteNonQuery();
            }
            com.Dispose();
        }

        public bool BinaryDBExists(IDbConnection con, int year = -1)
        {
            // A year of -1 means the current year. The checked name is Name, then "_BinaryData_",
            // then the year, so Name "Archive" with year Y gives "Archive_BinaryData_Y".
            year = year == -1 ? DateTime.Now.Year : year;
            string xquery;
            if (Type == "MySQL")
            {
                // Returns one row when the schema exists and none otherwise.
                xquery = "SELECT SCHEMA_NAME FROM INFORMATION_SCHEMA.SCHEMATA WHERE SCHEMA_NAME = @DBName";
            }
            else
            {
                // Selects 1 only when DB_ID finds the database; otherwise the batch yields no
                // rows.
                xquery = "IF DB_ID(@DBName) IS NOT NULL SELECT 1;";
            }
            IDbCommand com = con.CreateCommand();
            com.CommandText = xquery;
            Globals.AddParam(com, "@DBName", $"{Name}_BinaryData_{year}");
            // ExecuteReader runs before the try, so a query failure reaches the caller instead of
            // returning false.
            IDataReader r = com.ExecuteReader();
            bool res = false;
            try
            {
                // Any row at all means the database exists.
                while (r.Read())
                {
                    res = true;
                }
                r.Close();
                com.Parameters.Clear();
                com.Dispose();
                return res;
            }
            catch (Exception e)
            {
                r.Close();
                com.Dispose();
                Logger.EventViewLog(Logger.defaultSource, e.ToString(), EventLogEntryType.Error, Logger.DatabaseSettings, Logger.API);
                return false;
            }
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
