/*
 * Synchronises Active Directory accounts into the local user store and manages the directory
 * credentials used for that. Update reads the XML import template, resolves each template path to
 * its users and group members through GetADElementsFromPath, and passes every resulting entry to
 * UserService.ADUpdate on one SQLite configuration connection. SetSyncUser and GetSyncUser write
 * and read the "LDAP-User" and "LDAP-Password" settings; when both are present, the directory is
 * opened with them, and the password is Base64-decoded first. GetDirectoryEntries lists the direct
 * children of one path for browsing. Path resolution failures are collected in Globals.ADErrors,
 * which Update resets, rather than aborting the whole sync.
 */
using ManagementLib.Interfaces;
using ManagementLib.Models;
using ManagementService;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.ActiveDirectory;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.IO.Pipes;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using Microsoft.Win32;
using System.Reflection;
using ManagementLib.EncodingLib;

namespace ManagementLib.Services
{
    public class ADService : IADService
    {
        /// <summary>
        /// Returns the list of per-path resolution errors as its payload even on success, so a sync
        /// with unreachable paths still reports OK along with what was skipped.
        /// </summary>
        public (string, object, HttpStatusCode) Update()
        {
            SqliteConnection conn = new ConfigDatabaseConnector().EstablishConnection();
            try
            {
                UserService userService = new UserService();
                // Must be reset before the loop because GetADElementsFromPath appends to this
                // shared list on each path it cannot resolve.
                Globals.ADErrors = new List<string>();

                List<ADEntry> TemplateList = ReadXmlTemplate();

                foreach (ADEntry TemplateEntry in TemplateList)
                {
                    // A user who is found directly and also through a group under the same path is
                    // returned twice, so ADUpdate may see the same account more than once.
                    List<ADEntry> FilteredList = GetADElementsFromPath(TemplateEntry);

                    foreach (ADEntry ADEntry in FilteredList)
                    {
                        conn.Open(); // adding a user closes the connection
                        userService.ADUpdate(ADEntry, conn);
                    }
                }
                conn.Dispose();
                return (Strings.SuccessUserSync, Globals.ADErrors, HttpStatusCode.OK);

            }
            catch (Exception ex)
            {
                conn.Dispose();
                return (ex.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        public (string, object, HttpStatusCode) SetSyncUser(LDAPModel access)
        {
            SqliteConnection conn = new ConfigDatabaseConnector().EstablishConnection();
            SqliteCommand cmd = conn.CreateCommand();
            // The placeholder is replaced as text rather than bound as a parameter so that the
            // inserted text can add a second condition and delete both settings in one statement.
            cmd.CommandText = Queries.DelConfigSetting.Replace("@Setting", @"""LDAP-User"" OR Setting = ""LDAP-Password""");

            try
            {
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();

                cmd.CommandText = Queries.SetLDAPSetting;

                cmd.Parameters.AddWithValue("@Setting1", "LDAP-User");
                cmd.Parameters.AddWithValue("@Value1", access.UserName);
                cmd.Parameters.AddWithValue("@Setting2", "LDAP-Password");
                // Stored as received; GetDirectoryEntryLogin and GetADElementsFromPath
                // Base64-decode it before use, so callers must pass the password already encoded.
                cmd.Parameters.AddWithValue("@Value2", access.Password);
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
                cmd.Dispose();
                conn.Close();
                return (Strings.SuccessSetLDAPUser, null, HttpStatusCode.OK);
            }
            catch (Exception ex)
            {
                cmd.Dispose();
                conn.Close();
                Logger.EventViewLog(Logger.defaultSource, ex.ToString(), EventLogEntryType.Error, Logger.Config, Logger.API);
                return (ex.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        public (string, object, HttpStatusCode) GetDirectoryEntries(LDAPModel access)
        {
            List<ADEntry> result = new List<ADEntry>();
            try
            {
                DirectoryEntry directoryEntry;
                // Credentials sent with the request win; otherwise the stored sync user is used if
                // both its name and password are set, and the process identity is used as the last
                // fallback.
                if (access.CustomLogin)
                {
                    directoryEntry = GetDirectoryEntryLogin(access.Path, access.UserName, access.Password);
                }
                else
                {
                    LDAPModel AccessUser = GetSyncUser();
                    if (AccessUser.CustomLogin && AccessUser.Password != null && AccessUser.UserName != null)
                    {
                        directoryEntry = GetDirectoryEntryLogin(access.Path, AccessUser.UserName, AccessUser.Password);
                    }
                    else
                    {
                        directoryEntry = GetDirectoryEntry(access.Path);
                    }
                }
                foreach (DirectoryEntry child in directoryEntry.Children)
                {
                    // The "name" property is read for every child, so a child without it throws
                    // and the whole listing fails with InternalServerError.
                    ADEntry entry = new ADEntry { LDAPPath = child.Path, Type = child.SchemaClassName, Name = child.Properties["name"].Value.ToString(), SAMAccountName = "", Enabled = false, EMail = "" };
                    if (entry.Type == "user")
                    {
                        // Users are shown by cn instead of name, and only users get an account
                        // name and an enabled state.
                        entry.Name = child.Properties["cn"].Value.ToString();
                        entry.SAMAccountName = child.Properties["sAMAccountName"].Value.ToString();
                        entry.Enabled = IsActive(child);
                        entry.EMail = "";
                    }
                    result.Add(entry);
                }
                return (Strings.SuccessDirectory, result, HttpStatusCode.OK);
            }
            catch (Exception ex)
            {
                Logger.EventViewLog(Logger.defaultSource, ex.ToString(), EventLogEntryType.Error, Logger.Config, Logger.API);
                return (ex.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        public List<ADEntry> GetADElementsFromPath(ADEntry TemplateEntry)
        {
            List<ADEntry> FilteredADEntries = new List<ADEntry>();
            string LDAPPath = TemplateEntry.LDAPPath.Replace("LDAP://", "");

            //Extract the PC-Domain from the LDAPPath
            int i = LDAPPath.IndexOf("/");
            string PCDomain = "";
            if (i != -1)
            {
                PCDomain = LDAPPath.Substring(0, i);
                LDAPPath = LDAPPath.Substring(i);
            }
            //Trim especially "/" from the beginning of the remaining LDAP Path
            if (LDAPPath.StartsWith("/"))
            {
                LDAPPath = LDAPPath.TrimStart('/');
            }

            string LDAPPCDomain;
            //If no PCDomain was sent, take DNSDomain
            if (i == -1)
            {
                // With no "/" after the prefix the whole string is taken as the container and the
                // domain of this computer supplies the server.
                LDAPPCDomain = Domain.GetComputerDomain().Name;
            }
            else
            {
                if (IPAddress.TryParse(PCDomain, out IPAddress ipResult))
                {
                    // An IP address is turned into a host name by reverse DNS before it is used as
                    // the context name.
                    LDAPPCDomain = Dns.GetHostEntry(ipResult).HostName;
                }
                else
                {
                    LDAPPCDomain = PCDomain;
                }
            }

            try
            {
                //Establish Principal search context and filters for users and groups
                //https://stackoverflow.com/questions/13147956/directoryservices-accountmanagement-how-do-i-write-to-directoryentry-object

                PrincipalContext context;
                LDAPModel LDAPAccessCF = GetSyncUser();
                if (LDAPAccessCF.CustomLogin)
                {
                    // The stored password is Base64 and is decoded here; without stored
                    // credentials the context binds as the current process.
                    context = new PrincipalContext(ContextType.Domain, LDAPPCDomain, LDAPPath, LDAPAccessCF.UserName, EncodingHandler.Base64Decode(LDAPAccessCF.Password));
                }
                else
                {
                    context = new PrincipalContext(ContextType.Domain, LDAPPCDomain, LDAPPath);
                }



                PrincipalSearcher userSearcher = new PrincipalSearcher(new UserPrincipal(context));

                foreach (Principal adUser in userSearcher.FindAll())
                {
                    DirectoryEntry directoryEntry = adUser.GetUnderlyingObject() as DirectoryEntry;

                    FilteredADEntries.Add(ExtractUserInformationFromAD(directoryEntry, TemplateEntry));
                }

                PrincipalSearcher groupSearcher = new PrincipalSearcher(new GroupPrincipal(context));

                foreach (Principal adGroup in groupSearcher.FindAll())
                {
                    DirectoryEntry groupDirectoryEntry = adGroup.GetUnderlyingObject() as DirectoryEntry;

                    // The group is looked up again by its account name to get a principal whose
                    // members can be enumerated; a null result skips that group.
                    GroupPrincipal groupPrincipal = GroupPrincipal.FindByIdentity(context, groupDirectoryEntry.Properties["sAMAccountName"].Value.ToString());
                    if (groupPrincipal != null)
                    {
                        foreach (Principal adUser in groupPrincipal.GetMembers())
                        {
                            DirectoryEntry directoryEntry = adUser.GetUnderlyingObject() as DirectoryEntry;

                            FilteredADEntries.Add(ExtractUserInformationFromAD(directoryEntry, TemplateEntry));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.ADErrors.Add(Strings.ErrorResolvingPath + TemplateEntry.LDAPPath);
                Console.WriteLine(ex.ToString());
                // Replaces the list rather than returning what was already collected, so a path is
                // imported either completely or not at all.
                FilteredADEntries = new List<ADEntry>();
            }
            return FilteredADEntries;
        }

        public bool ValidatesAMAccountName(string LDAPPath, string loginName)
        {
            // Only the directory value is lowercased, so a loginName with uppercase letters never
            // matches.
            return GetDirectoryEntry(LDAPPath).Properties["sAMAccountName"].Value.ToString().ToLower() == loginName;
        }

        public LDAPModel GetSyncUser()
        {
            LDAPModel model = new LDAPModel();
            SqliteConnection conn = new ConfigDatabaseConnector().EstablishConnection();
            SqliteCommand cmd = conn.CreateCommand();
            cmd.CommandText = Queries.GetLDAPSetting;
            cmd.Parameters.AddWithValue("@Setting1", "LDAP-User");
            cmd.Parameters.AddWithValue("@Setting2", "LDAP-Password");
            try
            {
                SqliteDataReader queryReader = cmd.ExecuteReader();
                if (queryReader.HasRows)
                {
                    while (queryReader.Read())
                    {
                        // Column 0 holds the setting name and column 1 its value; rows for other
                        // settings are ignored.
                        switch (queryReader.GetString(0))
                        {
                            case "LDAP-User":
                                model.UserName = queryReader.GetString(1);
                                break;
                            case "LDAP-Password":
                                model.Password = queryReader.GetString(1);
                                break;
                        }
                    }
                }
                queryReader.Close();
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
                cmd.Dispose();
                conn.Close();
                // CustomLogin is true only when both values are non-empty, so a stored user
                // without a password falls back to the process identity.
                if (!String.IsNullOrEmpty(model.UserName) && !String.IsNullOrEmpty(model.Password))
                {
                    model.CustomLogin = true;
                }
                else
                {
                    model.CustomLogin = false;
                }
                return model;
            }
            catch (Exception ex)
            {
                cmd.Dispose();
                conn.Close();
                Logger.EventViewLog(Logger.defaultSource, ex.ToString(), EventLogEntryType.Error, Logger.Config, Logger.API);
                // A read failure is logged and treated as "no stored credentials" instead of being
                // passed to the caller.
                return new LDAPModel { CustomLogin = false };
            }
        }
        /// <summary>
        /// Expects root, then linkage elements, each holding an OrganisationID element and access
        /// elements whose children each carry group, role and path values; one ADEntry is produced
        /// per such child. The organisation is reset for each linkage and applies only to entries
        /// that follow its OrganisationID element. The relative file path is resolved against the
        /// current working directory.
        /// </summary>
        private List<ADEntry> ReadXmlTemplate()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load("cfg/LdapImportTemplate.xml");

            List<ADEntry> AllADEntries = new List<ADEntry>();

            var root = doc.DocumentElement;
            var rootNodes = root.ChildNodes;
            foreach (XmlNode linkage in rootNodes)
            {
                string organisation = "";
                var linkageNodes = linkage.ChildNodes;
                foreach (XmlNode childInfo in linkageNodes)
                {
                    if (childInfo.Name != "OrganisationID")
                    {
                        string role = "";
                        string group = "";
                        string path = "";
                        var childInfoNodes = childInfo.ChildNodes;
                        foreach (XmlNode HasAccess in childInfoNodes)
                        {
                            var HasAccessNodes = HasAccess.ChildNodes;
                            foreach (XmlNode accessInfo in HasAccessNodes)
                            {
                                switch (accessInfo.Name)
                                {
                                    // Missing group, role or path elements leave the value as an
                                    // empty string in the entry.
                                    case "group":
                                        group = accessInfo.InnerText;
                                        break;
                                    case "role":
                                        role = accessInfo.InnerText;
                                        break;
                                    case "path":
                                        path = accessInfo.InnerText;
                                        break;
                                }
                            }
                            ADEntry entry = new ADEntry { LDAPPath = path, GroupID = group, RoleID = role, OrganisationID = organisation };
                            AllADEntries.Add(entry);
                        }
                    }
                    else
                    {
                        organisation = childInfo.FirstChild.InnerText;
                    }

                }
            }
            return AllADEntries;
        }
        /// <summary>
        /// DisplayName may be null when the attribute is absent, while name and sAMAccountName must
        /// exist or this throws and the whole path is dropped by the caller's catch.
        /// </summary>
        private ADEntry ExtractUserInformationFromAD(DirectoryEntry directoryEntry, ADEntry TemplateEntry)
        {
            ADEntry entry = new ADEntry
            {
                LDAPPath = directoryEntry.Path,
                Type = directoryEntry.SchemaClassName,
                Name = directoryEntry.Properties["name"].Value.ToString(),
                DisplayName = directoryEntry.Properties["displayName"].Value?.ToString(),
                SAMAccountName = directoryEntry.Properties["sAMAccountName"].Value.ToString().ToLower(), //Username used for login in Windows OS
                Enabled = IsActive(directoryEntry),
                EMail = "",
                RoleID = TemplateEntry.RoleID,
                GroupID = TemplateEntry.GroupID,
                OrganisationID = TemplateEntry.OrganisationID
            };
            return entry;
        }

        /// <summary>
        /// Checks the ACCOUNTDISABLE flag (0x0002) of userAccountControl. Example: 512 &amp; 2 = 0
        /// gives true; 514 &amp; 2 = 2 gives false. A missing value converts to 0 and counts as
        /// active; a value that cannot be converted yields false.
        /// </summary>
        private bool IsActive(DirectoryEntry directoryEntry)
        {
            try
            {
                return !Convert.ToBoolean(Convert.ToInt32(directoryEntry.Properties["userAccountControl"].Value) & 0x0002);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private DirectoryEntry GetDirectoryEntry(string path)
        {
            return new DirectoryEntry(path);
        }

        /// <summary>
        /// The password argument is expected Base64-encoded, as stored by SetSyncUser.
        /// </summary>
        private DirectoryEntry GetDirectoryEntryLogin(string path, string username, string pw)
        {
            return new DirectoryEntry(path, username, EncodingHandler.Base64Decode(pw));
        }
    }
}
