/*
 * Declares category operations: filtered lookup by category, group or deleted state, lookup by
 * role, copying into a group for a given user, and deletion with a permanent flag that defaults to
 * false.
 */
using ManagementLib.Models;
using System.Collections.Generic;
using System.Net;

namespace ManagementLib.Interfaces
{
    public interface ICategoryService
    {
        (string Message, object Data, HttpStatusCode Code) Get(string categoryID = "", string cgID = "", string deleted = "false");
        (string Message, object Data, HttpStatusCode Code) GetByRole(string roleID);
        /// <summary>
        /// Returns a plain integer count instead of the message, data and status triple that the
        /// other members use.
        /// </summary>
        int CountCategories();
        (string Message, object Data, HttpStatusCode Code) Add(string categoryGroupID, CategoryModel data);
        (string Message, object Data, HttpStatusCode Code) Copy(string categoryGroupID, CopyCategoryModel data, string userID);
        (string Message, object Data, HttpStatusCode Code) Update(string categoryID, CategoryModel data);
        (string Message, object Data, HttpStatusCode Code) Delete(string categoryID, string userID, bool permanent = false);
        (bool Invalid, List<string> NotValid) ValidateCategoryData(CategoryModel data);
    }
}
