using ManagementLib.Interfaces;
using ManagementLib.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;

namespace ManagementLib.Services
{
    public class CategoryGroupService : ICategoryGroupService
    {
        public (string Message, object Data, HttpStatusCode Code) GetAll(string deleted = "false")
        {
            var cGroups = new List<CategoryGroupModel>();
            var archiveDatabaseManager = new ArchiveDatabaseManager();
            IDbConnection dbCon = archiveDatabaseManager.EstablishConnection();
            IDbCommand dbCmd = dbCon.CreateCommand();
            dbCmd.CommandText = Queries.SelectCGroupsWithCategories;

            try
            {
                // One row per group and category, in category order; a group without categories
                // comes as one row with empty category columns.
                IDataReader reader = dbCmd.ExecuteReader();
                while (reader.Read())
                {
                    string cGroupID = Globals.GetStringSql(reader, 0);
                    CategoryGroupModel cGroup = cGroups.Find(x => x.CGroupID == cGroupID);
                    if (cGroup == null)
                    {
                        cGroup = new CategoryGroupModel(reader);
                        cGroups.Add(cGroup);
                    }
                    if (reader.IsDBNull(4))
                        continue;
                    CategoryModel category = new CategoryModel(reader, true);
                    if (!category.Deleted || string.Equals(deleted, "true", StringComparison.OrdinalIgnoreCase))
                        cGroup.Categories.Add(category);
                }
                reader.Close();
                dbCmd.Dispose();
                dbCon.Close();
                return (Strings.SuccessCategoryGroup, cGroups.OrderBy(x => x.CGroupOrder).ToList(), HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                dbCmd.Dispose();
                dbCon.Close();
                Globals.ExceptionHandler(e, Logger.CategoryGroup, Logger.API, "err");
                return (e.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        public (string Message, object Data, HttpStatusCode Code) Add(CategoryGroupModelSimple cGroupData)
        {
            if (!Validation.ValidateName(cGroupData.CGroupName))
                return (Strings.ErrorAddCategoryGroup, new List<string> { "CGroupName" }, HttpStatusCode.BadRequest);

            var archiveDatabaseManager = new ArchiveDatabaseManager();
            IDbConnection dbCon = archiveDatabaseManager.EstablishConnection();
            IDbCommand dbCmd = dbCon.CreateCommand();
            dbCmd.CommandText = Queries.AddCategoryGroup;
            Globals.AddParam(dbCmd, "@CGroupID", cGroupData.CGroupID);
            Globals.AddParam(dbCmd, "@CGroupName", cGroupData.CGroupName);
            Globals.AddParam(dbCmd, "@CGroupOrder", cGroupData.CGroupOrder);

            try
            {
                dbCmd.ExecuteNonQuery();
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
            }
            catch (Exception e)
            {
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                Globals.ExceptionHandler(e, Logger.CategoryGroup, Logger.API, "err");
                return (e.Message, null, HttpStatusCode.InternalServerError);
            }

            // The listed categories move into the new group one by one; each outcome is reported.
            var response = new ReponseAddCategoryToCategoryGroup { Response = new List<CategoryAddError>() };
            foreach (string categoryID in cGroupData.Categories ?? new List<string>())
            {
                var result = AddCategory(cGroupData.CGroupID, categoryID);
                bool error = result.Code != HttpStatusCode.OK;
                response.Response.Add(new CategoryAddError { CategoryID = categoryID, ErrorOccurred = error, Message = result.Message });
                response.ErrorOccurred |= error;
            }
            return (Strings.SuccessAddCategoryGroup, response, HttpStatusCode.OK);
        }

        public (string Message, object Data, HttpStatusCode Code) AddCategory(string cGroupID, string categoryID)
        {
            if (!Validation.ValidateGuid(cGroupID))
                return (Strings.InvalidCategoryGroupID, null, HttpStatusCode.BadRequest);
            if (!Validation.ValidateGuid(categoryID))
                return (Strings.InvalidCategoryID, null, HttpStatusCode.BadRequest);
            if (!Exists(cGroupID))
                return (Strings.ErrorCategoryGroupNotExist, null, HttpStatusCode.BadRequest);

            short order = GetLastOrder(cGroupID, true);
            var archiveDatabaseManager = new ArchiveDatabaseManager();
            IDbConnection dbCon = archiveDatabaseManager.EstablishConnection();
            IDbCommand dbCmd = dbCon.CreateCommand();
            // Removes the category from its former group and appends it to this one.
            dbCmd.CommandText = Queries.AddCategoryToCategoryGroup;
            Globals.AddParam(dbCmd, "@CategoryID", categoryID);
            Globals.AddParam(dbCmd, "@CGroupID", cGroupID);
            Globals.AddParam(dbCmd, "@CGOrder", order);

            try
            {
                dbCmd.ExecuteNonQuery();
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                return (Strings.SuccessAddCategoryToCategoryGroup, null, HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                Globals.ExceptionHandler(e, Logger.CategoryGroup, Logger.API, "err");
                return (e.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        public (string Message, object Data, HttpStatusCode Code) Update(CategoryGroupModelSimple cGroupData)
        {
            if (!Validation.ValidateGuid(cGroupData.CGroupID))
                return (Strings.InvalidCategoryGroupID, null, HttpStatusCode.BadRequest);
            if (!Validation.ValidateName(cGroupData.CGroupName))
                return (Strings.ErrorUpdateCategoryGroup, new List<string> { "CGroupName" }, HttpStatusCode.BadRequest);

            var archiveDatabaseManager = new ArchiveDatabaseManager();
            IDbConnection dbCon = archiveDatabaseManager.EstablishConnection();
            IDbCommand dbCmd = dbCon.CreateCommand();
            dbCmd.CommandText = Queries.UpdateCategoryGroup;
            Globals.AddParam(dbCmd, "@CGroupName", cGroupData.CGroupName);
            Globals.AddParam(dbCmd, "@CGroupOrder", cGroupData.CGroupOrder);
            Globals.AddParam(dbCmd, "@CGroupID", cGroupData.CGroupID);
            return Execute(dbCon, dbCmd, Strings.SuccessUpdateCategoryGroup, cGroupData);
        }

        public (string Message, object Data, HttpStatusCode Code) UpdateOrder(string cGroupID, string categoryID, int order)
        {
            if (!Validation.ValidateGuid(cGroupID))
                return (Strings.InvalidCategoryGroupID, null, HttpStatusCode.BadRequest);
            if (!Validation.ValidateGuid(categoryID))
                return (Strings.InvalidCategoryID, null, HttpStatusCode.BadRequest);

            var archiveDatabaseManager = new ArchiveDatabaseManager();
            IDbConnection dbCon = archiveDatabaseManager.EstablishConnection();
            IDbCommand dbCmd = dbCon.CreateCommand();
            dbCmd.CommandText = "UPDATE CategoryGroup_Category SET CGOrder = @CGOrder WHERE CGroupID = @CGroupID AND CategoryID = @CategoryID;";
            Globals.AddParam(dbCmd, "@CGOrder", order);
            Globals.AddParam(dbCmd, "@CGroupID", cGroupID);
            Globals.AddParam(dbCmd, "@CategoryID", categoryID);
            return Execute(dbCon, dbCmd, Strings.SuccessUpdateCategoryGroup, null);
        }

        public (string Message, object Data, HttpStatusCode Code) Delete(string cGroupID)
        {
            var archiveDatabaseManager = new ArchiveDatabaseManager();
            IDbConnection dbCon = archiveDatabaseManager.EstablishConnection();
            IDbCommand dbCmd = dbCon.CreateCommand();
            dbCmd.CommandText = Queries.SelectCGroups;

            try
            {
                // At least one category group always remains.
                int count = 0;
                IDataReader reader = dbCmd.ExecuteReader();
                while (reader.Read())
                    count++;
                reader.Close();
                if (count <= 1)
                {
                    dbCmd.Dispose();
                    dbCon.Close();
                    return (Strings.CannotDeleteCategoryGroup, null, HttpStatusCode.BadRequest);
                }
            }
            catch (Exception e)
            {
                dbCmd.Dispose();
                dbCon.Close();
                Globals.ExceptionHandler(e, Logger.CategoryGroup, Logger.API, "err");
                return (e.Message, null, HttpStatusCode.InternalServerError);
            }

            dbCmd.CommandText = Queries.DeleteCategoryGroup;
            Globals.AddParam(dbCmd, "@CGroupID", cGroupID);
            return Execute(dbCon, dbCmd, Strings.SuccessDeleteCategoryGroup, null);
        }

        public (string Message, object Data, HttpStatusCode Code) Export(List<CGExport> data)
        {
            var all = GetAll();
            if (all.Code != HttpStatusCode.OK)
                return all;
            var cGroups = (List<CategoryGroupModel>)all.Data;
            var attributeService = new AttributeService();

            // The posted list names groups and categories; their fields are filled in by name.
            foreach (CGExport cgExport in data)
            {
                CategoryGroupModel cGroup = cGroups.Find(x => x.CGroupName == cgExport.CGroupName);
                if (cGroup == null)
                    return (Strings.ErrorCategoryGroupNotExist, cgExport.CGroupName, HttpStatusCode.BadRequest);
                foreach (CExport cExport in cgExport.Categories)
                {
                    CategoryModel category = cGroup.Categories.Find(x => x.Name == cExport.Name);
                    if (category == null)
                        return (Strings.InvalidCategoryIDNotFound, cExport.Name, HttpStatusCode.BadRequest);
                    var attributesResult = attributeService.Get("", category.ID);
                    if (attributesResult.Code != HttpStatusCode.OK)
                        return attributesResult;
                    var attributes = (List<AttributeModel>)attributesResult.Data;

                    cExport.DocDisplayName = category.DocDisplayName;
                    cExport.Description = category.Description;
                    cExport.RetentionYears = category.RetentionYears;
                    // An attribute used as retention base is named, since its ID is not carried.
                    AttributeModel retentionAttribute = attributes.Find(x => x.ID == category.RetentionBase);
                    cExport.RetentionBase = retentionAttribute != null ? retentionAttribute.Name : category.RetentionBase;
                    cExport.Attributes = attributes.Select(x => new AExport
                    {
                        Name = x.Name,
                        Description = x.Description,
                        Type = x.Type,
                        DefaultValue = x.DefaultValue,
                        Visible = Globals.ParseAttributeVisibility(x.Visibility),
                        Visibility = x.Visibility,
                        Required = x.Required
                    }).ToList();
                }
            }
            return (Strings.SuccessCategoryGroup, data, HttpStatusCode.OK);
        }

        public (string Message, object Data, HttpStatusCode Code) Import(List<CGExport> data, string userID)
        {
            var all = GetAll();
            if (all.Code != HttpStatusCode.OK)
                return all;
            var cGroups = (List<CategoryGroupModel>)all.Data;
            var categoryService = new CategoryService();
            var attributeService = new AttributeService();
            var made = new List<CategoryGroupModel>();

            foreach (CGExport cgExport in data)
            {
                // The group of that name takes the categories; without one a new group is appended.
                CategoryGroupModel existing = cGroups.Find(x => x.CGroupName == cgExport.CGroupName);
                if (existing == null)
                {
                    existing = new CategoryGroupModel { CGroupID = Guid.NewGuid().ToString(), CGroupName = cgExport.CGroupName, CGroupOrder = cGroups.Count };
                    var added = Add(new CategoryGroupModelSimple { CGroupID = existing.CGroupID, CGroupName = existing.CGroupName, CGroupOrder = existing.CGroupOrder });
                    if (added.Code != HttpStatusCode.OK)
                        return added;
                    cGroups.Add(existing);
                }
                var cGroup = new CategoryGroupModel { CGroupID = existing.CGroupID, CGroupName = existing.CGroupName, CGroupOrder = existing.CGroupOrder, Categories = new List<CategoryModel>() };
                made.Add(cGroup);

                foreach (CExport cExport in cgExport.Categories)
                {
                    var category = new CategoryModel
                    {
                        ID = Guid.NewGuid().ToString(),
                        Name = cExport.Name,
                        Description = cExport.Description,
                        DocDisplayName = cExport.DocDisplayName,
                        RetentionYears = cExport.RetentionYears,
                        CreationDate = DateTime.Now,
                        CreationUser = userID,
                        ModifyDate = DateTime.Now,
                        ModifyUser = userID,
                        Attributes = cExport.Attributes.Select(x => new AttributeModel
                        {
                            ID = Guid.NewGuid().ToString(),
                            Name = x.Name,
                            Description = x.Description,
                            Type = x.Type,
                            DefaultValue = x.DefaultValue,
                            Visibility = x.Visibility ?? new AttributeVisibility(x.Visible),
                            Required = x.Required,
                            CreationDate = DateTime.Now,
                            CreationUser = userID,
                            ModifyDate = DateTime.Now,
                            ModifyUser = userID
                        }).ToList()
                    };
                    // As in a copy, the retention base names an attribute and becomes the new
                    // attribute's ID; any other value falls back to "CreationDate".
                    AttributeModel retentionAttribute = category.Attributes.Find(x => x.Name == cExport.RetentionBase);
                    category.RetentionBase = retentionAttribute != null ? retentionAttribute.ID : "CreationDate";

                    var categoryAdded = categoryService.Add(cGroup.CGroupID, category);
                    if (categoryAdded.Code != HttpStatusCode.OK)
                        return categoryAdded;
                    foreach (AttributeModel attribute in category.Attributes)
                    {
                        attribute.CategoryID = category.ID;
                        var attributeAdded = attributeService.Add(attribute);
                        if (attributeAdded.Code != HttpStatusCode.OK)
                            return attributeAdded;
                    }
                    cGroup.Categories.Add(category);
                }
            }
            return (Strings.SuccessAddCategoryGroup, made, HttpStatusCode.OK);
        }

        public short GetLastOrder(string cGroupID, bool next = true)
        {
            var archiveDatabaseManager = new ArchiveDatabaseManager();
            IDbConnection dbCon = archiveDatabaseManager.EstablishConnection();
            IDbCommand dbCmd = dbCon.CreateCommand();
            dbCmd.CommandText = Queries.GetLastOrderByCGroup;
            Globals.AddParam(dbCmd, "@CGroupID", cGroupID);

            try
            {
                // Rows come highest first; an empty group has no last order, so its next one is 0.
                short last = -1;
                IDataReader reader = dbCmd.ExecuteReader();
                if (reader.Read())
                    last = Globals.GetShortSql(reader, 0);
                reader.Close();
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                return next ? (short)(last + 1) : last;
            }
            catch (Exception e)
            {
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                Globals.ExceptionHandler(e, Logger.CategoryGroup, Logger.API, "err");
                return 0;
            }
        }

        public bool Exists(string cGroupID)
        {
            var archiveDatabaseManager = new ArchiveDatabaseManager();
            IDbConnection dbCon = archiveDatabaseManager.EstablishConnection();
            IDbCommand dbCmd = dbCon.CreateCommand();
            dbCmd.CommandText = Queries.SelectCGroup;
            Globals.AddParam(dbCmd, "@CGroupID", cGroupID);

            try
            {
                IDataReader reader = dbCmd.ExecuteReader();
                bool exists = reader.Read();
                reader.Close();
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                return exists;
            }
            catch (Exception e)
            {
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                Globals.ExceptionHandler(e, Logger.CategoryGroup, Logger.API, "err");
                return false;
            }
        }

        /// <summary>
        /// Runs a prepared command and closes its connection.
        /// </summary>
        private (string Message, object Data, HttpStatusCode Code) Execute(IDbConnection dbCon, IDbCommand dbCmd, string message, object data)
        {
            try
            {
                dbCmd.ExecuteNonQuery();
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                return (message, data, HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                Globals.ExceptionHandler(e, Logger.CategoryGroup, Logger.API, "err");
                return (e.Message, null, HttpStatusCode.InternalServerError);
            }
        }
    }
}
