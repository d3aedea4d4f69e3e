using ManagementLib.Models;
using System.Collections.Generic;
using System.Net;

namespace ManagementLib.Interfaces
{
    /// <summary>
    /// Category reads filter by optional category and category-group IDs.
    /// </summary>
    public interface ICategoryService
    {
        (string, object, HttpStatusCode) Get(string categoryID = "", string cgID = "", string deleted = "false");
        (string, object, HttpStatusCode) GetByRole(string roleID);
        int CountCategories();
        (string, object, HttpStatusCode) Add(string categoryGroupID, CategoryModel data);
        (string, object, HttpStatusCode) Copy(string categoryGroupID, CopyCategoryModel data, string userID);
        (string, object, HttpStatusCode) Update(string categoryID, CategoryModel data);
        (string, object, HttpStatusCode) Delete(string categoryID, string userID, bool permanent = false);
        (bool, List<string>) ValidateCategoryData(CategoryModel data);
    }
}
