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
    /// Users, groups, roles and organisations, called as their controllers call them after the
    /// licence check.
    /// </summary>
    public class ConfigServicesTests
    {
        private const string AdminRole = "11110000-0000-0000-0000-000000000000";
        private const string UserRole = "00000000-0000-0000-0000-000000000020";
        private const string UsersGroup = "00000000-0000-0000-0000-000000000030";
        private readonly UserService users = new UserService();

        public ConfigServicesTests() => TestHost.Start();

        /// <summary>
        /// Adds a user the way UserController.AddUser does.
        /// </summary>
        private UserModel AddUser(string login, string password, string[] roles)
        {
            UserModel user = new UserModel
            {
                ID = Guid.NewGuid().ToString(), Name = "Test " + login, Loginname = login.ToLower(), NamedUser = 0,
                Archive = true, Enabled = true, Roles = roles, Groups = new[] { UsersGroup },
            };
            user.Password = EncodingHandler.CreateSHA1Encoding(user.Loginname, password);
            var (message, _, status) = users.Add(user);
            Assert.True(status == HttpStatusCode.OK, message);
            return user;
        }

        [Fact]
        public void UserIsAddedListedReadUpdatedAndDeleted()
        {
            UserModel user = AddUser("listed.user", "Secret1x", new[] { UserRole });

            var all = (List<UserModel>)users.Get().Item2;
            Assert.Contains(all, u => u.ID == user.ID && u.Loginname == "listed.user");
            var simple = (List<UserModel>)users.Get("", true).Item2;
            Assert.Contains(simple, u => u.ID == user.ID && u.Loginname == null);

            var read = (UserModel)users.Get(user.ID).Item2;
            Assert.Equal(new[] { UsersGroup }, read.Groups);
            Assert.Equal(new[] { UserRole }, read.Roles);
            Assert.Equal(UsersGroup, ((List<GroupModel>)users.GetGroups(user.ID).Item2).Single().ID);
            Assert.Equal(UserRole, ((List<RoleModel>)users.GetRoles(user.ID).Item2).Single().ID);

            read.Name = "Renamed user";
            read.Password = EncodingHandler.Base64Encode("Changed1x");
            read.ID = null;
            Assert.Equal(HttpStatusCode.OK, users.Update(user.ID, read).Item3);
            read = (UserModel)users.Get(user.ID).Item2;
            Assert.Equal("Renamed user", read.Name);
            Assert.Equal(new[] { UsersGroup }, read.Groups);
            Assert.Equal(new[] { UserRole }, read.Roles);
            Assert.Equal(HttpStatusCode.OK, TestHost.Login("listed.user", EncodingHandler.Base64Encode("Changed1x")).Status);

            Assert.Equal(HttpStatusCode.OK, users.Delete(user.ID).Item3);
            Assert.DoesNotContain((List<UserModel>)users.Get().Item2, u => u.ID == user.ID);
        }

        [Fact]
        public void UserRulesRefuseBadInputAndProtectTheAdministrator()
        {
            var (_, content, status) = users.Add(new UserModel { Name = "Bad login", Loginname = "a'" });
            Assert.Equal(HttpStatusCode.BadRequest, status);
            Assert.Contains("Loginname", (((bool, List<string>))content).Item2);
            Assert.Equal(HttpStatusCode.Forbidden, users.Delete("00000000-0000-0000-0000-000000000001").Item3);

            var admin = (UserModel)users.Get("00000000-0000-0000-0000-000000000001").Item2;
            var (groups, roles) = (admin.Groups, admin.Roles);
            admin.Groups = null;
            admin.Roles = null;
            Assert.Equal(HttpStatusCode.OK, users.Update(admin.ID, admin).Item3);
            admin = (UserModel)users.Get(admin.ID).Item2;
            Assert.Equal(groups, admin.Groups);
            Assert.Equal(roles, admin.Roles);
        }

        [Fact]
        public void PermissionsAreMergedOverRoles()
        {
            var roles = new RoleService();
            RoleModel uploader = new RoleModel { ID = Guid.NewGuid().ToString(), Name = "Uploader", Description = "", UploadDocument = true, Static = true, Categories = new[] { "c-1" } };
            Assert.Equal(HttpStatusCode.OK, roles.Add(uploader).Item3);
            UserModel user = AddUser("merged.user", "Secret1x", new[] { UserRole, uploader.ID });

            var permission = (PermissionModel)users.GetPermissions(user.ID).Item2;
            Assert.Equal(1, permission.ViewDocument);
            Assert.Equal(1, permission.UploadDocument);
            Assert.Equal(0, permission.DeleteDocument);
            Assert.Equal(new[] { "c-1" }, permission.CategoryIDs);
        }

        [Fact]
        public void GroupIsAddedReadUpdatedAndDeleted()
        {
            var groups = new GroupService();
            GroupModel group = new GroupModel { ID = Guid.NewGuid().ToString(), Name = "Readers", Description = "Read only", Roles = new[] { UserRole } };
            Assert.Equal(HttpStatusCode.OK, groups.Add(group).Code);
            Assert.Contains((List<GroupModel>)groups.Get().ResultData, g => g.ID == group.ID);
            Assert.Equal(new List<string> { UserRole }, groups.GetRoleIDs(group.ID).ResultData);

            group.Name = "Renamed readers";
            group.Roles = new[] { AdminRole };
            Assert.Equal(HttpStatusCode.OK, groups.Update(group.ID, group).Code);
            var read = (GroupModel)groups.Get(group.ID).ResultData;
            Assert.Equal("Renamed readers", read.Name);
            Assert.Equal(new[] { AdminRole }, read.Roles);

            Assert.Equal(HttpStatusCode.OK, groups.Delete(group.ID).Code);
            Assert.DoesNotContain((List<GroupModel>)groups.Get().ResultData, g => g.ID == group.ID);
            Assert.Equal(HttpStatusCode.NotFound, groups.Get(group.ID).Code);
            Assert.Equal(HttpStatusCode.BadRequest, groups.Add(new GroupModel { Name = "" }).Code);
        }

        [Fact]
        public void RoleIsAddedReadUpdatedAndDeleted()
        {
            var roles = new RoleService();
            RoleModel role = new RoleModel { ID = Guid.NewGuid().ToString(), Name = "Editors", Description = "", AlterDocument = true, Permissions = new[] { "template-1" } };
            Assert.Equal(HttpStatusCode.OK, roles.Add(role).statusCode);
            var read = (RoleModel)roles.Get(role.ID).model;
            Assert.True(read.AlterDocument);
            Assert.False(read.ViewHistory);
            Assert.Equal(new[] { "template-1" }, read.Permissions);

            string roleID = role.ID;
            role.ID = null;
            role.Name = "Renamed editors";
            role.Permissions = new[] { "template-2" };
            Assert.Equal(HttpStatusCode.OK, roles.Update(roleID, role).statusCode);
            read = (RoleModel)roles.Get(roleID).model;
            Assert.Equal("Renamed editors", read.Name);
            Assert.Equal(new[] { "template-2" }, read.Permissions);

            Assert.Equal(HttpStatusCode.OK, roles.Delete(roleID).statusCode);
            Assert.DoesNotContain((List<RoleModel>)roles.Get().model, r => r.ID == roleID);
            var (_, content, status) = roles.Add(new RoleModel { Name = "" });
            Assert.Equal(HttpStatusCode.BadRequest, status);
        }

        [Fact]
        public void OrganisationIsAddedReadUpdatedAndDeleted()
        {
            var organisations = new OrganisationService();
            OrganisationModel organisation = new OrganisationModel
            {
                ID = Guid.NewGuid().ToString(), Name = "Branch", Description = "Second site",
                Groups = new List<string> { UsersGroup }, Roles = new List<string>(), Users = new List<string>(), Databases = new List<string> { ManagementLib.Globals.DBInfo.ID }
            };
            Assert.Equal(HttpStatusCode.OK, organisations.Add(organisation).Item3);
            var read = (OrganisationModel)organisations.Get(organisation.ID).Item2;
            Assert.Equal("Branch", read.Name);
            Assert.Equal(new List<string> { UsersGroup }, read.Groups);
            Assert.Contains(AdminRole, read.Roles);
            Assert.Contains((List<OrganisationModel>)organisations.Get().Item2, o => o.ID == organisation.ID);

            string organisationID = organisation.ID;
            organisation.ID = null;
            organisation.Name = "Renamed branch";
            Assert.Equal(HttpStatusCode.OK, organisations.Update(organisationID, organisation).Item3);
            read = (OrganisationModel)organisations.Get(organisationID).Item2;
            Assert.Equal("Renamed branch", read.Name);
            Assert.Equal(new List<string> { UsersGroup }, read.Groups);
            Assert.Equal(HttpStatusCode.BadRequest, organisations.Add(new OrganisationModel { Name = "" }).Item3);
        }
    }
}
