using ManagementLib.Interfaces;
using ManagementLib.Models;
using ManagementService;
using Microsoft.Data.Sqlite;
using System;
using System.Linq;

namespace ManagementLib.Services
{
    public class AuthenticationService : IAuthenticationService
    {
        private readonly IUserService _userService = new UserService();

        /// <summary>
        /// When isSystem is true, the system user is returned as a success without checking
        /// loginname or password. Otherwise success requires that either membership flag is true
        /// and that login returns a non-null user.
        /// </summary>
        public (UserAPIModel? user, bool success) PerformLogin(string loginname, string password, bool isSystem)
        {
            if (isSystem)
            {
                return (_userService.GetSystemUser(), true);
            }

            string slashOrg = "";
            if (loginname.Contains("\\"))
            {
                // For "ORG\alice", slashOrg becomes "ORG" and loginname becomes "alice"; any parts
                // after a second backslash are dropped.
                slashOrg = loginname.Split('\\')[0];
                loginname = loginname.Split('\\')[1];
            }
            // The name is lowercased after the split, so the organisation prefix keeps its case
            // while lookup and the cache key use lowercase.
            loginname = loginname.ToLower();

            var configConnector = new ConfigDatabaseConnector();
            SqliteConnection configConnection = configConnector.EstablishConnection();
            var inOrgAndSystem = _userService.UserInOrganisationAndSystemRole(loginname, configConnection);
            if (inOrgAndSystem.Item1 || inOrgAndSystem.Item2)
            {
                UserAPIModel? user = _userService.LoginAndGetPermissions(loginname, password, configConnection, slashOrg);
                configConnection.Close();
                configConnector.Dispose();
                if (user == null)
                {
                    return (null, false);
                }
                // An entry already stored under the same lowercased name is overwritten.
                Globals.InternalUser[loginname] = new InternalAuthModel(user.ID, password, true);
                return (user, true);
            }
            configConnection.Close();
            configConnector.Dispose();
            return (null, false);
        }
    }
}
