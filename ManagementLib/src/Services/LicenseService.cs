/*
 * Reads, checks and stores a single license record and publishes its fields as process environment
 * variables. Add decodes an uploaded file with ten rounds of Base64 and reads its key/value lines
 * in a fixed order. It rejects a version or host-name mismatch, replaces the License table
 * contents, then calls Init. Init reads the stored record back, rebuilds the text the hash was
 * made over and encrypts it with AES using the decoded key; the environment variables keep the
 * license values only when this matches the stored hash and the expiry has not passed. Every other
 * path resets them through SetDefaultEnvironments, while Get returns the stored record without
 * checking the hash.
 */
using ManagementLib.Interfaces;
using ManagementLib.Models;
using ManagementService;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace ManagementLib.Services
{
    /// <summary>
    /// The class holds no fields; its state lives in the License table and in environment
    /// variables, and each method opens and disposes its own connection.
    /// </summary>
    public class LicenseService : ILicenseService
    {
        /// <summary>
        ///This method queries the license from the database when the web service application is started<br />
        /// </para>
        public void Init()
        {
            //1. Query variables
            LicenseModel license = new LicenseModel();
            // The connection and command are created before the try, so a failure here leaves Init
            // by exception instead of resetting to defaults.
            SqliteConnection connection = new ConfigDatabaseConnector().EstablishConnection();
            SqliteCommand cmd = connection.CreateCommand();
            cmd.CommandText = Queries.SelectLicenseInformation;

            try
            {
                //2. Open database reader
                SqliteDataReader r = cmd.ExecuteReader();
                if (r.HasRows)
                {
                    // Each row overwrites the model, so if the table held several rows the last
                    // one read is the one checked.
                    while (r.Read())
                    {
                        license = new LicenseModel(r, true);
                    }

                    //2.1 Check if license is empty or the version does not match
                    if (license.Version != "DEV")
                    {
                        // A version of "DEV" skips this check; an empty version becomes null and
                        // forces defaults, and malformed text makes Version.Parse throw into the
                        // catch, which also sets defaults.
                        Version licenseVersion = string.IsNullOrEmpty(license.Version) ? null : Version.Parse(license.Version);
                        // Only major and minor are compared, so a stored 3.2.0 passes on a system
                        // at 3.2.7 while 3.1.0 does not.
                        if (licenseVersion == null || licenseVersion.Major != Globals.SystemVersion.Major || licenseVersion.Minor != Globals.SystemVersion.Minor)
                        {
                            SetDefaultEnvironments();
                            r.Close();
                            cmd.Parameters.Clear();
                            cmd.Dispose();
                            connection.Dispose();
                            return;
                        }
                    }

                    //2.2. Reassemble hash
                    string saltStr = "";
                    // This text must match, character for character, the text the stored hash was
                    // made over: fields in this order, the date as dd.MM.yyyy with a fixed
                    // 00:00:00, then three blank lines before the key line.
                    saltStr += "Kundenname: " + license.CustomerName + Environment.NewLine;
                    saltStr += "Servername: " + license.ServerName + Environment.NewLine;
                    saltStr += "Seriennummer: " + license.SerialNumber + Environment.NewLine;
                    saltStr += "NamedUser: " + license.NamedUser.ToString() + Environment.NewLine;
                    saltStr += "ConcurrentUser: " + license.ConcurrentUser.ToString() + Environment.NewLine;
                    saltStr += "Kategorien: " + license.Categories.ToString() + Environment.NewLine;
                    saltStr += "Ablaufdatum: " + license.Expiration.ToString("dd.MM.yyyy") + " 00:00:00" + Environment.NewLine;
                    saltStr += "Version: " + license.Version;
                    saltStr += Environment.NewLine + Environment.NewLine + Environment.NewLine;

                    // The key is stored encoded ten times in Base64 (see case 8 in Add), so ten
                    // decodes recover the plain key used both in the text and as the AES key.
                    for (int i = 1; i <= 10; i++)
                    {
                        byte[] base64EncodedBytes = System.Convert.FromBase64String(license.Key);
                        license.Key = Encoding.Default.GetString(base64EncodedBytes);
                    }
                    saltStr += "Key: " + license.Key + Environment.NewLine;

                    //2.3. Encrypt hash and compare it to the current hash
                    if (string.Equals(EncryptContent(license.Key, saltStr), license.Hash))
                    {
                        // Reached only when encrypting the rebuilt text gives exactly the stored
                        // Hash; the decoded Key, not the stored encoded form, is published.
                        Environment.SetEnvironmentVariable("CustomerName", license.CustomerName);
                        Environment.SetEnvironmentVariable("ServerName", license.ServerName);
                        Environment.SetEnvironmentVariable("SerialNumber", license.SerialNumber);
                        Environment.SetEnvironmentVariable("NamedUser", license.NamedUser.ToString());
                        Environment.SetEnvironmentVariable("ConcurrentUser", license.ConcurrentUser.ToString());
                        Environment.SetEnvironmentVariable("Categories", license.Categories.ToString());
                        // Expiration is published in the same dd.MM.yyyy 00:00:00 form used in the
                        // hashed text.
                        Environment.SetEnvironmentVariable("Expiration", license.Expiration.ToString("dd.MM.yyyy") + " 00:00:00");
                        Environment.SetEnvironmentVariable("Hash", license.Hash);
                        Environment.SetEnvironmentVariable("Key", license.Key);
                        Environment.SetEnvironmentVariable("Version", license.Version);
                    }
                    else
                    {
                        SetDefaultEnvironments();
                    }

                    //2.4. Check expiration date
                    if (DateTime.Compare(DateTime.Now, license.Expiration) > 0)
                    {
                        // This check runs after the hash branch, so a license whose hash matches
                        // but whose expiry instant is earlier than now still ends with default
                        // values.
                        SetDefaultEnvironments();
                    }
                }
                else
                {
                    // An empty License table also gives default values.
                    SetDefaultEnvironments();
                }

                r.Close();
                cmd.Parameters.Clear();
                cmd.Dispose();
                connection.Dispose();
            }
            catch (Exception ex)
            {
                //Clear data and set new license
                SetDefaultEnvironments();
                // Any exception, including a bad version string or an AES key of the wrong length,
                // leaves default values and is only written to the console.
                cmd.Parameters.Clear();
                cmd.Dispose();
                connection.Dispose();
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        ///This method is responsible for returning all available information about the license.<br />
        /// <b>URL: ~/api/license</b><br />
        /// Type:  <b> GET</b><br />
        /// Result: a response from type <b>LicenseModel</b><br />
        /// </para>
        public (string Message, object ResultData, HttpStatusCode Code) Get()
        {
            //1. Query variables
            LicenseModel _license = new LicenseModel();
            SqliteConnection connection = new ConfigDatabaseConnector().EstablishConnection();
            SqliteCommand cmd = connection.CreateCommand();
            cmd.CommandText = Queries.SelectLicenseInformation;

            try
            {
                //2. Query license category from database
                SqliteDataReader r = cmd.ExecuteReader();
                if (r.HasRows)
                {
                    while (r.Read())
                    {
                        // No rows leaves the empty model created above, which is still returned
                        // with OK.
                        _license = new LicenseModel(r);
                    }
                }

                r.Close();
                List<string> _namedUserIDs = new List<string>();

                //3. Query User IDs
                cmd.CommandText = Queries.SelectNamedUser;
                // The first reader is closed before the same command is reused for the named-user
                // query.
                r = cmd.ExecuteReader();
                while (r.Read())
                {
                    _namedUserIDs.Add(Globals.GetStringSql(r, 0));
                }

                r.Close();
                // The named-user IDs are attached to the model in the order the query returned
                // them.
                _license.NamedUserIDs = _namedUserIDs.ToArray();

                //3. Check for license version mismatch
                if (_license.Version != "DEV")
                {
                    if (string.IsNullOrEmpty(_license.Version))
                    {
                        // An empty version, other than "DEV", returns at once with status 500 but
                        // still hands back the model with its Error set.
                        _license.Error = "VersionMismatch";
                        return (Message: Strings.ErrorRequestLicense, ResultData: _license, Code: HttpStatusCode.InternalServerError);
                    }

                    // Malformed version text throws here; the catch logs it and execution falls
                    // through to the OK return with Error left unset.
                    Version licenseVersion = Version.Parse(_license.Version);
                    if (licenseVersion.Major != Globals.SystemVersion.Major || licenseVersion.Minor != Globals.SystemVersion.Minor)
                    {
                        // A major or minor mismatch only marks Error; the response is still OK.
                        _license.Error = "VersionMismatch";
                    }
                }
                else
                {
                    _license.Error = "";
                }

                cmd.Dispose();
                connection.Dispose();
            }
            catch (Exception ex)
            {
                cmd.Dispose();
                connection.Dispose();
                Globals.ExceptionHandler(ex, Logger.LicenseInformation, Logger.API);
            }

            // This is reached after a caught exception too, so a failure partway through returns
            // whatever fields were already filled.
            if (_license != null)
            {
                return (Message: Strings.SuccessRequestLicense, ResultData: _license, Code: HttpStatusCode.OK);
            }
            else
            {
                return (Message: Strings.ErrorRequestLicense, ResultData: _license, Code: HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        ///This method is responsible for creating or updating the license in the database.<br />
        /// <b>URL: ~/api/license</b><br />
        /// Type:  <b> POST</b><br />
        /// Forwarded Data: licenseFile data of type <b>LicenseUpload</b><br />
        /// Result: a response from type <b>HttpStatus</b><br />
        /// </para>
        public (string Message, object ResultData, HttpStatusCode Code) Add(LicenseUpload LicenseData)
        {
            // Any failure while decoding, parsing or saving ends in the generic 500 response at
            // the bottom, after logging.
            try
            {
                //1. Open and decode by line
                string[] lines = Regex.Split(DecodeLicenseContent(LicenseData.FileData), "\r\n|\r|\n");
                // These keywords only decide whether a line carries a field; which field it fills
                // is decided by keywordCount, so the file must list the fields in exactly this
                // order.
                string[] keywords = { "Kundenname", "Servername", "Seriennummer", "NamedUser", "ConcurrentUser", "Kategorien", "Ablaufdatum", "Version", "Key", "Content" };
                LicenseModel license = new LicenseModel();
                // Starts at -1 so the first matching line selects case 0.
                int keywordCount = -1;

                //2. Fetch licensedata
                foreach (string line in lines)
                {
                    if (!string.IsNullOrEmpty(line))
                    {
                        // Only keyvalue[1] is kept, so a value that itself contains ": " is cut
                        // short, and a matching line with no ": " throws an index error into the
                        // catch.
                        string[] keyvalue = Regex.Split(line, ": ");
                        // Contains matches substrings, so a line whose key merely includes one of
                        // the keywords also advances the counter.
                        if (keywords.Any(keyvalue[0].Contains))
                        {
                            keywordCount++;
                            switch (keywordCount)
                            {
                                case 0:
                                    license.CustomerName = keyvalue[1];
                                    break;

                                case 1:
                                    license.ServerName = keyvalue[1];
                                    break;

                                case 2:
                                    license.SerialNumber = keyvalue[1];
                                    break;

                                case 3:
                                    // int.Parse throws on non-numeric text, which ends in the
                                    // generic 500 response.
                                    license.NamedUser = int.Parse(keyvalue[1]);
                                    break;

                                case 4:
                                    license.ConcurrentUser = int.Parse(keyvalue[1]);
                                    break;

                                case 5:
                                    license.Categories = int.Parse(keyvalue[1]);
                                    break;

                                case 6:
                                    // The date is parsed with German culture rules, so a value
                                    // such as 31.12.2030 reads as day, month, year.
                                    license.Expiration = DateTime.Parse(keyvalue[1], new CultureInfo("de-DE"));
                                    break;

                                case 7:
                                    license.Version = keyvalue[1];
                                    break;

                                case 8:
                                    // The plain key is encoded ten times in Base64 over UTF-8 so
                                    // that the stored value is what Init's ten decodes expect.
                                    var enc = keyvalue[1];
                                    for (int i = 1; i <= 10; i++)
                                    {
                                        enc = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(enc));
                                    }
                                    license.Key = enc;
                                    break;

                                case 9:
                                    // The value on the Content line is the hash; resetting the
                                    // counter means a second block in the file would overwrite
                                    // every field again, starting with CustomerName.
                                    license.Hash = keyvalue[1];
                                    keywordCount = -1;
                                    break;
                            }
                        }
                    }
                }

                // A file with no Version line leaves Version null, and Version.Parse then throws
                // into the catch.
                if (license.Version != "DEV")
                {
                    //3. Check if license version is valid
                    Version licenseVersion = Version.Parse(license.Version);
                    if (licenseVersion.Major != Globals.SystemVersion.Major || licenseVersion.Minor != Globals.SystemVersion.Minor)
                    {
                        // A version conflict is reported with status 409 before anything is
                        // written to the database.
                        return (Message: Strings.ErrorLicenseVersionMismatch, ResultData: null, Code: HttpStatusCode.Conflict);
                    }
                }

                //4. Check if servername equals device
                if (Dns.GetHostName().ToLower() == license.ServerName.ToLower())
                {
                    //5. Save license in database
                    AddLicenseInformationToDatbase(license);
                }
                else
                {
                    // The host name comparison above ignores case; on a mismatch nothing is
                    // written and 409 is returned.
                    return (Message: Strings.ErrorLicenseServerName, ResultData: null, Code: HttpStatusCode.Conflict);
                }

                //6. Initi new license
                Init();

                // Init has already re-read the saved row before this point and swallows its own
                // errors, so success is returned even if Init fell back to defaults; the returned
                // model carries the encoded Key.
                return (Message: Strings.SuccessUploadLicense, ResultData: license, Code: HttpStatusCode.OK);
            }
            catch (Exception ex)
            {
                //7. Exception occurred
                Globals.ExceptionHandler(ex, Logger.Internal, Logger.API);
            }
            // Reached only through the catch block.
            return (Message: Strings.ErrorUploadingLicense, ResultData: null, Code: HttpStatusCode.InternalServerError);
        }

        /// <summary>
        ///This method decodes the license file.<br />
        ///Forwarded Data: Encoded license content of type <b>string</b><br />
        ///Result: a decoded license content of type <b>string</b><br />
        /// </para>
        private string DecodeLicenseContent(string EncodedContent)
        {
            string content = EncodedContent;
            // Each of the ten rounds must yield valid Base64 text for the next round; otherwise
            // FromBase64String throws, and Add turns that into its generic 500 response.
            for (int i = 1; i <= 10; i++)
            {
                //Get base64 decoded
                byte[] data = System.Convert.FromBase64String(content);
                content = System.Text.Encoding.UTF8.GetString(data);
            }
            return content;
        }

        /// <summary>
        ///This method adds the License data to the database.<br />
        ///Forwarded Data: License object of type <b>LicenseModel</b><br />
        /// </para>
        private void AddLicenseInformationToDatbase(LicenseModel License)
        {
            SqliteConnection connection = new ConfigDatabaseConnector().EstablishConnection();
            SqliteCommand cmd = connection.CreateCommand();
            // The whole table is cleared first, so a successful save leaves this license as the
            // only row.
            cmd.CommandText = "DELETE FROM License";

            try
            {
                //1. Clear data in table
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();

                //2. Prepare insert command
                cmd.CommandText = Queries.InsertLicenseInformation;
                cmd.Parameters.AddWithValue("@CustomerName", License.CustomerName);
                cmd.Parameters.AddWithValue("@ServerName", License.ServerName);
                cmd.Parameters.AddWithValue("@SerialNumber", License.SerialNumber);
                cmd.Parameters.AddWithValue("@NamedUser", License.NamedUser);
                cmd.Parameters.AddWithValue("@ConcurrentUser", License.ConcurrentUser);
                cmd.Parameters.AddWithValue("@Categories", License.Categories);
                cmd.Parameters.AddWithValue("@Expiration", License.Expiration);
                cmd.Parameters.Add("@Hash", SqliteType.Blob).Value = License.Hash;
                cmd.Parameters.Add("@Key", SqliteType.Blob).Value = License.Key;
                cmd.Parameters.AddWithValue("@Version", License.Version);

                //3. Execute command
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
                connection.Dispose();
            }
            catch (Exception ex)
            {
                //Execute failed
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
                connection.Dispose();
                // An error that reaches this logging call is not rethrown, so Add still goes on to
                // Init and returns success.
                Globals.ExceptionHandler(ex, Logger.LicenseInformation, Logger.API);
            }
        }

        /// <summary>
        ///This method is responsible for setting license information to default.<br />
        ///</para>
        private void SetDefaultEnvironments()
        {
            // Defaults are empty strings for the text fields and "0" for the three counts.
            Environment.SetEnvironmentVariable("CustomerName", "");
            Environment.SetEnvironmentVariable("ServerName", "");
            Environment.SetEnvironmentVariable("SerialNumber", "");
            Environment.SetEnvironmentVariable("NamedUser", "0");
            Environment.SetEnvironmentVariable("ConcurrentUser", "0");
            Environment.SetEnvironmentVariable("Categories", "0");
            Environment.SetEnvironmentVariable("Expiration", "");
            Environment.SetEnvironmentVariable("Hash", "");
            Environment.SetEnvironmentVariable("Key", "");
            Environment.SetEnvironmentVariable("Version", "");
        }

        /// <summary>
        ///This method creates the hash value.<br />
        ///Forwarded Data: Content of type <b>string</b><br />
        ///Result: encrypted content of type <b>string</b><br />
        /// </para>
        private string EncryptContent(string Key, string Content)
        {
            //Create instance to AES instance
            Aes EncAlg = Aes.Create();
            // The AES key is the UTF-8 bytes of the decoded key, so the key must be 16, 24 or 32
            // bytes long, or setting it throws.
            EncAlg.Key = Encoding.UTF8.GetBytes(Key);
            // A fixed IV makes the output depend only on key and text, which lets Init compare it
            // with the stored hash.
            EncAlg.IV = new byte[16];
            ICryptoTransform encryptor = EncAlg.CreateEncryptor(EncAlg.Key, EncAlg.IV);

            byte[] encryptedContent;
            using (var msEncrypt = new MemoryStream())
            {
                using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                {
                    //Write all content to stream
                    using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                    {
                        swEncrypt.Write(Content);
                    }
                    // The inner using has already disposed the writer and flushed the final padded
                    // block; MemoryStream.ToArray still returns the bytes once the stream is
                    // closed.
                    encryptedContent = msEncrypt.ToArray();
                }
            }

            // The Base64 text of the ciphertext is compared as a string with the stored Hash.
            return System.Convert.ToBase64String(encryptedContent);
        }
    }
}
