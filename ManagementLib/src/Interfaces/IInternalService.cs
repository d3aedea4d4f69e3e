/*
 * Declares logo upload and removal and session timeout handling. The timeout setter returns only a
 * message and a status, while the getter returns the bare integer.
 */
using ManagementLib.Models;
using System.Net;

namespace ManagementLib.Interfaces
{
    public interface IInternalService
    {
        (string Message, object ResultData, HttpStatusCode Code) LogoUpload(LogoModel data);
        (string Message, object ResultData, HttpStatusCode Code) LogoDelete();
        (string Message, HttpStatusCode Code) SetSessionTimeout(int value);
        int GetSessionTimeout();
    }
}
