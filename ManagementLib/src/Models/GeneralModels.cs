namespace ManagementLib.Models
{
    /// <summary>
    /// ID and name pair for lists and lookups.
    /// </summary>
    public class SimpleGeneralModel
    {
        public string ID { get; set; }
        public string Name { get; set; }
    }

    public class SimpleGeneralModelDescription
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
