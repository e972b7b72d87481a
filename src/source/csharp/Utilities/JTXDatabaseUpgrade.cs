/*
 * Upgrades an existing JTX repository workspace to the column layout written out in BuildFieldMap,
 * inside one geodatabase transaction. UpgradeDatabase starts the transaction and has BuildTables
 * fetch an ITable for each system table name. It pairs each table with its column list from
 * BuildFieldMap and passes every column to Utilities.AddField. Then it runs a fixed sequence of
 * Utilities migration calls (text copies, GUID fills, privilege, query, connection, map and
 * workflow updates, column renames, job id conversion) against tables looked up by name in the
 * shared m_tableMap. Any exception aborts the transaction and makes the method return false;
 * either way the collected log is written to the given file.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.JTX.Utilities
{
  /// <summary>
  /// Holds the two name-keyed maps that the private builders fill and UpgradeDatabase reads. Both
  /// are replaced on every UpgradeDatabase call, so one upgrade carries nothing into the next
  /// except the maps it built last. Nothing else in the class reads the maps, so their contents
  /// only matter during a single UpgradeDatabase run.
  /// </summary>
  public class JTXDatabaseUpgradeManager
  {
    /// <summary>
    /// Passed unchanged to Utilities.UpdateDBSchemaVersion together with MINOR_VERSION and the
    /// repository name. It is a compile-time constant, so targeting a different schema version
    /// means editing this value and rebuilding.
    /// </summary>
    private const int MAJOR_VERSION = 0;
    /// <summary>
    /// Second half of the version pair given to UpdateDBSchemaVersion. It shares its name with the
    /// MINOR_VERSION column listed for JTX_DATABASE_SCHEMA, but only the call in UpgradeDatabase
    /// ties the two together.
    /// </summary>
    private const int MINOR_VERSION = 54;

    /// <summary>
    /// Table name to ITable, filled by BuildTables at the start of each upgrade. Every use in
    /// UpgradeDatabase goes through the indexer. The indexer throws KeyNotFoundException for a name
    /// that BuildTables did not add, and that exception lands in the catch block and aborts the
    /// whole upgrade.
    /// </summary>
    Dictionary<string, ITable> m_tableMap;
    /// <summary>
    /// Table name to the columns that table must end up with, filled by BuildFieldMap. Its keys
    /// drive the schema loop in UpgradeDatabase, so each key here must also be a key of m_tableMap
    /// or the loop throws on that table.
    /// </summary>
    Dictionary<string, List<Field>> m_fieldMap;

    /// <summary>
    /// Builds a fresh dictionary of target columns per table. It reads no workspace state, so every
    /// call returns the same content. Each Field gets a column name, an esriFieldType and three
    /// integers, all passed straight to the Field constructor. The per-type patterns are fixed:
    /// dates pass 36, 0, 0, blobs 0, 0, 0, doubles 8, 38, 8 and small integers 2, 5, 0. Columns
    /// keep list order, and that is the order in which UpgradeDatabase hands them to
    /// Utilities.AddField for a table.
    /// </summary>
    private Dictionary<string, List<Field>> BuildFieldMap()
    {
      // Reassigned to a new List before each table, so every dictionary value is its own list.
      // Reusing a single list without re-creating it would make every key point to the same list,
      // and that list would collect the columns of all the tables.
      List<Field> fieldList = null;
      // Dictionary.Add throws ArgumentException on a repeated key, so each table name may appear
      // only once. That includes the Constants-based names near the end, which must not equal any
      // literal name above. Each Field is built inside its own brace block so the local name field
      // can be declared again on every line.
      Dictionary<string, List<Field>> retVal = new Dictionary<string, List<Field>>();

        //New or updated tables
        fieldList = new List<Field>();
        { Field field = new Field("ACT_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("DESCRIPTION", esriFieldType.esriFieldTypeString, 255, 0, 0); fieldList.Add(field); }
        { Field field = new Field("MESSAGE", esriFieldType.esriFieldTypeString, 255, 0, 0); fieldList.Add(field); }
        { Field field = new Field("NAME", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Seven columns, ending with the OBJECT_GUID, OBJECT_MODIFIED and LAST_SYNC trio that most
        // lists in this map carry with identical arguments (string 40, date, date). The key must
        // equal the name BuildTables stored for this table, or the schema loop in UpgradeDatabase
        // throws at its first lookup.
        retVal.Add("JTX_ACTIVITY_TYPES", fieldList);

        // Starts a new list for the next table; the list just added stays owned by its dictionary
        // entry and is not touched again.
        fieldList = new List<Field>();
        { Field field = new Field("JOB_TYPE_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("TABLE_NAME", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("FIELD_NAME", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DEFAULT_VALUE", esriFieldType.esriFieldTypeString, 255, 0, 0); fieldList.Add(field); }
        { Field field = new Field("CAN_UPDATE", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("IS_DISPLAY", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("REQUIRED", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("FIELD_ALIAS_NAME", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("FIELD_DOMAIN", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DISPLAY_TYPE", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("FILTER", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("TABLE_LIST_CLASS", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("TABLE_LIST_STORE_FIELD", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("TABLE_LIST_DISPLAY_FIELD", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DISPLAY_ORDER", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("IS_VISIBLE", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        // Sixteen columns with no OBJECT_GUID, OBJECT_MODIFIED or LAST_SYNC entries, unlike most
        // tables here. The integer flags such as CAN_UPDATE, IS_DISPLAY, REQUIRED and IS_VISIBLE
        // use the same 4, 10, 0 arguments as the id columns. Several are string columns of 50 or
        // 100 that hold table and field names.
        retVal.Add("JTX_AUX_PROPS", fieldList);

        // New list for a two-column table.
        fieldList = new List<Field>();
        { Field field = new Field("USERNAME", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("CONNFILE", esriFieldType.esriFieldTypeBlob, 0, 0, 0); fieldList.Add(field); }
        // Only two columns; CONNFILE is a blob and, like every blob entry in this method, passes
        // 0, 0, 0 as its integers.
        retVal.Add("JTX_CONN_INFO", fieldList);

        // New list for the schema description table.
        fieldList = new List<Field>();
        { Field field = new Field("DATABASE_UID", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("MAJOR_VERSION", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("MINOR_VERSION", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("DATABASE_NAME", esriFieldType.esriFieldTypeString, 200, 0, 0); fieldList.Add(field); }
        { Field field = new Field("UNIQUE_JOBPREFIX", esriFieldType.esriFieldTypeString, 200, 0, 0); fieldList.Add(field); }
        // Five columns. MAJOR_VERSION and MINOR_VERSION share their names with the class
        // constants, which UpgradeDatabase passes to UpdateDBSchemaVersion only after the whole
        // field pass has finished. That order gives AddField the chance to create every column
        // first.
        retVal.Add("JTX_DATABASE_SCHEMA", fieldList);

        // New list for the database connection table; CONNECTION_PROPERTIES is one of only two
        // string columns in this method passed 10000.
        fieldList = new List<Field>();
        { Field field = new Field("DB_ID", esriFieldType.esriFieldTypeString, 39, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DB_NAME", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("CONNECTION_PROPERTIES", esriFieldType.esriFieldTypeString, 10000, 0, 0); fieldList.Add(field); }
        { Field field = new Field("SERVER", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("INSTANCE", esriFieldType.esriFieldTypeString, 500, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DBASE", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("VERSION", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OS_AUTHENTICATION", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("INDIVIDUAL_LOGINS", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        // Nine columns, with no OBJECT_GUID, OBJECT_MODIFIED or LAST_SYNC entries.
        // OS_AUTHENTICATION and INDIVIDUAL_LOGINS appear again, with the same arguments, in the
        // replication info list near the end.
        retVal.Add("JTX_DATABASES", fieldList);

        // New list for the history table.
        fieldList = new List<Field>();
        { Field field = new Field("JOB_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("HIST_DATE", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("CUR_USER", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("ACTIVITY_CODE", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("DESCRIPTION", esriFieldType.esriFieldTypeString, 500, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Eight columns: an integer JOB_ID, a HIST_DATE date, the user and activity code, a
        // DESCRIPTION string of 500, and the common OBJECT_GUID, OBJECT_MODIFIED and LAST_SYNC
        // trio.
        retVal.Add("JTX_HISTORY", fieldList);

        // New list for the hold type table.
        fieldList = new List<Field>();
        { Field field = new Field("ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("NAME", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DESCRIPTION", esriFieldType.esriFieldTypeString, 255, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Six columns: an integer ID, NAME, DESCRIPTION and the common OBJECT_GUID,
        // OBJECT_MODIFIED and LAST_SYNC trio.
        retVal.Add("JTX_HOLD_TYPES", fieldList);

        // New list for the attachment table.
        fieldList = new List<Field>();
        { Field field = new Field("JOB_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("FILENAME", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DIRECTORY", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        { Field field = new Field("ATTACHMENT_DATA", esriFieldType.esriFieldTypeBlob, 0, 0, 0); fieldList.Add(field); }
        { Field field = new Field("ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("ATTACHMENT_TYPE", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Nine columns, with ATTACHMENT_DATA as a blob. ATTACHMENT_TYPE is already the target name
        // of a RenameColumn call in UpgradeDatabase, and that call runs after the field pass. So
        // AddField has received this name before RenameColumn looks for the old TYPE column.
        retVal.Add("JTX_JOB_ATTACHMENTS", fieldList);

        // New list for the job blob table.
        fieldList = new List<Field>();
        { Field field = new Field("JOBID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("JOB_BLOB", esriFieldType.esriFieldTypeBlob, 0, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Four columns with OBJECT_MODIFIED and LAST_SYNC but no OBJECT_GUID entry. JOB_BLOB is
        // listed under the target name of a later RenameColumn call, which runs only after
        // AddField has processed this list.
        retVal.Add("JTX_JOB_BLOB", fieldList);

        // New list for the job data table.
        fieldList = new List<Field>();
        { Field field = new Field("JOB_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("JOB_DATA", esriFieldType.esriFieldTypeBlob, 0, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Same shape as the job blob list: an integer id, one blob and the two date columns, again
        // without OBJECT_GUID.
        retVal.Add("JTX_JOB_DATA", fieldList);

        // New list for the job dependency table.
        fieldList = new List<Field>();
        { Field field = new Field("JOB_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("JOB_STATUS", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("JOB_STAGE", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("JOB_STEP", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("DEP_JOB_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("DEP_JOB_STATUS", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("DEP_JOB_STAGE", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("DEP_JOB_STEP", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("DEP_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Twelve columns: four JOB_ integer columns mirrored by four DEP_JOB_ integer columns,
        // plus DEP_ID and the common OBJECT_GUID, OBJECT_MODIFIED and LAST_SYNC trio.
        retVal.Add("JTX_JOB_DEPENDENCIES", fieldList);

        // New list for the filter cross-reference table.
        fieldList = new List<Field>();
        { Field field = new Field("FILTER_XREF_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("FILTER_VALUE", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("FILTER_TYPE", esriFieldType.esriFieldTypeSmallInteger, 2, 5, 0); fieldList.Add(field); }
        // Three columns with no OBJECT_GUID trio; FILTER_TYPE is a small integer passed 2, 5, 0.
        retVal.Add("JTX_JOB_FILTER_XREF", fieldList);

        // New list for the filter table.
        fieldList = new List<Field>();
        { Field field = new Field("FILTER_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("NAME", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DESCRIPTION", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Six columns. DESCRIPTION here passes 50, while DESCRIPTION in most other lists passes
        // 250 or more, so a shared column name does not imply shared arguments across tables.
        retVal.Add("JTX_JOB_FILTERS", fieldList);

        // New list for the hold table.
        fieldList = new List<Field>();
        { Field field = new Field("HOLD_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("JOB_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("HELD_BY", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("HOLD_DATE", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("RELEASED_BY", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("RELEASED_DATE", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("HOLD_COMMENTS", esriFieldType.esriFieldTypeString, 500, 0, 0); fieldList.Add(field); }
        { Field field = new Field("RELEASED_COMMENTS", esriFieldType.esriFieldTypeString, 500, 0, 0); fieldList.Add(field); }
        { Field field = new Field("HOLD_TYPE_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Twelve columns pairing hold and release data: HELD_BY, HOLD_DATE and HOLD_COMMENTS are
        // matched by RELEASED_BY, RELEASED_DATE and RELEASED_COMMENTS. HOLD_TYPE_ID and the common
        // trio follow.
        retVal.Add("JTX_JOB_HOLDS", fieldList);

        // New list for the job query table; three of its string columns pass 5000.
        fieldList = new List<Field>();
        { Field field = new Field("NAME", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("CONTAINER_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("TABLES", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        { Field field = new Field("FIELDNAMES", esriFieldType.esriFieldTypeString, 5000, 0, 0); fieldList.Add(field); }
        { Field field = new Field("FIELDDESCS", esriFieldType.esriFieldTypeString, 5000, 0, 0); fieldList.Add(field); }
        { Field field = new Field("WHERECLAUSE", esriFieldType.esriFieldTypeString, 5000, 0, 0); fieldList.Add(field); }
        { Field field = new Field("ORDER_BY", esriFieldType.esriFieldTypeString, 500, 0, 0); fieldList.Add(field); }
        { Field field = new Field("ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("SYS_WHERECLAUSE", esriFieldType.esriFieldTypeString, 5000, 0, 0); fieldList.Add(field); }
        { Field field = new Field("EDIT_MODE", esriFieldType.esriFieldTypeInteger, 2, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Thirteen columns. EDIT_MODE is an integer passed 2, 0, 0 instead of the 4, 10, 0 used by
        // the other integer columns, and the report query list uses the same three values for its
        // EDIT_MODE.
        retVal.Add("JTX_JOB_QUERIES", fieldList);

        // New list for the per-job step table.
        fieldList = new List<Field>();
        { Field field = new Field("STEP_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("ASSIGNED_TO", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("CAN_UNDO", esriFieldType.esriFieldTypeSmallInteger, 2, 5, 0); fieldList.Add(field); }
        { Field field = new Field("SELF_CHECK", esriFieldType.esriFieldTypeSmallInteger, 2, 5, 0); fieldList.Add(field); }
        { Field field = new Field("ASYNC", esriFieldType.esriFieldTypeSmallInteger, 2, 5, 0); fieldList.Add(field); }
        { Field field = new Field("STEP_TYPE_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("CAN_SPAWN_CONCURRENCY", esriFieldType.esriFieldTypeSmallInteger, 2, 5, 0); fieldList.Add(field); }
        { Field field = new Field("EXECUTED", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("CAN_SKIP", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("JOB_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("ASSIGNED_TYPE", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("ARGS_OVERRIDE", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        { Field field = new Field("AUTORUN", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("COMMON_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("STATUS_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("DEFAULT_PERC_COMPLETE", esriFieldType.esriFieldTypeDouble, 8, 38, 8); fieldList.Add(field); }
        { Field field = new Field("STEP_PERC_COMPLETE", esriFieldType.esriFieldTypeDouble, 8, 38, 8); fieldList.Add(field); }
        { Field field = new Field("FIRST_PREVIOUS_STEP", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("STARTED", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("STEP_NAME", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        { Field field = new Field("NOTIFICATION_TYPE_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        // Twenty-four columns, including two doubles for the percentage columns. The job type step
        // list further down repeats these columns with JOB_TYPE_ID in place of JOB_ID and without
        // STARTED. A renamed or resized shared column here therefore has a counterpart there.
        retVal.Add("JTX_JOB_STEP", fieldList);

        // New list for the per-job step link table.
        fieldList = new List<Field>();
        { Field field = new Field("ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("JOB_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("STEP_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("NEXT_STEP_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("RET_VAL", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("DESCRIPTION", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("ASSIGNED_TYPE", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("ASSIGNED_TO", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("STATUS_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        // Twelve columns. The job type step cross-reference list repeats them in a slightly
        // different order, with JOB_TYPE_ID in place of JOB_ID.
        retVal.Add("JTX_JOB_STEP_XREF", fieldList);

        // New list for the job type blob table.
        fieldList = new List<Field>();
        { Field field = new Field("JOBTYPE_BLOB", esriFieldType.esriFieldTypeBlob, 0, 0, 0); fieldList.Add(field); }
        { Field field = new Field("JOBTYPEID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        // Two columns, with the blob listed first. JOBTYPE_BLOB is the target name of a
        // RenameColumn call in UpgradeDatabase, and that call comes after this list has been
        // handed to AddField.
        retVal.Add("JTX_JOB_TYPE_BLOB", fieldList);

        // New list for the job type map document table.
        fieldList = new List<Field>();
        { Field field = new Field("JOB_TYPE_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("MAP_DOC", esriFieldType.esriFieldTypeBlob, 0, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DOC_NAME", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("PAGE_LAYOUT_ONLY", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        // Four columns: JOB_TYPE_ID, a MAP_DOC blob, DOC_NAME and the PAGE_LAYOUT_ONLY integer,
        // which also appears in the map store list.
        retVal.Add("JTX_JOB_TYPE_MAP_DOC", fieldList);

        // New list for the job type relationship class table.
        fieldList = new List<Field>();
        { Field field = new Field("JOB_TYPE_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("REL_CLASS_NAME", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DEST_TABLE", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DEST_FIELD", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("CARDINALITY", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("DEST_TABLE_ALIAS", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DISPLAY_ORDER", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        // Ten columns, ending with DISPLAY_ORDER after the common trio. CARDINALITY is an integer
        // here, as it is in the property relationship list.
        retVal.Add("JTX_JOB_TYPE_REL_CLASSES", fieldList);

        // New list for the job type step table.
        fieldList = new List<Field>();
        { Field field = new Field("STEP_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("ASSIGNED_TO", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("CAN_UNDO", esriFieldType.esriFieldTypeSmallInteger, 2, 5, 0); fieldList.Add(field); }
        { Field field = new Field("SELF_CHECK", esriFieldType.esriFieldTypeSmallInteger, 2, 5, 0); fieldList.Add(field); }
        { Field field = new Field("ASYNC", esriFieldType.esriFieldTypeSmallInteger, 2, 5, 0); fieldList.Add(field); }
        { Field field = new Field("STEP_TYPE_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("CAN_SPAWN_CONCURRENCY", esriFieldType.esriFieldTypeSmallInteger, 2, 5, 0); fieldList.Add(field); }
        { Field field = new Field("EXECUTED", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("CAN_SKIP", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("JOB_TYPE_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("ASSIGNED_TYPE", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("ARGS_OVERRIDE", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        { Field field = new Field("AUTORUN", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("COMMON_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("STATUS_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("DEFAULT_PERC_COMPLETE", esriFieldType.esriFieldTypeDouble, 8, 38, 8); fieldList.Add(field); }
        { Field field = new Field("STEP_PERC_COMPLETE", esriFieldType.esriFieldTypeDouble, 8, 38, 8); fieldList.Add(field); }
        { Field field = new Field("FIRST_PREVIOUS_STEP", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("STEP_NAME", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        { Field field = new Field("NOTIFICATION_TYPE_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        // Twenty-three columns, the job type counterpart of the per-job step list, using
        // JOB_TYPE_ID where that list uses JOB_ID.
        retVal.Add("JTX_JOB_TYPE_STEP", fieldList);

        // New list for the job type step link table.
        fieldList = new List<Field>();
        { Field field = new Field("ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("STEP_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("NEXT_STEP_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("RET_VAL", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("DESCRIPTION", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        { Field field = new Field("JOB_TYPE_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("ASSIGNED_TYPE", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("ASSIGNED_TO", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("STATUS_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        // Twelve columns, matching the per-job step link list except that JOB_TYPE_ID replaces
        // JOB_ID and the order differs.
        retVal.Add("JTX_JOB_TYPE_STEP_XREF", fieldList);

        // New list for the job type table.
        fieldList = new List<Field>();
        { Field field = new Field("JOB_TYPE_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("JOB_TYPE_NAME", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DESCRIPTION", esriFieldType.esriFieldTypeString, 1000, 0, 0); fieldList.Add(field); }
        { Field field = new Field("JOB_VERSION_NAMING_SCHEME", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DEFAULT_PARENT_VERSION_NAME", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DEFAULT_VERSION_DATABASE_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("JOB_NAMING_SCHEME", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("MXD_NAMING_SCHEME", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("AOI_BASE_MAP", esriFieldType.esriFieldTypeBlob, 0, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DEFAULT_ASSIGNED_TO", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DEFAULT_ASSIGNED_TYPE", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("DEFAULT_JOB_DURATION", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("DEFAULT_DUE_DATE", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DEFAULT_START_DATE", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DEFAULT_PRIORITY", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("DEFAULT_DESCRIPTION", esriFieldType.esriFieldTypeString, 500, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DEFAULT_DATA_WS_ID", esriFieldType.esriFieldTypeString, 39, 0, 0); fieldList.Add(field); }
        { Field field = new Field("CAN_CHANGE_DATA_WS", esriFieldType.esriFieldTypeSmallInteger, 2, 5, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("STATE", esriFieldType.esriFieldTypeSmallInteger, 2, 5, 0); fieldList.Add(field); }
        { Field field = new Field("CATEGORY", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("AOIMAP_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("JOBMAP_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("WORKFLOW_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("AUTOEXECUTE_ON_CREATE", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        // Twenty-seven columns, the second longest list after the jobs table. AOIMAP_GUID,
        // JOBMAP_GUID and WORKFLOW_GUID are strings passed 40, the same as OBJECT_GUID.
        // AOI_BASE_MAP is a blob, and DEFAULT_DATA_WS_ID passes 39, the same as DB_ID in the
        // database list.
        retVal.Add("JTX_JOB_TYPES", fieldList);

        // New list for the jobs table.
        fieldList = new List<Field>();
        { Field field = new Field("JOB_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("PARENT_VERSION", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("VERSION", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("JOB_TYPE_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("CREATED_BY", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("ASSIGNED_TO", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("ASSIGNED_TYPE", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("PARENT_JOB", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("RELATIONSHIP_TYPE", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("OWNED_BY", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DUE_DATE", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("START_DATE", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("STARTED_DATE", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("END_DATE", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("JOB_NAME", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("PRIORITY", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("NOTES", esriFieldType.esriFieldTypeBlob, 0, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DESCRIPTION", esriFieldType.esriFieldTypeString, 500, 0, 0); fieldList.Add(field); }
        { Field field = new Field("STATUS", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("STAGE", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("ACTIVE_DB", esriFieldType.esriFieldTypeString, 39, 0, 0); fieldList.Add(field); }
        { Field field = new Field("CREATED_DATE", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("PERC_COMPLETE", esriFieldType.esriFieldTypeDouble, 8, 38, 8); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("JOB_ID2", esriFieldType.esriFieldTypeString, 500, 0, 0); fieldList.Add(field); }
        { Field field = new Field("PARENT_JOB_ID2", esriFieldType.esriFieldTypeString, 500, 0, 0); fieldList.Add(field); }
        { Field field = new Field("HAS_CONFLICT", esriFieldType.esriFieldTypeSmallInteger, 2, 5, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("REPOSITORY_UID", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        // Thirty columns, the longest list here. JOB_ID is an integer while JOB_ID2 and
        // PARENT_JOB_ID2 are strings of 500, and NOTES is a blob. UpdateJobID2, which also
        // receives the repository name, runs only after every column in the map has been passed to
        // AddField.
        retVal.Add("JTX_JOBS", fieldList);

        // New list for the job-to-database table.
        fieldList = new List<Field>();
        { Field field = new Field("JOB_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("DB_ID", esriFieldType.esriFieldTypeString, 39, 0, 0); fieldList.Add(field); }
        { Field field = new Field("VERSION", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("PARENT_VERSION", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("VERSION_CREATED", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("VERSION_OWNER", esriFieldType.esriFieldTypeString, 200, 0, 0); fieldList.Add(field); }
        // Six columns with no OBJECT_GUID trio; DB_ID passes 39, like DB_ID in the database list.
        retVal.Add("JTX_JOBS_DB", fieldList);

        // New list for the layer table.
        fieldList = new List<Field>();
        { Field field = new Field("ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("QUAL_TABLE_NAME", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("SERVER_NAME", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("SERVER_INSTANCE", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("GFID_COLUMN", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DATA_WS_ID", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("ALL_DBS", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("TABLE_NAME", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("TABLE_DATABASE", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("TABLE_OWNER", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("MATCH_OWNER", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("MATCH_DATABASE", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        // Twelve columns with no OBJECT_GUID trio, repeated column for column in the spatial
        // notification layer list below.
        retVal.Add("JTX_LAYERS", fieldList);

        // New list for the login table.
        fieldList = new List<Field>();
        { Field field = new Field("DB_ID", esriFieldType.esriFieldTypeString, 39, 0, 0); fieldList.Add(field); }
        { Field field = new Field("JTX_LOGIN", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("USERNAME", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("PASSWORD", esriFieldType.esriFieldTypeBlob, 0, 0, 0); fieldList.Add(field); }
        { Field field = new Field("ENCODED_PASSWORD", esriFieldType.esriFieldTypeString, 1000, 0, 0); fieldList.Add(field); }
        // Five columns; PASSWORD is a blob and ENCODED_PASSWORD is a string of 1000, so the two
        // password columns differ in type.
        retVal.Add("JTX_LOGIN_INFO", fieldList);

        // New list for the notification subscriber table.
        fieldList = new List<Field>();
        { Field field = new Field("NOTIF_TYPE", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("EMAIL", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        // Two columns; NOTIF_TYPE is already the target name of a RenameColumn call in
        // UpgradeDatabase, and that call runs after the field pass.
        retVal.Add("JTX_NOTIFICATION_SUBSCRIBERS", fieldList);

        // New list for the notification table.
        fieldList = new List<Field>();
        { Field field = new Field("ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("NOTIF_TYPE", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("MESSAGE", esriFieldType.esriFieldTypeBlob, 0, 0, 0); fieldList.Add(field); }
        { Field field = new Field("SENDER_EMAIL", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("SENDER_NAME", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("SUBJECT", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("ATTACH_JOBATTACHMENTS", esriFieldType.esriFieldTypeSmallInteger, 2, 5, 0); fieldList.Add(field); }
        // Ten columns, with MESSAGE as a blob and ATTACH_JOBATTACHMENTS as a small integer.
        // NOTIF_TYPE is the target of the second NOTIF_TYPE rename in UpgradeDatabase.
        retVal.Add("JTX_NOTIFICATIONS", fieldList);

        // New list for the priority table.
        fieldList = new List<Field>();
        { Field field = new Field("PRIORITY_LEVEL", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("NAME", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DESCRIPTION", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Six columns, keyed by the integer PRIORITY_LEVEL rather than a column named ID.
        retVal.Add("JTX_PRIORITY", fieldList);

        // New list for the privilege cross-reference table.
        fieldList = new List<Field>();
        { Field field = new Field("PRIV_UID", esriFieldType.esriFieldTypeString, 60, 0, 0); fieldList.Add(field); }
        { Field field = new Field("GROUP_UID", esriFieldType.esriFieldTypeString, 60, 0, 0); fieldList.Add(field); }
        // Two string columns of 60. PRIV_UID and GROUP_UID are strings, unlike the integer PRIV_ID
        // and GROUP_ID columns in the privilege and group lists.
        retVal.Add("JTX_PRIV_XREF", fieldList);

        // New list for the privilege table.
        fieldList = new List<Field>();
        { Field field = new Field("PRIV_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("PRIV_NAME", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("PRIV_DESCRIPTION", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Six columns: the integer PRIV_ID, name and description strings, and the common trio.
        retVal.Add("JTX_PRIVILEGES", fieldList);

        // New list for the property relationship table.
        fieldList = new List<Field>();
        { Field field = new Field("TABLE_NAME", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DEST_FIELD", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("CARDINALITY", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("NAME", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Seven columns. TABLE_NAME and NAME are both strings of 50, so a text copy between them
        // moves values into a column of the same size.
        retVal.Add("JTX_PROP_RELATIONSHIPS", fieldList);

        // New list for the properties table.
        fieldList = new List<Field>();
        { Field field = new Field("PROP_NAME", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("VALUE", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        // Two columns, PROP_NAME of 50 and VALUE of 250. The job type property list has the same
        // pair next to its JOB_TYPE_ID.
        retVal.Add("JTX_PROPERTIES", fieldList);

        // New list for the query container table.
        fieldList = new List<Field>();
        { Field field = new Field("ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("NAME", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("PARENT", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Six columns. PARENT is an integer in the same table, and CONTAINER_ID in the job query
        // and query owner lists is an integer as well.
        retVal.Add("JTX_QUERY_CONTAINERS", fieldList);

        // New list for the query owner table.
        fieldList = new List<Field>();
        { Field field = new Field("ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("OWNER", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("CONTAINER_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        // Three columns with no OBJECT_GUID trio: ID, OWNER and CONTAINER_ID.
        retVal.Add("JTX_QUERY_OWNERS", fieldList);

        // New list for the report query table.
        fieldList = new List<Field>();
        { Field field = new Field("ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("TABLES", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        { Field field = new Field("FIELD_NAMES", esriFieldType.esriFieldTypeString, 500, 0, 0); fieldList.Add(field); }
        { Field field = new Field("FIELD_ALIASES", esriFieldType.esriFieldTypeString, 500, 0, 0); fieldList.Add(field); }
        { Field field = new Field("SYS_WHERECLAUSE", esriFieldType.esriFieldTypeString, 500, 0, 0); fieldList.Add(field); }
        { Field field = new Field("USER_WHERECLAUSE", esriFieldType.esriFieldTypeString, 500, 0, 0); fieldList.Add(field); }
        { Field field = new Field("ORDER_BY", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("GROUPBY_FIELDS", esriFieldType.esriFieldTypeString, 500, 0, 0); fieldList.Add(field); }
        { Field field = new Field("ROW_AGG_FUNC", esriFieldType.esriFieldTypeSmallInteger, 2, 5, 0); fieldList.Add(field); }
        { Field field = new Field("ROW_AGG_FIELD", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("ROW_AGG_FIELD_ALIAS", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("REPORT_GROUPING_AGG_FUNC", esriFieldType.esriFieldTypeSmallInteger, 2, 5, 0); fieldList.Add(field); }
        { Field field = new Field("REPORT_GROUPING_AGG_LABEL", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("EDIT_MODE", esriFieldType.esriFieldTypeInteger, 2, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Seventeen columns. The two aggregate function columns are small integers, and EDIT_MODE
        // uses the same 2, 0, 0 arguments as in the job query list.
        retVal.Add("JTX_REPORT_QUERIES", fieldList);

        // New list for the report table.
        fieldList = new List<Field>();
        { Field field = new Field("ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("NAME", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("REPORT_QUERY", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("STYLESHEET", esriFieldType.esriFieldTypeBlob, 0, 0, 0); fieldList.Add(field); }
        { Field field = new Field("TITLE", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DESCRIPTION", esriFieldType.esriFieldTypeString, 500, 0, 0); fieldList.Add(field); }
        { Field field = new Field("HIERARCHY", esriFieldType.esriFieldTypeString, 256, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Ten columns. STYLESHEET is a blob and HIERARCHY passes 256, the only string column in
        // this method passed that value.
        retVal.Add("JTX_REPORTS", fieldList);

        // New list for the status table.
        fieldList = new List<Field>();
        { Field field = new Field("ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("NAME", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DESCRIPTION", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        { Field field = new Field("CAPTION", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Seven columns holding both NAME and CAPTION strings of 50, followed by the common trio.
        retVal.Add("JTX_STATUS", fieldList);

        // New list for the status history table.
        fieldList = new List<Field>();
        { Field field = new Field("JOB_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("STATUS_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        // Two integer columns, JOB_ID and STATUS_ID, with no OBJECT_GUID trio.
        retVal.Add("JTX_STATUS_HIST", fieldList);

        // New list for the step comment table.
        fieldList = new List<Field>();
        { Field field = new Field("STEP_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("CUR_USER", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("COMMENT_DATE", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("STEP_COMMENT", esriFieldType.esriFieldTypeString, 255, 0, 0); fieldList.Add(field); }
        // Four columns with no OBJECT_GUID trio; STEP_COMMENT is a string of 255.
        retVal.Add("JTX_STEP_COMMENTS", fieldList);

        // New list for the step status table.
        fieldList = new List<Field>();
        { Field field = new Field("ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("PREV_STEP", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("NEXT_STEP", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("STATUS", esriFieldType.esriFieldTypeString, 5, 0, 0); fieldList.Add(field); }
        { Field field = new Field("START_DATE", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("COMPLETED_DATE", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("STEP_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("JOB_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Eleven columns. STATUS here is a string passed 5, while the jobs list has an integer
        // STATUS and the transaction session list a string STATUS passed 10.
        retVal.Add("JTX_STEP_STATUS", fieldList);

        // New list for the step type table; ARGS passes 10000, as CONNECTION_PROPERTIES does in
        // the database list.
        fieldList = new List<Field>();
        { Field field = new Field("PROGRAM", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DESCRIPTION", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        { Field field = new Field("ARGS", esriFieldType.esriFieldTypeString, 10000, 0, 0); fieldList.Add(field); }
        { Field field = new Field("PROCEDURAL", esriFieldType.esriFieldTypeSmallInteger, 2, 5, 0); fieldList.Add(field); }
        { Field field = new Field("VISIBLE", esriFieldType.esriFieldTypeSmallInteger, 2, 5, 0); fieldList.Add(field); }
        { Field field = new Field("CLSID", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("STEP_TYPE_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("STEP_TYPE_NAME", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("STEP_EXECUTION_TYPE", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("INDICATOR", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("STEP_DESC_TYPE", esriFieldType.esriFieldTypeSmallInteger, 2, 5, 0); fieldList.Add(field); }
        { Field field = new Field("STEP_DESC_HTML", esriFieldType.esriFieldTypeBlob, 0, 0, 0); fieldList.Add(field); }
        { Field field = new Field("STEP_DESC_LINK", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("PLATFORM", esriFieldType.esriFieldTypeSmallInteger, 2, 5, 0); fieldList.Add(field); }
        { Field field = new Field("FILE_NAME", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        { Field field = new Field("FILE_DATA", esriFieldType.esriFieldTypeBlob, 0, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Nineteen columns, with STEP_DESC_HTML and FILE_DATA as blobs and PROCEDURAL, VISIBLE,
        // STEP_DESC_TYPE and PLATFORM as small integers.
        retVal.Add("JTX_STEP_TYPE", fieldList);

        // New list for the task assistant workflow table.
        fieldList = new List<Field>();
        { Field field = new Field("ALIAS", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("WORKFLOW", esriFieldType.esriFieldTypeBlob, 0, 0, 0); fieldList.Add(field); }
        { Field field = new Field("STYLE", esriFieldType.esriFieldTypeBlob, 0, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Six columns, two of them blobs (WORKFLOW and STYLE), plus ALIAS and the common trio.
        retVal.Add("JTX_TASK_ASSISTANT_WORKFLOWS", fieldList);

        // New list for the token parser table.
        fieldList = new List<Field>();
        { Field field = new Field("PARSE_ORDER", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("PROGID", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        // Two columns: an integer PARSE_ORDER and a PROGID string of 100.
        retVal.Add("JTX_TOKEN_PARSERS", fieldList);

        // New list for the transaction session table.
        fieldList = new List<Field>();
        { Field field = new Field("SESSION_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("JOB_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("START_TIME", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("STATUS", esriFieldType.esriFieldTypeString, 10, 0, 0); fieldList.Add(field); }
        { Field field = new Field("END_TIME", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("FEATURE_COUNT", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("DATA_WS_ID", esriFieldType.esriFieldTypeString, 255, 0, 0); fieldList.Add(field); }
        { Field field = new Field("VERSION", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("PARENT_VERSION", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        // Nine columns with no OBJECT_GUID trio. SESSION_ID is an integer here, while the spatial
        // notification match list uses a string SESSION_ID.
        retVal.Add("JTX_TRANSACTION_SESSIONS", fieldList);

        // New list for the transaction table.
        fieldList = new List<Field>();
        { Field field = new Field("ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("TABLENAME", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("SERVER", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("INSTANCE", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("JOB_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("GFID", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LOGGED_BY", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("MINX", esriFieldType.esriFieldTypeDouble, 8, 38, 8); fieldList.Add(field); }
        { Field field = new Field("MINY", esriFieldType.esriFieldTypeDouble, 8, 38, 8); fieldList.Add(field); }
        { Field field = new Field("MAXX", esriFieldType.esriFieldTypeDouble, 8, 38, 8); fieldList.Add(field); }
        { Field field = new Field("MAXY", esriFieldType.esriFieldTypeDouble, 8, 38, 8); fieldList.Add(field); }
        { Field field = new Field("COMPRESSED", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("TRANSACTION_DATA", esriFieldType.esriFieldTypeBlob, 0, 0, 0); fieldList.Add(field); }
        { Field field = new Field("TRANSACTION_DATE", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("SESSION_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("TRANSACTION_TYPE", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        // Sixteen columns with no OBJECT_GUID trio. MINX, MINY, MAXX and MAXY are doubles passed
        // 8, 38, 8, TRANSACTION_DATA is a blob, and SESSION_ID and TRANSACTION_TYPE are integers.
        retVal.Add("JTX_TRANSACTIONS", fieldList);

        // New list for the temporary transaction table.
        fieldList = new List<Field>();
        { Field field = new Field("ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("TABLENAME", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("SERVER", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("INSTANCE", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("JOB_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("GFID", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LOGGED_BY", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("MINX", esriFieldType.esriFieldTypeDouble, 8, 38, 8); fieldList.Add(field); }
        { Field field = new Field("MINY", esriFieldType.esriFieldTypeDouble, 8, 38, 8); fieldList.Add(field); }
        { Field field = new Field("MAXX", esriFieldType.esriFieldTypeDouble, 8, 38, 8); fieldList.Add(field); }
        { Field field = new Field("MAXY", esriFieldType.esriFieldTypeDouble, 8, 38, 8); fieldList.Add(field); }
        { Field field = new Field("COMPRESSED", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("TRANSACTION_DATA", esriFieldType.esriFieldTypeBlob, 0, 0, 0); fieldList.Add(field); }
        { Field field = new Field("TRANSACTION_DATE", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("SESSION_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("TRANSACTION_TYPE", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        // Matches the transactions list column for column. The two lists are built separately, so
        // keeping them the same means editing both.
        retVal.Add("JTX_TRANSACTIONS_TEMP", fieldList);

        // New list for the group filter table.
        fieldList = new List<Field>();
        { Field field = new Field("GROUP_UID", esriFieldType.esriFieldTypeString, 60, 0, 0); fieldList.Add(field); }
        { Field field = new Field("FILTER_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        // Two columns, a GROUP_UID string of 60 and an integer FILTER_ID.
        retVal.Add("JTX_USER_GROUP_JOB_FILTERS", fieldList);

        // New list for the user-to-group table.
        fieldList = new List<Field>();
        { Field field = new Field("USERNAME", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("GROUP_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        // Two columns, USERNAME and an integer GROUP_ID.
        retVal.Add("JTX_USER_GROUP_XREF", fieldList);

        // New list for the user group table.
        fieldList = new List<Field>();
        { Field field = new Field("GROUP_DESC", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        { Field field = new Field("GROUP_NAME", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("GROUP_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("EMAIL", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Seven columns: GROUP_DESC, GROUP_NAME, the integer GROUP_ID, EMAIL and the common trio.
        retVal.Add("JTX_USER_GROUPS", fieldList);

        // New list for the user table.
        fieldList = new List<Field>();
        { Field field = new Field("USERNAME", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("FIRST_NAME", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_NAME", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("ROOM_NUMBER", esriFieldType.esriFieldTypeString, 25, 0, 0); fieldList.Add(field); }
        { Field field = new Field("EMAIL", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("PHONE_NUMBER", esriFieldType.esriFieldTypeString, 25, 0, 0); fieldList.Add(field); }
        { Field field = new Field("FAX_NUMBER", esriFieldType.esriFieldTypeString, 25, 0, 0); fieldList.Add(field); }
        { Field field = new Field("ADDRESS", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        { Field field = new Field("ZIP_CODE", esriFieldType.esriFieldTypeString, 20, 0, 0); fieldList.Add(field); }
        { Field field = new Field("FULL_NAME", esriFieldType.esriFieldTypeString, 200, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("IS_ADMIN", esriFieldType.esriFieldTypeSmallInteger, 2, 5, 0); fieldList.Add(field); }
        // Fourteen columns of user details plus the common trio; IS_ADMIN is the one small
        // integer.
        retVal.Add("JTX_USERS", fieldList);

        // New list for the job type property table.
        fieldList = new List<Field>();
        { Field field = new Field("JOB_TYPE_ID", esriFieldType.esriFieldTypeInteger, 4, 0, 0); fieldList.Add(field); }
        { Field field = new Field("PROP_NAME", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("VALUE", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        // Three columns with no OBJECT_GUID trio: the job type id plus a PROP_NAME and VALUE pair
        // shaped like the properties list.
        retVal.Add("JTX_JOB_TYPE_PROPERTIES", fieldList);

        // New list for the spatial notification rule table.
        fieldList = new List<Field>();
        { Field field = new Field("RULE_ID", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("RULE_NAME", esriFieldType.esriFieldTypeString, 255, 0, 0); fieldList.Add(field); }
        { Field field = new Field("RULE_DESC", esriFieldType.esriFieldTypeString, 255, 0, 0); fieldList.Add(field); }
        { Field field = new Field("NOTIFIER_CLSID", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("NOTIFIER_CONFIG_XML", esriFieldType.esriFieldTypeBlob, 0, 0, 0); fieldList.Add(field); }
        { Field field = new Field("SUMMARIZE_CHANGES", esriFieldType.esriFieldTypeSmallInteger, 2, 5, 0); fieldList.Add(field); }
        // Six columns. RULE_ID is a string of 50 here and in the next two rule-related lists, and
        // NOTIFIER_CONFIG_XML is a blob.
        retVal.Add("JTX_SPAT_NOTIF_RULES", fieldList);

        // New list for the rule condition table.
        fieldList = new List<Field>();
        { Field field = new Field("RULE_ID", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("CONDITION_CLSID", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("CONDITION_CONFIG_XML", esriFieldType.esriFieldTypeBlob, 0, 0, 0); fieldList.Add(field); }
        { Field field = new Field("SEQUENCE", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        // Four columns: RULE_ID, CONDITION_CLSID, a CONDITION_CONFIG_XML blob and an integer
        // SEQUENCE.
        retVal.Add("JTX_SPAT_NOTIF_RULE_CONDITION", fieldList);

        // New list for the spatial notification layer table.
        fieldList = new List<Field>();
        { Field field = new Field("ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("QUAL_TABLE_NAME", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("SERVER_NAME", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("SERVER_INSTANCE", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("GFID_COLUMN", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DATA_WS_ID", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("ALL_DBS", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("TABLE_NAME", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("TABLE_DATABASE", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("TABLE_OWNER", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("MATCH_OWNER", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("MATCH_DATABASE", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        // Twelve columns, matching the layer list above column for column. As with the transaction
        // lists, a change to one is not reflected in the other.
        retVal.Add("JTX_SPAT_NOTIF_LAYERS", fieldList);

        // New list for the match table, the first whose key comes from Constants.
        fieldList = new List<Field>();
        { Field field = new Field("SESSION_ID", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("MATCH_ID", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("RULE_ID", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("CHANGE", esriFieldType.esriFieldTypeBlob, 0, 0, 0); fieldList.Add(field); }
        // The first key taken from Constants instead of a literal; it must still equal a name that
        // BuildTables stored from Constants.JTX_SYSTEM_TABLES. CHANGE is a blob, and all three id
        // columns are strings of 50.
        retVal.Add(Constants.JTX_SPAT_NOTIF_MATCHES, fieldList);

        // New list for the history session table.
        fieldList = new List<Field>();
        { Field field = new Field("SESSION_UID", esriFieldType.esriFieldTypeString, 50, 10, 0); fieldList.Add(field); }
        { Field field = new Field("JOB_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("ARCHIVE_TIME", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DATA_WS_ID", esriFieldType.esriFieldTypeString, 255, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LOGGED_BY", esriFieldType.esriFieldTypeString, 255, 0, 0); fieldList.Add(field); }
        { Field field = new Field("JOB_ID2", esriFieldType.esriFieldTypeString, 500, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Nine columns. SESSION_UID passes 50, 10, 0, carrying a nonzero second value that other
        // string columns do not. JOB_ID2 matches the string of 500 in the jobs list.
        retVal.Add("JTX_HISTORY_SESSIONS", fieldList);

        // New list for the history dataset table.
        fieldList = new List<Field>();
        { Field field = new Field("SESSION_UID", esriFieldType.esriFieldTypeString, 50, 10, 0); fieldList.Add(field); }
        { Field field = new Field("DATASET_NAME", esriFieldType.esriFieldTypeString, 255, 10, 0); fieldList.Add(field); }
        // Two string columns, both passing 10 as their second value.
        retVal.Add("JTX_HISTORY_DATASETS", fieldList);

        // New list for the deleted object table.
        fieldList = new List<Field>();
        { Field field = new Field("DELETED_OBJECTTYPE", esriFieldType.esriFieldTypeString, 200, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DELETED_OBJECTGUID", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DELETED_ON", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DELETED_BY", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Seven columns recording the deleted object's type, GUID, time and user, plus the common
        // trio.
        retVal.Add(Constants.JTX_DELETED_OBJECTS_TABLE, fieldList);

        // New list for the replication info table.
        fieldList = new List<Field>();
        { Field field = new Field("REPLICATION_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("DB_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DB_NAME", esriFieldType.esriFieldTypeString, 200, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DB_DESC", esriFieldType.esriFieldTypeString, 200, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DB_SERVER", esriFieldType.esriFieldTypeString, 200, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DB_INSTANCE", esriFieldType.esriFieldTypeString, 500, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DB_DBASE", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("DB_VERSION", esriFieldType.esriFieldTypeString, 200, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OS_AUTHENTICATION", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("INDIVIDUAL_LOGINS", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("JTXSERVER_URL", esriFieldType.esriFieldTypeString, 500, 0, 0); fieldList.Add(field); }
        { Field field = new Field("JTXSERVER_AUTH_USER", esriFieldType.esriFieldTypeString, 200, 0, 0); fieldList.Add(field); }
        { Field field = new Field("JTXSERVER_AUTH_PASSWD", esriFieldType.esriFieldTypeBlob, 0, 0, 0); fieldList.Add(field); }
        { Field field = new Field("IS_PARENT", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("IS_CONNECTED", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Eighteen columns. JTXSERVER_AUTH_PASSWD is a blob, and IS_PARENT and IS_CONNECTED are
        // integers.
        retVal.Add(Constants.JTX_REPLICATION_INFO_TABLE, fieldList);

        // New list for the map store table.
        fieldList = new List<Field>();
        { Field field = new Field("MAP_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("MAP_DOC", esriFieldType.esriFieldTypeBlob, 0, 0, 0); fieldList.Add(field); }
        { Field field = new Field("MAP_NAME", esriFieldType.esriFieldTypeString, 200, 0, 0); fieldList.Add(field); }
        { Field field = new Field("MAP_DESCRIPTION", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        { Field field = new Field("MAP_CATEGORY", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("MAP_IN_USE", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("PAGE_LAYOUT_ONLY", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("MAP_FILENAME", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        { Field field = new Field("MAP_DIRECTORY", esriFieldType.esriFieldTypeString, 500, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Twelve columns, with MAP_DOC as a blob. Because the key is the same
        // Constants.JTX_MAP_STORE_TABLE value that UpgradeDatabase later looks up, these columns
        // are handed to AddField before UpdateJobTypeMaps and UpdateMapViewMap receive the table.
        retVal.Add(Constants.JTX_MAP_STORE_TABLE, fieldList);

        // New list for the workflow store table.
        fieldList = new List<Field>();
        { Field field = new Field("WORKFLOW_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("WORKFLOW_NAME", esriFieldType.esriFieldTypeString, 100, 0, 0); fieldList.Add(field); }
        { Field field = new Field("WORKFLOW_DESCRIPTION", esriFieldType.esriFieldTypeString, 1000, 0, 0); fieldList.Add(field); }
        { Field field = new Field("WORKFLOW_CATEGORY", esriFieldType.esriFieldTypeString, 50, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Seven columns. The key is the same constant that MakeWorkflowsStandalone's lookup uses,
        // so this table's columns go through AddField before that call.
        retVal.Add(Constants.JTX_WORKFLOW_STORE_TABLE, fieldList);

        // New list for the object permission table.
        fieldList = new List<Field>();
        { Field field = new Field("PERMISSION_ID", esriFieldType.esriFieldTypeInteger, 4, 10, 0); fieldList.Add(field); }
        { Field field = new Field("JTX_OBJECT_TYPE", esriFieldType.esriFieldTypeString, 250, 0, 0); fieldList.Add(field); }
        { Field field = new Field("JTX_OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("GROUP_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_GUID", esriFieldType.esriFieldTypeString, 40, 0, 0); fieldList.Add(field); }
        { Field field = new Field("OBJECT_MODIFIED", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        { Field field = new Field("LAST_SYNC", esriFieldType.esriFieldTypeDate, 36, 0, 0); fieldList.Add(field); }
        // Seven columns: an integer PERMISSION_ID, the object type and GUID, a GROUP_GUID, and the
        // common trio.
        retVal.Add(Constants.JTX_OBJECT_PERMISSIONS_TABLE, fieldList);

        // UpgradeDatabase stores the result in m_fieldMap and iterates it. A table listed here but
        // absent from m_tableMap stops the upgrade at the first lookup.
        return retVal;
    }

    /// <summary>
    /// Gets an ITable for each name in Constants.JTX_SYSTEM_TABLES through Utilities.AddTable,
    /// passing the configuration keyword along. A name whose call returns null is logged and left
    /// out, and the loop carries on with the next name, so the returned map can be partial. Any gap
    /// shows up only later, as a KeyNotFoundException in UpgradeDatabase.
    /// </summary>
    Dictionary<string, ITable> BuildTables(IWorkspace ipWorkspace, string strConfigKeyword)
    {
      // Local map, returned to the caller and stored in m_tableMap.
      Dictionary<string, ITable> tableMap = new Dictionary<string, ITable>();

      //Add tables
      foreach (string strTableName in Constants.JTX_SYSTEM_TABLES)
      {
        // don't recreate the JTX_JOBS_AOI table
        if (strTableName == Constants.JTX_TABLE_JTX_JOBS_AOI_TABLE) continue;

        // strConfigKeyword is passed through unchanged for every table. The call's result decides
        // whether the name enters the map.
        ITable ipTable = Utilities.AddTable(ipWorkspace, strTableName, strConfigKeyword);
        // Null is the only failure signal checked here; an exception from AddTable is not caught
        // in this method and propagates to UpgradeDatabase's catch block.
        if (ipTable != null)
        {
          // Dictionary.Add throws ArgumentException if JTX_SYSTEM_TABLES yields the same name
          // twice.
          tableMap.Add(strTableName, ipTable);
        }
        else
        {
          // The message is only logged; no exception is raised, so the loop continues with the
          // remaining names.
          Utilities.LogMessage("Unable to access or create table " + strTableName + ".  Ending schema build...");
        }
      }
      // May be missing some names (the skipped AOI table and any null results); callers must treat
      // an absent key as possible.
      return tableMap;
    }

    /// <summary>
    /// Runs the whole upgrade against pWS and reports success as a bool instead of throwing.
    /// strConfigKeyword goes to table creation, and strLogFile goes to both the JTXLog used by
    /// AddField and the final WriteLog. strRepositoryName goes to the schema version and job id
    /// updates. The result is true only after CommitTransaction has returned.
    /// </summary>
    public bool UpgradeDatabase(IWorkspace pWS, string strConfigKeyword, string strLogFile, string strRepositoryName)
    {
      //Initialize the log
      Utilities.ClearLog();

      // The workspace must implement ITransactions: StartTransaction, CommitTransaction and
      // AbortTransaction are all called through this reference.
      ITransactions pTransactions = pWS as ITransactions;
      // Assigned in both the try and the catch, so it is definitely set before the return.
      bool retval;

      // Everything from here to the commit is one unit. Any exception, whether thrown by a
      // Utilities call or by a missing m_tableMap key, jumps to the catch, which calls
      // AbortTransaction.
      try
      {
        //Start a db transaction
        pTransactions.StartTransaction();

        //Build the table and field maps
        Utilities.LogMessage("Creating schema maps...");
        // Built before the field map because every later step looks tables up here. BuildTables
        // logs failures without throwing, so a missing table surfaces only at its first lookup.
        m_tableMap = BuildTables(pWS, strConfigKeyword);
        // Rebuilt on every call, replacing whatever map an earlier upgrade on this instance left
        // behind.
        m_fieldMap = BuildFieldMap();

        Utilities.LogMessage("Creating schema...");
          //Create table schema from our maps
          ESRI.ArcGIS.JTX.IJTXLog pLog = new ESRI.ArcGIS.JTX.JTXLog();
        // The same path later goes to Utilities.WriteLog, so this log object and the Utilities log
        // both target strLogFile.
        pLog.Path = strLogFile;
        // Level passed as given to the JTXLog; only the AddField calls below receive this log
        // object.
        pLog.LogLevel = 5;
        // An explicit cast that throws InvalidCastException if JTXLog does not implement ILog;
        // that failure would also end in the catch block.
        ILog pLogUtil = (ILog)pLog;
        // For each table, all of its columns are added first, and only then is UpdateTableGUIDs
        // called on it.
        foreach (KeyValuePair<string, List<Field>> tableFields in m_fieldMap)
        {

          // Throws KeyNotFoundException if BuildTables did not store this name, which aborts the
          // upgrade before later tables are processed.
          ITable pTable = m_tableMap[tableFields.Key];
          // Columns go to AddField in list order, one call per column.
          foreach (Field field in tableFields.Value)
          {
            // Receives the workspace and the ILog as well as the table and column description.
            Utilities.AddField(pTable, field, pLogUtil, pWS);
          }
          // Called once for every table in the field map, whatever columns its list contains, and
          // always after that table's AddField calls.
          Utilities.UpdateTableGUIDs(pTable, Constants.FIELD_GENERAL_GUID, Constants.FIELD_GENERAL_MODIFIED);
        }


        //Port data from pre-existing tables


        //Copy the contents of the originally named STATUS field to the
        //JTX_STATUS_CAPTION field since the reserved word has changed names
        Utilities.LogMessage("Updating legacy tables...");

        // Both CopyTextField calls run after the field pass has finished for every table, so each
        // target column has already been through AddField.
        Utilities.CopyTextField(m_tableMap[Constants.JTX_TABLE_JTX_STATUSES_TABLE], Constants.FIELD_JTX_STATUS_NAME, Constants.FIELD_JTX_STATUS_CAPTION);
        // Second text copy, on a different table; it runs even when the first copy changed
        // nothing, since neither call's result is checked.
        Utilities.CopyTextField(m_tableMap[Constants.JTX_TABLE_JTX_PROP_RELATIONSHIPS_TABLE], Constants.FIELD_JTX_PROP_RELATIONSHIPS_TABLE_NAME, Constants.FIELD_JTX_PROP_RELATIONSHIPS_NAME);

        //Only config keyword driven (not fixed) DBs will have JTX_PRIV tables
        if (Utilities.DoesDBHavePrivileges(pWS))
        {
          // Reached only when DoesDBHavePrivileges returns true. Otherwise the privilege table
          // keeps whatever the field loop already did.
          ITable pPrivTable = m_tableMap[Constants.JTX_TABLE_JTX_PRIVILEGES_TABLE];
          // A further GUID update on this table in addition to any made during the field loop.
          Utilities.UpdateTableGUIDs(pPrivTable, Constants.FIELD_GENERAL_GUID, Constants.FIELD_GENERAL_MODIFIED);
        }
        // Runs whatever the privilege check returned and indexes the privilege table again. That
        // name must therefore be in m_tableMap even for databases where the block above is
        // skipped.
        Utilities.UpdatePrivXRefTable(m_tableMap[Constants.JTX_TABLE_JTX_PRIV_XREF_TABLE], m_tableMap[Constants.JTX_TABLE_JTX_PRIVILEGES_TABLE], m_tableMap[Constants.JTX_TABLE_JTX_USER_GROUPS_TABLE]);
        Utilities.UpdateStepTypesTable(m_tableMap[Constants.JTX_TABLE_JTX_STEP_TYPES_TABLE]);
        // These single-table updates run in the listed order. The job type table updated here is
        // passed again to MakeWorkflowsStandalone and UpdateJobTypeMaps further down, after this
        // call has run.
        Utilities.UpdateJobTypesTable(m_tableMap[Constants.JTX_TABLE_JTX_JOB_TYPES_TABLE]);
        Utilities.UpdatePropertiesTable(m_tableMap[Constants.JTX_TABLE_JTX_PROPERTIES_TABLE]);
        // Takes the workspace and the properties table as well as the job type property table, and
        // runs right after UpdatePropertiesTable has processed the properties table.
        Utilities.UpdateJobTypePropertiesTable(pWS, m_tableMap[Constants.JTX_TABLE_JTX_PROPERTIES_TABLE],m_tableMap[Constants.JTX_TABLE_JTX_JOB_TYPE_PROPERTIES]);
        // Job and report query tables are updated in one call, after both have had their columns
        // added.
        Utilities.UpdateQueryTables(m_tableMap[Constants.JTX_TABLE_JTX_JOB_QUERIES_TABLE],m_tableMap[Constants.JTX_TABLE_JTX_REPORT_QUERIES_TABLE]);
        // Writes the class constants, not values read from the database, along with the repository
        // name.
        Utilities.UpdateDBSchemaVersion(m_tableMap[Constants.JTX_TABLE_JTX_DATABASE_SCHEMA], MAJOR_VERSION, MINOR_VERSION, strRepositoryName);
        // Takes eight tables at once. All eight indexers are evaluated before the call, so one
        // missing name aborts before this method does anything.
        Utilities.UpdateConnectionInformation(m_tableMap[Constants.JTX_TABLE_JTX_CONN_INFO],m_tableMap[Constants.JTX_TABLE_JTX_DATABASES],m_tableMap[Constants.JTX_TABLE_JTX_LOGIN_INFO],m_tableMap[Constants.JTX_TABLE_JTX_JOBS_TABLE],m_tableMap[Constants.JTX_TABLE_JTX_JOBS_DB_TABLE],m_tableMap[Constants.JTX_TABLE_JTX_TRANSACTION_SESSIONS_TABLE],m_tableMap[Constants.JTX_TABLE_JTX_LAYERS_TABLE],m_tableMap[Constants.JTX_TABLE_JOB_TYPES]);
        // Runs after UpdatePropertiesTable and UpdateConnectionInformation, and receives the
        // properties and users tables.
        Utilities.AddCurrentUserAsAdmin(m_tableMap[Constants.JTX_TABLE_JTX_PROPERTIES_TABLE],m_tableMap[Constants.JTX_TABLE_JTX_USERS_TABLE]);
        // Receives the workflow store table through the same constant used as its field map key,
        // so its columns have been through AddField before this call.
        Utilities.MakeWorkflowsStandalone(m_tableMap[Constants.JTX_TABLE_JTX_JOB_TYPES_TABLE],m_tableMap[Constants.JTX_WORKFLOW_STORE_TABLE],m_tableMap[Constants.JTX_TABLE_JTX_JOB_TYPE_STEP_TABLE],m_tableMap[Constants.JTX_TABLE_JTX_JOB_TYPE_STEP_XREF_TABLE],m_tableMap[Constants.JTX_TABLE_JTX_JOB_TYPE_BLOB_TABLE]);
        // Comes before UpdateMapViewMap; both receive the map store table keyed by the same
        // constant as its field map entry.
        Utilities.UpdateJobTypeMaps(pWS, m_tableMap[Constants.JTX_TABLE_JTX_JOB_TYPES_TABLE],m_tableMap[Constants.JTX_TABLE_JTX_JOB_TYPE_MAP_DOC_TABLE],m_tableMap[Constants.JTX_MAP_STORE_TABLE]);
        // Receives the job type map document table again, after UpdateJobTypeMaps has run with it.
        Utilities.UpdateMapViewMap(pWS, m_tableMap[Constants.JTX_TABLE_JTX_JOB_TYPE_MAP_DOC_TABLE],m_tableMap[Constants.JTX_TABLE_JTX_PROPERTIES_TABLE],m_tableMap[Constants.JTX_MAP_STORE_TABLE]);

        //Column renames
        Utilities.LogMessage("Renaming columns");
        //The JOB_BLOB was originally named BLOB - update with the new name
        Utilities.RenameColumn(m_tableMap[Constants.JTX_TABLE_JOB_BLOB], "BLOB", "JOB_BLOB");
        //The JOBTYPE_BLOB was originally named BLOB - update with the new name
        Utilities.RenameColumn(m_tableMap[Constants.JTX_TABLE_JOB_TYPE_BLOB], "BLOB", "JOBTYPE_BLOB");
        //ATTACHMENT_TYPE - original named for this enum field was type.  Update with the more descriptive name
        Utilities.RenameColumn(m_tableMap[Constants.JTX_TABLE_JTX_JOB_ATTACHMENTS_TABLE], "TYPE", "ATTACHMENT_TYPE");
        //The JTX_NOTIFICATION_SUBSCRIBERS & JTX_NOTIFICATIONS NOTIF_TYPE was orignally named TYPE - update with more descriptive name
        Utilities.RenameColumn(m_tableMap[Constants.JTX_TABLE_JTX_NOTIFICATION_SUBSCRIBERS], "TYPE", "NOTIF_TYPE");
        // Renames run after the field pass, so the field map's new names (JOB_BLOB, JOBTYPE_BLOB,
        // ATTACHMENT_TYPE, NOTIF_TYPE) reach AddField before RenameColumn sees the old names. This
        // is the second of two NOTIF_TYPE renames, on a different table from the first.
        Utilities.RenameColumn(m_tableMap[Constants.JTX_TABLE_JTX_NOTIFICATIONS], "TYPE", "NOTIF_TYPE");
        // Logged only if all five RenameColumn calls returned without throwing.
        Utilities.LogMessage("Done renaming columns");




        //The JOB_ID field was changed to a guid.  Copy the contents to the new field.
        Utilities.UpdateJobID2(pWS, m_tableMap[Constants.JTX_TABLE_JTX_JOBS_TABLE], strRepositoryName);

        //At the end, re-set the connection properties of all jtx logins present (in case defaults passed from properties table).
        Utilities.UpdateWorkspaceLogins(pWS, m_tableMap[Constants.JTX_TABLE_JTX_LOGIN_INFO]);


        // Reached only when every step above completed. If the commit itself throws, the catch
        // still runs AbortTransaction.
        pTransactions.CommitTransaction();
        // Logged after the commit, so this message only appears once the transaction has been
        // committed.
        Utilities.LogMessage("Upgrade completed");

        // The only place the method reports success.
        retval = true;
      }
      catch (Exception e)
      {
        // Catches every exception type, including KeyNotFoundException from a missing table name,
        // and rolls back through the transaction started at the top.
        pTransactions.AbortTransaction();
        // Only e.Message is logged; the exception type and stack trace are not kept.
        Utilities.LogMessage("Upgrade failed: " + e.Message);
        // Callers see false and must read the log file for the reason.
        retval = false;
      }

      //Write out and cleanup the log
      Utilities.WriteLog(strLogFile);
      // ClearLog runs both before the first message and after WriteLog, bracketing this run's
      // messages. It is reached on both the success and failure paths.
      Utilities.ClearLog();

      // True after a completed commit, false after any caught exception.
      return retval;
    }
  }
}
