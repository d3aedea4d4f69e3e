using ManagementLib.Models;
using System.Net;

namespace ManagementLib.Interfaces
{
    /// <summary>
    /// Logo and session-timeout settings for the back end.
    /// </summary>
    public interface IInternalService
    {
        (string, object, HttpStatusCode) LogoUpload(LogoModel data);
        (string, object, HttpStatusCode) LogoDelete();
        (string, HttpStatusCode) SetSessionTimeout(int value);
        int GetSessionTimeout();
    }
}
