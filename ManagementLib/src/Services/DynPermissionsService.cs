using ManagementLib.Interfaces;
using ManagementLib.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Text;

namespace ManagementLib.Services
{
    public class DynPermissionsService : IDynPermissionsService
    {
        public (string Message, object Data, HttpStatusCode Code) Get(string type)
        {
            var templates = new List<DynPermTemplate>();
            var archiveDatabaseManager = new ArchiveDatabaseManager();
            IDbConnection dbCon = archiveDatabaseManager.EstablishConnection();
            IDbCommand dbCmd = dbCon.CreateCommand();
            dbCmd.CommandText = Queries.DynPermTemplateSelectQuery;

            try
            {
                IDataReader reader = dbCmd.ExecuteReader();
                while (reader.Read())
                    templates.Add(new DynPermTemplate(reader));
                reader.Close();
                dbCmd.Dispose();
                dbCon.Close();
            }
            catch (Exception e)
            {
                dbCmd.Dispose();
                dbCon.Close();
                Globals.ExceptionHandler(e, Logger.DynPerm, Logger.API, "err");
                return (Strings.DynPermTemplateGetError, null, HttpStatusCode.InternalServerError);
            }

            if (string.IsNullOrEmpty(type))
                return (Strings.DynPermGetSuccess, templates, HttpStatusCode.OK);
            // A type names templates; when no template has that name, it is taken as a template ID,
            // which is how roles refer to their templates.
            List<DynPermTemplate> named = templates.FindAll(x => x.Name == type);
            DynPermTemplate byID = templates.Find(x => x.ID == type);
            if (named.Count == 0 && byID != null)
                return (Strings.DynPermGetSuccess, byID, HttpStatusCode.OK);
            return (Strings.DynPermGetSuccess, named, HttpStatusCode.OK);
        }

        public (string Message, object Data, HttpStatusCode Code) Save(DynPermTemplate data, string action)
        {
            if (string.IsNullOrEmpty(data.ID))
                return (Strings.DynPermTemplateIDMissing, null, HttpStatusCode.BadRequest);
            if (string.IsNullOrEmpty(data.Name))
                return (Strings.DynPermTemplateNameMissing, null, HttpStatusCode.BadRequest);
            if (string.IsNullOrEmpty(data.Data))
                return (Strings.DynPermTemplateDataMissing, null, HttpStatusCode.BadRequest);

            var archiveDatabaseManager = new ArchiveDatabaseManager();
            IDbConnection dbCon = archiveDatabaseManager.EstablishConnection();
            IDbCommand dbCmd = dbCon.CreateCommand();
            // "add" inserts a new template, "update" changes the name and data of an existing one.
            dbCmd.CommandText = action == "add" ? Queries.DynPermTemplateInsertQuery : Queries.DynPermTemplateUpdateQuery;
            Globals.AddParam(dbCmd, "@TemplateID", data.ID);
            Globals.AddParam(dbCmd, "@Name", data.Name);
            Globals.AddParam(dbCmd, "@Data", Encoding.UTF8.GetBytes(data.Data));

            try
            {
                dbCmd.ExecuteNonQuery();
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                return (Strings.DynPermSaveSuccess, data, HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                Globals.ExceptionHandler(e, Logger.DynPerm, Logger.API, "err");
                return (Strings.DynPermTemplateSaveError, null, HttpStatusCode.InternalServerError);
            }
        }

        public (string Message, object Data, HttpStatusCode Code) Delete(string ID)
        {
            var archiveDatabaseManager = new ArchiveDatabaseManager();
            IDbConnection dbCon = archiveDatabaseManager.EstablishConnection();
            IDbCommand dbCmd = dbCon.CreateCommand();
            dbCmd.CommandText = Queries.DynPermTemplateDeleteQuery;
            Globals.AddParam(dbCmd, "@TemplateID", ID);

            try
            {
                dbCmd.ExecuteNonQuery();
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                return (Strings.DynPermDeleteSuccess, null, HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                dbCmd.Parameters.Clear();
                dbCmd.Dispose();
                dbCon.Close();
                Globals.ExceptionHandler(e, Logger.DynPerm, Logger.API, "err");
                return (Strings.DynPermTemplateDeleteError, null, HttpStatusCode.InternalServerError);
            }
        }
    }
}
