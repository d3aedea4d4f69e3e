/*
 * Declares login, which returns a nullable user paired with a success flag. isSystem defaults to
 * false.
 */
using ManagementLib.Models;

namespace ManagementLib.Services
{
    public interface IAuthenticationService
    {
        (UserAPIModel? user, bool success) PerformLogin(string loginname, string password, bool isSystem = false);
    }
}
