using ManagementLib.Models;
using System.Collections.Generic;
using System.Net;

namespace ManagementLib.Interfaces
{
    /// <summary>
    /// Attribute reads filter by optional IDs; deleted is a string flag, "false" by default.
    /// </summary>
    public interface IAttributeService
    {
        (string, object, HttpStatusCode) Get(string attributeID = "", string categoryID = "", string deleted = "false");
        (string, object, HttpStatusCode) Add(AttributeModel data);
        (string, object, HttpStatusCode) Update(string attributeID, AttributeModel data);
        (string, object, HttpStatusCode) Delete(string attributeID, string userID);
        (bool, List<string>) ValidateAttributeData(AttributeModel data);
    }
}
