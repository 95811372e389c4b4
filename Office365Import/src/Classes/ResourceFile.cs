/*
 * Exposes a fixed set of user-facing texts and names as static read-only properties. Each property
 * asks the shared ResourceStrManager for the entry whose key is spelled exactly like the property,
 * always with the culture "en-US". No value is cached, so every read does a fresh lookup. The
 * manager field must be assigned before any property is read, because none of the getters check it
 * for null.
 */
using System.Text;

namespace Office_365_Import.Classes
{
    public static class ResourceFile
    {
        /// <summary>
        /// Single lookup object shared by every property below. Nothing in this class assigns it,
        /// so while it is null any getter throws a NullReferenceException instead of returning a
        /// default text.
        /// </summary>
        internal static SYSLocalLibrary.ClassResourceManager ResourceStrManager;

        /// <summary>
        /// Every property follows this pattern: the key literal repeats the property name and the
        /// culture is hard-coded, so the thread's current UI culture never changes the result. For
        /// example, reading APP_TITLE_WITH_VERSION passes ("APP_TITLE_WITH_VERSION", "en-US") to
        /// GetString and returns whatever that call yields.
        /// </summary>
        public static string APP_TITLE_WITH_VERSION
        {
            get { return ResourceStrManager.GetString("APP_TITLE_WITH_VERSION", "en-US"); }
        }

        public static string IS_SELECTED
        {
            get { return ResourceStrManager.GetString("IS_SELECTED", "en-US"); }
        }

        public static string FILE_PATH
        {
            get { return ResourceStrManager.GetString("FILE_PATH", "en-US"); }
        }

        public static string OFFICE365_USER_ID
        {
            get { return ResourceStrManager.GetString("OFFICE365_USER_ID", "en-US"); }
        }

        public static string PASSWORD
        {
            get { return ResourceStrManager.GetString("PASSWORD", "en-US"); }
        }

        public static string IS_AUTHENTICATED
        {
            get { return ResourceStrManager.GetString("IS_AUTHENTICATED", "en-US"); }
        }

        public static string ENTER_O365_ADMIN_ID
        {
            get { return ResourceStrManager.GetString("ENTER_O365_ADMIN_ID", "en-US"); }
        }

        public static string ENTER_O365_PASSWORD
        {
            get { return ResourceStrManager.GetString("ENTER_O365_PASSWORD", "en-US"); }
        }

        public static string APP_TITLE
        {
            get { return ResourceStrManager.GetString("APP_TITLE", "en-US"); }
        }

        public static string SELECT_VALID_CSV_FILE
        {
            get { return ResourceStrManager.GetString("SELECT_VALID_CSV_FILE", "en-US"); }
        }

        public static string ADD_PST_FILES
        {
            get { return ResourceStrManager.GetString("ADD_PST_FILES", "en-US"); }
        }

        /// <summary>
        /// The key literal keeps the property's own spelling. Renaming the property without
        /// changing the string, or the reverse, makes the two diverge, and the lookup would then
        /// target a different entry than the name suggests.
        /// </summary>
        public static string SELECT_ATLEASET_ONE_PST_FILE
        {
            get { return ResourceStrManager.GetString("SELECT_ATLEASET_ONE_PST_FILE", "en-US"); }
        }

        /// <summary>
        /// This name is read through the same en-US lookup as the message texts, so it depends only
        /// on the resource entry and not on any path logic in this class.
        /// </summary>
        public static string TEMP_FOLDER_NAME
        {
            get { return ResourceStrManager.GetString("TEMP_FOLDER_NAME", "en-US"); }
        }

        public static string SELECT_VALID_DATE_FILTER
        {
            get { return ResourceStrManager.GetString("SELECT_VALID_DATE_FILTER", "en-US"); }
        }

        public static string SELECT_ATLEAST_ONE_CATEGORY
        {
            get { return ResourceStrManager.GetString("SELECT_ATLEAST_ONE_CATEGORY", "en-US"); }
        }

        public static string SELECT_MAIL_FILTER
        {
            get { return ResourceStrManager.GetString("SELECT_MAIL_FILTER", "en-US"); }
        }

        public static string SELECT_CAL_FILTER
        {
            get { return ResourceStrManager.GetString("SELECT_CAL_FILTER", "en-US"); }
        }

        public static string SELECT_TASK_FILTER
        {
            get { return ResourceStrManager.GetString("SELECT_TASK_FILTER", "en-US"); }
        }

        public static string ADD_INCLUDE_FOLDER_LIST
        {
            get { return ResourceStrManager.GetString("ADD_INCLUDE_FOLDER_LIST", "en-US"); }
        }

        public static string DEMO_VERSION_LIMITATION
        {
            get { return ResourceStrManager.GetString("DEMO_VERSION_LIMITATION", "en-US"); }
        }

        public static string LOGGEDIN_O365_ADMIN
        {
            get { return ResourceStrManager.GetString("LOGGEDIN_O365_ADMIN", "en-US"); }
        }

        /// <summary>
        /// This key is separate from SELECT_ATLEASET_ONE_PST_FILE and ADD_PST_FILES. Each property
        /// reads its own entry, so their texts can differ.
        /// </summary>
        public static string ADD_ATLEAST_ONE_PSTFILE
        {
            get { return ResourceStrManager.GetString("ADD_ATLEAST_ONE_PSTFILE", "en-US"); }
        }

        public static string ADD_O365_CREDENTIALS_FOR_EACH_FILE
        {
            get { return ResourceStrManager.GetString("ADD_O365_CREDENTIALS_FOR_EACH_FILE", "en-US"); }
        }

        public static string CANNOT_ACCESS_FILE
        {
            get { return ResourceStrManager.GetString("CANNOT_ACCESS_FILE", "en-US"); }
        }

        public static string APPLICATION_CLOSE_WARNING  
        {
            get { return ResourceStrManager.GetString("APPLICATION_CLOSE_WARNING", "en-US"); }
        }

        public static string IMPORT_COMPLETED_SUCCESSFULLY
        {
            get { return ResourceStrManager.GetString("IMPORT_COMPLETED_SUCCESSFULLY", "en-US"); }
        }

        public static string STOPPED
        {
            get { return ResourceStrManager.GetString("STOPPED", "en-US"); }
        }

        public static string COMPLETED
        {
            get { return ResourceStrManager.GetString("COMPLETED", "en-US"); }
        }

        public static string INPROGRESS
        {
            get { return ResourceStrManager.GetString("INPROGRESS", "en-US"); }
        }

        public static string NETWORK_NOT_AVAILABLE
        {
            get { return ResourceStrManager.GetString("NETWORK_NOT_AVAILABLE", "en-US"); }
        }

        public static string ENTER_VALID_O365_CREDENTIALS
        {
            get { return ResourceStrManager.GetString("ENTER_VALID_O365_CREDENTIALS", "en-US"); }
        }

        /// <summary>
        /// The version and year texts come from resource entries, not from assembly metadata or the
        /// system clock. They change only when the en-US entries change.
        /// </summary>
        public static string VERSION
        {
            get { return ResourceStrManager.GetString("VERSION", "en-US"); }
        }

        public static string YEAR
        {
            get { return ResourceStrManager.GetString("YEAR", "en-US"); }
        }

        /// <summary>
        /// These three entries are looked up exactly like the message texts. This class gives them
        /// no meaning beyond returning the stored string.
        /// </summary>
        public static string IPMROOT
        {
            get { return ResourceStrManager.GetString("IPMROOT", "en-US"); }
        }

        public static string TOP_OF_PERSONAL_FOLDERS
        {
            get { return ResourceStrManager.GetString("TOP_OF_PERSONAL_FOLDERS", "en-US"); }
        }

        public static string TOP_OF_OUTLOOK_DATA_FILE
        {
            get { return ResourceStrManager.GetString("TOP_OF_OUTLOOK_DATA_FILE", "en-US"); }
        }

        public static string EXPORT_REPORT_SAVED_SUCCESSFULLY
        {
            get { return ResourceStrManager.GetString("EXPORT_REPORT_SAVED_SUCCESSFULLY", "en-US"); }
        }

        public static string IS_CONTINUE_IMPORTING
        {
            get { return ResourceStrManager.GetString("IS_CONTINUE_IMPORTING", "en-US"); }
        }

        public static string IMPORT_REPORT_FOLDER_NAME
        {
            get { return ResourceStrManager.GetString("IMPORT_REPORT_FOLDER_NAME", "en-US"); }
        }

        public static string FILE_ALREADY_ADDED
        {
            get { return ResourceStrManager.GetString("FILE_ALREADY_ADDED", "en-US"); }
        }

        public static string IMPORT_STOP_WARNING
        {
            get { return ResourceStrManager.GetString("IMPORT_STOP_WARNING", "en-US"); }
        }

        public static string INCREMENTAL_IMPORT
        {
            get { return ResourceStrManager.GetString("INCREMENTAL_IMPORT", "en-US"); }
        }

        public static string NET_DISCONNECTED_WARNING
        {
            get { return ResourceStrManager.GetString("NET_DISCONNECTED_WARNING", "en-US"); }
        }
 
        /// <summary>
        /// This key is distinct from SELECT_ATLEAST_ONE_CATEGORY and the PST-specific keys, so
        /// editing one of those entries leaves this text unchanged.
        /// </summary>
        public static string SELECT_ATLEAST_ONE_FILE
        {
            get { return ResourceStrManager.GetString("SELECT_ATLEAST_ONE_FILE", "en-US"); }
        }

        public static string PAUSED
        {
            get { return ResourceStrManager.GetString("PAUSED", "en-US"); }
        }

        /// <summary>
        /// Like every other property, this makes one GetString call per read. Code that reads it
        /// repeatedly repeats the lookup each time.
        /// </summary>
        public static string ENTER_CREDENTIALS_FOR_SELECTED_FILES
        {
            get { return ResourceStrManager.GetString("ENTER_CREDENTIALS_FOR_SELECTED_FILES", "en-US"); }
        }

    }
}
