using Microsoft.Data.Sqlite;
using System;
using System.Configuration;
using System.IO;

namespace ManagementService
{
    /// <summary>
    /// Opens the SQLite configuration database named in the program's settings, creating it from
    /// the shipped schema when the file is missing.
    /// </summary>
    public class ConfigDatabaseConnector : IDisposable
    {
        public SqliteConnection EstablishConnection()
        {
            string path = ConfigurationManager.AppSettings["ConfigDatabase"];
            bool create = !File.Exists(path);
            SqliteConnection con = new SqliteConnection("Data Source=" + path);
            con.Open();
            if (create)
            {
                using (SqliteCommand cmd = con.CreateCommand())
                {
                    cmd.CommandText = File.ReadAllText(ConfigurationManager.AppSettings["ConfigDatabaseSchema"]);
                    cmd.ExecuteNonQuery();
                }
            }
            return con;
        }

        public void Dispose() { }
    }
}
