using ManagementLib;
using ManagementLib.EncodingLib;
using ManagementLib.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ManagementAPI.Tests
{
    /// <summary>
    /// Starts the program once, the way Program starts it, on a fresh configuration database, and
    /// creates an archive database for it on the local MariaDB.
    /// </summary>
    public static class TestHost
    {
        public const string Url = "http://localhost:9100/";
        public const string AdminPassword = "admin";
        private static IDisposable app;
        private static readonly HttpClient client = new HttpClient();

        public static void Start()
        {
            if (app != null)
                return;
            File.Delete(ConfigurationManager.AppSettings["ConfigDatabase"]);
            app = Program.Start(Url);
            CreateArchiveDatabase("bt" + DateTime.Now.Ticks);
        }

        public static string CreateArchiveDatabase(string name)
        {
            Database database = new Database
            {
                Name = name,
                Type = "MySQL",
                Servername = ConfigurationManager.AppSettings["TestDBServer"],
                Port = int.Parse(ConfigurationManager.AppSettings["TestDBPort"]),
                Username = ConfigurationManager.AppSettings["TestDBUser"],
                Password = EncodingHandler.Base64Encode(EncodingHandler.Base64Encode(ConfigurationManager.AppSettings["TestDBPassword"]))
            };
            var response = new ArchiveDatabaseManager(database).CreateArchiveDatabase();
            Assert.True(response.Status == 200, response.Message);
            return (string)response.Content;
        }

        public static (HttpStatusCode Status, JToken Body) Send(HttpMethod method, string path, string token = null, object body = null)
        {
            Start();
            HttpRequestMessage request = new HttpRequestMessage(method, Url + path);
            if (token != null)
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            if (body is IEnumerable<KeyValuePair<string, string>> form)
                request.Content = new FormUrlEncodedContent(form);
            else if (body != null)
                request.Content = new StringContent(JToken.FromObject(body).ToString(), Encoding.UTF8, "application/json");
            HttpResponseMessage response = client.SendAsync(request).Result;
            string text = response.Content.ReadAsStringAsync().Result;
            return (response.StatusCode, text.Length > 0 ? JToken.Parse(text) : null);
        }

        public static (HttpStatusCode Status, JToken Body) Login(string user, string password)
        {
            return Send(HttpMethod.Post, "api/token", body: new Dictionary<string, string>
            {
                { "grant_type", "password" }, { "username", user }, { "password", password }
            });
        }

        public static string Token(string user = "admin", string password = AdminPassword)
        {
            var (status, body) = Login(user, EncodingHandler.Base64Encode(password));
            Assert.Equal(HttpStatusCode.OK, status);
            return (string)body["access_token"];
        }
    }
}
