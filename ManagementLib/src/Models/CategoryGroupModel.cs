using System.Collections.Generic;
using System.Data;

namespace ManagementLib.Models
{
    /// <summary>
    /// Category group with its full category models. Categories starts empty and is filled by the
    /// caller.
    /// </summary>
    public class CategoryGroupModel
    {
        public string CGroupID { get; set; }
        public string CGroupName { get; set; }
        public int CGroupOrder { get; set; }
        public List<CategoryModel> Categories { get; set;}

        public CategoryGroupModel() { }

        /// <summary>
        /// Copies the scalar fields only; the IDs in the simple model's Categories are not carried
        /// over.
        /// </summary>
        public CategoryGroupModel(CategoryGroupModelSimple cGroupData)
        {
            CGroupID = cGroupData.CGroupID;
            CGroupName = cGroupData.CGroupName;
            CGroupOrder = cGroupData.CGroupOrder;
            Categories = new List<CategoryModel>();
        }

        /// <summary>
        /// Used when the ID is already known. Column 0 of the reader is ignored and the ID comes
        /// from CGID.
        /// </summary>
        public CategoryGroupModel(IDataReader reader, string CGID)
        {
            CGroupID = CGID;
            CGroupName = Globals.GetStringSql(reader, 1);
            // The order is read as a short and widened to int.
            CGroupOrder = Globals.GetShortSql(reader, 2);
            Categories = new List<CategoryModel>();
        }

        public CategoryGroupModel(IDataReader reader)
        {
            CGroupID = Globals.GetStringSql(reader, 0);
            CGroupName = Globals.GetStringSql(reader, 1);
            CGroupOrder = Globals.GetShortSql(reader, 2);
            Categories = new List<CategoryModel>();
        }

        /// <summary>
        /// Shallow copy: the Categories list instance is shared.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Same group, but with category IDs instead of full models, as sent by or to clients.
    /// </summary>
    public class CategoryGroupModelSimple
    {
        public string CGroupID { get; set; }
        public string CGroupName { get; set; }
        public int CGroupOrder { get; set; }
        public List<string> Categories { get; set; }

        public CategoryGroupModelSimple() { }

        public CategoryGroupModelSimple(IDataReader reader, string CGID)
        {
            CGroupID = CGID;
            CGroupName = Globals.GetStringSql(reader, 1);
            CGroupOrder = Globals.GetShortSql(reader, 2);
            Categories = new List<string>();
        }
    }

    /// <summary>
    /// Link row: a category's position (CGOrder) within one group, read from columns 0–2.
    /// </summary>
    public class CategoryGroupCategoryModel
    {
        public string CGroupID { get; set; }
        public string CategoryID { get; set; }
        public int CGOrder { get; set; }

        public CategoryGroupCategoryModel() { }

        public CategoryGroupCategoryModel(IDataReader reader)
        {
            CGroupID = Globals.GetStringSql(reader, 0);
            CategoryID = Globals.GetStringSql(reader, 1);
            CGOrder = Globals.GetShortSql(reader, 2);
        }
    }

    /// <summary>
    /// ErrorOccurred summarises the group. Per-category outcomes are in Response.
    /// </summary>
    public class ReponseAddCategoryToCategoryGroup
    {
        public bool ErrorOccurred { get; set; }
        public List<CategoryAddError> Response { get; set; }
    }

    public class CategoryAddError
    {
        public string CategoryID { get;set; }
        public bool ErrorOccurred { get; set; }
        public string Message { get; set; }
    }
}
