using ManagementLib;
using ManagementLib.EncodingLib;
using ManagementLib.Models;
using ManagementLib.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Xunit;

namespace ManagementAPI.Tests
{
    /// <summary>
    /// Browsing, the sync account, the user sync and the directory login, against the directory
    /// the setup starts; the licensed endpoints are called as ADController calls them after the check.
    /// </summary>
    public class DirectoryTests
    {
        private const string Staff = "LDAP://localhost/ou=Staff,dc=localhost";
        private const string SyncAccount = "cn=admin,dc=localhost";
        private const string DefaultOrganisation = "00000000-0000-0000-0000-000000000010";
        private const string UserRole = "00000000-0000-0000-0000-000000000020";
        private const string UsersGroup = "00000000-0000-0000-0000-000000000030";
        private readonly ADService directory = new ADService();
        private readonly UserService users = new UserService();

        public DirectoryTests()
        {
            TestHost.Start();
            SetSyncAccount("AdminPass1");
        }

        private void SetSyncAccount(string password)
        {
            var access = new LDAPModel { UserName = SyncAccount, Password = EncodingHandler.Base64Encode(password), CustomLogin = true };
            Assert.Equal(HttpStatusCode.OK, directory.SetSyncUser(access).Item3);
        }

        private List<string> Sync()
        {
            var (message, errors, status) = directory.Update();
            Assert.True(status == HttpStatusCode.OK, message);
            return (List<string>)errors;
        }

        private List<UserModel> WithLogin(string login) => ((List<UserModel>)users.Get().Item2).Where(u => u.Loginname == login).ToList();

        [Fact]
        public void BrowsingListsChildrenWithTypeNameAccountAndState()
        {
            var (message, content, status) = directory.GetDirectoryEntries(new LDAPModel { Path = Staff });
            Assert.True(status == HttpStatusCode.OK, message);
            var children = ((List<ADEntry>)content).OrderBy(e => e.Name).Select(e => (e.Type, e.Name, e.SAMAccountName, e.Enabled));
            Assert.Equal(new[]
            {
                ("user", "Anna Berger", "aberger", true), ("group", "Archive Users", "", false),
                ("user", "Ben Koch", "bkoch", true), ("user", "Carl Weber", "cweber", false), ("user", "Dora Lang", "dlang", true)
            }, children);

            var access = new LDAPModel { Path = "LDAP://localhost/dc=localhost", CustomLogin = true, UserName = SyncAccount, Password = EncodingHandler.Base64Encode("AdminPass1") };
            var top = (List<ADEntry>)directory.GetDirectoryEntries(access).Item2;
            Assert.Equal(("organizationalUnit", "Staff"), (top.Single().Type, top.Single().Name));
        }

        [Fact]
        public void SyncAccountIsStoredAndUsed()
        {
            try
            {
                SetSyncAccount("Wrong-pass1");
                LDAPModel stored = directory.GetSyncUser();
                Assert.True(stored.CustomLogin);
                Assert.Equal((SyncAccount, EncodingHandler.Base64Encode("Wrong-pass1")), (stored.UserName, stored.Password));
                Assert.Equal(new List<string> { Strings.ErrorResolvingPath + Staff }, Sync());
                Assert.Equal(HttpStatusCode.InternalServerError, directory.GetDirectoryEntries(new LDAPModel { Path = Staff }).Item3);
            }
            finally
            {
                SetSyncAccount("AdminPass1");
            }
            Assert.Equal(HttpStatusCode.OK, directory.GetDirectoryEntries(new LDAPModel { Path = Staff }).Item3);
        }

        [Fact]
        public void SyncImportsTemplateUsersOnceWithTemplateRoleGroupAndOrganisation()
        {
            Assert.Empty(Sync());
            Assert.Empty(Sync());
            var members = ((OrganisationModel)new OrganisationService().Get(DefaultOrganisation).Item2).Users;
            foreach (var (login, name, enabled) in new[] { ("aberger", "Anna Berger", true), ("bkoch", "Ben Koch", true), ("cweber", "Carl Weber", false), ("dlang", "Dora Lang", true) })
            {
                UserModel user = (UserModel)users.Get(WithLogin(login).Single().ID).Item2;
                Assert.Equal((name, enabled, $"LDAP://localhost/cn={name},ou=Staff,dc=localhost"), (user.Name, user.Enabled, user.LDAPPath));
                Assert.Equal(new[] { UserRole }, user.Roles);
                Assert.Equal(new[] { UsersGroup }, user.Groups);
                Assert.Contains(user.ID, members);
            }
        }

        [Fact]
        public void SyncLeavesAHandMadeUserWithTheSameLoginAlone()
        {
            Sync();
            Assert.Equal(HttpStatusCode.OK, users.Delete(WithLogin("cweber").Single().ID).Item3);
            UserModel handMade = new UserModel
            {
                ID = Guid.NewGuid().ToString(), Name = "Hand made", Loginname = "cweber", Archive = true, Enabled = true,
                Password = EncodingHandler.CreateSHA1Encoding("cweber", "Secret1x"), Roles = new string[0], Groups = new string[0]
            };
            Assert.Equal(HttpStatusCode.OK, users.Add(handMade).Item3);
            try
            {
                Assert.Equal(new List<string> { Strings.OverwriteUserError + handMade.ID }, Sync());
                UserModel read = (UserModel)users.Get(WithLogin("cweber").Single().ID).Item2;
                Assert.Equal((handMade.ID, "Hand made", "", true), (read.ID, read.Name, read.LDAPPath, read.Enabled));
                Assert.Empty(read.Roles);
            }
            finally
            {
                users.Delete(handMade.ID);
                Sync();
            }
        }

        [Fact]
        public void DirectoryUserLogsInWithDirectoryPasswordOrSso()
        {
            Sync();
            var (status, body) = TestHost.Login(@"localhost\aberger", EncodingHandler.Base64Encode("Anna-pass1"));
            Assert.Equal(HttpStatusCode.OK, status);
            Assert.NotNull((string)body["access_token"]);
            Assert.NotEqual(HttpStatusCode.OK, TestHost.Login(@"localhost\aberger", EncodingHandler.Base64Encode("Ben-pass1")).Status);
            Assert.Equal(HttpStatusCode.OK, TestHost.Login(@"localhost\bkoch", "SSO").Status);
            Assert.Equal(HttpStatusCode.BadRequest, TestHost.Login(@"localhost\cweber", EncodingHandler.Base64Encode("Carl-pass1")).Status);
        }
    }
}
