using ManagementLib.Models;
using System.Collections.Generic;
using System.Net;

namespace ManagementLib.Interfaces
{
    /// <summary>
    /// Groups link to roles; GetRoleIDs lists those of one group.
    /// </summary>
    public interface IGroupService
    {
        (string, object, HttpStatusCode) Get(string groupID = "");
        (string, object, HttpStatusCode) GetRoleIDs(string groupID);
        (string, object, HttpStatusCode) Add(GroupModel data);
        (string, object, HttpStatusCode) Update(string groupID, GroupModel data);
        (string, object, HttpStatusCode) Delete(string groupID);
        (bool, List<string>) ValidateGroupData(GroupModel data);
    }
}
