using ManagementLib.Interfaces;
using ManagementLib.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Text;

namespace ManagementLib.Services
{
    /// <summary>
    /// Linked-document templates are rows of SearchTemplate kept under the UserID 'LinkedDocumentTemplate'.
    /// </summary>
    public class LinkedDocumentService : ILinkedDocumentService
    {
        public (string Message, object Data, HttpStatusCode Code) Get()
        {
            var templates = new List<LDTemplate>();
            var archiveDatabaseManager = new ArchiveDatabaseManager();
            IDbConnection dbCon = archiveDatabaseManager.EstablishConnection();
            IDbCommand dbCmd = dbCon.CreateCommand();
            dbCmd.CommandText = Queries.LDTemplateSelectQuery;

            try
            {
                IDataReader reader = dbCmd.ExecuteReader();
                while (reader.Read())
                    templates.Add(new LDTemplate(reader));
                reader.Close();
                dbCmd.Dispose();
                dbCon.Close();
                return (Strings.LDTemplateGetSuccess, templates, HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                dbCmd.Dispose();
                dbCon.Close();
                Globals.ExceptionHandler(e, Logger.LinkedDocuments, Logger.API, "err");
                return (Strings.LDTemplateGetError, null, HttpStatusCode.InternalServerError);
            }
        }

        public (string Message, object Data, HttpStatusCode Code) Save(LDTemplate data, string action)
        {
            if (string.IsNullOrEmpty(data.ID))
                return (Strings.LDTemplateIDMissing, null, HttpStatusCode.BadRequest);
            if (string.IsNullOrEmpty(data.Name))
                return (Strings.LDTemplateNameMissing, null, HttpStatusCode.BadRequest);
            if (string.IsNullOrEmpty(data.Data))
                return (Strings.LDTemplateDataMissing, null, HttpStatusCode.BadRequest);

            var archiveDatabaseManager = new ArchiveDatabaseManager();
            IDbConnection dbCon = archiveDatabaseManager.EstablishConnection();
            IDbCommand dbCmd = dbCon.CreateCommand();
            // "add" inserts a new template, "update" changes the name and data of an existing one.
            dbCmd.CommandText = action == "add" ? Queries.LDTemplateInsertQuery : Queries.LDTemplateUpdateQuery;
            Globals.AddParam(dbCmd, "@TemplateID", data.ID);
            Globals.AddParam(dbCmd, "@Name", data.Name);
            Globals.AddParam(dbCmd, "@UserID", "LinkedDocumentTemplate");
            Globals.AddParam(dbCmd, "@Data", Encoding.UTF8.GetBytes(data.Data));

            try
            {
                dbCmd.ExecuteNonQuery();
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                return (Strings.LDTemplateSaveSuccess, data, HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                Globals.ExceptionHandler(e, Logger.LinkedDocuments, Logger.API, "err");
                return (Strings.LDTemplateSaveError, null, HttpStatusCode.InternalServerError);
            }
        }

        public (string Message, object Data, HttpStatusCode Code) Delete(string ID)
        {
            var archiveDatabaseManager = new ArchiveDatabaseManager();
            IDbConnection dbCon = archiveDatabaseManager.EstablishConnection();
            IDbCommand dbCmd = dbCon.CreateCommand();
            dbCmd.CommandText = Queries.LDTemplateDeleteQuery;
            Globals.AddParam(dbCmd, "@TemplateID", ID);

            try
            {
                dbCmd.ExecuteNonQuery();
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                return (Strings.LDTemplateDeleteSuccess, null, HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                Globals.ExceptionHandler(e, Logger.LinkedDocuments, Logger.API, "err");
                return (Strings.LDTemplateDeleteError, null, HttpStatusCode.InternalServerError);
            }
        }
    }
}
