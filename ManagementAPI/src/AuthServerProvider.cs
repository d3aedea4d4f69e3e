/*
 * Issues OAuth access tokens for the password grant. The two fixed service account names are
 * checked by EncodingHandler and then logged in without a password. Other names either reuse a
 * user cached in Globals.LoggedUser or go through AuthenticationService.PerformLogin. Each
 * successful login gets a role claim and an "ID" claim and is written back into that same cache.
 */
using ManagementLib;
using ManagementLib.EncodingLib;
using ManagementLib.Models;
using ManagementLib.Services;
using Microsoft.Owin.Security.OAuth;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace ManagementAPI
{
    public class AuthServerProvider: OAuthAuthorizationServerProvider
    {
        public override async Task ValidateClientAuthentication(OAuthValidateClientAuthenticationContext context)
        {
            // No client ID or secret is checked, so every client reaches the grant step.
            context.Validated();
        }

        public override async Task GrantResourceOwnerCredentials(OAuthGrantResourceOwnerCredentialsContext context)
        {
            ClaimsIdentity identity = new ClaimsIdentity(context.Options.AuthenticationType);

            AuthenticationService authenticationService = new AuthenticationService();
            
            UserAPIModel userData = null;
            bool loginSuccessful = false;

            if (context.UserName == "ArchivPortal" || context.UserName == "OCRService")
            {
                bool isArchivPortal = context.UserName == "ArchivPortal";
                
                // The decoded password is validated with a flag that tells the two accounts apart;
                // PerformLogin then gets an empty password and true.
                if (EncodingHandler.ValidateAPValue(context.UserName, EncodingHandler.Base64Decode(context.Password), isArchivPortal))
                {
                    (UserAPIModel user, bool successfulLogin) login = 
                        authenticationService.PerformLogin(context.UserName, "", true);

                    userData = login.user;
                    loginSuccessful = login.successfulLogin;
                }
            }
            else
            {
                // The literal password "SSO" is passed on unchanged; any other password is Base64
                // decoded first.
                string password = context.Password == "SSO" ? context.Password : EncodingHandler.Base64Decode(context.Password);

                if (Globals.InternalUser.TryGetValue(context.UserName.ToLower(), out InternalAuthModel internalAuth))
                {
                    // A cached user is reused only when the lower-cased name is in InternalUser
                    // and the decoded password equals its PW. If the password differs, or no
                    // LoggedUser entry has that ID, the code falls back to PerformLogin.
                    bool containsUserAlreadyLoggedIn = internalAuth.PW == password;
                    
                    userData = containsUserAlreadyLoggedIn ? Globals.LoggedUser
                        .FirstOrDefault(x => x.Value.ID == internalAuth.ID).Value : null;
                    loginSuccessful = containsUserAlreadyLoggedIn;

                    if (userData == null)
                    {
                        (UserAPIModel user, bool successfulLogin) login = 
                            authenticationService.PerformLogin(context.UserName, password, false);

                        userData = login.user;
                        loginSuccessful = login.successfulLogin;
                    }
                }
                else
                {
                    (UserAPIModel user, bool successfulLogin) login = 
                        authenticationService.PerformLogin(context.UserName, password, false);

                    userData = login.user;
                    loginSuccessful = login.successfulLogin;
                }
            }
            
            // A missing user and a failed flag give the same error, so the reply does not say
            // which part failed.
            if (userData == null || !loginSuccessful)
            {
                context.SetError("incorrect", "incorrect username/password");
                return;
            }

            // The first matching test sets the role. An ID of "SYSTEM" wins even over the fixed
            // role ID, and AddAttribute or AddCategory equal to 1 gives "admin" only when neither
            // earlier test matched.
            if (userData.ID == "SYSTEM")
            {
                context.Validated(AddClaims(identity, userData, "system"));
            }
            else if (userData.RoleIDs.Contains("11110000-0000-0000-0000-000000000000"))
            {
                context.Validated(AddClaims(identity, userData, "sys-admin"));
            }
            else if (userData.AddAttribute == 1 || userData.AddCategory == 1)
            {
                context.Validated(AddClaims(identity, userData, "admin"));
            }
            else
            {
                context.Validated(AddClaims(identity, userData, "user"));
            }
        }

        private ClaimsIdentity AddClaims(ClaimsIdentity identity, UserAPIModel user, string role)
        {
            identity.AddClaim(new Claim(ClaimTypes.Role, role));
            identity.AddClaim(new Claim("ID", user.ID));
            // This overwrites any earlier entry for the ID, so the cache that the reuse path reads
            // holds the user from the latest login.
            Globals.LoggedUser[user.ID] = user;
            
            return identity;
        }
    }
}
