using System;
using System.Data.SqlClient;
using System.Security.Cryptography;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using ManagementLib;

namespace ManagementLib.Models
{
    /// <summary>
    /// Licence record read from SQLite. Key is loaded only on request, so it stays null in ordinary
    /// reads.
    /// </summary>
    public class LicenseModel
    {
        public string CustomerName { get; set; }
        public string ServerName { get; set; }
        public string SerialNumber { get; set; }
        public int NamedUser { get; set; }
        public int ConcurrentUser { get; set; }
        public int Categories { get; set; }
        public DateTime Expiration { get; set; }
        public string Hash { get; set; }
        public string Key { get; set; }
        public string Version { get; set; }
        public string Error { get; set; }

        public string[] NamedUserIDs { get; set; }

        public LicenseModel(SqliteDataReader reader, bool incKey = false)
        {
            CustomerName = Globals.GetStringSql(reader, 0);
            ServerName = Globals.GetStringSql(reader, 1);
            SerialNumber = Globals.GetStringSql(reader, 2);
            NamedUser = Globals.GetIntSql(reader, 3);
            ConcurrentUser = Globals.GetIntSql(reader, 4);
            Categories = Globals.GetIntSql(reader, 5);
            Expiration = Globals.GetDateTimeSql(reader, 6);
            Hash = Globals.GetStringSql(reader, 7);
            // Version is at column 9, after Key at 8, so the select list must return all ten
            // columns even when incKey is false.
            Version = Globals.GetStringSql(reader, 9);
            if (incKey)
            {
                // Key is read only when incKey is set.
                Key = Globals.GetStringSql(reader, 8);
            }
        }

        public LicenseModel() { }
    }

    /// <summary>
    /// Uploaded file, with FileData carried as a string.
    /// </summary>
    public class LicenseUpload { 
        public string FileName { get; set; }
        public string FileSize { get; set; }
        public string FileType { get; set; }
        public string FileData { get; set; }
    }
}
