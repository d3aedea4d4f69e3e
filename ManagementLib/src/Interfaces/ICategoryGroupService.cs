/*
 * Declares category group operations, including adding a category to a group, changing a
 * category's order within a group, and exporting or importing lists of CGExport records. Members
 * that return a message also report an HTTP status with the result.
 */
using ManagementLib.Models;
using System.Collections.Generic;
using System.Net;

namespace ManagementLib.Interfaces
{
    public interface ICategoryGroupService
    {
        (string Message, object Data, HttpStatusCode Code) GetAll(string deleted = "false");
        (string Message, object Data, HttpStatusCode Code) Add(CategoryGroupModelSimple cGroupData);
        (string Message, object Data, HttpStatusCode Code) AddCategory(string cGroupID, string categoryID);
        (string Message, object Data, HttpStatusCode Code) Update(CategoryGroupModelSimple cGroupData);
        (string Message, object Data, HttpStatusCode Code) UpdateOrder(string cGroupID, string categoryID, int order);
        (string Message, object Data, HttpStatusCode Code) Delete(string cGroupID);
        (string Message, object Data, HttpStatusCode Code) Export(List<CGExport> data);
        (string Message, object Data, HttpStatusCode Code) Import(List<CGExport> data, string userID);

        /// <summary>
        /// Returns a short order value for a group rather than a message tuple. The next flag
        /// defaults to true.
        /// </summary>
        short GetLastOrder(string cGroupID, bool next = true);
        bool Exists(string cGroupID);
    }
}
