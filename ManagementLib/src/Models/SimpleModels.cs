using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Data.Sqlite;
using System.Data.Common;

namespace ManagementLib.Models
{
    /// <summary>
    /// Organisation with its member IDs. Only Databases is filled from the database; the other
    /// lists start empty for the caller to fill.
    /// </summary>
    public class OrganisationModel : GeneralModel
    {
        public List<String> Groups { get; set; }
        public List<String> Roles { get; set; }
        public List<String> Users { get; set; }
        public List<String> Databases { get; set; }

        /// <summary>
        /// The caller supplies database IDs already gathered for this organisation. The list is
        /// stored as given, not copied.
        /// </summary>
        public OrganisationModel(SqliteDataReader reader, List<String> dbIDs)
        {
            ID = reader.GetString(0);
            Name = reader.GetString(1);
            Description = reader.GetString(2);
            Databases = dbIDs;
            Roles = new List<String>();
            Groups = new List<String>();
            Users = new List<String>();
        }

        /// <summary>
        /// Single-database form: column 3 holds that one database ID.
        /// </summary>
        public OrganisationModel(SqliteDataReader reader)
        {
            // reader.GetString throws on NULL, so Description must not be NULL in these rows.
            ID = reader.GetString(0);
            Name = reader.GetString(1);
            Description = reader.GetString(2);

            Databases = new List<String> { reader.GetString(3) };
            Roles = new List<String>();
            Groups = new List<String>();
            Users = new List<String>();
        }

        public OrganisationModel() { }
    }
    public class GroupModel : SimpleGeneralModelDescription
    {
        public String[] Roles { get; set; }

        /// <summary>
        /// With onlyID, only column 0 is read, so ID-only queries are accepted.
        /// </summary>
        public GroupModel(SqliteDataReader reader, bool onlyID = false)
        {
            if (onlyID)
            {
                ID = reader.GetString(0);
            }
            else
            {
                ID = reader.GetString(0);
                Name = reader.GetString(1);
                Description = reader.GetString(2);
            }
        }

        public GroupModel() { }
    }

    /// <summary>
    /// Role flags read from columns 3–21 in a fixed order that differs from the property order.
    /// AlterDocument is at 7, before ViewHistory and UploadDocument.
    /// </summary>
    public class RoleModel : SimpleGeneralModelDescription
    {
        public Boolean AddCategories { get; set; }
        public Boolean AddAttributes { get; set; }
        public Boolean ViewDocuments { get; set; }
        public Boolean DownloadDocument { get; set; }
        public Boolean ViewHistory { get; set; }
        public Boolean UploadDocument { get; set; }
        public Boolean AlterDocument { get; set; }
        public Boolean DeleteDocument { get; set; }
        public Boolean DeleteDocumentPermanent { get; set; }
        public Boolean ViewDeletedDocuments { get; set; }
        public Boolean RestoreDocument { get; set; }
        public Boolean ArchiveDocument { get; set; }
        public Boolean AddAnnotation { get; set; }
        public Boolean EditLinks { get; set; }
        public Boolean ViewLinks { get; set; }
        public Boolean MoveDocument { get; set; }
        public Boolean Static { get; set; }
        public Boolean ResetIndex { get; set; }
        public Boolean GlobalSearch { get; set; }
        public String[] Categories { get; set; }

        public String[] Permissions { get; set; }

        /// <summary>
        /// With onlyID, only the ID is set and every flag stays false.
        /// </summary>
        public RoleModel(SqliteDataReader reader, bool onlyID = false)
        {
            if (onlyID)
            {
                ID = reader.GetString(0);
            }
            else
            {
                ID = reader.GetString(0);
                Name = reader.GetString(1);
                Description = reader.GetString(2);

                // GetBoolean expects the SQLite integer 0 or 1, and a NULL column throws.
                AddCategories = reader.GetBoolean(3);
                AddAttributes = reader.GetBoolean(4);
                ViewDocuments = reader.GetBoolean(5);
                DownloadDocument = reader.GetBoolean(6);
                AlterDocument = reader.GetBoolean(7);
                ViewHistory = reader.GetBoolean(8);
                UploadDocument = reader.GetBoolean(9);
                DeleteDocument = reader.GetBoolean(10);
                DeleteDocumentPermanent = reader.GetBoolean(11);
                ViewDeletedDocuments = reader.GetBoolean(12);
                RestoreDocument = reader.GetBoolean(13);
                ArchiveDocument = reader.GetBoolean(14);
                AddAnnotation = reader.GetBoolean(15);
                EditLinks = reader.GetBoolean(16);
                ViewLinks = reader.GetBoolean(17);
                MoveDocument = reader.GetBoolean(18);
                // Static sits at 19, between MoveDocument and ResetIndex, so new flags must keep
                // these positions in the select list.
                Static = reader.GetBoolean(19);
                ResetIndex = reader.GetBoolean(20);
                GlobalSearch = reader.GetBoolean(21);
            }
        }

        public RoleModel() { }
    }
}
