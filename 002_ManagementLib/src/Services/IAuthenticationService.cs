using ManagementLib.Models;

namespace ManagementLib.Services
{
    public interface IAuthenticationService
    {
        (UserAPIModel, bool) PerformLogin(string loginname, string password, bool isSystem = false);
    }
}
