using System;
using System.Collections.Generic;

namespace ManagementLib.Models
{
    /// <summary>
    /// Export shape that carries names instead of IDs, so groups, categories and attributes can be
    /// recreated elsewhere.
    /// </summary>
    public class CGExport
    {
        public string CGroupName { get; set; }
        /// <summary>
        /// The lists start empty, so an export without children serialises as [] rather than null.
        /// </summary>
        public List<CExport> Categories { get; set; } = new List<CExport>();
    }

    public class CExport
    {
        public string Name { get; set; }
        public string DocDisplayName { get; set; }
        public string Description { get; set; }
        public int RetentionYears { get; set; }
        public string RetentionBase { get; set; }
        public List<AExport> Attributes { get; set; } = new List<AExport>();
    }

    public class AExport
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public string DefaultValue { get; set; }
        /// <summary>
        /// Visible is kept next to Visibility; the two are separate fields and nothing here keeps
        /// them in step.
        /// </summary>
        public string Visible { get; set; }
        public AttributeVisibility Visibility { get; set; }
        public bool Required { get; set; }
    }
}
