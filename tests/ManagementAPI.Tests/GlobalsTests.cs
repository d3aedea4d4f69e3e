using ManagementLib;
using ManagementLib.EncodingLib;
using ManagementLib.Services;
using System;
using Xunit;

namespace ManagementAPI.Tests
{
    /// <summary>
    /// The rules that Globals and EncodingHandler carry for every endpoint.
    /// </summary>
    public class GlobalsTests
    {
        public GlobalsTests() => TestHost.Start();

        [Fact]
        public void LicenceCheckRefusesAnActionWithoutAValidatedLicence()
        {
            new LicenseService().Init();
            var (allowed, message) = Globals.ValidateLicenseRequest(action: "Category", license: "", callBy: 0);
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
            Assert.False(EncodingHandler.ValidateAPValue("OCRService", ApiValue(fresh), false));
        }

        [Theory]
        [InlineData("archive_2024", true)]
        [InlineData("archive'; DROP DATABASE x; --", false)]
        public void DatabaseNameMustStandUnquoted(string name, bool valid)
        {
            Assert.Equal(valid, Globals.DBCreationQueryIsValid(name));
        }
    }
}
