using System.Data;
using System.Text;

namespace ManagementLib.Models
{
    /// <summary>
    /// Template whose Data column is stored as a UTF-8 byte blob.
    /// </summary>
    public class DynPermTemplate
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Data { get; set; }

        public DynPermTemplate(IDataReader reader, bool simple = false)
        {
            ID = Globals.GetStringSql(reader, 0);
            Name = Globals.GetStringSql(reader, 1);
            // With simple, column 2 is not read, so a query may omit it and Data stays null.
            if (simple == false)
            {
                // A NULL blob is DBNull, so the cast throws InvalidCastException.
                Data = Encoding.UTF8.GetString((byte[])reader.GetValue(2));
            }
        }

        public DynPermTemplate() { }
    }
}
