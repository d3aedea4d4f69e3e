using ManagementLib.Interfaces;
using ManagementLib.Models;
using ManagementService;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace ManagementLib.Services
{
    public class GroupService : IGroupService
    {
        /// <summary>
        ///This method is responsible for returning all groups or a specific group from the database.<br />
        /// <b>URL: ~/api/groups</b><br />
        /// Type:  <b> GET</b><br />
        /// Result: a response from type <b>GroupModel</b><br />
        /// </para>
        public (string Message, object ResultData, HttpStatusCode Code) Get(string groupID = "")
        {
            List<GroupModel> _group = new List<GroupModel>();

            //1. Connect to database
            SqliteConnection connection = new ConfigDatabaseConnector().EstablishConnection();
            //2. Build request
            SqliteCommand cmd = connection.CreateCommand();
            //Admin Group Content
            if (groupID == "")
            {
                cmd.CommandText = Queries.SelectAllGroups;
            }
            //Specific Group Content
            else
            {
                cmd.CommandText = Queries.SelectAllGroups + " WHERE GroupID=@groupID;";
                cmd.Parameters.AddWithValue("@groupID", groupID);
            }

            try
            {
                //3. Execute reader
                SqliteDataReader r = cmd.ExecuteReader();
                while (r.Read())
                {
                    //If Hidden Group --> Do not display
                    Guid checkHidden = r.GetGuid(0);
                    if (checkHidden.ToString() != "00001111-0000-0000-0000-000000000000")
                    {
                        _group.Add(new GroupModel(r));
                    }
                }

                r.Close();
                cmd.Dispose();

                //If All Groups
                if (groupID == "")
                {
                    connection.Close();
                    return (Message: Strings.SuccessGroupList, ResultData: _group, Code: HttpStatusCode.OK);
                }

                //Return First Group
                else
                {
                    GroupModel _result = _group.FirstOrDefault();
                    if (_result == null)
                    {
                        connection.Close();
                        return (Message: Strings.InvalidGroupID, ResultData: null, Code: HttpStatusCode.NotFound);
                    }
                    _result.Roles = Globals.SelectIDs("GroupRoles", groupID, connection).ToArray();
                    connection.Close();
                    return (Message: Strings.SuccessGroup, ResultData: _result, Code: HttpStatusCode.OK);
                }
            }
            catch (Exception ex)
            {
                cmd.Dispose();
                connection.Close();
                Globals.ExceptionHandler(ex, Logger.Group, Logger.API);
                return (Message: ex.Message, ResultData: null, Code: HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        ///This method is responsible for returning all roles which are connected to a specific group.<br />
        /// <b>URL: ~/api/groups/{groupID}/roles</b><br />
        /// Type:  <b> GET</b><br />
        /// Result: an array of guids<br />
        /// </para>
        public (string Message, object ResultData, HttpStatusCode Code) GetRoleIDs(string groupID)
        {
            return (Message: Strings.SuccessGroup, ResultData: Globals.SelectIDs("GroupRoles", groupID), Code: HttpStatusCode.OK);
        }


        /// <summary>
        ///This method is responsible for creating a new group and saving it in the database.<br />
        /// <b>URL: ~/api/groups</b><br />
        /// Type:  <b> POST</b><br />
        /// Forwarded Data: new model of type <b>GroupModel</b><br />
        /// Result: a response from type <b>GroupModel</b><br />
        /// </para>
        public (string Message, object ResultData, HttpStatusCode Code) Add(GroupModel data)
        {

            //1. Validate input data
            var vResult = ValidateGroupData(data);
            if (vResult.Invalid)
            {
                //Validation failed
                return (Message: Strings.InvalidGroupInput, ResultData: vResult, Code: HttpStatusCode.BadRequest);
            }

            //2. Connect to database
            ConfigDatabaseConnector dbc = new ConfigDatabaseConnector();
            OrganisationService os = new OrganisationService();
            SqliteConnection connection = dbc.EstablishConnection();
            SqliteCommand cmd = connection.CreateCommand();
            cmd.CommandText = Queries.InsertGroup;
            cmd.Parameters.AddWithValue("@groupID", data.ID);
            cmd.Parameters.AddWithValue("@groupName", data.Name);
            cmd.Parameters.AddWithValue("@groupDescription", data.Description);

            try
            {
                //3. Execute command
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();

                //4. Insert all new roles connected to group
                if (data.Roles != null)
                {
                    foreach (string secondID in data.Roles)
                    {
                        InsertRel("role", data.ID, secondID, cmd);
                    }
                }

                cmd.Dispose();

                //5. Insert new group into organisation tree
                os.AddType("group", data.ID, connection);
                connection.Close();
                return (Message: Strings.SuccessAddGroup, ResultData: data, Code: HttpStatusCode.OK);
            }
            catch (Exception ex)
            {
                cmd.Dispose();
                connection.Close();
                Globals.ExceptionHandler(ex, Logger.Group, Logger.API);
                return (Message: ex.Message, ResultData: null, Code: HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        ///This method is responsible for updating an existing group.<br />
        /// <b>URL: ~/api/groups/{groupID}</b><br />
        /// Type:  <b> PUT</b><br />
        /// Forwarded Data: the groupID of type <b>string</b>, a new model of type <b>GroupModel</b><br />
        /// Result: a response from type <b>GroupModel</b><br />
        /// </para>
        public (string Message, object ResultData, HttpStatusCode Code) Update(string groupID, GroupModel data)
        {
            //1. Validate data
            var vResult = ValidateGroupData(data);
            if (Validation.ValidateGuid(groupID))
            {
                if (vResult.Invalid)
                {
                    //1.1 Input invalid
                    return (Message: Strings.InvalidGroupInput, ResultData: vResult, Code: HttpStatusCode.BadRequest);
                }
            }
            else
            {
                //1.2 GroupID invalid
                return (Message: Strings.InvalidGroupID, ResultData: null, Code: HttpStatusCode.BadRequest);
            }

            //2. Connect to database
            SqliteConnection connection = new ConfigDatabaseConnector().EstablishConnection();
            SqliteCommand cmd = connection.CreateCommand();
            cmd.CommandText = Queries.UpdateGroups;
            cmd.Parameters.AddWithValue("@groupID", groupID);
            cmd.Parameters.AddWithValue("@groupName", data.Name);
            cmd.Parameters.AddWithValue("@groupDescription", data.Description);

            try
            {
                //3. Execute command
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();

                //4. Replace the roles connected to group with the new ones
                Globals.DeleteRel("groupR", groupID, cmd);
                if (data.Roles != null)
                {
                    foreach (string secondID in data.Roles)
                    {
                        InsertRel("role", groupID, secondID, cmd);
                    }
                }

                cmd.Dispose();
                connection.Close();
                return (Message: Strings.SuccessUpdateGroup, ResultData: data, Code: HttpStatusCode.OK);

            }
            catch (Exception ex)
            {
                cmd.Dispose();
                connection.Close();
                Globals.ExceptionHandler(ex, Logger.Group, Logger.API);
                return (Message: ex.Message, ResultData: null, Code: HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        ///This method is responsible for deleting an existing group.<br />
        /// <b>URL: ~/api/groups/{groupID}</b><br />
        /// Type:  <b> DELETE</b><br />
        /// Forwarded Data: the groupID of type <b>string</b><br />
        /// Result: a response from type <b>HttpStatus</b><br />
        /// </para>
        public (string Message, object ResultData, HttpStatusCode Code) Delete(string groupID)
        {
            SqliteConnection connection = new ConfigDatabaseConnector().EstablishConnection();
            SqliteCommand cmd = connection.CreateCommand();
            cmd.CommandText = Queries.DeleteGroup;
            cmd.Parameters.AddWithValue("@groupID", groupID);

            try
            {
                //1. Execute Command
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();

                //2. Delete rel
                Globals.DeleteRel("groupO", groupID, cmd);
                Globals.DeleteRel("groupR", groupID, cmd);
                Globals.DeleteRel("groupU", groupID, cmd);

                cmd.Dispose();
                connection.Close();
                return (Message: Strings.SuccessDeleteGroup, ResultData: null, Code: HttpStatusCode.OK);
            }
            catch (Exception ex)
            {
                cmd.Dispose();
                connection.Close();
                Globals.ExceptionHandler(ex, Logger.Group, Logger.API);
                return (Message: ex.Message, ResultData: null, Code: HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        ///This method is responsible for inserting new relationships which are connected to a group (roles).<br />
        /// <b>Forwarded Data: type of Rel <b>string</b> ("role"), groupID of type <b>string</b>, id of type <b>string</b>, and a command of type <b>SqliteCommand</b><br />
        private void InsertRel(string type, string ID, string secondID, SqliteCommand cmd)
        {
            if (type == "role")
            {
                cmd.CommandText = Queries.InsertGroupRole;
                cmd.Parameters.AddWithValue("@roleID", secondID);
            }
            else
            {
                return;
            }

            cmd.Parameters.AddWithValue("@groupID", ID);
            try
            {
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
            }
            catch (Exception ex)
            {
                Globals.ExceptionHandler(ex, Logger.Group, Logger.API);
                throw;
            }
        }

        /// <summary>
        ///This method is responsible for checking whether the input is valid or not.<br />
        /// <b>Forwarded Data: model of type <b>GroupModel</b></b><br />
        /// Result: a response from type <b>bool</b><br />
        public (bool Invalid, List<string> NotValid) ValidateGroupData(GroupModel data)
        {
            List<string> invalidParam = new List<string>();
            if (!Validation.ValidateName(data.Name))
            {
                invalidParam.Add("Name");
            }
            if (!Validation.ValidateDescription(data.Description))
            {
                invalidParam.Add("Description");
            }


            if (invalidParam.Any())
            {
                return (Invalid: true, NotValid: invalidParam);
            }
            else
            {
                return (Invalid: false, NotValid: null);
            }
        }
    }
}
