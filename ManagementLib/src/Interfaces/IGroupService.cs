/*
 * Declares group operations that return a message, result data and an HTTP status. Get defaults to
 * an empty groupID, and validation yields a flag plus a list of inputs.
 */
using ManagementLib.Models;
using System.Collections.Generic;
using System.Net;

namespace ManagementLib.Interfaces
{
    public interface IGroupService
    {
        (string Message, object ResultData, HttpStatusCode Code) Get(string groupID = "");
        (string Message, object ResultData, HttpStatusCode Code) GetRoleIDs(string groupID);
        (string Message, object ResultData, HttpStatusCode Code) Add(GroupModel data);
        (string Message, object ResultData, HttpStatusCode Code) Update(string groupID, GroupModel data);
        (string Message, object ResultData, HttpStatusCode Code) Delete(string groupID);
        (bool Invalid, List<string> NotValid) ValidateGroupData(GroupModel data);
    }
}
