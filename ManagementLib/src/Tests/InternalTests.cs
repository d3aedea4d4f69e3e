/*
 * Prints to the console a SHA hash of master, pepper, salt, pepper and an expiry one hour from now
 * as a file time (100-nanosecond ticks since 1601 UTC), concatenated in that order.
 */
using ManagementLib;
using System;
using ManagementLib.EncodingLib;
using Microsoft.Data.Sqlite;
using ManagementLib.Models;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;

namespace ManagementLib.Tests
{
    public class InternalTests
    {
        public static void GetApiTokenForAdmin()
        {
            //1Std
            var timetoken = DateTime.Now.AddHours(1);
            long hrs = timetoken.ToFileTime();
            string master = "";
            string salt = "";
            Console.WriteLine(EncodingHandler.CreateSHAHash(master + "<API_TOKEN_PEPPER>" + salt + "<API_TOKEN_PEPPER>" + hrs.ToString()));
        }
    }
}
