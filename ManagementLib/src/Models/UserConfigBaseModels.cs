using System.Data;
using System.Text;

namespace ManagementLib.Models
{
    /// <summary>
    /// Per-user settings keyed by UserID. The payloads are UTF-8 blobs decoded to strings.
    /// </summary>
    public class UserConfigBaseModel
    {
        public string UserID { get; set; }
    }

    public class ColumnConfigModel : UserConfigBaseModel
    {
        public string Data { get; set; }

        public ColumnConfigModel() { }
        /// <summary>
        /// A NULL column 0 leaves Data null, which means no saved setting. UserID is set either
        /// way.
        /// </summary>
        public ColumnConfigModel(IDataReader reader, string userID)
        {
            if (reader.IsDBNull(0) == false)
            {
                Data = Encoding.UTF8.GetString((byte[])reader.GetValue(0));
            }
            UserID = userID;
        }
    }

    public class CGVisibilityModel : UserConfigBaseModel
    {
        public string Data { get; set; }

        public CGVisibilityModel() { }
        /// <summary>
        /// Same decoding as the column configuration: NULL leaves Data null.
        /// </summary>
        public CGVisibilityModel(IDataReader reader, string userID)
        {
            if (reader.IsDBNull(0) == false)
            {
                Data = Encoding.UTF8.GetString((byte[])reader.GetValue(0));
            }
            UserID = userID;
        }
    }

    public class SearchConfigModel : UserConfigBaseModel
    {
        public string Data { get; set; }

        public SearchConfigModel() { }
        /// <summary>
        /// Same decoding: NULL leaves Data null, and UserID comes from the caller, not from the
        /// reader.
        /// </summary>
        public SearchConfigModel(IDataReader reader, string userID)
        {
            if (reader.IsDBNull(0) == false)
            {
                Data = Encoding.UTF8.GetString((byte[])reader.GetValue(0));
            }
            UserID = userID;
        }
    }
}
