using System;
using System.Collections.Generic;

namespace ManagementLib.Models
{
    /// <summary>
    /// Lowercase property names set the JSON keys used by serialisers that keep member names.
    /// </summary>
    public class DynPermFilter
    {
        public List<DynPermAttribute> attributes { get; set; }
        public List<DynPermCategory> categories { get; set; }
    }

    public class DynPermAttribute
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public bool IsSystem { get; set; }
        public bool Active { get; set; }
        public List<DynPermValPair> Values { get; set; }
    }

    public class DynPermCategory : GeneralModel
    {
        public bool Active { get; set; }
        public bool IsSelectable { get; set; }
        public bool Deleted { get; set; }
        public List<string> Attributes { get; set; }
    }

    /// <summary>
    /// Defaults of "" keep missing values from deserialising as null.
    /// </summary>
    public class DynPermValPair
    {
        public string AttributeValue1 { get; set; } = "";
        public string AttributeValue2 { get; set; } = "";
        public string SearchOption { get; set; } = "";
    }
}
