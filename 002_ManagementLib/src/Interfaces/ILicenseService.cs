using ManagementLib.Models;
using System.Net;

namespace ManagementLib.Interfaces
{
    public interface ILicenseService
    {
        /// <summary>
        /// Prepares licence state before Get or Add are used.
        /// </summary>
        void Init();
        (string, object, HttpStatusCode) Get();
        (string, object, HttpStatusCode) Add(LicenseUpload LicenseData);
    }
}
