using System;
using System.Data;

namespace ManagementLib.Models
{
    /// <summary>
    /// Attribute definition row. The reader constructor depends on the exact column order of its
    /// query.
    /// </summary>
    public class AttributeModel : GeneralModel
    {
        public string Type { get; set; }
        public string DefaultValue { get; set; }
        public AttributeVisibility Visibility { get; set; }
        public bool Required { get; set; }
        public bool Deleted { get; set; }
        public string CategoryID { get; set; }

        public AttributeModel(IDataReader reader)
        {
            // Columns 0–12 must match the select list. Required and CategoryID come after the
            // audit columns, at 11 and 12.
            ID = Globals.GetStringSql(reader, 0);
            Name = Globals.GetStringSql(reader, 1);
            Description = Globals.GetStringSql(reader, 2);
            Type = Globals.GetStringSql(reader, 3);
            DefaultValue = Globals.GetStringSql(reader, 4);
            // Column 5 holds a three-character flag string such as "101".
            Visibility = new AttributeVisibility(Globals.GetStringSql(reader, 5));
            Deleted = Globals.GetBoolSql(reader, 6);
            CreationDate = Globals.GetDateTimeSql(reader, 7);
            CreationUser = Globals.GetStringSql(reader, 8);
            ModifyDate = Globals.GetDateTimeSql(reader, 9);
            ModifyUser = Globals.GetStringSql(reader, 10);
            Required = Globals.GetBoolSql(reader, 11);
            CategoryID = Globals.GetStringSql(reader, 12);
        }

        public AttributeModel() { }

        /// <summary>
        /// Shallow copy: Visibility is shared with the original, so changing its flags affects both
        /// objects.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Three visibility flags stored as one string, where each position is '1' for visible.
    /// </summary>
    public class AttributeVisibility
    {
        public bool DocumentList { get; set; }
        public bool DocumentDialogue { get; set; }
        public bool ExtendedSearch { get; set; }

        public AttributeVisibility(string vis)
        {
            // Needs at least three characters; a shorter string throws IndexOutOfRangeException
            // and null throws NullReferenceException. Any character other than '1' counts as
            // hidden, and characters past the third are ignored.
            char[] flags = vis.ToCharArray();
            DocumentList = flags[0] == '1';
            DocumentDialogue = flags[1] == '1';
            ExtendedSearch = flags[2] == '1';
        }

        /// <summary>
        /// Sets all three flags to the same value.
        /// </summary>
        public AttributeVisibility(bool visible)
        {
            DocumentList = visible;
            DocumentDialogue = visible;
            ExtendedSearch = visible;
        }

        public AttributeVisibility() { }
    }
}
