using ManagementLib.Interfaces;
using ManagementLib.Models;
using ManagementService;
using Microsoft.Data.Sqlite;
using System;
using System.IO;
using System.Linq;
using System.Net;

namespace ManagementLib.Services
{
    public class InternalService : IInternalService
    {
        /// <summary>
        ///This method is responsible for saving uploaded logos.<br />
        /// <b>URL: ~/api/logo/upload</b><br />
        /// Type:  <b> POST</b><br />
        /// Forwarded Data: the logoData of type <b>LogoModel</b><br />
        /// Result: a response from type <b>HttpStatus</b><br />
        /// </para>
        public (string Message, object ResultData, HttpStatusCode Code) LogoUpload(LogoModel data)
        {
            //1. Convert byte data to file
            if (data.FileData != null)
            {
                //Get file extension
                string fileExtension = Path.GetExtension(data.FileName);
                if (!new[] { ".png", ".jpg", ".jpeg", ".gif", ".bmp" }.Contains(fileExtension?.ToLower()))
                {
                    return (Message: Strings.ErrorUploadLogo, ResultData: null, Code: HttpStatusCode.BadRequest);
                }

                try
                {
                    byte[] logo = Convert.FromBase64String(data.FileData);
                    //2. Delete current file in folder
                    string folderPath = "web/html/assets/img/custom";
                    if (!Directory.Exists(folderPath))
                    {
                        Directory.CreateDirectory(folderPath);
                    }
                    else
                    {
                        string[] files = Directory.GetFiles(folderPath, "CustomLogo*");
                        foreach (string file in files)
                        {
                            File.Delete(file);
                        }
                    }
                    File.WriteAllBytes(folderPath + "/CustomLogo" + fileExtension, logo);
                }
                catch (Exception ex)
                {
                    //Return Bad Request
                    Globals.ExceptionHandler(ex, Logger.Internal, Logger.API);
                    return (Message: Strings.ErrorUploadLogo, ResultData: null, Code: HttpStatusCode.InternalServerError);
                }
            }

            //2. Save filename
            if (Globals.NotifyArchiveLogo(data))
            {
                return (Message: Strings.SuccessUploadLogo, ResultData: null, Code: HttpStatusCode.OK);
            }
            else
            {
                return (Message: Strings.ErrorUploadLogo, ResultData: null, Code: HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        ///This method is responsible for deleting a custom logo.<br />
        /// <b>URL: ~/api/logo/delete</b><br />
        /// Type:  <b> POST</b><br />
        /// Result: a response from type <b>HttpStatus</b><br />
        /// </para>
        public (string Message, object ResultData, HttpStatusCode Code) LogoDelete()
        {
            try
            {
                //1. Get file path to archive folder
                string folderPath = "web/html/assets/img/custom";
                if (Directory.Exists(folderPath))
                {
                    string[] files = Directory.GetFiles(folderPath, "CustomLogo*");
                    foreach (string file in files)
                    {
                        File.Delete(file);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.ExceptionHandler(ex, Logger.Internal, Logger.API);
                return (Message: Strings.ErrorDeleteLogo, ResultData: null, Code: HttpStatusCode.InternalServerError);
            }

            //2. Save filename
            if (Globals.NotifyArchiveLogo(null, true))
            {
                return (Message: Strings.SuccessDeleteLogo, ResultData: null, Code: HttpStatusCode.OK);
            }
            else
            {
                return (Message: Strings.ErrorDeleteLogo, ResultData: null, Code: HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        ///This method is responsible for setting a new session timeout value.<br />
        /// <b>URL: ~/api/session/timeout/set</b><br />
        /// Type:  <b> GET</b><br />
        /// Forwarded Data: the value of type <b>int</b><br />
        /// Result: a response from type <b>HttpStatus</b><br />
        /// </para>
        public (string Message, HttpStatusCode Code) SetSessionTimeout(int value)
        {
            //1. Establish Connection
            SqliteConnection connection = new ConfigDatabaseConnector().EstablishConnection();

            //2. Prepare command
            SqliteCommand cmd = connection.CreateCommand();
            cmd.CommandText = Queries.UpdateSToQuery;
            cmd.Parameters.AddWithValue("@value", value);

            try
            {
                //3. Execute command
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
                cmd.Dispose();
                connection.Close();
                return (Message: Strings.SuccessSavedSessionTimeout, Code: HttpStatusCode.OK);
            }
            catch (Exception ex)
            {
                cmd.Dispose();
                connection.Close();
                Globals.ExceptionHandler(ex, Logger.Internal, Logger.API);
                return (Message: ex.Message, Code: HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        ///This method is responsible for getting the session timeout value.<br />
        /// <b>URL: ~/api/session/timeout/get</b><br />
        /// Type:  <b> GET</b><br />
        /// Result: the timeout value of type <b>int</b><br />
        /// </para>
        public int GetSessionTimeout()
        {
            //1. Establish Connection
            SqliteConnection connection = new ConfigDatabaseConnector().EstablishConnection();

            //2. Prepare command
            SqliteCommand cmd = connection.CreateCommand();
            cmd.CommandText = Queries.SelectSToQuery;
            int value = 1;
            SqliteDataReader r = null;

            try
            {
                //3. Execute reader
                r = cmd.ExecuteReader();
                while (r.Read())
                {
                    value = Globals.GetIntSql(r, 0);
                }

                r.Close();
                cmd.Dispose();
                connection.Close();
                return value;
            }
            catch (Exception ex)
            {
                r?.Close();
                cmd.Dispose();
                connection.Close();
                Globals.ExceptionHandler(ex, Logger.Internal, Logger.API);
                return 1;
            }
        }
    }
}
