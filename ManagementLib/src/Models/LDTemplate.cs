using System.Data;
using System.Text;

namespace ManagementLib.Models
{
    /// <summary>
    /// Template whose Data is decoded from a UTF-8 blob. Column 2 must be non-null, or the cast
    /// throws.
    /// </summary>
    public class LDTemplate
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Data { get; set; }

        public LDTemplate(IDataReader reader)
        {
            ID = Globals.GetStringSql(reader, 0);
            Name = Globals.GetStringSql(reader, 1);
            Data = Encoding.UTF8.GetString((byte[])reader.GetValue(2));
        }

        public LDTemplate() { }
    }
}
