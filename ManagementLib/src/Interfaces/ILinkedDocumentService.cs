/*
 * Declares linked document template operations: listing, saving a template with an action string,
 * and deleting by ID.
 */
using ManagementLib.Models;
using System.Net;

namespace ManagementLib.Interfaces
{
    public interface ILinkedDocumentService
    {
        (string Message, object Data, HttpStatusCode Code) Get();
        (string Message, object Data, HttpStatusCode Code) Save(LDTemplate data, string action);
        (string Message, object Data, HttpStatusCode Code) Delete(string ID);
    }
}
