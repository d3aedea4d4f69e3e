using Microsoft.Data.Sqlite;

namespace ManagementLib.Models
{
    /// <summary>
    /// Logo upload, with FileData as a string and FileSize as an int.
    /// </summary>
    public class LogoModel
    {
        public string FileName { get; set; }
        public int FileSize { get; set; }
        public string FileData { get; set; }
    }
}
