using System;
using System.Collections.Generic;
using System.Data;

namespace ManagementLib.Models
{
    /// <summary>
    /// Common identity and audit fields. InternalID is the numeric key and ID is the string key.
    /// </summary>
    public class GeneralModel
    {
        public int InternalID { get; set; }
        public string ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime CreationDate { get; set; }
        public string CreationUser { get; set; }
        public DateTime ModifyDate { get; set; }
        public string ModifyUser { get; set; }
    }

    public class CategoryModel : GeneralModel
    {
        public bool Deleted { get; set; }
        public bool DeleteDocumentsFinally { get; set; }
        public bool DeleteDocumentsRecycleBin { get; set; }
        public int RetentionYears { get; set; }
        public string RetentionBase { get; set; }
        public string DocDisplayName { get; set; }
        public List<AttributeModel> Attributes { get; set; }

        public CategoryModel() { }

        /// <summary>
        /// Two column layouts. The plain category query puts InternalID at 0. With IsCategoryGroup,
        /// columns 0–2 belong to the group link and the category fields start at 3, with ID (3)
        /// before InternalID (4).
        /// </summary>
        public CategoryModel(IDataReader reader, bool IsCategoryGroup = false)
        {
            if (IsCategoryGroup == false)
            {
                InternalID = Globals.GetIntSql(reader, 0);
                ID = Globals.GetStringSql(reader, 1);
                Name = Globals.GetStringSql(reader, 2);
                Description = Globals.GetStringSql(reader, 3);
                Deleted = Globals.GetBoolSql(reader, 4);
                CreationDate = Globals.GetDateTimeSql(reader, 5);
                CreationUser = Globals.GetStringSql(reader, 6);
                ModifyDate = Globals.GetDateTimeSql(reader, 7);
                ModifyUser = Globals.GetStringSql(reader, 8);
                RetentionYears = Globals.GetIntSql(reader, 9);
                DocDisplayName = Globals.GetStringSql(reader, 10);
                DeleteDocumentsFinally = Globals.GetBoolSql(reader, 11);
                DeleteDocumentsRecycleBin = Globals.GetBoolSql(reader, 12);
                // Trim removes padding, which suggests a fixed-width column. A null result would
                // throw here.
                RetentionBase = Globals.GetStringSql(reader, 13).Trim();
            }
            else
            {
                InternalID = Globals.GetIntSql(reader, 4);
                ID = Globals.GetStringSql(reader, 3);
                Name = Globals.GetStringSql(reader, 5);
                Description = Globals.GetStringSql(reader, 6);
                Deleted = Globals.GetBoolSql(reader, 7);
                CreationDate = Globals.GetDateTimeSql(reader, 8);
                CreationUser = Globals.GetStringSql(reader, 9);
                ModifyDate = Globals.GetDateTimeSql(reader, 10);
                ModifyUser = Globals.GetStringSql(reader, 11);
                RetentionYears = Globals.GetIntSql(reader, 12);
                DocDisplayName = Globals.GetStringSql(reader, 13);
                DeleteDocumentsFinally = Globals.GetBoolSql(reader, 14);
                DeleteDocumentsRecycleBin = Globals.GetBoolSql(reader, 15);
                // Same trimming as the plain layout, at offset 16.
                RetentionBase = Globals.GetStringSql(reader, 16).Trim();
            }
        }

        /// <summary>
        /// Shallow copy: the Attributes list and its models are shared.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Request to copy a category under a new name. Attributes lists which attribute IDs go with
    /// the copy.
    /// </summary>
    public class CopyCategoryModel
    {
        public string ID { get; set; }
        public string NewName { get; set; }
        public List<String> Attributes { get; set; }
    }
}
