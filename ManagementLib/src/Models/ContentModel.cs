namespace ManagementLib.Models
{
    /// <summary>
    /// Wrapper so a bare string can be posted as a JSON body.
    /// </summary>
    public class ContentModel
    {
        public string Content { get; set; }
    }
}
