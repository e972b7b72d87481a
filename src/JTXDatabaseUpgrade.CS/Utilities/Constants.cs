/*
 * Gathers, as compile-time string constants, the table, column and property names that the upgrade
 * code passes to its schema and query calls, grouped in regions: table names, then column names
 * that start with their table's name, then JTX_PROPERTIES keys. The tables region also builds
 * JTX_SYSTEM_TABLES, which spells most table names as literals and takes six from the constants
 * here.
 */
namespace ESRI.ArcGIS.JTX.Utilities
{
    /// <summary>
    /// The names of the Workflow Manager system tables, fields and properties that the upgrade uses.
    /// </summary>
    internal static class Constants
    {
        #region Tables
        /// <summary>
        /// This and every table constant down to JTX_TABLE_JTX_USER_GROUPS_TABLE is spelled again
        /// as a separate literal in JTX_SYSTEM_TABLES, so changing a value here leaves that list
        /// with the old name.
        /// </summary>
        public const string JTX_TABLE_JTX_CONN_INFO = "JTX_CONN_INFO";
        public const string JTX_TABLE_JTX_DATABASES = "JTX_DATABASES";
        public const string JTX_TABLE_JTX_DATABASE_SCHEMA = "JTX_DATABASE_SCHEMA";
        public const string JTX_TABLE_JOB_BLOB = "JTX_JOB_BLOB";
        /// <summary>
        /// Same value as JTX_TABLE_JTX_JOB_TYPES_TABLE, and JTX_TABLE_JOB_TYPE_BLOB on the next
        /// line equals JTX_TABLE_JTX_JOB_TYPE_BLOB_TABLE; each pair names one table, so a change to
        /// one constant must be made to its twin as well.
        /// </summary>
        public const string JTX_TABLE_JOB_TYPES = "JTX_JOB_TYPES";
        public const string JTX_TABLE_JOB_TYPE_BLOB = "JTX_JOB_TYPE_BLOB";
        public const string JTX_TABLE_JTX_JOBS_TABLE = "JTX_JOBS";
        public const string JTX_TABLE_JTX_JOBS_AOI_TABLE = "JTX_JOBS_AOI";
        public const string JTX_TABLE_JTX_JOBS_DB_TABLE = "JTX_JOBS_DB";
        public const string JTX_TABLE_JTX_JOB_ATTACHMENTS_TABLE = "JTX_JOB_ATTACHMENTS";
        public const string JTX_TABLE_JTX_JOB_QUERIES_TABLE = "JTX_JOB_QUERIES";
        public const string JTX_TABLE_JTX_JOB_TYPES_TABLE = "JTX_JOB_TYPES";
        public const string JTX_TABLE_JTX_JOB_TYPE_BLOB_TABLE = "JTX_JOB_TYPE_BLOB";
        public const string JTX_TABLE_JTX_JOB_TYPE_MAP_DOC_TABLE = "JTX_JOB_TYPE_MAP_DOC";
        public const string JTX_TABLE_JTX_JOB_TYPE_PROPERTIES = "JTX_JOB_TYPE_PROPERTIES";
        public const string JTX_TABLE_JTX_JOB_TYPE_STEP_TABLE = "JTX_JOB_TYPE_STEP";
        public const string JTX_TABLE_JTX_JOB_TYPE_STEP_XREF_TABLE = "JTX_JOB_TYPE_STEP_XREF";
        public const string JTX_TABLE_JTX_LAYERS_TABLE = "JTX_LAYERS";
        public const string JTX_TABLE_JTX_LOGIN_INFO = "JTX_LOGIN_INFO";
        public const string JTX_TABLE_JTX_NOTIFICATIONS = "JTX_NOTIFICATIONS";
        public const string JTX_TABLE_JTX_NOTIFICATION_SUBSCRIBERS = "JTX_NOTIFICATION_SUBSCRIBERS";
        public const string JTX_TABLE_JTX_PRIVILEGES_TABLE = "JTX_PRIVILEGES";
        public const string JTX_TABLE_JTX_PRIV_XREF_TABLE = "JTX_PRIV_XREF";
        public const string JTX_TABLE_JTX_PROPERTIES_TABLE = "JTX_PROPERTIES";
        public const string JTX_TABLE_JTX_PROP_RELATIONSHIPS_TABLE = "JTX_PROP_RELATIONSHIPS";
        public const string JTX_TABLE_JTX_REPORT_QUERIES_TABLE = "JTX_REPORT_QUERIES";
        /// <summary>
        /// The value is the singular JTX_STATUS though the constant says STATUSES, and the next
        /// constant likewise holds JTX_STEP_TYPE; SQL built from these uses the value, not the
        /// constant's name.
        /// </summary>
        public const string JTX_TABLE_JTX_STATUSES_TABLE = "JTX_STATUS";
        public const string JTX_TABLE_JTX_STEP_TYPES_TABLE = "JTX_STEP_TYPE";
        public const string JTX_TABLE_JTX_TRANSACTION_SESSIONS_TABLE = "JTX_TRANSACTION_SESSIONS";
        public const string JTX_TABLE_JTX_USERS_TABLE = "JTX_USERS";
        public const string JTX_TABLE_JTX_USER_GROUPS_TABLE = "JTX_USER_GROUPS";
        /// <summary>
        /// These six constants, down to JTX_SPAT_NOTIF_MATCHES, are referenced by name in
        /// JTX_SYSTEM_TABLES, so a changed value here changes that list too, unlike the constants
        /// above.
        /// </summary>
        public const string JTX_MAP_STORE_TABLE = "JTX_MAP_STORE";
        public const string JTX_WORKFLOW_STORE_TABLE = "JTX_WORKFLOW_STORE";
        public const string JTX_DELETED_OBJECTS_TABLE = "JTX_DELETED_OBJECTS";
        public const string JTX_REPLICATION_INFO_TABLE = "JTX_REPLICATION_INFO";
        public const string JTX_OBJECT_PERMISSIONS_TABLE = "JTX_OBJECT_PERMISSIONS";
        public const string JTX_SPAT_NOTIF_MATCHES = "JTX_SPAT_NOTIF_MATCHES";

        // Every system table: those of the upgrade's field map, and JTX_JOBS_AOI, which it does not recreate
        public static readonly string[] JTX_SYSTEM_TABLES =
        {
            "JTX_ACTIVITY_TYPES", "JTX_AUX_PROPS", "JTX_CONN_INFO", "JTX_DATABASE_SCHEMA", "JTX_DATABASES",
            "JTX_HISTORY", "JTX_HOLD_TYPES", "JTX_JOB_ATTACHMENTS", "JTX_JOB_BLOB", "JTX_JOB_DATA",
            "JTX_JOB_DEPENDENCIES", "JTX_JOB_FILTER_XREF", "JTX_JOB_FILTERS", "JTX_JOB_HOLDS", "JTX_JOB_QUERIES",
            "JTX_JOB_STEP", "JTX_JOB_STEP_XREF", "JTX_JOB_TYPE_BLOB", "JTX_JOB_TYPE_MAP_DOC", "JTX_JOB_TYPE_REL_CLASSES",
            "JTX_JOB_TYPE_STEP", "JTX_JOB_TYPE_STEP_XREF", "JTX_JOB_TYPES", "JTX_JOBS", "JTX_JOBS_AOI", "JTX_JOBS_DB",
            "JTX_LAYERS", "JTX_LOGIN_INFO", "JTX_NOTIFICATION_SUBSCRIBERS", "JTX_NOTIFICATIONS", "JTX_PRIORITY",
            "JTX_PRIV_XREF", "JTX_PRIVILEGES", "JTX_PROP_RELATIONSHIPS", "JTX_PROPERTIES", "JTX_QUERY_CONTAINERS",
            "JTX_QUERY_OWNERS", "JTX_REPORT_QUERIES", "JTX_REPORTS", "JTX_STATUS", "JTX_STATUS_HIST",
            "JTX_STEP_COMMENTS", "JTX_STEP_STATUS", "JTX_STEP_TYPE", "JTX_TASK_ASSISTANT_WORKFLOWS", "JTX_TOKEN_PARSERS",
            "JTX_TRANSACTION_SESSIONS", "JTX_TRANSACTIONS", "JTX_TRANSACTIONS_TEMP", "JTX_USER_GROUP_JOB_FILTERS",
            "JTX_USER_GROUP_XREF", "JTX_USER_GROUPS", "JTX_USERS", "JTX_JOB_TYPE_PROPERTIES", "JTX_SPAT_NOTIF_RULES",
            "JTX_SPAT_NOTIF_RULE_CONDITION", "JTX_SPAT_NOTIF_LAYERS", JTX_SPAT_NOTIF_MATCHES, "JTX_HISTORY_SESSIONS",
            "JTX_HISTORY_DATASETS", JTX_DELETED_OBJECTS_TABLE, JTX_REPLICATION_INFO_TABLE, JTX_MAP_STORE_TABLE,
            JTX_WORKFLOW_STORE_TABLE, JTX_OBJECT_PERMISSIONS_TABLE
        };
        #endregion

        #region Fields
        /// <summary>
        /// Column names tied to no single table, unlike the constants below, whose names start with
        /// their table.
        /// </summary>
        public const string FIELD_GENERAL_GUID = "OBJECT_GUID";
        public const string FIELD_GENERAL_MODIFIED = "OBJECT_MODIFIED";

        public const string FIELD_JTX_ACTIVITY_TYPES_ID = "ACT_ID";
        /// <summary>
        /// NAME is also the value of FIELD_JTX_PROP_RELATIONSHIPS_NAME and FIELD_JTX_STATUS_NAME,
        /// so a query over more than one of these tables must qualify the column with its table
        /// name.
        /// </summary>
        public const string FIELD_JTX_ACTIVITY_TYPES_NAME = "NAME";
        public const string FIELD_JTX_ACTIVITY_TYPES_DESCRIPTION = "DESCRIPTION";
        public const string FIELD_JTX_ACTIVITY_TYPES_MESSAGE = "MESSAGE";

        public const string FIELD_JTX_DATABASE_SCHEMA_DB_UID = "DATABASE_UID";
        public const string FIELD_JTX_DATABASE_SCHEMA_MAJOR_VERSION = "MAJOR_VERSION";
        public const string FIELD_JTX_DATABASE_SCHEMA_MINOR_VERSION = "MINOR_VERSION";
        public const string FIELD_JTX_DATABASE_SCHEMA_NAME = "DATABASE_NAME";

        public const string FIELD_JTX_JOB_TYPES_ID = "JOB_TYPE_ID";
        public const string FIELD_JTX_JOB_TYPES_CAN_CHANGE_DATA_WS = "CAN_CHANGE_DATA_WS";
        public const string FIELD_JTX_JOB_TYPES_STATE = "STATE";

        /// <summary>
        /// PRIV_ID is the same column name in JTX_PRIV_XREF (FIELD_JTX_PRIV_XREF_PRIV_ID), so a
        /// join of the two tables on it must qualify both sides.
        /// </summary>
        public const string FIELD_JTX_PRIVILEGES_PRIV_ID = "PRIV_ID";
        public const string FIELD_JTX_PRIVILEGES_PRIV_NAME = "PRIV_NAME";
        public const string FIELD_JTX_PRIVILEGES_PRIV_DESC = "PRIV_DESCRIPTION";

        public const string FIELD_JTX_PRIV_XREF_PRIV_ID = "PRIV_ID";
        public const string FIELD_JTX_PRIV_XREF_GROUP_ID = "GROUP_ID";
        /// <summary>
        /// JTX_PRIV_XREF has both an ID column and a UID column for the privilege and for the
        /// group; GROUP_ID has the same value as FIELD_JTX_USER_GROUPS_GROUP_ID.
        /// </summary>
        public const string FIELD_JTX_PRIV_XREF_PRIV_UID = "PRIV_UID";
        public const string FIELD_JTX_PRIV_XREF_GROUP_UID = "GROUP_UID";

        /// <summary>
        /// Key and value columns of JTX_PROPERTIES, whose PROP_NAME values include
        /// JTX_PROPERTY_USE_USER_DOMAIN.
        /// </summary>
        public const string FIELD_JTX_PROPERTIES_PROP_NAME = "PROP_NAME";
        public const string FIELD_JTX_PROPERTIES_VALUE = "VALUE";

        public const string FIELD_JTX_PROP_RELATIONSHIPS_TABLE_NAME = "TABLE_NAME";
        public const string FIELD_JTX_PROP_RELATIONSHIPS_NAME = "NAME";

        public const string FIELD_JTX_QUERY_EDIT_MODE = "EDIT_MODE";

        /// <summary>
        /// The status NAME and CAPTION are separate columns; NAME shares its value with the other
        /// NAME constants above.
        /// </summary>
        public const string FIELD_JTX_STATUS_NAME = "NAME";
        public const string FIELD_JTX_STATUS_CAPTION = "CAPTION";

        public const string FIELD_JTX_STEP_TYPE_PLATFORM = "PLATFORM";

        public const string FIELD_JTX_USER_GROUPS_GROUP_ID = "GROUP_ID";
        #endregion

        #region Properties
        // The JTX_PROPERTIES name of the "use domain user names" setting
        public const string JTX_PROPERTY_USE_USER_DOMAIN = "USEUSERDOMAIN";
        #endregion
    }
}
