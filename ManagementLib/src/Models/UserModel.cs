/*
 * Defines the user, user-permission and database models, built from SQLite query rows by column
 * position. UserModel holds editable user data and can also be created from an ADEntry when
 * importing from the directory. UserAPIModel carries an ID, flags and integer permission fields,
 * and can be preset as the system user. Database holds connection settings, and reads credentials
 * only when asked to. Each reader constructor expects the caller's SELECT to return its columns in
 * exactly the order the constructor reads them.
 */
using ManagementService;
using Microsoft.Data.Sqlite;
using System;
using System.Data;

namespace ManagementLib.Models
{
    public class UserModel : SimpleGeneralModel
    {
        public string Loginname { get; set; }
        public string Password { get; set; }
        public string EMail { get; set; }
        public string LDAPPath { get; set; }
        public bool Archive { get; set; }
        public bool Enabled { get; set; }
        public int NamedUser { get; set; }
        public string[] Groups { get; set; }
        public string[] Roles { get; set; }

        public UserModel() { }

        /// <summary>
        /// In simple mode only ID and Name are read, from columns 0 and 1. Otherwise columns 0, 1,
        /// 2, 4, 5, 6, 7 and 8 are read, and column 3 is skipped.
        /// </summary>
        public UserModel(SqliteDataReader reader, bool simple = false)
        {
            if (simple)
            {
                ID = reader.GetString(0);
                Name = reader.GetString(1);
            }
            else
            {
                // Mail and LDAP path are the only columns checked for NULL. A database NULL in
                // either becomes an empty string rather than null.
                string mail = ""; string ldapPath = "";

                if (!reader.IsDBNull(4))
                    mail = reader.GetString(4);
                if (!reader.IsDBNull(5))
                    ldapPath = reader.GetString(5);

                ID = reader.GetString(0);
                Name = reader.GetString(1);
                Loginname = reader.GetString(2);
                EMail = mail;
                LDAPPath = ldapPath;
                // Columns 0 to 2 and 6 to 8 are read without a NULL check, so a NULL in any of
                // them makes the reader call throw.
                NamedUser = reader.GetInt32(6);
                Archive = reader.GetBoolean(7);
                Enabled = reader.GetBoolean(8);
            }
        }

        public UserModel(ADEntry data)
        {
            // A fresh GUID is generated on every call, so importing the same directory entry twice
            // gives two different IDs.
            ID = Guid.NewGuid().ToString();
            Loginname = data.SAMAccountName;
            // DisplayName wins unless it is null or empty, in which case the entry's Name is used.
            // For example, DisplayName "" with Name "svc01" gives Name "svc01".
            Name = String.IsNullOrEmpty(data.DisplayName) ? data.Name : data.DisplayName;
            Password = "";
            LDAPPath = data.LDAPPath;
            EMail = data.EMail;
            Enabled = data.Enabled;
            Archive = true;
            NamedUser = 0;
            // Groups and Roles each become a single-element array holding the entry's GroupID or
            // RoleID, even when that value is null.
            Groups = new string[] { data.GroupID };
            Roles = new string[] { data.RoleID };
        }
    }

    public class UserAPIModel : GeneralModel
    {
        public bool Archive { get; set; }
        public bool Enabled { get; set; }
        public int NamedUser { get; set; }
        public string LDAPPath { get; set; }

        public int AddCategory { get; set; }
        public int AddAttribute { get; set; }
        public int ViewDocument { get; set; }
        public int DownloadDocument { get; set; }
        public int AlterDocument { get; set; }
        public int ViewHistory { get; set; }
        public int UploadDocument { get; set; }
        public int DeleteDocument { get; set; }
        public int DeleteDocumentPermanent { get; set; }
        public int ViewDeletedDocuments { get; set; }
        public int RestoreDocument { get; set; }
        public int ArchiveDocument { get; set; }
        public int AddAnnotation { get; set; }
        public int EditLinks { get; set; }
        public int ViewLinks { get; set; }
        public int MoveDocument { get; set; }
        public int Static { get; set; }
        public int ResetIndex { get; set; }
        public int GlobalSearch { get; set; }
        public string[] CategoryIDs { get; set; }
        public string[] PermissionIDs { get; set; }
        public string[] RoleIDs { get; set; }
        public string[] GroupIDs { get; set; }

        /// <summary>
        /// Reads only ID, archive, enabled, named-user and LDAP path from columns 0 to 4. The
        /// permission fields keep their default 0 and the ID arrays stay null. LDAPPath has no NULL
        /// check here.
        /// </summary>
        public UserAPIModel(SqliteDataReader reader)
        {
            ID = reader.GetString(0);
            Archive = reader.GetBoolean(1);
            Enabled = reader.GetBoolean(2);
            NamedUser = reader.GetInt32(3);
            LDAPPath = reader.GetString(4);
        }

        /// <summary>
        /// With isSystem true, the ID is "SYSTEM", NamedUser is 2 and each of the 19 permission
        /// fields is set to 1, while the ID arrays stay null. With false, nothing is assigned.
        /// </summary>
        public UserAPIModel(bool isSystem)
        {
            if (isSystem)
            {
                ID = "SYSTEM";
                Archive = true;
                Enabled = true;
                NamedUser = 2;
                AddCategory = 1;
                AddAttribute = 1;
                ViewDocument = 1;
                ViewDeletedDocuments = 1;
                AlterDocument = 1;
                DownloadDocument = 1;
                ViewHistory = 1;
                UploadDocument = 1;
                DeleteDocumentPermanent = 1;
                DeleteDocument = 1;
                RestoreDocument = 1;
                ArchiveDocument = 1;
                AddAnnotation = 1;
                EditLinks = 1;
                ViewLinks = 1;
                MoveDocument = 1;
                Static = 1;
                ResetIndex = 1;
                GlobalSearch = 1;
            }
        }
        public UserAPIModel() { }
    }

    public class Database : GeneralModel
    {
        public int Port { get; set; }
        public string Servername { get; set; }
        public string Type { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// With onlyID, just column 0 is read. Otherwise, columns 0 to 4 give ID, name, port, type
        /// and server name, and a NULL port leaves Port at 0. Username and Password come from
        /// columns 5 and 6 only when skipCredentials is false. Because it defaults to true,
        /// credentials stay null unless the caller asks for them.
        /// </summary>
        public Database(SqliteDataReader reader, bool onlyID = false, bool skipCredentials = true)
        {
            if (onlyID)
            {
                ID = reader.GetString(0);
            }
            else
            {
                ID = reader.GetString(0);
                Name = reader.GetString(1);
                if (!reader.IsDBNull(2))
                    Port = reader.GetInt32(2);
                Type = reader.GetString(3);
                Servername = reader.GetString(4);
                if (!skipCredentials)
                {
                    Username = reader.GetString(5);
                    Password = reader.GetString(6);
                }
            }
        }

        public Database() { }
    }
}
