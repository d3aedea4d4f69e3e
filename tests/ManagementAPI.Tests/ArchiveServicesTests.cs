using ManagementLib;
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
    /// Archive endpoints behind the licence check, called at the services as the controllers call them.
    /// </summary>
    public class ArchiveServicesTests
    {
        private const string User = "00000000-0000-0000-0000-0000000000aa";

        public ArchiveServicesTests()
        {
            TestHost.Start();
        }

        private static string NewCategory(string name, string cGroupID = "")
        {
            var category = new CategoryModel
            {
                ID = Guid.NewGuid().ToString(), Name = name, RetentionYears = 5,
                CreationDate = DateTime.Now, CreationUser = User, ModifyDate = DateTime.Now, ModifyUser = User
            };
            Assert.Equal(HttpStatusCode.OK, new CategoryService().Add(cGroupID, category).Code);
            return category.ID;
        }

        private static AttributeModel NewAttribute(string categoryID, string name, string type = "int", string defaultValue = "7")
        {
            var attribute = new AttributeModel
            {
                ID = Guid.NewGuid().ToString(), Name = name, Type = type, DefaultValue = defaultValue, CategoryID = categoryID,
                Visibility = new AttributeVisibility("101"), Required = true,
                CreationDate = DateTime.Now, CreationUser = User, ModifyDate = DateTime.Now, ModifyUser = User
            };
            Assert.Equal(HttpStatusCode.OK, new AttributeService().Add(attribute).Code);
            return attribute;
        }

        private static List<CategoryGroupModel> Groups()
        {
            return (List<CategoryGroupModel>)new CategoryGroupService().GetAll().Data;
        }

        [Fact]
        public void AttributesAreAddedReadUpdatedAndDeleted()
        {
            var service = new AttributeService();
            string categoryID = NewCategory("Invoices");
            AttributeModel amount = NewAttribute(categoryID, "Amount");
            NewAttribute(categoryID, "Due", "Datum", "2024-01-31");

            var invalid = new AttributeModel { Name = "", Type = "colour", DefaultValue = "x", CategoryID = categoryID };
            var refused = service.Add(invalid);
            Assert.Equal(HttpStatusCode.BadRequest, refused.Code);
            Assert.Equal(new[] { "Name", "Type", "DefaultValue" }, (List<string>)refused.Data);

            var list = (List<AttributeModel>)service.Get("", categoryID).Data;
            Assert.Equal(new[] { "Amount", "Due" }, list.Select(x => x.Name));
            Assert.Equal("101", Globals.ParseAttributeVisibility(list[0].Visibility));
            Assert.True(list[0].Required);

            amount.Name = "Total";
            amount.Visibility = new AttributeVisibility(true);
            Assert.Equal(Strings.InvalidAttributeID, service.Update("nope", amount).Message);
            Assert.Equal(HttpStatusCode.OK, service.Update(amount.ID, amount).Code);
            var updated = (AttributeModel)service.Get(amount.ID).Data;
            Assert.Equal("Total", updated.Name);
            Assert.Equal("111", Globals.ParseAttributeVisibility(updated.Visibility));

            Assert.Equal(HttpStatusCode.OK, service.Delete(amount.ID, User).Code);
            Assert.Equal(new[] { "Due" }, ((List<AttributeModel>)service.Get("", categoryID).Data).Select(x => x.Name));
            var deleted = (List<AttributeModel>)service.Get("", categoryID, "true").Data;
            Assert.True(deleted.Single(x => x.ID == amount.ID).Deleted);
        }

        [Fact]
        public void CategoryIsAddedIntoAGroupAndCopiedWithItsAttributes()
        {
            string cGroupID = Guid.NewGuid().ToString();
            Assert.Equal(HttpStatusCode.OK, new CategoryGroupService().Add(new CategoryGroupModelSimple { CGroupID = cGroupID, CGroupName = "Copies", CGroupOrder = 5 }).Code);
            string sourceID = NewCategory("Contracts", cGroupID);
            AttributeModel end = NewAttribute(sourceID, "End", "date", "2030-12-31");
            NewAttribute(sourceID, "Party", "string", "");
            var source = (CategoryModel)new CategoryService().Get(sourceID, "", "false").Data;
            source.RetentionBase = end.ID;
            Assert.Equal(HttpStatusCode.OK, new CategoryService().Update(sourceID, source).Code);

            var unknown = new CopyCategoryModel { ID = Guid.NewGuid().ToString(), NewName = "Nothing" };
            Assert.Equal(HttpStatusCode.NotFound, new CategoryService().Copy(cGroupID, unknown, User).Code);
            var foreign = new CopyCategoryModel { ID = sourceID, NewName = "Contracts 3", Attributes = new List<string> { Guid.NewGuid().ToString() } };
            Assert.Equal(HttpStatusCode.BadRequest, new CategoryService().Copy(cGroupID, foreign, User).Code);

            var copy = new CopyCategoryModel { ID = sourceID, NewName = "Contracts 2", Attributes = new List<string> { end.ID } };
            var result = new CategoryService().Copy(cGroupID, copy, User);
            Assert.Equal(HttpStatusCode.OK, result.Code);
            var copied = (CategoryModel)result.Data;

            var attributes = (List<AttributeModel>)new AttributeService().Get("", copied.ID).Data;
            Assert.Equal("End", attributes.Single().Name);
            Assert.NotEqual(end.ID, attributes[0].ID);
            Assert.Equal(attributes[0].ID, ((CategoryModel)new CategoryService().Get(copied.ID, "", "false").Data).RetentionBase);
            Assert.Equal(new[] { "Contracts", "Contracts 2" }, Groups().Single(x => x.CGroupID == cGroupID).Categories.Select(x => x.Name));
        }

        [Fact]
        public void CategoryGroupsAreAddedFilledReorderedAndDeleted()
        {
            var service = new CategoryGroupService();
            string first = NewCategory("Letters");
            string second = NewCategory("Notes");
            string cGroupID = Guid.NewGuid().ToString();
            var added = service.Add(new CategoryGroupModelSimple { CGroupID = cGroupID, CGroupName = "Post", CGroupOrder = 9, Categories = new List<string> { first, "bad" } });
            Assert.Equal(HttpStatusCode.OK, added.Code);
            var outcome = (ReponseAddCategoryToCategoryGroup)added.Data;
            Assert.True(outcome.ErrorOccurred);
            Assert.Equal(new[] { false, true }, outcome.Response.Select(x => x.ErrorOccurred));

            Assert.Equal(HttpStatusCode.OK, service.AddCategory(cGroupID, second).Code);
            Assert.Equal(Strings.ErrorCategoryGroupNotExist, service.AddCategory(Guid.NewGuid().ToString(), second).Message);
            Assert.Equal(new[] { "Letters", "Notes" }, Groups().Single(x => x.CGroupID == cGroupID).Categories.Select(x => x.Name));

            Assert.Equal(HttpStatusCode.OK, service.UpdateOrder(cGroupID, first, 2).Code);
            Assert.Equal(new[] { "Notes", "Letters" }, Groups().Single(x => x.CGroupID == cGroupID).Categories.Select(x => x.Name));
            Assert.Equal(HttpStatusCode.OK, service.Update(new CategoryGroupModelSimple { CGroupID = cGroupID, CGroupName = "Mail", CGroupOrder = 9 }).Code);
            Assert.Equal("Mail", Groups().Single(x => x.CGroupID == cGroupID).CGroupName);

            Assert.Equal(HttpStatusCode.OK, service.Delete(cGroupID).Code);
            Assert.False(service.Exists(cGroupID));

            // Only the last group is refused; the others are put back afterwards.
            var others = ((List<CategoryGroupModel>)service.GetAll("true").Data).Skip(1).ToList();
            try
            {
                foreach (var group in others)
                    Assert.Equal(HttpStatusCode.OK, service.Delete(group.CGroupID).Code);
                var last = Groups().Single();
                Assert.Equal(Strings.CannotDeleteCategoryGroup, service.Delete(last.CGroupID).Message);
                Assert.True(service.Exists(last.CGroupID));
            }
            finally
            {
                foreach (var group in others.Where(x => !service.Exists(x.CGroupID)))
                    service.Add(new CategoryGroupModelSimple { CGroupID = group.CGroupID, CGroupName = group.CGroupName, CGroupOrder = group.CGroupOrder, Categories = group.Categories.Select(x => x.ID).ToList() });
            }
        }

        [Fact]
        public void ExportedGroupIsImportedUnderAnotherName()
        {
            var service = new CategoryGroupService();
            string cGroupID = Guid.NewGuid().ToString();
            service.Add(new CategoryGroupModelSimple { CGroupID = cGroupID, CGroupName = "Staff", CGroupOrder = 3 });
            string categoryID = NewCategory("Payslips", cGroupID);
            AttributeModel month = NewAttribute(categoryID, "Month", "date", "2024-01-01");
            NewAttribute(categoryID, "Gross", "double", "0.5");
            var category = (CategoryModel)new CategoryService().Get(categoryID, "", "false").Data;
            category.RetentionBase = month.ID;
            new CategoryService().Update(categoryID, category);

            var request = new List<CGExport> { new CGExport { CGroupName = "Staff", Categories = new List<CExport> { new CExport { Name = "Payslips" } } } };
            var exported = service.Export(request);
            Assert.Equal(HttpStatusCode.OK, exported.Code);
            var export = (List<CGExport>)exported.Data;
            CExport payslips = export[0].Categories.Single();
            Assert.Equal("Month", payslips.RetentionBase);
            Assert.Equal(new[] { "Gross", "Month" }, payslips.Attributes.Select(x => x.Name));

            export[0].CGroupName = "Staff (imported)";
            var imported = service.Import(export, User);
            Assert.Equal(HttpStatusCode.OK, imported.Code);

            CategoryGroupModel group = Groups().Single(x => x.CGroupName == "Staff (imported)");
            CategoryModel copy = group.Categories.Single();
            Assert.NotEqual(categoryID, copy.ID);
            Assert.Equal(new object[] { "Payslips", 5 }, new object[] { copy.Name, copy.RetentionYears });
            var attributes = (List<AttributeModel>)new AttributeService().Get("", copy.ID).Data;
            Assert.Equal(payslips.Attributes.Select(x => x.Name + x.Type + x.DefaultValue + x.Visible + x.Required),
                attributes.Select(x => x.Name + x.Type + x.DefaultValue + Globals.ParseAttributeVisibility(x.Visibility) + x.Required));
            Assert.Equal(attributes.Single(x => x.Name == "Month").ID, copy.RetentionBase);
        }

        [Fact]
        public void LinkedDocumentTemplatesAreSavedReadUpdatedAndDeleted()
        {
            var service = new LinkedDocumentService();
            var template = new LDTemplate { ID = Guid.NewGuid().ToString(), Name = "Orders", Data = "{\"q\":\"ä\"}" };
            Assert.Equal(HttpStatusCode.OK, service.Save(template, "add").Code);
            template.Name = "Orders 2";
            Assert.Equal(HttpStatusCode.OK, service.Save(template, "update").Code);
            var read = ((List<LDTemplate>)service.Get().Data).Single(x => x.ID == template.ID);
            Assert.Equal(new[] { "Orders 2", "{\"q\":\"ä\"}" }, new[] { read.Name, read.Data });

            var nameless = service.Save(new LDTemplate { ID = Guid.NewGuid().ToString(), Data = "{}" }, "add");
            Assert.Equal((Strings.LDTemplateNameMissing, HttpStatusCode.BadRequest), (nameless.Message, nameless.Code));

            Assert.Equal(HttpStatusCode.OK, service.Delete(template.ID).Code);
            Assert.DoesNotContain((List<LDTemplate>)service.Get().Data, x => x.ID == template.ID);
        }

        [Fact]
        public void DynamicPermissionTemplatesAreSavedReadByNameOrIdAndDeleted()
        {
            var service = new DynPermissionsService();
            var template = new DynPermTemplate { ID = Guid.NewGuid().ToString(), Name = "Region", Data = "{\"a\":1}" };
            Assert.Equal(HttpStatusCode.OK, service.Save(template, "add").Code);
            template.Data = "{\"a\":2}";
            Assert.Equal(HttpStatusCode.OK, service.Save(template, "update").Code);

            Assert.Contains((List<DynPermTemplate>)service.Get("").Data, x => x.ID == template.ID);
            Assert.Equal("{\"a\":2}", ((List<DynPermTemplate>)service.Get("Region").Data).Single().Data);
            Assert.Equal("Region", ((DynPermTemplate)service.Get(template.ID).Data).Name);

            var nameless = service.Save(new DynPermTemplate { ID = Guid.NewGuid().ToString(), Data = "{}" }, "add");
            Assert.Equal((Strings.DynPermTemplateNameMissing, HttpStatusCode.BadRequest), (nameless.Message, nameless.Code));

            Assert.Equal(HttpStatusCode.OK, service.Delete(template.ID).Code);
            Assert.Empty((List<DynPermTemplate>)service.Get("Region").Data);
        }

        [Fact]
        public void CategoriesAreListedReadUpdatedAndDeleted()
        {
            var service = new CategoryService();
            string id = NewCategory("Contracts");
            Assert.Contains((List<CategoryModel>)service.Get("", "", "false").Data, c => c.ID == id);
            Assert.Contains((List<CategoryModel>)service.Get("", "00000000-0000-0000-0000-000000000001", "false").Data, c => c.ID == id);
            Assert.Contains((List<CategoryModel>)service.GetByRole("11110000-0000-0000-0000-000000000000").Data, c => c.ID == id);
            Assert.Empty((List<CategoryModel>)service.GetByRole(Guid.NewGuid().ToString()).Data);

            var category = (CategoryModel)service.Get(id, "", "false").Data;
            category.Name = "Renamed contracts";
            Assert.Equal(HttpStatusCode.OK, service.Update(id, category).Code);
            Assert.Equal("Renamed contracts", ((CategoryModel)service.Get(id, "", "false").Data).Name);

            Assert.Equal(HttpStatusCode.OK, service.Delete(id, User, false).Code);
            Assert.DoesNotContain((List<CategoryModel>)service.Get("", "", "false").Data, c => c.ID == id);
            Assert.Contains((List<CategoryModel>)service.Get("", "", "true").Data, c => c.ID == id);

            ArchiveSql("INSERT INTO Document (ID, Name, CategoryID, BinaryDataID, MetaID, Deleted, CreationDate, CreationUser, Archived) " +
                "VALUES (@ID, 'Contract.pdf', @ID, @ID, @ID, 0, NOW(), @ID, 0)", id);
            Assert.Equal(HttpStatusCode.BadRequest, service.Delete(id, User, true).Code);
            ArchiveSql("DELETE FROM Document WHERE CategoryID = @ID", id);
            Assert.Equal(HttpStatusCode.OK, service.Delete(id, User, true).Code);
            Assert.DoesNotContain((List<CategoryModel>)service.Get("", "", "true").Data, c => c.ID == id);
        }

        private static void ArchiveSql(string sql, string id)
        {
            using (var con = new ArchiveDatabaseManager().EstablishConnection())
            using (var cmd = con.CreateCommand())
            {
                cmd.CommandText = sql;
                Globals.AddParam(cmd, "@ID", id);
                cmd.ExecuteNonQuery();
            }
        }
    }
}
