/*
 * Declares license handling: an Init call with no result, reading the license, and adding an
 * uploaded license.
 */
using ManagementLib.Models;
using System.Net;

namespace ManagementLib.Interfaces
{
    public interface ILicenseService
    {
        void Init();
        (string Message, object ResultData, HttpStatusCode Code) Get();
        (string Message, object ResultData, HttpStatusCode Code) Add(LicenseUpload LicenseData);
    }
}
