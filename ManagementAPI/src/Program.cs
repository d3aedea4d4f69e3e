using ManagementLib;
using ManagementLib.Models;
using ManagementLib.Services;
using Microsoft.Owin.Hosting;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading;

namespace ManagementAPI
{
    public class Program
    {
        public static void Main()
        {
            string url = ConfigurationManager.AppSettings["Url"];
            using (Start(url))
            {
                Console.WriteLine("Listening on " + url);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>
        /// Sets the globals from the configuration database, loads the licence and starts the web app.
        /// </summary>
        public static IDisposable Start(string url)
        {
            Globals.DefaultOrganisation = new OrganisationService().GetDefaultID();
            Globals.DBInfo = ((List<Database>)new ConfigDatabaseManager().GetDatabase(defaultDB: true).Content).FirstOrDefault();
            new LicenseService().Init();
            return WebApp.Start<Startup>(url);
        }
    }
}
