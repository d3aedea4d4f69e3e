/*
 * Writes entries to the Windows event log through System.Diagnostics.EventLog. EventViewLog first
 * calls CheckSourceExists, which registers the given source under the shared custom log
 * defaultLogName if it is missing. It then writes the text with one of the integer event IDs and
 * one of the short category IDs defined here.
 */
using System;
using System.Diagnostics;

namespace ManagementLib
{
    public class Logger
    {
        // Global Event Log name source
        public static string defaultSource = "ManagementPortal2";
        public static string defaultLogName = "ManagementPortal_LOG";

        // Categories
        //Category Eventlogs
        public static int Attribute = 8100;
        public static int Category = 8101;
        public static int DatabaseSettings = 8102;
        public static int Group = 8103;
        public static int Organisation = 8104;
        public static int Role = 8105;
        public static int User = 8106;
        public static int UserAuthenthication = 8107;
        public static int CategoryGroup = 8108;
        public static int Config = 8109;
        public static int Internal = 8110;
        public static int LinkedDocuments = 8111;
        public static int DynPerm = 8112;
        //Systemcategory
        public static int managementPortal = 8120;
        public static int managementService = 8121;
        public static int apiServer = 8122;
        public static int LicenseInformation = 8123;
        public static int DBManager = 8124;
        //Parameters
        public static int username = 8200;
        public static int fullname = 8201;
        public static int email = 8202;
        public static int password = 8203;

        /// <summary>
        /// These are short because the EventLog.WriteEntry overload used in EventViewLog takes the
        /// category as a short. The 81xx and 82xx values above go into its int event ID parameter
        /// instead.
        /// </summary>
        public static short Initialisation = 2500;
        public static short API = 2501;
        public static short Validation = 2502;
        public static short Processing = 2503;

        /// <summary>
        /// Returns whether the source is registered after trying to create it. When it had to be
        /// created, an Information entry announces this. The object initializer sets Log to
        /// defaultLogName, so that announcement is written under defaultSource into defaultLogName,
        /// whichever source was passed.
        /// </summary>
        private static bool CheckSourceExists(string source)
        {
            if (!EventLog.SourceExists(source))
            {
                EventLog.CreateEventSource(source, defaultLogName);
                var log = new EventLog(defaultLogName + "." + defaultSource) { Source = defaultSource, Log = defaultLogName };
                log.WriteEntry(string.Format("Event Log Created '{0}'/'{1}'", defaultLogName, source), EventLogEntryType.Information);
            }
            // The result comes from a fresh query rather than from the branch taken, so the caller
            // sees the registration state as it stands after the create step.
            return EventLog.SourceExists(source);
        }

        /// <summary>
        /// Writes nothing and returns silently when CheckSourceExists reports false, so callers get
        /// no signal that an entry was dropped.
        /// </summary>
        public static void EventViewLog(string source, string text, EventLogEntryType type, int eventID, short categoryID)
        {
            if (CheckSourceExists(source))
                EventLog.WriteEntry(source, text, type, eventID, categoryID);
        }
    }
}
