using ManagementLib.Models;
using System.Collections.Generic;
using System.Net;

namespace ManagementLib.Interfaces
{
    /// <summary>
    /// Category groups hold categories in a numbered order.
    /// </summary>
    public interface ICategoryGroupService
    {
        (string, object, HttpStatusCode) GetAll(string deleted = "false");
        (string, object, HttpStatusCode) Add(CategoryGroupModelSimple cGroupData);
        (string, object, HttpStatusCode) AddCategory(string cGroupID, string categoryID);
        (string, object, HttpStatusCode) Update(CategoryGroupModelSimple cGroupData);
        (string, object, HttpStatusCode) UpdateOrder(string cGroupID, string categoryID, int order);
        (string, object, HttpStatusCode) Delete(string cGroupID);
        (string, object, HttpStatusCode) Export(List<CGExport> data);
        (string, object, HttpStatusCode) Import(List<CGExport> data, string userID);

        /// <summary>
        /// With next true gives the order number for a newly appended category; otherwise the
        /// current last one.
        /// </summary>
        short GetLastOrder(string cGroupID, bool next = true);
        bool Exists(string cGroupID);
    }
}
