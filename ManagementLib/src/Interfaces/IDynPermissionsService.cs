/*
 * Declares dynamic permission template operations. Save takes the template plus an action string,
 * and each member returns a message, data and an HTTP status.
 */
using ManagementLib.Models;
using System.Net;

namespace ManagementLib.Interfaces
{
    public interface IDynPermissionsService
    {
        (string Message, object Data, HttpStatusCode Code) Get(string type);
        (string Message, object Data, HttpStatusCode Code) Save(DynPermTemplate data, string action);
        (string Message, object Data, HttpStatusCode Code) Delete(string ID);
    }
}
