namespace ManagementLib.Models
{
    /// <summary>
    /// Permissions held as ints rather than bools, unlike RoleModel. They apply to the listed
    /// categories and roles.
    /// </summary>
    public class PermissionModel
    {
        public string UserID { get;set;}
        public int AddCategory { get; set; }
        public int AddAttribute { get; set; }
        public int ViewDocument { get; set; }
        public int DownloadDocument { get; set; }
        public int AlterDocument { get; set; }
        public int ViewHistory { get; set; }
        public int UploadDocument { get; set; }
        public int DeleteDocument { get; set; }
        public int DeleteDocumentPermanent { get; set; }
        public int ViewDeletedDocument { get; set; }
        public int RestoreDocument { get; set; }
        public int ArchiveDocument { get; set; }
        public int AddAnnotation { get; set; }
        public int EditLinks { get; set; }
        public int ViewLinks { get; set; }
        public int MoveDocument { get; set; }
        public int ResetIndex { get; set; }
        public int GlobalSearch { get; set; }

        public string[] CategoryIDs { get; set; }
        public string[] RoleIDs { get; set; }
    }
}
