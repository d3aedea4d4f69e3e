using ManagementLib.Models;
using System.Net;

namespace ManagementLib.Interfaces
{
    /// <summary>
    /// Save both creates and changes templates depending on action.
    /// </summary>
    public interface IDynPermissionsService
    {
        (string, object, HttpStatusCode) Get(string type);
        (string, object, HttpStatusCode) Save(DynPermTemplate data, string action);
        (string, object, HttpStatusCode) Delete(string ID);
    }
}
