/*
 * Declares attribute operations. Lookup filters are all strings, and deleted defaults to the text
 * "false". Validation returns a flag named Invalid together with a list of strings.
 */
using ManagementLib.Models;
using System.Collections.Generic;
using System.Net;

namespace ManagementLib.Interfaces
{
    public interface IAttributeService
    {
        (string Message, object Data, HttpStatusCode Code) Get(string attributeID = "", string categoryID = "", string deleted = "false");
        (string Message, object Data, HttpStatusCode Code) Add(AttributeModel attribute);
        (string Message, object Data, HttpStatusCode Code) Update(string attributeID, AttributeModel data);
        (string Message, object Data, HttpStatusCode Code) Delete(string attributeID, string userID);
        (bool Invalid, List<string> NotValid) ValidateAttributeData(AttributeModel data);
    }
}
