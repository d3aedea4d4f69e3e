/*
 * Manages categories in an archive database reached through ArchiveDatabaseManager, and keeps each
 * category's role links in a separate SQLite config database reached through
 * ConfigDatabaseConnector. Each public method opens its own connection, builds its commands, and
 * returns a message, a data object and an HTTP status, except CountCategories, which returns an
 * int. A failed step is logged through Globals.ExceptionHandler, and the exception message becomes
 * the response with status 500. On MySQL, reads first run the same SQL prefixed with EXPLAIN, then
 * clear the parameters and run the real query. Add and Copy both write through the private Insert,
 * which also links the administrator role, and Copy builds on Get and AttributeService.Get to load
 * the category it copies.
 */
using ManagementLib.Interfaces;
using ManagementLib.Models;
using ManagementService;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;

namespace ManagementLib.Services
{
    /// <summary>
    /// Has no fields, so no state is shared between calls; every method creates its own database
    /// managers, connections and commands and releases them before it returns.
    /// </summary>
    public class CategoryService : ICategoryService
    {
        /// <summary>
        /// Picks a query from the arguments: an empty categoryID and cgID list every category by
        /// name, and a non-empty cgID wins over categoryID. The result shape depends only on
        /// categoryID: empty gives a list, anything else gives a single model. For example,
        /// categoryID "" with cgID set returns the group's list, but categoryID "a" with cgID set
        /// runs the group query and returns its first match.
        /// </summary>
        public (string Message, object Data, HttpStatusCode Code) Get(string categoryID, string cgID, string deleted)
        {
            var categories = new List<CategoryModel>();
            var archiveDatabaseManager = new ArchiveDatabaseManager();
            IDbConnection dbCon = archiveDatabaseManager.EstablishConnection();
            IDbCommand dbCmd = dbCon.CreateCommand();

            // These are plain comparisons with "", so a null argument does not count as empty
            // here.
            if (categoryID == "" && cgID == "")
            {
                if (archiveDatabaseManager.Type == "MySQL")
                {
                    // The EXPLAIN result is discarded. The real query is set afterwards on the
                    // same command.
                    dbCmd.CommandText = "EXPLAIN " + Queries.SelectCategories + "ORDER BY Name ASC;";
                    dbCmd.ExecuteNonQuery();
                    // Clearing is required because the real query below adds the same parameter
                    // names again; without it, the command would carry duplicate parameters.
                    dbCmd.Parameters.Clear();
                }
                dbCmd.CommandText = Queries.SelectCategories + "ORDER BY Name ASC;";
            }
            else if (cgID != "")
            {
                if (archiveDatabaseManager.Type == "MySQL")
                {
                    dbCmd.CommandText = "EXPLAIN " + Queries.SelectCategoriesByCG;
                    // The EXPLAIN needs the same parameter as the real query, so it is bound here
                    // and then cleared.
                    Globals.AddParam(dbCmd, "@CGroupID", cgID);
                    dbCmd.ExecuteNonQuery();
                    dbCmd.Parameters.Clear();
                }
                dbCmd.CommandText = Queries.SelectCategoriesByCG;
                Globals.AddParam(dbCmd, "@CGroupID", cgID);
            }
            else
            {
                if (archiveDatabaseManager.Type == "MySQL")
                {
                    dbCmd.CommandText = "EXPLAIN " + Queries.SelectCategories + "WHERE ID = @CategoryID;";
                    Globals.AddParam(dbCmd, "@CategoryID", categoryID);
                    dbCmd.ExecuteNonQuery();
                    dbCmd.Parameters.Clear();
                }
                dbCmd.CommandText = Queries.SelectCategories + "WHERE ID = @CategoryID;";
                Globals.AddParam(dbCmd, "@CategoryID", categoryID);
            }

            // Only the read and the mapping are inside the try; the query setup above, including
            // any EXPLAIN, runs before it.
            try
            {
                IDataReader reader = dbCmd.ExecuteReader();
                while (reader.Read())
                {
                    // Deleted rows are filtered in memory, not in SQL. They are kept only when
                    // deleted equals "true" in any letter case, such as "TRUE". Because of the
                    // short-circuit, deleted is only read for rows that are marked deleted.
                    CategoryModel category = new CategoryModel(reader, false);
                    if(!category.Deleted || deleted.ToLower() == "true")
                        categories.Add(category);
                }
                reader.Close();
                dbCmd.Dispose();
                dbCon.Close();
                // The branch tests categoryID alone, so a group lookup with an empty categoryID
                // always returns a list, possibly empty, with status OK.
                if (categoryID == "")
                {
                    return (Strings.SuccessCategoryList, categories, HttpStatusCode.OK);
                }
                else
                {
                    // A single ID returns one model instead of a list. When nothing matches, or
                    // the match is deleted and filtered out, the category is not found.
                    if (categories.Count == 0)
                        return (Strings.InvalidCategoryIDNotFound, null, HttpStatusCode.NotFound);
                    return (Strings.SuccessCategory, categories.First(), HttpStatusCode.OK);
                }
            }
            catch (Exception e)
            {
                dbCmd.Dispose();
                dbCon.Close();
                Globals.ExceptionHandler(e, Logger.Category, Logger.API, "err");
                return (e.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Joins across two databases in code: reads the role's category IDs from the SQLite config
        /// database, then loads those categories from the archive database ordered by name. No
        /// Deleted filter is applied here. A role with no linked categories gets an empty list and
        /// OK.
        /// </summary>
        public (string Message, object Data, HttpStatusCode Code) GetByRole(string roleID)
        {
            var categories = new List<CategoryModel>();
            var archiveDatabaseManager = new ArchiveDatabaseManager();
            var configService = new ConfigDatabaseConnector();
            // Both connections are opened before the try, and the catch below releases both.
            IDbConnection dbAConn = archiveDatabaseManager.EstablishConnection();
            SqliteConnection dbCConn = configService.EstablishConnection();
            IDbCommand dbACmd = dbAConn.CreateCommand();

            IDataReader dataReader;

            SqliteCommand dbCCMD = dbCConn.CreateCommand();
            dbCCMD.CommandText = Queries.SelectCategoriesOfRole;
            dbCCMD.Parameters.AddWithValue("@roleID", roleID);

            try
            {
                SqliteDataReader reader = dbCCMD.ExecuteReader();
                var categoryIDs = new List<string>();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // The first column of each config row is read as a string category ID.
                        categoryIDs.Add(reader.GetString(0));
                    }
                }
                // The config database is released before the archive query runs, so only the
                // archive connection stays open for the rest of the method.
                reader.Close();
                dbCCMD.Dispose();
                dbCConn.Dispose();

                // A role without categories has nothing to look up.
                if (categoryIDs.Count == 0)
                {
                    dbACmd.Dispose();
                    dbAConn.Close();
                    return (Strings.SuccessCategoryList, categories, HttpStatusCode.OK);
                }

                // Builds one placeholder per ID so the IDs are bound as parameters, not pasted
                // into the SQL. With three IDs the text becomes "SELECT * FROM Category WHERE ID
                // IN (@CategoryID0, @CategoryID1, @CategoryID2) ORDER BY Name ASC;".
                string query = "SELECT * FROM Category WHERE ID IN (";
                for (int i = 0; i < categoryIDs.Count; i++)
                {
                    query += "@CategoryID" + i + ", ";
                }
                // Drops the trailing ", " after the last placeholder.
                query = query.Remove(query.Length - 2, 2);
                query += ") ORDER BY Name ASC;";


                // The EXPLAIN binds the full parameter set, and the set is then cleared so the
                // loop below can bind the same names again for the real query.
                if (archiveDatabaseManager.Type == "MySQL")
                {
                    dbACmd.CommandText = "EXPLAIN " + query;
                    for (int i = 0; i < categoryIDs.Count; i++)
                    {
                        Globals.AddParam(dbACmd, "@CategoryID" + i, categoryIDs[i]);
                    }
                    dbACmd.ExecuteNonQuery();
                    dbACmd.Parameters.Clear();
                }
                dbACmd.CommandText = query;
                for (int i = 0; i < categoryIDs.Count; i++)
                {
                    Globals.AddParam(dbACmd, "@CategoryID" + i, categoryIDs[i]);
                }
                dataReader = dbACmd.ExecuteReader();
                while (dataReader.Read())
                {
                    categories.Add(new CategoryModel(dataReader, false));
                }
                dataReader.Close();
                dbACmd.Dispose();
                dbAConn.Close();
                return (Strings.SuccessCategoryList, categories, HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                dbCCMD.Dispose();
                dbCConn.Dispose();
                dbACmd.Dispose();
                dbAConn.Close();
                Globals.ExceptionHandler(e, Logger.Category, Logger.API, "err");
                return (e.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Returns the value in column 0 of Queries.CountCategories, 0 when the query yields no
        /// row, and -1 on failure, so callers can tell a failure from an empty table. If several
        /// rows come back, the last one wins.
        /// </summary>
        public int CountCategories()
        {
            int anzahl = 0;
            var archiveDatabaseManager = new ArchiveDatabaseManager();
            IDbConnection dbCon = archiveDatabaseManager.EstablishConnection();
            IDbCommand dbCmd = dbCon.CreateCommand();

            // The EXPLAIN runs outside the try, so an exception there is not caught by this
            // method.
            if (archiveDatabaseManager.Type == "MySQL")
            {
                dbCmd.CommandText = "EXPLAIN " + Queries.CountCategories;
                dbCmd.ExecuteNonQuery();
                dbCmd.Parameters.Clear();
            }
            dbCmd.CommandText = Queries.CountCategories;
            try
            {
                IDataReader dataReader = dbCmd.ExecuteReader();

                while (dataReader.Read())
                {
                    anzahl = Globals.GetIntSql(dataReader, 0);
                }

                dataReader.Close();
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                return anzahl;
            }
            catch (Exception e)
            {
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                Globals.ExceptionHandler(e, Logger.Category, Logger.API, "err");
                return -1;
            }
        }


        /// <summary>
        /// Validates the data, settles the target group, then inserts. The category's ID, creation
        /// date and creation user are taken from data as supplied; this method does not assign
        /// them. On invalid input, the whole validation tuple is returned as data, including the
        /// Invalid flag, unlike Update, which returns only the field list.
        /// </summary>
        public (string Message, object Data, HttpStatusCode Code) Add(string categoryGroupID, CategoryModel data)
        {
            var categoryGroupService = new CategoryGroupService();


            (bool Invalid, List<string> NotValid) validation = ValidateCategoryData(data);

            if (validation.Invalid)
                return (Strings.InvalidCategoryInput, validation, HttpStatusCode.BadRequest);

            // A given group ID must parse as a Guid. A null or empty one falls back to the fixed
            // ID below. Either way, the group must then exist.
            if (!string.IsNullOrEmpty(categoryGroupID))
            {
                if (!Guid.TryParse(categoryGroupID, out var g))
                {
                    return (Strings.InvalidCategoryGroupID, null, HttpStatusCode.BadRequest);
                }
            }
            else
            {
                categoryGroupID = "00000000-0000-0000-0000-000000000001";
            }

            if (!categoryGroupService.Exists(categoryGroupID))
            {
                return (Strings.ErrorCategoryGroupNotExist, null, HttpStatusCode.BadRequest);
            }

            // An empty RetentionBase defaults to the creation date.
            if (string.IsNullOrEmpty(data.RetentionBase))
            {
                data.RetentionBase = "CreationDate";
            }

            // The order value returned for the group is stored with the new category's group link.
            var lastOrder = categoryGroupService.GetLastOrder(categoryGroupID, true);

            var archiveDatabaseManager = new ArchiveDatabaseManager();
            IDbConnection dbCon = archiveDatabaseManager.EstablishConnection();
            // Insert returns "" on success and the exception message on failure, which this method
            // turns into status 500.
            string Result = Insert(dbCon, data, categoryGroupID, lastOrder);

            // On failure, Insert has already closed this connection; disposing covers both
            // outcomes.
            dbCon.Dispose();
            
            if (Result == "") 
            {
                return (Strings.SuccessAddCategory, data, HttpStatusCode.OK);
            }
            return (Result, null, HttpStatusCode.InternalServerError);
        }

        /// <summary>
        /// Copies a category, and optionally some of its attributes, into a group under a new ID,
        /// stamping userID as creator and modifier. RetentionBase, which can name an attribute by
        /// ID, is carried over to the matching copied attribute.
        /// </summary>
        public (string Message, object Data, HttpStatusCode Code) Copy(string categoryGroupID, CopyCategoryModel data, string userID)
        {
            // Fetches the source category and its attributes first. An unknown or deleted ID
            // is not found, and nothing is copied.
            var fromCategory = (CategoryModel)Get(data.ID, "", "").Data;
            if (fromCategory == null)
            {
                return (Strings.InvalidCategoryIDNotFound, null, HttpStatusCode.NotFound);
            }
            var attributeService = new AttributeService();
            // Loads the source's attributes through AttributeService.Get, passing data.ID as the
            // second argument, so data.Attributes can be checked against them and cloned.
            fromCategory.Attributes = (List<AttributeModel>)attributeService.Get("", data.ID, "").Data;
            var categoryGroupService = new CategoryGroupService();

            if (!string.IsNullOrEmpty(categoryGroupID))
            {
                if (!Guid.TryParse(categoryGroupID, out var g))
                {
                    return (Strings.InvalidCategoryGroupID, null, HttpStatusCode.BadRequest);
                }
            }
            else
            {
                categoryGroupID = "00000000-0000-0000-0000-000000000001";
            }

            if (!categoryGroupService.Exists(categoryGroupID))
            {
                return (Strings.ErrorCategoryGroupNotExist, null, HttpStatusCode.BadRequest);
            }

            // Each attribute ID must belong to an attribute of the source category.
            if (data.Attributes != null && data.Attributes.Any(ID => fromCategory.Attributes.Find(x => x.ID == ID) == null))
            {
                return (Strings.InvalidAttributeList, null, HttpStatusCode.BadRequest);
            }

            // The copy is placed using the order value that GetLastOrder returns for the target
            // group.
            var lastOrder = categoryGroupService.GetLastOrder(categoryGroupID, true);

            // Cloning keeps the source's settings, including its RetentionBase. Identity and audit
            // fields are replaced, and Attributes is emptied because the copies are written
            // separately below.
            CategoryModel category = (CategoryModel)fromCategory.Clone();
            category.Name = data.NewName;
            category.ID = Guid.NewGuid().ToString();
            category.CreationDate = DateTime.Now;
            category.CreationUser = userID;
            category.ModifyDate = DateTime.Now;
            category.ModifyUser = userID;
            category.Attributes = new List<AttributeModel>();

            var archiveDatabaseManager = new ArchiveDatabaseManager();
            IDbConnection dbCon = archiveDatabaseManager.EstablishConnection();
            // The category row goes in first, with the source's RetentionBase still set. The
            // UPDATE after the attribute loop replaces that value when attributes are copied.
            string catCreateReturn = Insert(dbCon, category, categoryGroupID, lastOrder);
            if(catCreateReturn != "")
            {
                dbCon.Dispose();
                return (catCreateReturn, null, HttpStatusCode.InternalServerError);
            }

            // Translates RetentionBase from a source attribute ID to that attribute's name, since
            // the copies get new IDs. For example, if the source RetentionBase is the ID of the
            // attribute named "InvoiceDate", it becomes "InvoiceDate" here and is swapped for the
            // new copy's ID in the loop. If no attribute matches, "CreationDate" is used.
            var RetentionAttribute = fromCategory.Attributes.Find(x => x.ID == category.RetentionBase);
            category.RetentionBase = RetentionAttribute != null ? RetentionAttribute.Name : "CreationDate";

            // When data.Attributes is null, this block is skipped, and neither attribute inserts
            // nor the RetentionBase UPDATE run.
            if(data.Attributes != null)
            {
                IDbCommand dbCmd = dbCon.CreateCommand();
                foreach (var ID in data.Attributes)
                {
                    // Find cannot return null here, because the check above rejected any ID not in
                    // the source's attributes. A repeated ID is copied again under a fresh ID.
                    AttributeModel attribute = (AttributeModel)fromCategory.Attributes.Find(x => x.ID == ID).Clone();
                    attribute.CategoryID = category.ID;
                    attribute.ID = Guid.NewGuid().ToString();
                    attribute.CreationDate = DateTime.Now;
                    attribute.CreationUser = userID;
                    attribute.ModifyDate = DateTime.Now;
                    attribute.ModifyUser = userID;

                    // Matching is by name, so the first copied attribute whose name equals the
                    // translated RetentionBase takes it over; after that, RetentionBase holds a
                    // Guid and no longer matches any name.
                    if(category.RetentionBase == attribute.Name)
                    {
                        category.RetentionBase = attribute.ID;
                    }

                    if (string.IsNullOrEmpty(attribute.CategoryID))
                    {
                        return (Strings.InvalidAttributeList, null, HttpStatusCode.BadRequest);
                    }
                    var visibility = Globals.ParseAttributeVisibility(attribute.Visibility);

                    // Each attribute takes two statements on the same command: the attribute row,
                    // then its link to the new category. Parameters are cleared between them
                    // because both bind @AttributeID.
                    dbCmd.CommandText = Queries.AddAttribute;
                    Globals.AddParam(dbCmd, "@AttributeID", attribute.ID);
                    Globals.AddParam(dbCmd, "@AttributeName", attribute.Name);
                    Globals.AddParam(dbCmd, "@AttributeDesc", attribute.Description);
                    Globals.AddParam(dbCmd, "@AttributeType", attribute.Type);
                    Globals.AddParam(dbCmd, "@DefaultValue", attribute.DefaultValue);
                    Globals.AddParam(dbCmd, "@Visible", visibility);
                    Globals.AddParam(dbCmd, "@Deleted", attribute.Deleted);
                    Globals.AddParam(dbCmd, "@CreationDate", attribute.CreationDate);
                    Globals.AddParam(dbCmd, "@CreationUser", attribute.CreationUser);
                    Globals.AddParam(dbCmd, "@ModifyDate", attribute.ModifyDate);
                    Globals.AddParam(dbCmd, "@ModifyUser", attribute.ModifyUser);
                    Globals.AddParam(dbCmd, "@Required", attribute.Required);

                    try
                    {
                        dbCmd.ExecuteNonQuery();
                        dbCmd.Parameters.Clear();


                        dbCmd.CommandText = Queries.AddAttributeCategoryRel;

                        Globals.AddParam(dbCmd, "@AttributeID", attribute.ID);
                        Globals.AddParam(dbCmd, "@CategoryID", category.ID);
                        dbCmd.ExecuteNonQuery();
                        dbCmd.Parameters.Clear();
                    }
                    catch (Exception e)
                    {
                        dbCmd.Parameters.Clear();
                        dbCmd.Dispose();
                        dbCon.Close();
                        Globals.ExceptionHandler(e, Logger.Category, Logger.API, "err");
                        return (e.Message, null, HttpStatusCode.InternalServerError);
                    }
                }
                // A RetentionBase that is still a name means the attribute it named was not among
                // those copied, so it falls back to "CreationDate".
                if(!Guid.TryParse(category.RetentionBase, out _))
                {
                    category.RetentionBase = "CreationDate";
                }
                // This write sits outside any try, so an exception here propagates to the caller.
                dbCmd.CommandText = "UPDATE Category SET RetentionBase = @Retentionbase WHERE ID = @CategoryID";
                Globals.AddParam(dbCmd, "@Retentionbase", category.RetentionBase);
                Globals.AddParam(dbCmd, "@CategoryID", category.ID);
                dbCmd.ExecuteNonQuery();
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
            }
            dbCon.Close();
            return (Strings.SuccessCopy, category, HttpStatusCode.OK);
        }

        /// <summary>
        /// The ID must be a valid Guid before the validation result is looked at, so a bad ID is
        /// reported even when the data is also invalid. Every listed column is overwritten from
        /// data, including Deleted and the modify audit fields. The input model is returned as
        /// given, not re-read from the database.
        /// </summary>
        public (string Message, object Data, HttpStatusCode Code) Update(string categoryID, CategoryModel data)
        {
            (bool Invalid, List<string> NotValid) validation = ValidateCategoryData(data);
            if (Validation.ValidateGuid(categoryID))
            {
                if (validation.Invalid)
                    return (Strings.InvalidCategoryInput, validation.NotValid, HttpStatusCode.BadRequest);
            }
            else
            {
                return (Strings.InvalidCategoryID, null, HttpStatusCode.BadRequest);
            }

            var archiveDatabaseManager = new ArchiveDatabaseManager();
            IDbConnection dbCon = archiveDatabaseManager.EstablishConnection();
            IDbCommand dbCmd = dbCon.CreateCommand();

            dbCmd.CommandText = Queries.UpdateCategory;

            Globals.AddParam(dbCmd, "@CategoryName", data.Name);
            Globals.AddParam(dbCmd, "@CategoryDescription", data.Description);
            Globals.AddParam(dbCmd, "@Deleted", data.Deleted);
            Globals.AddParam(dbCmd, "@ModifyDate", data.ModifyDate);
            Globals.AddParam(dbCmd, "@ModifyUser", data.ModifyUser);
            Globals.AddParam(dbCmd, "@CategoryID", categoryID);
            Globals.AddParam(dbCmd, "@RetentionYears", data.RetentionYears);
            Globals.AddParam(dbCmd, "@DocDisplayName", data.DocDisplayName);
            Globals.AddParam(dbCmd, "@DelDocFinal", data.DeleteDocumentsFinally);
            Globals.AddParam(dbCmd, "@DelDocRecBin", data.DeleteDocumentsRecycleBin);
            Globals.AddParam(dbCmd, "@RetentionBase", data.RetentionBase);


            try
            {
                dbCmd.ExecuteNonQuery();
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                return (Strings.SuccessUpdateCategory, data, HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                Globals.ExceptionHandler(e, Logger.Category, Logger.API, "err");
                return (e.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Soft deletion runs Queries.DeleteCategory with the acting user. Permanent deletion is
        /// refused while the category still holds documents. Otherwise it removes the role links in
        /// the config database, then the group and attribute links, and finally the category row.
        /// </summary>
        public (string Message, object Data, HttpStatusCode Code) Delete(string categoryID, string userID, bool permanent)
        {
            var archiveDatabaseManager = new ArchiveDatabaseManager();
            IDbConnection dbCon = archiveDatabaseManager.EstablishConnection();
            IDbCommand dbCmd = dbCon.CreateCommand();

            if (!permanent) // Don't permanently delete anything
            {
                dbCmd.CommandText = Queries.DeleteCategory;

                Globals.AddParam(dbCmd, "@CategoryID", categoryID);
                Globals.AddParam(dbCmd, "@ModifyUser", userID);

                try
                {
                    dbCmd.ExecuteNonQuery();
                    dbCmd.Parameters.Clear();
                    dbCmd.Dispose();
                    dbCon.Close();
                    return (Strings.SuccessDeleteCategory, null, HttpStatusCode.OK);
                }
                catch (Exception e)
                {
                    dbCmd.Parameters.Clear();
                    dbCmd.Dispose();
                    dbCon.Close();
                    Globals.ExceptionHandler(e, Logger.Category, Logger.API, "err");
                    return (e.Message, null, HttpStatusCode.InternalServerError);
                }
            }
            else // PERMANENTLY DELETE
            {
                // Globals.IsCategoryEmpty receives the archive connection and the "cat" kind; a
                // non-empty result stops the deletion before anything is removed.
                if(!Globals.IsCategoryEmpty(dbCon, categoryID, "cat")) // Check if there are any documents inside the category
                {
                    dbCon.Close();
                    return (Strings.ErrorDocsInCategory, null, HttpStatusCode.BadRequest);
                }

                // Role links live in the SQLite config database, so they are removed over a
                // separate connection that is fully disposed before the archive statements run.
                ConfigDatabaseConnector configDB = new ConfigDatabaseConnector();
                SqliteConnection dbConn = configDB.EstablishConnection();
                SqliteCommand sqlCmd = dbConn.CreateCommand();
                sqlCmd.CommandText = Queries.DeleteCategoryRoleRel;
                Globals.AddParam(sqlCmd, "@ID", categoryID);
                sqlCmd.ExecuteNonQuery();
                sqlCmd.Parameters.Clear();
                sqlCmd.Dispose();
                dbConn.Dispose();
                configDB.Dispose();



                // These link removals run outside the try, so only the final statement's failure
                // is caught here.
                dbCmd.CommandText = Queries.DeleteCategoryCGRel;
                Globals.AddParam(dbCmd, "@ID", categoryID);
                dbCmd.ExecuteNonQuery();
                dbCmd.Parameters.Clear();

                dbCmd.CommandText = Queries.DeleteCategoryAttRel;
                Globals.AddParam(dbCmd, "@ID", categoryID);
                dbCmd.ExecuteNonQuery();
                dbCmd.Parameters.Clear();


                // The category row is removed last, after every link that names it.
                dbCmd.CommandText = Queries.DeleteCategoryFinal;
                Globals.AddParam(dbCmd, "@ID", categoryID);

                try
                {
                    dbCmd.ExecuteNonQuery();
                    dbCmd.Parameters.Clear();
                    dbCmd.Dispose();
                    dbCon.Close();
                    return (Strings.SuccessDeleteCategory, null, HttpStatusCode.OK);
                }
                catch (Exception e)
                {
                    dbCmd.Parameters.Clear();
                    dbCmd.Dispose();
                    dbCon.Close();
                    Globals.ExceptionHandler(e, Logger.Category, Logger.API, "err");
                    return (e.Message, null, HttpStatusCode.InternalServerError);
                }
            }
        }

        /// <summary>
        /// Links the administrator role to a category
        /// </summary>
        public void LinkAdminRole(string categoryID)
        {
            // Inserts a link between the category and a fixed administrator role ID in the config
            // database. Failures are logged but not reported back, so Insert still returns success
            // when this link fails.
            var configService = new ConfigDatabaseConnector();
            SqliteConnection dbConn = configService.EstablishConnection();
            SqliteCommand dbCmd = dbConn.CreateCommand();

            dbCmd.CommandText = Queries.InsertRoleCatRel;
            dbCmd.Parameters.AddWithValue("@CategoryID", categoryID);
            dbCmd.Parameters.AddWithValue("@RoleID", "11110000-0000-0000-0000-000000000000");

            try
            {
                dbCmd.ExecuteNonQuery();
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbConn.Close();
            }
            catch (Exception e)
            {
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbConn.Close();
                Globals.ExceptionHandler(e, Logger.Category, Logger.API, "err");
            }
        }

        /// <summary>
        /// Inserts a new category with no attributes into the database
        /// </summary>
        private string Insert(IDbConnection con, CategoryModel data, string cgID, short cgOrder)
        {
            // Binds both the category columns and its group link (@CGroupID, @CG_CategoryID,
            // @CGroupOrder) to a single Queries.AddCategory command. ModifyDate and ModifyUser are
            // taken from the creation values, so a new row starts with matching audit fields. The
            // caller keeps the connection open on success; on failure, it is closed here.
            IDbCommand dbCmd = con.CreateCommand();

            dbCmd.CommandText = Queries.AddCategory;

            Globals.AddParam(dbCmd, "@CategoryID", data.ID);
            Globals.AddParam(dbCmd, "@CategoryName", data.Name);
            Globals.AddParam(dbCmd, "@CategoryDescription", data.Description);
            Globals.AddParam(dbCmd, "@Deleted", data.Deleted);
            Globals.AddParam(dbCmd, "@CreationDate", data.CreationDate);
            Globals.AddParam(dbCmd, "@CreationUser", data.CreationUser);
            Globals.AddParam(dbCmd, "@ModifyDate", data.CreationDate);
            Globals.AddParam(dbCmd, "@ModifyUser", data.CreationUser);
            Globals.AddParam(dbCmd, "@RetentionYears", data.RetentionYears);
            Globals.AddParam(dbCmd, "@DocDisplayName", data.DocDisplayName);
            Globals.AddParam(dbCmd, "@DelDocFinal", data.DeleteDocumentsFinally);
            Globals.AddParam(dbCmd, "@DelDocRecBin", data.DeleteDocumentsRecycleBin);
            Globals.AddParam(dbCmd, "@RetentionBase", data.RetentionBase);
            Globals.AddParam(dbCmd, "@CGroupID", cgID);
            Globals.AddParam(dbCmd, "@CG_CategoryID", data.ID);
            Globals.AddParam(dbCmd, "@CGroupOrder", cgOrder);


            try
            {
                dbCmd.ExecuteNonQuery();
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();

                // The admin link is written only after the category insert succeeds, and it goes
                // to the config database, not to con.
                LinkAdminRole(data.ID);

                return "";
            }
            catch (Exception e)
            {
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                con.Close();
                Globals.ExceptionHandler(e, Logger.Category, Logger.API, "err");
                return e.Message;
            }
        }

        public (bool Invalid, List<string> NotValid) ValidateCategoryData(CategoryModel data)
        {
            var uneingaben = new List<string>();
            if (!Validation.ValidateName(data.Name))
                uneingaben.Add("Name");
            if (!Validation.ValidateDescription(data.Description))
                uneingaben.Add("Description");
            if (!Validation.ValidateRetentionYears(data.RetentionYears.ToString()))
                uneingaben.Add("RetentionYears");
            if (!Validation.ValidateDocDisplayName(data.DocDisplayName))
                uneingaben.Add("DocDisplayName");

            if (uneingaben.Any())
                return (true, uneingaben);
            else return (false, null);
        }
    }
}
