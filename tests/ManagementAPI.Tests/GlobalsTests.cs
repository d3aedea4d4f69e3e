using ManagementLib;
using ManagementLib.EncodingLib;
using ManagementLib.Models;
using ManagementLib.Services;
using System;
using System.Collections.Generic;
using Xunit;

namespace ManagementAPI.Tests
{
    /// <summary>
    /// The rules that Globals and EncodingHandler carry for every job.
    /// </summary>
    public class GlobalsTests
    {
        public GlobalsTests() => TestHost.Start();

        [Theory]
        [InlineData("Version")]
        [InlineData("Category")]
        [InlineData("existingNamedUser")]
        [InlineData("updateUser")]
        public void LicenceCheckRefusesEveryActionWithoutAValidatedLicence(string action)
        {
            new LicenseService().Init();
            var (allowed, message) = Globals.ValidateLicenseRequest(action: action, license: "", callBy: 0);
            Assert.False(allowed);
            Assert.Equal(Strings.LicenseNotFound, message);
        }

        private static string ApiValue(long expiry, string master = "test-master")
        {
            return expiry + ":" + EncodingHandler.CreateSHAHash(master + "<API_TOKEN_PEPPER>test-salt<API_TOKEN_PEPPER>" + expiry);
        }

        [Fact]
        public void ApiValueIsAcceptedOnlyWhenFreshUnalteredAndConfigured()
        {
            long fresh = DateTime.Now.AddHours(1).ToFileTime();
            Assert.True(EncodingHandler.ValidateAPValue("ArchivPortal", ApiValue(fresh), true));
            Assert.False(EncodingHandler.ValidateAPValue("ArchivPortal", ApiValue(DateTime.Now.AddHours(-1).ToFileTime()), true));
            Assert.False(EncodingHandler.ValidateAPValue("ArchivPortal", ApiValue(fresh, "other-master"), true));
            Assert.False(EncodingHandler.ValidateAPValue("ArchivPortal", (fresh + 1) + ApiValue(fresh).Substring(fresh.ToString().Length), true));
            Assert.False(EncodingHandler.ValidateAPValue("OCRService", ApiValue(fresh), false));
        }

        [Fact]
        public void RelationsAreSelectedAndDeletedByKind()
        {
            const string role = "11110000-0000-0000-0000-000000000000";
            Assert.Equal(new List<string> { role }, Globals.SelectIDs("GroupRoles", "00001111-0000-0000-0000-000000000000"));
            Assert.Contains("00000000-0000-0000-0000-000000000001", Globals.SelectIDs("OrganisationUsers", Globals.DefaultOrganisation));
            Assert.Contains(role, Globals.SelectIDs("OrganisationRoles", Globals.DefaultOrganisation));

            var group = new GroupModel { ID = Guid.NewGuid().ToString(), Name = "Relations", Description = "", Roles = new[] { role } };
            Assert.Equal(System.Net.HttpStatusCode.OK, new GroupService().Add(group).Code);
            Assert.Equal(new List<string> { role }, Globals.SelectIDs("GroupRoles", group.ID));
            Assert.Contains(group.ID, Globals.SelectIDs("OrganisationGroups", Globals.DefaultOrganisation));
            using (var con = new ManagementService.ConfigDatabaseConnector().EstablishConnection())
            {
                Globals.DeleteRel("groupR", group.ID, con.CreateCommand());
                Globals.DeleteRel("groupO", group.ID, con.CreateCommand());
            }
            Assert.Empty(Globals.SelectIDs("GroupRoles", group.ID));
            Assert.DoesNotContain(group.ID, Globals.SelectIDs("OrganisationGroups", Globals.DefaultOrganisation));
        }

        [Theory]
        [InlineData("archive_2024", true)]
        [InlineData("archive'; DROP DATABASE x; --", false)]
        [InlineData("my archive", false)]
        public void DatabaseNameMustStandUnquoted(string name, bool valid)
        {
            Assert.Equal(valid, Globals.DBCreationQueryIsValid(name));
        }
    }
}
