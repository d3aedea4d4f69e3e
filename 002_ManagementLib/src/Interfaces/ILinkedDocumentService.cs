using ManagementLib.Models;
using System.Net;

namespace ManagementLib.Interfaces
{
    /// <summary>
    /// Save both creates and changes templates depending on action.
    /// </summary>
    public interface ILinkedDocumentService
    {
        (string, object, HttpStatusCode) Get();
        (string, object, HttpStatusCode) Save(LDTemplate data, string action);
        (string, object, HttpStatusCode) Delete(string ID);
    }
}
