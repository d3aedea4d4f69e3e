using ManagementLib.Interfaces;
using ManagementLib.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;

namespace ManagementLib.Services
{
    public class AttributeService : IAttributeService
    {
        public (string Message, object Data, HttpStatusCode Code) Get(string attributeID = "", string categoryID = "", string deleted = "false")
        {
            var attributes = new List<AttributeModel>();
            var archiveDatabaseManager = new ArchiveDatabaseManager();
            IDbConnection dbCon = archiveDatabaseManager.EstablishConnection();
            IDbCommand dbCmd = dbCon.CreateCommand();

            // An attribute ID takes priority over a category ID; with neither all attributes are listed.
            if (!string.IsNullOrEmpty(attributeID))
            {
                dbCmd.CommandText = Queries.SelectAttributes + "WHERE A.ID = @AttributeID ORDER BY Name ASC;";
                Globals.AddParam(dbCmd, "@AttributeID", attributeID);
            }
            else if (!string.IsNullOrEmpty(categoryID))
            {
                dbCmd.CommandText = Queries.SelectAttributes + "WHERE CA.CategoryID = @CategoryID ORDER BY Name ASC;";
                Globals.AddParam(dbCmd, "@CategoryID", categoryID);
            }
            else
            {
                dbCmd.CommandText = Queries.SelectAttributes + "ORDER BY Name ASC;";
            }

            try
            {
                IDataReader reader = dbCmd.ExecuteReader();
                while (reader.Read())
                {
                    AttributeModel attribute = new AttributeModel(reader);
                    // Deleted attributes are skipped unless the caller passes "true".
                    if (!attribute.Deleted || string.Equals(deleted, "true", StringComparison.OrdinalIgnoreCase))
                        attributes.Add(attribute);
                }
                reader.Close();
                dbCmd.Dispose();
                dbCon.Close();

                if (string.IsNullOrEmpty(attributeID))
                    return (Strings.SuccessAttributeList, attributes, HttpStatusCode.OK);
                if (!attributes.Any())
                    return (Strings.ErrorAttribute, null, HttpStatusCode.NotFound);
                return (Strings.SuccessAttribute, attributes.First(), HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                dbCmd.Dispose();
                dbCon.Close();
                Globals.ExceptionHandler(e, Logger.Attribute, Logger.API, "err");
                return (e.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        public (string Message, object Data, HttpStatusCode Code) Add(AttributeModel attribute)
        {
            (bool Invalid, List<string> NotValid) validation = ValidateAttributeData(attribute);
            if (validation.Invalid)
                return (Strings.InvalidAttributeInput, validation.NotValid, HttpStatusCode.BadRequest);
            if (!Validation.ValidateGuid(attribute.CategoryID))
                return (Strings.InvalidCategoryID, null, HttpStatusCode.BadRequest);

            var archiveDatabaseManager = new ArchiveDatabaseManager();
            IDbConnection dbCon = archiveDatabaseManager.EstablishConnection();
            IDbCommand dbCmd = dbCon.CreateCommand();

            try
            {
                dbCmd.CommandText = Queries.AddAttribute;
                Globals.AddParam(dbCmd, "@AttributeID", attribute.ID);
                Globals.AddParam(dbCmd, "@AttributeName", attribute.Name);
                Globals.AddParam(dbCmd, "@AttributeDesc", attribute.Description);
                Globals.AddParam(dbCmd, "@AttributeType", attribute.Type);
                Globals.AddParam(dbCmd, "@DefaultValue", attribute.DefaultValue);
                Globals.AddParam(dbCmd, "@Visible", Globals.ParseAttributeVisibility(attribute.Visibility));
                Globals.AddParam(dbCmd, "@Deleted", attribute.Deleted);
                Globals.AddParam(dbCmd, "@CreationDate", attribute.CreationDate);
                Globals.AddParam(dbCmd, "@CreationUser", attribute.CreationUser);
                Globals.AddParam(dbCmd, "@ModifyDate", attribute.ModifyDate);
                Globals.AddParam(dbCmd, "@ModifyUser", attribute.ModifyUser);
                Globals.AddParam(dbCmd, "@Required", attribute.Required);
                dbCmd.ExecuteNonQuery();
                dbCmd.Parameters.Clear();

                dbCmd.CommandText = Queries.AddAttributeCategoryRel;
                Globals.AddParam(dbCmd, "@AttributeID", attribute.ID);
                Globals.AddParam(dbCmd, "@CategoryID", attribute.CategoryID);
                dbCmd.ExecuteNonQuery();
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                return (Strings.SuccessAddAttribute, attribute, HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                Globals.ExceptionHandler(e, Logger.Attribute, Logger.API, "err");
                return (e.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        public (string Message, object Data, HttpStatusCode Code) Update(string attributeID, AttributeModel data)
        {
            if (!Validation.ValidateGuid(attributeID))
                return (Strings.InvalidAttributeID, null, HttpStatusCode.BadRequest);
            (bool Invalid, List<string> NotValid) validation = ValidateAttributeData(data);
            if (validation.Invalid)
                return (Strings.InvalidAttributeInput, validation.NotValid, HttpStatusCode.BadRequest);

            var archiveDatabaseManager = new ArchiveDatabaseManager();
            IDbConnection dbCon = archiveDatabaseManager.EstablishConnection();
            IDbCommand dbCmd = dbCon.CreateCommand();

            try
            {
                dbCmd.CommandText = Queries.UpdateAttribute;
                Globals.AddParam(dbCmd, "@AttributeName", data.Name);
                Globals.AddParam(dbCmd, "@AttributeDesc", data.Description);
                Globals.AddParam(dbCmd, "@DefaultValue", data.DefaultValue);
                Globals.AddParam(dbCmd, "@Visible", Globals.ParseAttributeVisibility(data.Visibility));
                Globals.AddParam(dbCmd, "@Deleted", data.Deleted);
                // ModifyDate and ModifyUser come from the caller's data.
                Globals.AddParam(dbCmd, "@ModifyDate", data.ModifyDate);
                Globals.AddParam(dbCmd, "@ModifyUser", data.ModifyUser);
                Globals.AddParam(dbCmd, "@Required", data.Required);
                Globals.AddParam(dbCmd, "@AttributeID", attributeID);
                dbCmd.ExecuteNonQuery();
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                return (Strings.SuccessUpdateAttribute, data, HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                Globals.ExceptionHandler(e, Logger.Attribute, Logger.API, "err");
                return (e.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        public (string Message, object Data, HttpStatusCode Code) Delete(string attributeID, string userID)
        {
            var archiveDatabaseManager = new ArchiveDatabaseManager();
            IDbConnection dbCon = archiveDatabaseManager.EstablishConnection();
            IDbCommand dbCmd = dbCon.CreateCommand();

            // A soft delete: the attribute is only marked, its values and links stay.
            dbCmd.CommandText = Queries.DeleteAttribute;
            Globals.AddParam(dbCmd, "@ModifyDate", DateTime.Now);
            Globals.AddParam(dbCmd, "@ModifyUser", userID);
            Globals.AddParam(dbCmd, "@AttributeID", attributeID);

            try
            {
                dbCmd.ExecuteNonQuery();
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                return (Strings.SuccessDeleteAttribute, null, HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                Globals.ExceptionHandler(e, Logger.Attribute, Logger.API, "err");
                return (e.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        public (bool Invalid, List<string> NotValid) ValidateAttributeData(AttributeModel data)
        {
            var invalid = new List<string>();
            if (!Validation.ValidateName(data.Name))
                invalid.Add("Name");
            if (!Validation.ValidateDescription(data.Description))
                invalid.Add("Description");
            if (!Validation.ValidateDatatype(data.Type))
                invalid.Add("Type");
            // A default value is optional; when given it must suit the type.
            if (!string.IsNullOrEmpty(data.DefaultValue) && !Validation.ValidateDefaultValue(data.Type, data.DefaultValue))
                invalid.Add("DefaultValue");

            if (invalid.Any())
                return (true, invalid);
            return (false, null);
        }
    }
}
