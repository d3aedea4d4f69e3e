using ManagementLib;
using ManagementLib.EncodingLib;
using ManagementLib.Models;
using ManagementLib.Services;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace ManagementAPI.Tests
{
    /// <summary>
    /// Endpoints called over HTTP on the started program, and the licensed ones at the service the
    /// controller calls after the licence check.
    /// </summary>
    public class ApiTests
    {
        public ApiTests() => TestHost.Start();

        private static Dictionary<string, string> Form(params string[] pairs)
        {
            var form = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2)
                form[pairs[i]] = pairs[i + 1];
            return form;
        }

        [Fact]
        public void OrganisationsAreListedAnonymouslyOnceTheyHaveADatabase()
        {
            var (status, body) = TestHost.Send(HttpMethod.Get, "api/organisation");
            Assert.Equal(HttpStatusCode.OK, status);
            Assert.Contains(body["Content"], o => (string)o["ID"] == Globals.DefaultOrganisation);
        }

        [Fact]
        public void AdministratorLogsInAsSysAdminAndAWrongPasswordIsRefused()
        {
            var (status, body) = TestHost.Login("admin", EncodingHandler.Base64Encode(TestHost.AdminPassword));
            Assert.Equal(HttpStatusCode.OK, status);
            Assert.Equal("bearer", (string)body["token_type"]);
            Assert.True((bool)TestHost.Send(HttpMethod.Get, "api/user/system", (string)body["access_token"]).Body);

            (status, body) = TestHost.Login("admin", EncodingHandler.Base64Encode("wrong"));
            Assert.Equal(HttpStatusCode.BadRequest, status);
            Assert.Equal("incorrect", (string)body["error"]);
        }

        [Fact]
        public void RequestsWithoutATokenAreUnauthorized()
        {
            Assert.Equal(HttpStatusCode.Unauthorized, TestHost.Send(HttpMethod.Get, "api/user/system").Status);
            var logo = new LogoModel { FileName = "logo.png", FileData = "AQID" };
            foreach (var (status, body) in new[] { TestHost.Send(HttpMethod.Post, "api/general/Logo", body: logo), TestHost.Send(HttpMethod.Delete, "api/general/Logo") })
            {
                Assert.Equal(HttpStatusCode.Unauthorized, status);
                Assert.NotEqual(Strings.LicenseNotFound, (string)body["Message"]);
            }
        }

        [Fact]
        public void RefreshTokenGivesANewAccessToken()
        {
            string refresh = (string)TestHost.Login("admin", EncodingHandler.Base64Encode(TestHost.AdminPassword)).Body["refresh_token"];
            var (status, body) = TestHost.Send(HttpMethod.Post, "api/token", body: Form("grant_type", "refresh_token", "refresh_token", refresh));
            Assert.Equal(HttpStatusCode.OK, status);
            Assert.Equal(HttpStatusCode.OK, TestHost.Send(HttpMethod.Get, "api/user/system", (string)body["access_token"]).Status);
        }

        [Fact]
        public void SessionTimeoutIsReadAtOnceAndLogoutAnswers()
        {
            string token = TestHost.Token();
            Assert.Equal(HttpStatusCode.OK, new InternalService().SetSessionTimeout(45).Code);
            try
            {
                Assert.Equal(45, (int)TestHost.Send(HttpMethod.Get, "api/general/sessiontimeout", token).Body);
            }
            finally
            {
                new InternalService().SetSessionTimeout(60);
            }
            Assert.Equal("Logout successful", (string)TestHost.Send(HttpMethod.Get, "api/general/logout").Body["Message"]);
        }

        [Fact]
        public void PlainUserIsNoSystemUserAndCannotUseInternalEndpoints()
        {
            var user = new UserModel
            {
                ID = Guid.NewGuid().ToString(), Name = "Plain user", Loginname = "plain.user", NamedUser = 0, Archive = true, Enabled = true,
                Roles = new[] { "00000000-0000-0000-0000-000000000020" }, Password = EncodingHandler.CreateSHA1Encoding("plain.user", "Plain1pass")
            };
            Assert.Equal(HttpStatusCode.OK, new UserService().Add(user).Item3);
            string token = TestHost.Token("plain.user", "Plain1pass");
            Assert.False((bool)TestHost.Send(HttpMethod.Get, "api/user/system", token).Body);
            Assert.Equal(HttpStatusCode.Unauthorized, TestHost.Send(HttpMethod.Get, "api/internal/orgid", token).Status);
        }

        [Fact]
        public void InternalClientChecksCredentialsAndGetsTheDefaultOrganisation()
        {
            long expiry = DateTime.Now.AddHours(1).ToFileTime();
            string value = expiry + ":" + EncodingHandler.CreateSHAHash("test-master<API_TOKEN_PEPPER>test-salt<API_TOKEN_PEPPER>" + expiry);
            string token = TestHost.Token("ArchivPortal", value);

            Assert.Equal(Globals.DefaultOrganisation, (string)TestHost.Send(HttpMethod.Get, "api/internal/orgid", token).Body);
            var (status, body) = TestHost.Send(HttpMethod.Post, "api/internal/auth", token,
                new APIAuthModel { UserName = "admin", Password = EncodingHandler.Base64Encode(TestHost.AdminPassword) });
            Assert.Equal(HttpStatusCode.OK, status);
            Assert.Equal("00000000-0000-0000-0000-000000000001", (string)body["Content"]["ID"]);
            status = TestHost.Send(HttpMethod.Post, "api/internal/auth", token,
                new APIAuthModel { UserName = "admin", Password = EncodingHandler.Base64Encode("wrong") }).Status;
            Assert.Equal(HttpStatusCode.Unauthorized, status);
        }

        [Fact]
        public void ArchiveDatabaseIsCreatedCheckedReadAndLeftAlone()
        {
            string token = TestHost.Token();
            string other = "bt_other" + DateTime.Now.Ticks;
            TestHost.CreateArchiveDatabase(other);
            var database = new JObject
            {
                ["Name"] = "bt_http" + DateTime.Now.Ticks, ["Type"] = "MySQL", ["Servername"] = "127.0.0.1", ["Port"] = 3306,
                ["Username"] = "backend", ["Password"] = EncodingHandler.Base64Encode(EncodingHandler.Base64Encode("backend"))
            };
            var (status, body) = TestHost.Send(HttpMethod.Post, "api/database", token, database);
            Assert.Equal(200, (int)body["Status"]);
            string id = (string)body["Content"];
            Assert.Contains((List<Database>)new ConfigDatabaseManager().GetDatabase(organisationID: Globals.DefaultOrganisation).Content, d => d.ID == id);
            Assert.True((bool)TestHost.Send(HttpMethod.Post, "api/database/check", token, database).Body["Content"]);

            Assert.Contains(TestHost.Send(HttpMethod.Get, "api/database", token).Body, d => (string)d["ID"] == id);
            var stored = TestHost.Send(HttpMethod.Get, "api/database/" + id, token).Body["Content"].Single();
            Assert.Equal((string)database["Password"], (string)stored["Password"]);
            database["ID"] = id;
            (status, body) = TestHost.Send(new HttpMethod("PATCH"), "api/database/" + id, token, database);
            Assert.Equal(HttpStatusCode.BadRequest, status);
            database.Remove("ID");
            database["Name"] = other;
            Database current = Globals.DBInfo;
            status = TestHost.Send(new HttpMethod("PATCH"), "api/database/" + id, token, database).Status;
            Globals.DBInfo = current;
            Assert.Equal(HttpStatusCode.OK, status);
            stored = TestHost.Send(HttpMethod.Get, "api/database/" + id, token).Body["Content"].Single();
            Assert.Equal((other, (string)database["Password"]), ((string)stored["Name"], (string)stored["Password"]));
            Assert.Equal("nice try.", (string)TestHost.Send(HttpMethod.Delete, "api/database/" + id, token).Body["Message"]);
        }

        private static LicenseUpload LicenceFile(string server)
        {
            string content = $"Kundenname: Test\nServername: {server}\nSeriennummer: 1\nNamedUser: 5\nConcurrentUser: 5\n" +
                $"Kategorien: 10\nAblaufdatum: 31.12.2099\nVersion: {Globals.SystemVersion.ToString(2)}\nKey: 0123456789abcdef\nContent: not-a-hash\n";
            for (int i = 0; i < 10; i++)
                content = EncodingHandler.Base64Encode(content);
            return new LicenseUpload { FileName = "licence.lic", FileData = content };
        }

        [Fact]
        public void LicenceIsStoredButAnInvalidOneKeepsTheLicensedEndpointsClosed()
        {
            string token = TestHost.Token();
            var (status, body) = TestHost.Send(HttpMethod.Post, "api/general/license", token, LicenceFile(Dns.GetHostName()));
            Assert.Equal(HttpStatusCode.OK, status);
            Assert.Equal("not-a-hash", (string)TestHost.Send(HttpMethod.Get, "api/general/license/all", token).Body["Content"]["Hash"]);
            Assert.Equal(HttpStatusCode.Unauthorized, TestHost.Send(HttpMethod.Get, "api/user", token).Status);

            status = TestHost.Send(HttpMethod.Post, "api/general/license", token, LicenceFile("other-server")).Status;
            Assert.Equal(HttpStatusCode.Conflict, status);
        }

        [Fact]
        public void LogoIsWrittenAndNamedThenRemoved()
        {
            var service = new InternalService();
            string file = "web/html/assets/img/custom/CustomLogo.png";
            var logo = new LogoModel { FileName = "logo.png", FileData = Convert.ToBase64String(new byte[] { 1, 2, 3 }) };
            Assert.Equal(HttpStatusCode.OK, service.LogoUpload(logo).Code);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(file));
            Assert.Equal("logo.png", LogoSetting());
            var page = new LogoModel { FileName = "page.html", FileData = Convert.ToBase64String(new byte[] { 4 }) };
            Assert.Equal(HttpStatusCode.BadRequest, service.LogoUpload(page).Code);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(file));

            Assert.Equal(HttpStatusCode.OK, service.LogoDelete().Code);
            Assert.False(File.Exists(file));
            Assert.Null(LogoSetting());
        }

        private static string LogoSetting()
        {
            using (var con = new ManagementService.ConfigDatabaseConnector().EstablishConnection())
            using (var cmd = con.CreateCommand())
            {
                cmd.CommandText = "SELECT Value FROM Config WHERE Setting = 'Logo'";
                return (string)cmd.ExecuteScalar();
            }
        }
    }
}
