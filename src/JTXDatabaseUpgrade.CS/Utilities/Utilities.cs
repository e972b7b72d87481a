/*
 * Static helpers for a JTX repository upgrade. They add tables and fields, seed lookup rows, and
 * move data from older table layouts into newer ones. Each method works on ArcGIS tables or
 * workspaces the caller has already opened, reads or rewrites rows through search, update or
 * insert cursors, and releases those cursors through Marshal. Every step reports into one
 * in-memory message list through LogMessage; WriteLog appends that list to a file and ClearLog
 * empties it. Most migrations only touch rows whose target field is null or empty, or return early
 * when the target data is already present, so a second run changes little. Some methods log and
 * rethrow; others log or ignore the error and carry on.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Carto;

using ESRI.ArcGIS.JTX;

namespace ESRI.ArcGIS.JTX.Utilities
{
    /// <summary>
    /// Every member is static. The only state is m_strLogMessages, shared by every call in the
    /// process, so messages from several upgrade runs accumulate until ClearLog is called.
    /// </summary>
    internal static class Utilities
    {
        #region Database Upgrade methods
        /// <summary>
        /// Returns the existing table when GetTable can open it and lock it exclusively. Otherwise
        /// it creates a plain object table that has only the required fields an object class
        /// description reports. A creation failure is logged with its message and then rethrown as
        /// a bare Exception("Error"), so callers see the detail only in the log.
        /// </summary>
        public static ITable AddTable(IWorkspace pWorkspace, string strTable, string strConfigKeyword)
        {
            IFeatureWorkspace pFeatWS = (IFeatureWorkspace)pWorkspace;
            ITable pNew = null;

            // GetTable already turns open and lock failures into null; this outer empty catch also
            // absorbs anything else, such as a failed IFeatureWorkspace cast, so execution falls
            // through to creation.
            try
            {
                pNew = GetTable(pFeatWS, strTable);

                if (pNew != null)
                {
                    LogMessage("Table " + strTable + " already exists");
                    return pNew;
                }
            }
            catch
            {
            }

            IObjectClassDescription pOCDesc = new ObjectClassDescriptionClass();
            IFieldsEdit pFieldsEdit = new FieldsClass();
            UID pClassID = new UIDClass();

            // The class ID for a plain geodatabase object makes the new table a non-spatial object
            // class rather than a feature class.
            pClassID.Value = @"esriGeoDatabase.Object";

            // Copies each required field from the description into the new field set; with nothing
            // else added, the table starts with only these fields.
            for (int i = 0; i < pOCDesc.RequiredFields.FieldCount; i++)
                pFieldsEdit.AddField(pOCDesc.RequiredFields.get_Field(i));

            try
            {
                // A null extension class ID means no class extension; the configuration keyword
                // passes the caller's storage settings straight to CreateTable.
                pNew = pFeatWS.CreateTable(strTable, pFieldsEdit, pClassID, null, strConfigKeyword);
                LogMessage("Table " + strTable + " created successfully");
                return pNew;
            }
            catch (Exception exc)
            {
                LogMessage("Unable to create table " + strTable + ". " + exc.Message);
                // The original exception is replaced here, so its type and stack trace do not
                // reach the caller; only the logged message keeps its text.
                throw new Exception("Error");
            }
        }

        /// <summary>
        /// Opens a table by name and immediately asks for an exclusive schema lock. It returns null
        /// when the table cannot be opened, and also when it exists but the lock is refused. On
        /// success the lock stays exclusive, because this method never downgrades it.
        /// </summary>
        static ITable GetTable(IFeatureWorkspace pFeatWS, string strTableName)
        {
            ITable pTableToRet = null;

            try
            {
                // OpenTable signals a missing table by throwing, which the catch below turns into
                // null plus a log entry.
                pTableToRet = pFeatWS.OpenTable(strTableName);
            }
            catch (Exception)
            {
                LogMessage("Table [" + strTableName + "] does not exist");
                pTableToRet = null;
            }

            if (pTableToRet != null)
            {
                try
                {
                    // The exclusive lock is requested on the same object that is returned, so
                    // schema edits made later through that reference run under this lock.
                    ISchemaLock pSchLock = (ISchemaLock)pTableToRet;
                    pSchLock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);
                }
                catch (Exception)
                {
                    LogMessage("Unable to obtain schema lock for table " + strTableName);
                    pTableToRet = null;
                }
            }
            return pTableToRet;
        }

        /// <summary>
        /// Adds a field when the table lacks it. When a string field with that name already exists,
        /// it widens the field if the requested length is larger. Other existing fields are left as
        /// they are, even if their type differs. Failing to add a field is logged and thrown;
        /// failing to widen one is only logged.
        /// </summary>
        public static void AddField(ITable ipTable, Field field, ILog ipLog, IWorkspace ipWS)
        {
            int iFieldIndex = ipTable.FindField(field.Name);

            if (iFieldIndex < 0)
            {
                IFieldEdit pFieldEdit = new FieldClass();
                pFieldEdit.Name = field.Name;
                pFieldEdit.Type = field.Type;
                // Length is applied only to strings and precision with scale only to doubles;
                // every other type keeps the FieldClass defaults.
                if (pFieldEdit.Type == esriFieldType.esriFieldTypeString)
                    pFieldEdit.Length = field.Length;

                if (pFieldEdit.Type == esriFieldType.esriFieldTypeDouble)
                {
                    pFieldEdit.Precision = field.Precision;
                    pFieldEdit.Scale = field.Scale;
                }

                try
                {
                    // IFieldEdit and IField are interfaces of the same FieldClass object, so the
                    // `as` conversion yields the field just configured.
                    ipTable.AddField(pFieldEdit as IField);
                    LogMessage("Field " + field.Name + " created successfully in table " + ((IDataset)ipTable).Name);
                }
                catch (Exception exc)
                {
                    LogMessage("Unable to create " + field.Name + " in table " + ((IDataset)ipTable).Name + ". " + exc.Message);
                    // The underlying message survives only in the log; the caller receives a
                    // generic Exception("Error").
                    throw new Exception("Error");
                }
            }
            else
            {
                // need to check if we need to upgrade this guy
                if (field.Type == esriFieldType.esriFieldTypeString)
                {
                    try
                    {
                        IField curField = ipTable.Fields.get_Field(iFieldIndex);
                        // Widening happens only when the current length is smaller. For example, a
                        // current length of 50 with 255 requested goes to the upgrade, while 255
                        // against 255 or 300 against 255 just logs that the field exists.
                        if (curField.Length < field.Length)
                        {
                            LogMessage("Field " + field.Name + " already exists in table " + ((IDataset)ipTable).Name + ", upgrading the field..");
                            // The replacement field carries only name, type and new length; the
                            // existing field object is passed alongside it so the JTX utility can
                            // rebuild the column from old to new.
                            IFieldEdit newField = new FieldClass();
                            newField.Name = field.Name;
                            newField.Type = field.Type;
                            newField.Length = field.Length;

                            IField ipFieldToEdit = (IField)newField;
                            // The JTX system utility gets the workspace and the caller's ILog and
                            // carries out the change itself; this method only chooses when to call
                            // it.
                            IJTXSystemUtilities2 jtxUpgrader = new JTXUtilityClass();
                            jtxUpgrader.UpgradeTableField(ipWS, ipTable, ipFieldToEdit, curField, ipLog);
                        }
                        else
                            LogMessage("Field " + field.Name + " already exists in table " + ((IDataset)ipTable).Name);
                    }
                    catch (Exception exc)
                    {
                        // Widening errors are swallowed after logging, so one failed upgrade does
                        // not stop the caller's sequence of AddField calls.
                        LogMessage("Caught an exception when trying to upgrade " + field.Name + " in table " + ((IDataset)ipTable).Name + ": " + exc.Message);
                    }
                }
                else
                    LogMessage("Field " + field.Name + " already exists in table " + ((IDataset)ipTable).Name);
            }
        }

        /// <summary>
        /// Assigns a fresh GUID and a modification time to every row whose GUID field is empty or
        /// null. It does nothing, and raises no error, when either named field is missing from the
        /// table. Rows that already have a GUID are skipped, so running it again only fills rows
        /// added since.
        /// </summary>
        public static void UpdateTableGUIDs(ITable pTable, string strGUIDField, string strModifiedField)
        {
            try
            {
                int iGUIDFieldIndex = pTable.FindField(strGUIDField);
                int iModifiedFieldIndex = pTable.FindField(strModifiedField);

                if (iGUIDFieldIndex >= 0 && iModifiedFieldIndex >= 0)
                {
                    IQueryFilter pQF = new QueryFilterClass();
                    // Field names go into the where clause unquoted, so they must be valid column
                    // names in the workspace's SQL dialect.
                    pQF.WhereClause = strGUIDField + " = '' OR " + strGUIDField + " IS NULL";
                    ICursor pUpdateCursor = pTable.Update(pQF, false);
                    IRow pCurrentRow = null;
                    Guid guid;
                    while ((pCurrentRow = pUpdateCursor.NextRow()) != null)
                    {
                        guid = Guid.NewGuid();
                        // Format "B" writes the GUID in braces, 38 characters in all, for example
                        // {00000000-0000-0000-0000-000000000000} in shape.
                        pCurrentRow.set_Value(pCurrentRow.Fields.FindField(strGUIDField), guid.ToString("B"));
                        // Uses local time; other methods in this class stamp OBJECT_MODIFIED with
                        // UTC, so times written by this method are not on the same basis.
                        pCurrentRow.set_Value(pCurrentRow.Fields.FindField(strModifiedField), System.DateTime.Now);
                        pUpdateCursor.UpdateRow(pCurrentRow);

                        // One log line per updated row, so a large table adds a matching number of
                        // entries to the in-memory log.
                        LogMessage(((IDataset)pTable).Name + " updated with GUID");
                    }

                    Marshal.ReleaseComObject(pUpdateCursor);
                    pUpdateCursor = null;
                }
            }
            catch (Exception exc)
            {
                LogMessage("Unable to update GUIDs on table " + ((IDataset)pTable).Name);
                // Errors are logged with the table name and then passed on to the caller.
                throw exc;
            }
        }

        /// <summary>
        /// Copies a text column into another column, but only for rows whose destination is empty
        /// or null, so values already present in the destination are kept. The source value is cast
        /// to string; a null source raises InvalidCastException, which is logged and rethrown and
        /// ends the copy.
        /// </summary>
        public static void CopyTextField(ITable pTable, string strSourceField, string strDestField)
        {
            try
            {
                IQueryFilter pQF = new QueryFilterClass();
                // The filter targets the destination column, not the source; rows are chosen by
                // what is missing, not by what can be copied.
                pQF.WhereClause = strDestField + " = '' OR " + strDestField + " IS NULL";
                ICursor pUpdateCursor = pTable.Update(pQF, false);
                IRow pCurrentRow = null;
                string strSourceVal;

                while ((pCurrentRow = pUpdateCursor.NextRow()) != null)
                {
                    // Field positions are looked up again on each row; the cast requires a string
                    // value and throws for DBNull.
                    strSourceVal = (string)pCurrentRow.get_Value(pCurrentRow.Fields.FindField(strSourceField));
                    pCurrentRow.set_Value(pCurrentRow.Fields.FindField(strDestField), strSourceVal);
                    pUpdateCursor.UpdateRow(pCurrentRow);

                    LogMessage("Field " + strSourceField + " copied to " + strDestField + " in table " + ((IDataset)pTable).Name);
                }

                Marshal.ReleaseComObject(pUpdateCursor);
                pUpdateCursor = null;
            }
            catch (Exception exc)
            {
                LogMessage("Unable to copy fields on table " + ((IDataset)pTable).Name);
                throw exc;
            }
        }

        /// <summary>
        /// Inserts an activity type by name unless it already exists. The lookup and insert run
        /// only when the table already holds at least one row; on an empty table nothing is added
        /// and nothing is logged. A new row's ID field gets the row's own OID.
        /// </summary>
        public static void AddActivityType(ITable ipTable, string strActName, string strActDescription, string strActMessage)
        {
            ICursor ipC = ipTable.Search(null, true);
            // The first cursor only probes whether any row exists; a recycling cursor is enough
            // because the row is never kept.
            if (ipC.NextRow() != null)
            {
                // Released before the variable is reused for the name search, so the release at
                // the end only has to handle whichever cursor ipC holds last.
                Marshal.ReleaseComObject(ipC);
                ipC = null;

                IQueryFilter ipQF = new QueryFilterClass();
                ipQF.SubFields = "*";
                // The lookup literal is built from the workspace's literal marker, the name with
                // quotes doubled by EscapeLiteral, and a closing quote. A name such as it's
                // therefore becomes it''s inside the SQL string.
                ipQF.WhereClause = Constants.FIELD_JTX_ACTIVITY_TYPES_NAME + "="
                    + JTXUtilities.GetLiteralMarker(((IDataset)ipTable).Workspace)
                    + EscapeLiteral(strActName)
                    + "'";

                ipC = ipTable.Search(ipQF, true);
                if (ipC.NextRow() == null)
                {
                    IRow ipRow = ipTable.CreateRow();

                    // CreateRow has already assigned the OID, so the ID column copies it before
                    // Store and ID equals ObjectID for rows this method inserts.
                    ipRow.set_Value(ipTable.FindField(Constants.FIELD_JTX_ACTIVITY_TYPES_ID), ipRow.OID);
                    ipRow.set_Value(ipTable.FindField(Constants.FIELD_JTX_ACTIVITY_TYPES_NAME), strActName);
                    ipRow.set_Value(ipTable.FindField(Constants.FIELD_JTX_ACTIVITY_TYPES_DESCRIPTION), strActDescription);
                    ipRow.set_Value(ipTable.FindField(Constants.FIELD_JTX_ACTIVITY_TYPES_MESSAGE), strActMessage);

                    ipRow.Store();

                    LogMessage("Activity " + strActName + " added successfully");
                }
                else
                {
                    LogMessage("Activity " + strActName + " already exists");
                }
            }

            // On an empty table this releases the probe cursor; otherwise it releases the
            // name-search cursor.
            Marshal.ReleaseComObject(ipC);
            ipC = null;
        }

        /// <summary>
        /// Checks if a database has existing privilege objects.
        /// </summary>
        /// <param name="ipWorkspace">The database to check against.</param>
        /// <returns>True if privileges exist.</returns>
        public static bool DoesDBHavePrivileges(IWorkspace ipWorkspace)
        {
            // Any row in the privileges table counts. Any error, including a missing table, is
            // logged and reported as false instead of being thrown.
            LogMessage("Checking if DB has privileges...");
            try
            {
                IFeatureWorkspace pWS = (IFeatureWorkspace)ipWorkspace;
                // A query definition on the table name reads the privileges table without opening
                // it as an ITable.
                IQueryDef pQD = pWS.CreateQueryDef();
                pQD.Tables = Constants.JTX_TABLE_JTX_PRIVILEGES_TABLE;
                pQD.SubFields = "*";
                ICursor ipC = pQD.Evaluate();

                // Only the first row is fetched; existence is all that matters, so the cursor is
                // fully released right after.
                bool bToRet = ipC.NextRow() != null;
                Marshal.FinalReleaseComObject(ipC);
                ipC = null;

                return bToRet;
            }
            catch (Exception exc)
            {
                LogMessage("Failed Checking if DB has privileges: " + exc.Message);
                return false;
            }
        }

        // updates the DATABASES, LOGININFO and JOBS tables with information from the JTX_CONNECTIONINFORMATION table
        public static void UpdateConnectionInformation(
            ITable connInfoTable, 
            ITable databasesTable,
            ITable loginInfoTable,
            ITable jobsTable,
            ITable jobsDBTable,
            ITable transSessionTable,
            ITable layersTable, 
            ITable jobTypesTable)
        {
            // A non-empty databases table is taken as proof that the migration already ran, and
            // the whole method returns. Nothing below runs a second time, even for the jobs or
            // layers tables.
            if (databasesTable.RowCount(null) > 0)
            {
                LogMessage("Data connection information already migrated");
                return;
            }

            // Step 1 - collect information from the connection information table
            ICursor pC = connInfoTable.Search(null, false);
            // Column positions come from the cursor and are reused for every row; the blob in
            // CONNFILE is turned into a property set by PropSetFromObj. A null or non-blob
            // CONNFILE throws there, outside any try, and ends the whole method.
            int userNameIndex = pC.FindField("USERNAME");
            int connFileIndex = pC.FindField("CONNFILE");
            IRow pCurrentRow = null;

            // All migrated connections end up in this one workspace record named "default". Its
            // new GUID becomes the DB_ID that every later step writes into other tables.
            WorkspaceObject wsObj = new WorkspaceObject();
            wsObj.Name = "default";
            wsObj.ID = Guid.NewGuid().ToString("b");

            IPropertySet propSetToRetrieveData = null;
            bool bConnInfoExists = false;
            bool bHasUserLogins = false;
            string userName;
            IPropertySet ipPropSet;

            // Rows are classified by USERNAME in cursor order. For example, rows JTX, DATAUSER,
            // EDITOR give IndividualLogins false with login "ALL" after DATAUSER, then
            // IndividualLogins true with logins [ALL, EDITOR] after EDITOR. In the order EDITOR,
            // DATAUSER, the DATAUSER row falls into the last branch and becomes an individual
            // login named DATAUSER.
            while ((pCurrentRow = pC.NextRow()) != null)
            {
                userName = (string)pCurrentRow.get_Value(userNameIndex);
                ipPropSet = PropSetFromObj(pCurrentRow.get_Value(connFileIndex));

                // A row whose user name is JTX is read and deserialized but adds nothing to the
                // workspace record.
                if (userName == "JTX")
                {
                }
                else if (userName == "DATAUSER" && !bHasUserLogins)
                {
                    wsObj.IndividualLogins = false;
                    // Each contributing row overwrites server, instance, database, version and
                    // authentication mode, so the last such row decides these values.
                    SetBasicPropsFromPropSet(ipPropSet, wsObj);
                    wsObj.Logins.Add(GetLoginInfoFromPropSet(ipPropSet, "ALL"));
                    // A shared DATAUSER connection always becomes the one used to open the data
                    // workspace, while an individual login is used only when nothing has been
                    // chosen yet.
                    propSetToRetrieveData = ipPropSet;
                    bConnInfoExists = true;
                }
                else
                {
                    bHasUserLogins = true;
                    wsObj.IndividualLogins = true;
                    SetBasicPropsFromPropSet(ipPropSet, wsObj);
                    wsObj.Logins.Add(GetLoginInfoFromPropSet(ipPropSet, userName));
                    bConnInfoExists = true;
                    if (propSetToRetrieveData == null)
                        propSetToRetrieveData = ipPropSet;
                }    
            }

            // The search cursor is non-recycling; it is released before any writes begin on other
            // tables.
            Marshal.ReleaseComObject(pC);

            // Step 2 - fill the DATABASES and LOGININFO tables with the collected information
            if (bConnInfoExists)
            {
                // Writes the single DATABASES row and one LOGININFO row per collected login, all
                // keyed by wsObj.ID.
                CreateDatabaseRow(wsObj, databasesTable, loginInfoTable);

                try
                {
                    // Failures while pointing job types at the new workspace are ignored, so the
                    // job and layer steps still run.
                    UpdateDefaultJobTypeWS(wsObj, jobTypesTable);
                }
                catch
                {
                }

                // Step 3 - update other tables with missing information
                try
                {
                    // open the data workspace..
                    IWorkspaceFactory pWSF = new SdeWorkspaceFactoryClass();
                    // Opens the data geodatabase through the enterprise workspace factory with the
                    // chosen connection properties. If this or anything else in step 3 throws, the
                    // empty catch below skips the rest of the job and layer updates without
                    // logging.
                    IWorkspace dataWS = pWSF.Open(propSetToRetrieveData, 0);
                    // The cast requires a versioned workspace; FindVersion below depends on it.
                    IVersionedWorkspace ipVersionedWS = (IVersionedWorkspace)dataWS;

                    // update JTX_JOBS and JTX_JOBS_DATABASES tables
                    ICursor ipJobsCursor = jobsTable.Search(null, false);
                    while ((pCurrentRow = ipJobsCursor.NextRow()) != null)
                    {
                        // Reads each job's version names and ID through column positions looked up
                        // per row. A null VERSION or PARENT_VERSION comes back as DBNull, and the
                        // string cast then throws into the step 3 catch.
                        string versionName = (string)pCurrentRow.get_Value(jobsTable.FindField("VERSION"));
                        string parentVersion = (string)pCurrentRow.get_Value(jobsTable.FindField("PARENT_VERSION"));
                        int jobID = Convert.ToInt32(pCurrentRow.get_Value(jobsTable.FindField("JOB_ID")));

                        // Every job is pointed at the single new workspace; Store writes the row
                        // directly because this is a search cursor, not an update cursor.
                        pCurrentRow.set_Value(jobsTable.FindField("ACTIVE_DB"), wsObj.ID);
                        pCurrentRow.Store();

                        IVersion pVersion = null;

                        try
                        {
                            // FindVersion throws when the version does not exist; the empty catch
                            // leaves pVersion null, which is recorded as VERSION_CREATED 0.
                            pVersion = ipVersionedWS.FindVersion(versionName);
                        }
                        catch
                        {
                        }

                        bool bVersionExists = pVersion != null;

                        // One JOBS_DATABASES row is created for each job and carries its version
                        // names. VERSION_CREATED is 1 only when the version could be found in the
                        // data workspace.
                        IRow ipActiveJobsDatabasesRow = jobsDBTable.CreateRow();
                        ipActiveJobsDatabasesRow.set_Value(jobsDBTable.FindField("JOB_ID"), jobID);
                        ipActiveJobsDatabasesRow.set_Value(jobsDBTable.FindField("DB_ID"), wsObj.ID);
                        ipActiveJobsDatabasesRow.set_Value(jobsDBTable.FindField("VERSION"), versionName);
                        ipActiveJobsDatabasesRow.set_Value(jobsDBTable.FindField("PARENT_VERSION"), parentVersion);
                        ipActiveJobsDatabasesRow.set_Value(jobsDBTable.FindField("VERSION_CREATED"), bVersionExists ? 1 : 0);
                        ipActiveJobsDatabasesRow.Store();
                    }

                    Marshal.ReleaseComObject(ipJobsCursor);

                    // update JTX_LAYERS
                    UpdateLayerInfo(wsObj, layersTable, dataWS);
                }
                catch
                {
                }

                // Step 4 - update TRANSACTION_SESSIONS table
                // need to run this after creating the new active db as the old one just keeps the version name
                try
                {
                    // Every transaction session row, with no filter, receives the new workspace
                    // ID.
                    ICursor ipUpdateCursor = transSessionTable.Update(null, false);
                    while ((pCurrentRow = ipUpdateCursor.NextRow()) != null)
                    {
                        pCurrentRow.set_Value(ipUpdateCursor.FindField("DATA_WS_ID"), wsObj.ID);
                        ipUpdateCursor.UpdateRow(pCurrentRow);
                    }

                    Marshal.ReleaseComObject(ipUpdateCursor);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Points every job type at the migrated workspace by writing its ID to DEFAULT_DATA_WS_ID
        /// and -1 to CAN_CHANGE_DATA_WS. A failure on one row is ignored and the loop moves on, so
        /// some rows may be updated while others are not.
        /// </summary>
        static void UpdateDefaultJobTypeWS(WorkspaceObject wsObject, ITable jobTypesTable)
        {
            ICursor ipC = jobTypesTable.Update(null, false);
            IRow pCurrentRow = null;
            while ((pCurrentRow = ipC.NextRow()) != null)
            {
                try
                {
                    // Field positions come from the update cursor, so they match the row objects
                    // it returns.
                    pCurrentRow.set_Value(ipC.FindField("DEFAULT_DATA_WS_ID"), wsObject.ID);
                    pCurrentRow.set_Value(ipC.FindField("CAN_CHANGE_DATA_WS"), -1);
                    ipC.UpdateRow(pCurrentRow);
                }
                catch
                {
                }
            }

            Marshal.ReleaseComObject(ipC);
        }

        /// <summary>
        /// Rewrites every layer row so it refers to the migrated workspace. The qualified table
        /// name is split into database, owner and table parts, ALL_DBS is set to 0, and both MATCH_
        /// flags are set to -1. A row that fails, for example because its QUAL_TABLE_NAME is null,
        /// is skipped without logging.
        /// </summary>
        static void UpdateLayerInfo(WorkspaceObject wsObject, ITable layersTable, IWorkspace dataWS)
        {
            ICursor ipC = layersTable.Update(null, false);
            // The data workspace, not the repository workspace, provides the SQL syntax, so names
            // are parsed by the rules of the DBMS that holds the data.
            ISQLSyntax sqlSyntax = (ISQLSyntax)dataWS;
            IRow pCurrentRow = null;

            while ((pCurrentRow = ipC.NextRow()) != null)
            {
                try
                {
                    string qualTableName = (string)pCurrentRow.get_Value(ipC.FindField("QUAL_TABLE_NAME"));

                    string owner;
                    string database;
                    string tableName;
                    // ParseTableName fills whichever of the three parts the qualified name
                    // contains; parts it lacks come back empty and are written as they are.
                    sqlSyntax.ParseTableName(qualTableName, out database, out owner, out tableName);

                    pCurrentRow.set_Value(ipC.FindField("DATA_WS_ID"), wsObject.ID);
                    pCurrentRow.set_Value(ipC.FindField("ALL_DBS"), 0);
                    pCurrentRow.set_Value(ipC.FindField("TABLE_NAME"), tableName);
                    pCurrentRow.set_Value(ipC.FindField("TABLE_DATABASE"), database);
                    pCurrentRow.set_Value(ipC.FindField("TABLE_OWNER"), owner);
                    pCurrentRow.set_Value(ipC.FindField("MATCH_OWNER"), -1);
                    pCurrentRow.set_Value(ipC.FindField("MATCH_DATABASE"), -1);
                    ipC.UpdateRow(pCurrentRow);
                }
                catch
                {
                }
            }

            Marshal.ReleaseComObject(ipC);
        }

        /// <summary>
        /// Writes one DATABASES row from the workspace record, with booleans stored as 1 or 0. It
        /// then writes one LOGININFO row per login, all under the same DB_ID. The caller must have
        /// filled wsObject.ID, because it links the two tables.
        /// </summary>
        public static void CreateDatabaseRow(WorkspaceObject wsObject, ITable databasesTable, ITable loginInfoTable)
        {
            IRow pRow = databasesTable.CreateRow();
            pRow.set_Value(databasesTable.FindField("DB_ID"), wsObject.ID);
            pRow.set_Value(databasesTable.FindField("DB_NAME"), wsObject.Name);
            pRow.set_Value(databasesTable.FindField("SERVER"), wsObject.Server);
            pRow.set_Value(databasesTable.FindField("INSTANCE"), wsObject.Instance);
            pRow.set_Value(databasesTable.FindField("DBASE"), wsObject.Database);
            pRow.set_Value(databasesTable.FindField("VERSION"), wsObject.Version);
            pRow.set_Value(databasesTable.FindField("OS_AUTHENTICATION"), wsObject.OSAuthentication ? 1 : 0);
            pRow.set_Value(databasesTable.FindField("INDIVIDUAL_LOGINS"), wsObject.IndividualLogins ? 1 : 0);
            pRow.Store();

            IJTXBlobHelper2 jtxBlobHelper = new JTXBlobHelperClass();

            for (int i = 0; i < wsObject.Logins.Count; ++i)
            {
                IRow pLoginRow = loginInfoTable.CreateRow();
                pLoginRow.set_Value(loginInfoTable.FindField("DB_ID"), wsObject.ID);
                pLoginRow.set_Value(loginInfoTable.FindField("JTX_LOGIN"), wsObject.Logins[i].JTXUserName);

                // Empty or null user names and passwords are not written, so those columns keep
                // their default, for example for a login that uses OS authentication.
                if (!String.IsNullOrEmpty(wsObject.Logins[i].UserName))
                    pLoginRow.set_Value(loginInfoTable.FindField("USERNAME"), wsObject.Logins[i].UserName);

                if (!String.IsNullOrEmpty(wsObject.Logins[i].Password))
                    pLoginRow.set_Value(loginInfoTable.FindField("PASSWORD"), jtxBlobHelper.StringToStream2(wsObject.Logins[i].Password, false));

                pLoginRow.Store();
            }
        }
  
        /// <summary>
        /// Holds one login while UpdateConnectionInformation collects it. JTXUserName is "ALL" for
        /// the shared DATAUSER connection, or the user's name for an individual login. UserName and
        /// Password can be empty or null when the property set lacks them.
        /// </summary>
        internal class LoginObject
        {
            public string JTXUserName;
            public string UserName;
            public string Password;
        }

        /// <summary>
        /// Connection description collected from the old connection-information rows and written
        /// out by CreateDatabaseRow; ID is the GUID string that becomes DB_ID everywhere.
        /// </summary>
        public class WorkspaceObject
        {
            public string Name;
            public string ID;
            public string Server;
            public string Instance;
            public string Database;
            public string Version;
            public bool OSAuthentication;
            /// <summary>
            /// UpdateConnectionInformation assigns this flag in every branch that sets
            /// bConnInfoExists, so the default true never reaches the table through that path.
            /// </summary>
            public bool IndividualLogins = true;

            /// <summary>
            /// Starts empty and gains one entry per contributing connection row, duplicates
            /// included.
            /// </summary>
            public List<LoginObject> Logins = new List<LoginObject>();
        }

        /// <summary>
        /// Builds a login from a connection property set: USER goes to UserName, and the PASSWORD
        /// byte array is turned into text one byte per character. If PASSWORD is absent or not a
        /// byte array, the empty catch leaves Password null, and CreateDatabaseRow then does not
        /// write it.
        /// </summary>
        public static LoginObject GetLoginInfoFromPropSet(IPropertySet propSet, string userName)
        {
            LoginObject loginObj = new LoginObject();
            loginObj.JTXUserName = userName;
            loginObj.UserName = GetStringProp(propSet, "USER");

            try
            {
                byte[] passwordArr = (byte[])propSet.GetProperty("PASSWORD");
                string decoded = "";
                // Builds the string by repeated concatenation, one char per input byte, so the
                // result has exactly as many characters as the array has bytes.
                for (int i = 0; i < passwordArr.Length; ++i)
                {
                    // The addition is done in int before the char cast, so byte 0x60 gives 'a'
                    // (0x61) and byte 255 gives U+0100 rather than wrapping to 0.
                    char charToAdd = (char)(passwordArr[i] + 1); // decrypt
                    decoded += charToAdd;
                }

                loginObj.Password = decoded;
            }
            catch
            {
            }

            return loginObj;
        }

        /// <summary>
        /// Copies the basic connection properties; any that are missing become empty strings.
        /// OSAuthentication is true only when AUTHENTICATION_MODE is exactly "OSA", upper case.
        /// </summary>
        public static void SetBasicPropsFromPropSet(IPropertySet propSet, WorkspaceObject wsObj)
        {
            wsObj.Server = GetStringProp(propSet, "SERVER");
            wsObj.Instance = GetStringProp(propSet, "INSTANCE");
            wsObj.Database = GetStringProp(propSet, "DATABASE");
            wsObj.Version = GetStringProp(propSet, "VERSION");
            wsObj.OSAuthentication = GetStringProp(propSet, "AUTHENTICATION_MODE") == "OSA";
        }

        /// <summary>
        /// Returns "" when GetProperty throws or the value is not a string, so callers never see an
        /// exception from a missing property.
        /// </summary>
        static string GetStringProp(IPropertySet propSet, string name)
        {
            string strToRet = "";
            try
            {
                strToRet = (string)propSet.GetProperty(name);
            }
            catch
            {
            }

            return strToRet;
        }

        /// <summary>
        /// Rebuilds a property set from a persisted blob. The object must be an IMemoryBlobStream;
        /// DBNull or any other type makes the cast throw.
        /// </summary>
        public static IPropertySet PropSetFromObj(object obj)
        {
            IMemoryBlobStream blob = (IMemoryBlobStream)obj;

            IPropertySet pPropSet = new PropertySetClass();
            IPersistStream pPersistStream = (IPersistStream)pPropSet;

            // IPersistStream.Load reads the serialized property set from the blob into the empty
            // PropertySetClass created just above.
            pPersistStream.Load(blob);

            return pPropSet;
        }
        #endregion

        /// <summary>
        /// Inserts a privilege by name unless a row with that name exists. A new row's ID field is
        /// set to its OID, and the description of an existing privilege is not changed.
        /// </summary>
        public static void AddPrivilege(ITable ipTable, string strPrivName, string strPrivDescription)
        {
            IQueryFilter ipQF = new QueryFilterClass();
            ipQF.SubFields = "*";
            // Same literal pattern as AddActivityType: workspace literal marker, escaped name,
            // closing quote.
            ipQF.WhereClause = Constants.FIELD_JTX_PRIVILEGES_PRIV_NAME + "="
                + JTXUtilities.GetLiteralMarker(((IDataset)ipTable).Workspace)
                + EscapeLiteral(strPrivName)
                + "'";

            ICursor ipC = ipTable.Search(ipQF, true);
            if (ipC.NextRow() == null)
            {
                IRow ipRow = ipTable.CreateRow();

                ipRow.set_Value(ipTable.FindField(Constants.FIELD_JTX_PRIVILEGES_PRIV_ID), ipRow.OID);
                ipRow.set_Value(ipTable.FindField(Constants.FIELD_JTX_PRIVILEGES_PRIV_NAME), strPrivName);
                ipRow.set_Value(ipTable.FindField(Constants.FIELD_JTX_PRIVILEGES_PRIV_DESC), strPrivDescription);
                ipRow.Store();

                LogMessage("Privilege " + strPrivName + " added successfully");
            }
            else
            {
                LogMessage("Privilege " + strPrivName + " already exists");
            }

            Marshal.FinalReleaseComObject(ipC);
            ipC = null;
        }

        /// <summary>
        /// Adds a token parser by PROGID unless one exists. PARSE_ORDER is written only on insert,
        /// so an existing parser keeps its old order.
        /// </summary>
        public static void AddTokenParser(ITable ipTable, string strTokenParserProgID, int order)
        {
            IQueryFilter ipQF = new QueryFilterClass();
            ipQF.SubFields = "*";
            // Unlike the other lookups, this literal uses a plain quote and not the workspace
            // literal marker.
            ipQF.WhereClause = "PROGID='" + EscapeLiteral(strTokenParserProgID) + "'";

            ICursor ipC = ipTable.Search(ipQF, true);
            if (ipC.NextRow() == null)
            {
                IRow ipRow = ipTable.CreateRow();

                ipRow.set_Value(ipTable.FindField("PROGID"), strTokenParserProgID);
                ipRow.set_Value(ipTable.FindField("PARSE_ORDER"), order);
                ipRow.Store();

                LogMessage("Token Parser " + strTokenParserProgID + " added successfully");
            }
            else
            {
                LogMessage("Token Parser " + strTokenParserProgID + " already exists");
            }

            Marshal.FinalReleaseComObject(ipC);
            ipC = null;
        }

        #region Update Privilege Cross Reference table
        /// <summary>
        /// Converts the privilege cross-reference table from integer IDs to GUIDs. It builds
        /// ID-to-GUID maps from the privilege and group tables, then fills PRIV_UID and GROUP_UID
        /// on each cross-reference row that still lacks a privilege UID. A row whose privilege or
        /// group cannot be found is deleted. Finally the old ID columns are dropped, which also
        /// makes a second run return at the first check.
        /// </summary>
        public static void UpdatePrivXRefTable(ITable pPrivXRefTable, ITable pPrivTable, ITable pGroupTable)
        {
            LogMessage("Updating PrivXRefTable...");

            int iPrivIdFieldIndex = pPrivXRefTable.FindField(Constants.FIELD_JTX_PRIV_XREF_PRIV_ID);
            int iGroupIdFieldIndex = pPrivXRefTable.FindField(Constants.FIELD_JTX_PRIV_XREF_GROUP_ID);
            // Both old ID columns must exist; once a previous run has deleted them, the method
            // returns here without touching anything.
            if (iGroupIdFieldIndex < 0 || iPrivIdFieldIndex < 0)
                return;

            Dictionary<int, string> dictPrivToGuid = new Dictionary<int, string>();
            Dictionary<int, string> dictGroupToGuid = new Dictionary<int, string>();

            // Create a mapping from privilege ID to GUID
            ICursor ipPrivCur = pPrivTable.Search(null, false);
            ICursor ipGroupCur = pGroupTable.Search(null, false);
            IRow pCurrentRow = null;
            int privId;
            string privGuid;
            while ((pCurrentRow = ipPrivCur.NextRow()) != null)
            {
                // A null ID or GUID makes these casts throw, and a duplicate ID makes
                // Dictionary.Add throw; neither is caught, so the exception leaves the method
                // before any cross-reference row changes.
                privId = (int)pCurrentRow.get_Value(pCurrentRow.Fields.FindField(Constants.FIELD_JTX_PRIVILEGES_PRIV_ID));
                privGuid = (string)pCurrentRow.get_Value(pCurrentRow.Fields.FindField(Constants.FIELD_GENERAL_GUID));

                dictPrivToGuid.Add(privId, privGuid);
            }

            int groupId;
            string groupGuid;
            while ((pCurrentRow = ipGroupCur.NextRow()) != null)
            {
                groupId = (int)pCurrentRow.get_Value(pCurrentRow.Fields.FindField(Constants.FIELD_JTX_USER_GROUPS_GROUP_ID));
                groupGuid = (string)pCurrentRow.get_Value(pCurrentRow.Fields.FindField(Constants.FIELD_GENERAL_GUID));

                dictGroupToGuid.Add(groupId, groupGuid);
            }

            Marshal.ReleaseComObject(ipPrivCur);
            Marshal.ReleaseComObject(ipGroupCur);
            ipPrivCur = null;
            ipGroupCur = null;

            // Update the PrivXRef table
            IQueryFilter pQF = new QueryFilterClass();
            pQF.WhereClause = Constants.FIELD_JTX_PRIV_XREF_PRIV_UID + " is NULL OR "
                + Constants.FIELD_JTX_PRIV_XREF_PRIV_UID + " = ''";

            // Only rows with a null or empty PRIV_UID are visited; rows converted earlier keep
            // their values.
            ICursor pUpdateCursor = pPrivXRefTable.Update(pQF, false);
            while ((pCurrentRow = pUpdateCursor.NextRow()) != null)
            {
                privId = (int)pCurrentRow.get_Value(pCurrentRow.Fields.FindField(Constants.FIELD_JTX_PRIV_XREF_PRIV_ID));
                groupId = (int)pCurrentRow.get_Value(pCurrentRow.Fields.FindField(Constants.FIELD_JTX_PRIV_XREF_GROUP_ID));

                // For example, a row linking privilege 3 to group 7 is deleted when group 7 has no
                // entry in the group map, even if privilege 3 exists.
                if (!dictPrivToGuid.ContainsKey(privId) || !dictGroupToGuid.ContainsKey(groupId))
                {
                    pUpdateCursor.DeleteRow();
                    continue;
                }

                privGuid = dictPrivToGuid[privId];
                groupGuid = dictGroupToGuid[groupId];

                pCurrentRow.set_Value(pCurrentRow.Fields.FindField(Constants.FIELD_JTX_PRIV_XREF_PRIV_UID),
                    privGuid);
                pCurrentRow.set_Value(pCurrentRow.Fields.FindField(Constants.FIELD_JTX_PRIV_XREF_GROUP_UID),
                    groupGuid);
                pUpdateCursor.UpdateRow(pCurrentRow);

            }

            // Delete old fields
            IField pIdField = pPrivXRefTable.Fields.get_Field(pPrivXRefTable.FindField(Constants.FIELD_JTX_PRIV_XREF_PRIV_ID));
            // The old privilege ID column is removed first, and then the group ID column is looked
            // up again by name, because deleting a field can shift the positions of the others.
            pPrivXRefTable.DeleteField(pIdField);
            pIdField = pPrivXRefTable.Fields.get_Field(pPrivXRefTable.FindField(Constants.FIELD_JTX_PRIV_XREF_GROUP_ID));
            pPrivXRefTable.DeleteField(pIdField);

            Marshal.ReleaseComObject(pUpdateCursor);
            pUpdateCursor = null;

            LogMessage("Done updating PrivXRefTable");
        }
        #endregion

        #region Update Step Types Table
        /// <summary>
        /// Sets the supported-platform value to "all" on each step type where it is null. When the
        /// column does not exist, no rows change and the finished message is still logged. An error
        /// is logged and the method returns without the finished message.
        /// </summary>
        public static void UpdateStepTypesTable(ITable ipTable)
        {
            LogMessage("Updating the Step Types Table's 'Supported Platform' property...");
            try
            {
                int suppPlatformIndex = ipTable.FindField(Constants.FIELD_JTX_STEP_TYPE_PLATFORM);

                if (suppPlatformIndex >= 0)
                {
                    IQueryFilter pQF = new QueryFilterClass();
                    pQF.SubFields = "*";
                    pQF.WhereClause = Constants.FIELD_JTX_STEP_TYPE_PLATFORM + " IS NULL";

                    ICursor pUpdateCursor = ipTable.Update(pQF, false);
                    IRow pCurrentRow = null;
                    while ((pCurrentRow = pUpdateCursor.NextRow()) != null)
                    {
                        // Rows are written through the cursor's field position; the enum value is
                        // stored as its underlying number.
                        pCurrentRow.set_Value(suppPlatformIndex, jtxStepTypePlatform.jtxStepTypePlatformAll);
                        pUpdateCursor.UpdateRow(pCurrentRow);
                    }

                    Marshal.FinalReleaseComObject(pUpdateCursor);
                    pUpdateCursor = null;
                }
            }
            catch (Exception exc)
            {
                LogMessage("Failed updating the Step Types Table's 'Supported Platform' property: " + exc.Message);
                return;
            }

            LogMessage("Finished updating the Step Types Table's 'Supported Platform' property");
        }
        #endregion

        #region Update Job Types Table
        /// <summary>
        /// Runs two independent null-filling passes: CAN_CHANGE_DATA_WS becomes true and STATE
        /// becomes published. Each pass is skipped when its column is missing. If the first pass
        /// fails, the method returns after logging and the STATE pass is never attempted.
        /// </summary>
        public static void UpdateJobTypesTable(ITable ipTable)
        {
            int iFieldIndex = 0;
            IQueryFilter pQueryFilter = new QueryFilterClass();
            ICursor pUpdateCursor = null;
            IRow pCurrentRow = null;

            LogMessage("Updating the Job Types Table's 'Can Change Data Workspace' property...");
            try
            {
                iFieldIndex = ipTable.FindField(Constants.FIELD_JTX_JOB_TYPES_CAN_CHANGE_DATA_WS);

                if (iFieldIndex >= 0)
                {
                    pQueryFilter.SubFields = "*";
                    // The same filter object serves both passes; its where clause is simply
                    // replaced before the second one.
                    pQueryFilter.WhereClause = Constants.FIELD_JTX_JOB_TYPES_CAN_CHANGE_DATA_WS + " IS NULL";

                    pUpdateCursor = ipTable.Update(pQueryFilter, false);
                    pCurrentRow = null;
                    while ((pCurrentRow = pUpdateCursor.NextRow()) != null)
                    {
                        pCurrentRow.set_Value(iFieldIndex, true);
                        pUpdateCursor.UpdateRow(pCurrentRow);
                    }

                    Marshal.FinalReleaseComObject(pUpdateCursor);
                    pUpdateCursor = null;
                }
            }
            catch (Exception exc)
            {
                LogMessage("Failed updating the Job Types Table's 'Can Change Data Workspace' property: " + exc.Message);
                return;
            }

            LogMessage("Finished updating the Job Types Table's 'Can Change Data Workspace' property");

            // 'State' field
            LogMessage("Updating the Job Types Table's 'State' property...");
            try
            {
                iFieldIndex = ipTable.FindField(Constants.FIELD_JTX_JOB_TYPES_STATE);

                if (iFieldIndex >= 0)
                {
                    pQueryFilter.SubFields = "*";
                    pQueryFilter.WhereClause = Constants.FIELD_JTX_JOB_TYPES_STATE + " IS NULL";

                    pUpdateCursor = ipTable.Update(pQueryFilter, false);
                    pCurrentRow = null;
                    while ((pCurrentRow = pUpdateCursor.NextRow()) != null)
                    {
                        pCurrentRow.set_Value(iFieldIndex, jtxJobTypeState.jtxJTS_Published);
                        pUpdateCursor.UpdateRow(pCurrentRow);
                    }

                    Marshal.FinalReleaseComObject(pUpdateCursor);
                    pUpdateCursor = null;
                }
            }
            catch (Exception exc)
            {
                LogMessage("Failed updating the Job Types Table's 'State' property: " + exc.Message);
                return;
            }

            LogMessage("Finished updating the Job Types Table's 'State' property");
        }

        /// <summary>
        /// Lists every job type ID using a query definition that selects only the ID column. A null
        /// ID makes the int cast throw to the caller. The order is whatever the database returns.
        /// </summary>
        static List<int> GetJobTypeList(IWorkspace ipWS)
        {
            List<int> jtList = new List<int>();

            IFeatureWorkspace pWS = (IFeatureWorkspace)ipWS;
            IQueryDef pQD = pWS.CreateQueryDef();
            pQD.Tables = Constants.JTX_TABLE_JTX_JOB_TYPES_TABLE;
            pQD.SubFields = Constants.FIELD_JTX_JOB_TYPES_ID;

            ICursor pC = pQD.Evaluate();
            IRow pR = null;
            int index = pC.FindField(Constants.FIELD_JTX_JOB_TYPES_ID);

            while ((pR = pC.NextRow()) != null)
            {
                jtList.Add((int)pR.get_Value(index));
            }

            Marshal.ReleaseComObject(pC);
            pC = null;

            return jtList;
        }
        #endregion

        #region Update Query tables
        /// <summary>
        /// Sets EDIT_MODE to combined wherever it is null, in both the job query table and the
        /// report query table. A table without the column is skipped. An error on the first table
        /// stops the second as well, and is only logged.
        /// </summary>
        public static void UpdateQueryTables(ITable ipJobQueryTable, ITable ipReportQueryTable)
        {
            LogMessage("Updating the query tables...");

            ICursor pUpdateCursor = null;

            try
            {
                ITable[] tables = { ipJobQueryTable, ipReportQueryTable };

                IQueryFilter pQF = new QueryFilterClass();
                pQF.SubFields = "*";
                // One filter serves both tables, which works because the column has the same name
                // in each.
                pQF.WhereClause = Constants.FIELD_JTX_QUERY_EDIT_MODE + " IS NULL";

                foreach (var table in tables)
                {
                    int modeIndex = table.FindField(Constants.FIELD_JTX_QUERY_EDIT_MODE);

                    if (modeIndex >= 0)
                    {
                        pUpdateCursor = table.Update(pQF, false);
                        IRow pCurrentRow = null;
                        while ((pCurrentRow = pUpdateCursor.NextRow()) != null)
                        {
                            pCurrentRow.set_Value(modeIndex, jtxQueryEditMode.jtxQEM_Combined);
                            pUpdateCursor.UpdateRow(pCurrentRow);
                        }

                        Marshal.FinalReleaseComObject(pUpdateCursor);
                        pUpdateCursor = null;
                    }

                }

                LogMessage("Successfully updated the query tables");

            }
            catch (Exception exc)
            {
                LogMessage("Failed updating the query tables: " + exc.Message);
            }
            finally
            {
                // Cleans up a cursor left open when an exception stopped the loop; in the normal
                // path the variable is already null here.
                if (pUpdateCursor != null)
                {
                    Marshal.FinalReleaseComObject(pUpdateCursor);
                    pUpdateCursor = null;
                }
            }
        }
        #endregion

        #region Update JobTypeProperties
        /// <summary>
        /// Moves the EXTPROPTAB and LINKPROPTAB settings from the global properties table into one
        /// row per job type in the job type properties table. It first checks which of the two
        /// names the job type properties table already has. If either is missing it copies the
        /// values, inserts them for every job type, and then deletes both names from the global
        /// table. Errors are logged and stop the method.
        /// </summary>
        public static void UpdateJobTypePropertiesTable(IWorkspace ipWS, ITable ipPropTable, ITable ipJTPropTable)
        {
            LogMessage("Updating the job type properties table...");
            try
            {
                IFeatureWorkspace pWS = (IFeatureWorkspace)ipWS;
                IQueryDef pQD = pWS.CreateQueryDef();
                pQD.Tables = Constants.JTX_TABLE_JTX_JOB_TYPE_PROPERTIES;
                pQD.SubFields = Constants.FIELD_JTX_PROPERTIES_PROP_NAME;
                // The first query only checks which of the two names already exist in the job type
                // properties table; the values there are not read.
                pQD.WhereClause = Constants.FIELD_JTX_PROPERTIES_PROP_NAME + "='EXTPROPTAB' OR "
                    + Constants.FIELD_JTX_PROPERTIES_PROP_NAME + "='LINKPROPTAB'";

                ICursor pC = pQD.Evaluate();
                IRow pCurrentRow = null;
                bool valueExists = false;
                bool linkExists = false;
                int propNameIndex = pC.FindField(Constants.FIELD_JTX_PROPERTIES_PROP_NAME);

                while ((pCurrentRow = pC.NextRow()) != null)
                {
                    // Values are compared through ToString, so a null name becomes "" and matches
                    // neither flag.
                    if (pCurrentRow.get_Value(propNameIndex).ToString() == "EXTPROPTAB")
                        valueExists = true;
                    else if (pCurrentRow.get_Value(propNameIndex).ToString() == "LINKPROPTAB")
                        linkExists = true;
                }

                Marshal.FinalReleaseComObject(pC);
                pC = null;

                // When both names are present, nothing is copied and nothing is deleted, so a
                // second run only logs "Properties up-to-date".
                if (!valueExists || !linkExists)
                {
                    LogMessage("Copying properties...");
                    pQD.Tables = Constants.JTX_TABLE_JTX_PROPERTIES_TABLE;
                    pQD.SubFields = Constants.FIELD_JTX_PROPERTIES_PROP_NAME
                                    + "," + Constants.FIELD_JTX_PROPERTIES_VALUE;
                    // The where clause is rebuilt from empty. With only the link name missing it
                    // reads PROP_NAME='LINKPROPTAB'; with both missing it joins the two conditions
                    // with OR.
                    pQD.WhereClause = "";

                    if (!valueExists)
                        pQD.WhereClause += Constants.FIELD_JTX_PROPERTIES_PROP_NAME + "='EXTPROPTAB'";

                    if (!linkExists)
                    {
                        if (pQD.WhereClause.Length > 0)
                            pQD.WhereClause += " OR ";

                        pQD.WhereClause += Constants.FIELD_JTX_PROPERTIES_PROP_NAME + "='LINKPROPTAB'";
                    }

                    pC = pQD.Evaluate();
                    propNameIndex = pC.FindField(Constants.FIELD_JTX_PROPERTIES_PROP_NAME);
                    int valueIndex = pC.FindField(Constants.FIELD_JTX_PROPERTIES_VALUE);
                    Dictionary<string, string> propToVal = new Dictionary<string, string>();
                    string property, value;
                    while ((pCurrentRow = pC.NextRow()) != null)
                    {
                        property = pCurrentRow.get_Value(propNameIndex).ToString();
                        value = pCurrentRow.get_Value(valueIndex).ToString();

                        // A null value also lands here, because DBNull.ToString() returns "", and
                        // gets the default label for its name.
                        if (string.IsNullOrEmpty(value))
                        {
                            if (property == "EXTPROPTAB")
                                value = "Extended Properties";
                            else if (property == "LINKPROPTAB")
                                value = "Linked Properties";
                        }

                        // A property name that appears twice in the global table makes Add throw;
                        // the outer catch logs it and nothing is inserted or deleted.
                        propToVal.Add(property, value);
                    }

                    // Defaults are added only when the query found no rows at all. When both names
                    // are missing but only EXTPROPTAB exists in the global table, LINKPROPTAB is
                    // not inserted.
                    if (propToVal.Count == 0)
                    {
                        if (!valueExists)
                            propToVal.Add("EXTPROPTAB", "Extended Properties");
                        if (!linkExists)
                            propToVal.Add("LINKPROPTAB", "Linked Properties");
                    }

                    // A buffered insert cursor holds rows until Flush. The single row buffer is
                    // reused, with all three columns set again before each InsertRow.
                    ICursor pInsCursor = ipJTPropTable.Insert(true);
                    IRowBuffer pRowBuffer = ipJTPropTable.CreateRowBuffer();
                    // create the link and extended properties in the new
                    // table for all the job types
                    List<int> jtList = GetJobTypeList(ipWS);

                    // Inserts one row per job type for each property. For example, 3 job types and
                    // 2 properties give 6 rows.
                    foreach (int jt in jtList)
                    {
                        foreach (var pvPair in propToVal)
                        {
                            pRowBuffer.set_Value(pInsCursor.FindField(Constants.FIELD_JTX_JOB_TYPES_ID), jt);
                            pRowBuffer.set_Value(pInsCursor.FindField(Constants.FIELD_JTX_PROPERTIES_PROP_NAME), pvPair.Key);
                            pRowBuffer.set_Value(pInsCursor.FindField(Constants.FIELD_JTX_PROPERTIES_VALUE), pvPair.Value);
                            pInsCursor.InsertRow(pRowBuffer);
                        }
                    }

                    pInsCursor.Flush();
                    Marshal.FinalReleaseComObject(pC);
                    Marshal.FinalReleaseComObject(pInsCursor);
                    pC = null;
                    pInsCursor = null;

                    // delete the old properties
                    IQueryFilter pQF = new QueryFilterClass();
                    pQF.WhereClause = Constants.FIELD_JTX_PROPERTIES_PROP_NAME
                   + "='EXTPROPTAB' OR "
                        + Constants.FIELD_JTX_PROPERTIES_PROP_NAME
                        + "='LINKPROPTAB'";
                    // Both names are removed from the global table whichever of them were copied,
                    // so a value for a name that already existed per job type is not kept in the
                    // global table.
                    ipPropTable.DeleteSearchedRows(pQF);
                }

                LogMessage("Properties up-to-date");

            }
            catch (Exception exc)
            {
                LogMessage("Failed updating the job type properties table: " + exc.Message);
                return;
            }

            LogMessage("Finished updating the job type properties table");
        }
        #endregion

        #region Update Properties
        /// <summary>
        /// Makes sure five settings rows exist, inserting defaults for any that are absent. It also
        /// converts a legacy TRUE or FALSE value of AOIOVERLAP to the words allow or disallow.
        /// AOIOVERLAP itself is never inserted when absent. Any error is logged and ends the
        /// method.
        /// </summary>
        public static void UpdatePropertiesTable(ITable ipTable)
        {
            LogMessage("Updating the properties table...");
            try
            {
                // Check for 'CONFIRMPROCEDURALCHECK', 'AUTOCLOSEJOB', 'REQUIREPROCEDURALCHECKSTART', 'AOISELECTIONCOLOR', 
                // 'AOIOVERLAP' and 'SHOWSTEPDESCTAB'
                IQueryFilter pQF = new QueryFilterClass();
                pQF.SubFields = "*";
                pQF.WhereClause = Constants.FIELD_JTX_PROPERTIES_PROP_NAME + "='CONFIRMPROCEDURALCHECK' OR "
                    + Constants.FIELD_JTX_PROPERTIES_PROP_NAME + "='AUTOCLOSEJOB' OR "
                    + Constants.FIELD_JTX_PROPERTIES_PROP_NAME + "='AOISELECTIONCOLOR' OR "
                    + Constants.FIELD_JTX_PROPERTIES_PROP_NAME + "='AOIOVERLAP' OR "
                    + Constants.FIELD_JTX_PROPERTIES_PROP_NAME + "='REQUIREPROCEDURALCHECKSTART' OR "
                    + Constants.FIELD_JTX_PROPERTIES_PROP_NAME + "='SHOWSTEPDESCTAB'";

                bool bConfirmProceduralCheckExists = false;
                bool bAutoCloseJobExists = false;
                bool bAOISelectionColorExists = false;
                bool bRequireProceduralCheckStartExists = false;
                bool bShowStepDescTabExists = false;
                // A recycling cursor suffices because each row is read once and only flags are
                // kept.
                ICursor pCursor = ipTable.Search(pQF, true);
                int propNameIndex = pCursor.FindField(Constants.FIELD_JTX_PROPERTIES_PROP_NAME);
                int valueIndex = ipTable.FindField(Constants.FIELD_JTX_PROPERTIES_VALUE);
                aoiOverlapType aoiOverlap = aoiOverlapType.defined;
                IRow pCurRow = null;
                while ((pCurRow = pCursor.NextRow()) != null)
                {
                    object propNameObj = pCurRow.get_Value(propNameIndex);
                    // Rows with a null name are ignored and never count as an existing setting.
                    if (propNameObj == System.DBNull.Value)
                        continue;

                    string propName = (string)propNameObj;
                    if (propName == "CONFIRMPROCEDURALCHECK")
                        bConfirmProceduralCheckExists = true;
                    else if (propName == "AUTOCLOSEJOB")
                        bAutoCloseJobExists = true;
                    else if (propName == "AOISELECTIONCOLOR")
                        bAOISelectionColorExists = true;
                    else if (propName == "REQUIREPROCEDURALCHECKSTART")
                        bRequireProceduralCheckStartExists = true;
                    else if (propName == "AOIOVERLAP")
                    {
                        // A null AOIOVERLAP value makes this cast throw, and the outer catch then
                        // ends the whole method, including the inserts.
                        string value = (string)pCurRow.get_Value(valueIndex);
                        // Only the exact strings TRUE and FALSE are converted. A value already
                        // written as "allow" or "disallow" leaves aoiOverlap at defined, so a
                        // rerun makes no change.
                        if (value == "TRUE" || value == "FALSE")
                        {
                            aoiOverlap = value == "TRUE" ? aoiOverlapType.allow : aoiOverlapType.disallow;
                        }
                    }
                    else if (propName == "SHOWSTEPDESCTAB")
                        bShowStepDescTabExists = true;
                }

                if (!bConfirmProceduralCheckExists || !bAutoCloseJobExists || !bAOISelectionColorExists
                    || !bRequireProceduralCheckStartExists || !bShowStepDescTabExists)
                {

                    // One buffer is reused for all inserts; each insert sets both name and value
                    // before InsertRow, so no column carries over from the previous row.
                    IRowBuffer pRowBuffer = ipTable.CreateRowBuffer();
                    ICursor pInsCursor = ipTable.Insert(true);
                    if (!bConfirmProceduralCheckExists)
                    {
                        // insert it as false (keeps with the old checkbox being unchecked..)
                        pRowBuffer.set_Value(propNameIndex, "CONFIRMPROCEDURALCHECK");
                        pRowBuffer.set_Value(valueIndex, "FALSE");
                        pInsCursor.InsertRow(pRowBuffer);
                    }

                    if (!bAutoCloseJobExists)
                    {
                        // insert it as true (keeps with the old checkbox being checked..)
                        pRowBuffer.set_Value(propNameIndex, "AUTOCLOSEJOB");
                        pRowBuffer.set_Value(valueIndex, "TRUE");
                        pInsCursor.InsertRow(pRowBuffer);
                    }

                    if (!bAOISelectionColorExists)
                    {
                        // insert it with the default AOI selection color
                        pRowBuffer.set_Value(propNameIndex, "AOISELECTIONCOLOR");
                        pRowBuffer.set_Value(valueIndex, 255);
                        pInsCursor.InsertRow(pRowBuffer);
                    }

                    if (!bRequireProceduralCheckStartExists)
                    {
                        pRowBuffer.set_Value(propNameIndex, "REQUIREPROCEDURALCHECKSTART");
                        pRowBuffer.set_Value(valueIndex, "FALSE");
                        pInsCursor.InsertRow(pRowBuffer);
                    }

                    if (!bShowStepDescTabExists)
                    {
                        pRowBuffer.set_Value(propNameIndex, "SHOWSTEPDESCTAB");
                        pRowBuffer.set_Value(valueIndex, "TRUE");
                        pInsCursor.InsertRow(pRowBuffer);
                    }

                    pInsCursor.Flush();
                    Marshal.FinalReleaseComObject(pInsCursor);
                    pInsCursor = null;
                }

                Marshal.FinalReleaseComObject(pCursor);
                pCursor = null;

                // Update the value of AOIOVERLAP
                // Due to how this property was being set during the old install..it could be TRUE or FALSE
                // I need to update it to the new overlap type values
                if (aoiOverlap != aoiOverlapType.defined)
                {
                    // The filter is reused with a new where clause, and only the first AOIOVERLAP
                    // row the update cursor returns is rewritten.
                    pQF.WhereClause = Constants.FIELD_JTX_PROPERTIES_PROP_NAME + "='AOIOVERLAP'";
                    pCursor = ipTable.Update(pQF, false);
                    if ((pCurRow = pCursor.NextRow()) != null)
                    {
                        // Only allow and disallow can reach this switch, because the enclosing
                        // check excludes defined.
                        switch (aoiOverlap)
                        {
                            case aoiOverlapType.allow:
                                pCurRow.set_Value(valueIndex, "allow");
                                break;
                            case aoiOverlapType.disallow:
                                pCurRow.set_Value(valueIndex, "disallow");
                                break;
                        }

                        pCursor.UpdateRow(pCurRow);
                    }

                    Marshal.FinalReleaseComObject(pCursor);
                    pCursor = null;
                }
            }
            catch (Exception exc)
            {
                LogMessage("Failed updating the properties table: " + exc.Message);
                return;
            }

            LogMessage("Finished updating the properties table");
        }

        /// <summary>
        /// Result of reading the legacy AOIOVERLAP value. defined means it was not converted, and
        /// UpdatePropertiesTable only ever sets allow or disallow.
        /// </summary>
        enum aoiOverlapType
        {
            defined = 0,
            allow = 1,
            disallow = 2,
            disallowjobtype = 3
        }
        #endregion

        #region Update DBSchema
        /// <summary>
        /// Writes the schema major and minor version and the repository name into the first row of
        /// the schema table. When the table is empty it creates that row and gives it a new DB_UID
        /// GUID. If either version column is missing, it logs which one and returns without calling
        /// Store, so a newly created row is not saved.
        /// </summary>
        public static void UpdateDBSchemaVersion(ITable pDBSchemaTable, int iMajorVersion, int iMinorVersion,
            string strRepositoryName)
        {
            LogMessage("Updating the DB Schema table...");
            ICursor pCursor = null;
            try
            {

                pCursor = pDBSchemaTable.Search(null, false);
                IRow pCurRow = pCursor.NextRow();

                if (pCurRow == null)
                {
                    pCurRow = pDBSchemaTable.CreateRow();
                    Guid guid = Guid.NewGuid();
                    pCurRow.set_Value(pCurRow.Fields.FindField(Constants.FIELD_JTX_DATABASE_SCHEMA_DB_UID),
                        guid.ToString("b"));
                }

                int iMajorVersionIndex = pCurRow.Fields.FindField(Constants.FIELD_JTX_DATABASE_SCHEMA_MAJOR_VERSION);
                int iMinorVersionIndex = pCurRow.Fields.FindField(Constants.FIELD_JTX_DATABASE_SCHEMA_MINOR_VERSION);
                int iRepositoryNameIndex = pCurRow.Fields.FindField(Constants.FIELD_JTX_DATABASE_SCHEMA_NAME);

                if (iMajorVersionIndex >= 0 && iMinorVersionIndex >= 0)
                {
                    pCurRow.set_Value(iMajorVersionIndex, iMajorVersion);
                    pCurRow.set_Value(iMinorVersionIndex, iMinorVersion);
                    // The repository-name column position is not checked; if the column is
                    // missing, set_Value throws and the outer catch logs the failure.
                    pCurRow.set_Value(iRepositoryNameIndex, strRepositoryName);
                    pCurRow.Store();
                }
                else
                {
                    if (iMajorVersionIndex < 0)
                        LogMessage("Failed updating the DB Schema table: Unable to find field index" +
                                    " for 'Major Version' field");
                    else
                        LogMessage("Failed updating the DB Schema table: Unable to find field index" +
                                    " for 'Minor Version' field");

                    return;
                }

                // Nulling the variable after release keeps the finally block from releasing it a
                // second time; on early returns and exceptions the finally block does the release.
                Marshal.ReleaseComObject(pCursor);
                pCursor = null;
            }
            catch (Exception exc)
            {
                LogMessage("Failed updating the DB Schema table: " + exc.Message);
                return;
            }
            finally
            {
                if (pCursor != null)
                {
                    Marshal.ReleaseComObject(pCursor);
                    pCursor = null;
                }
            }

            LogMessage("Finished Updating the DB Schema table");
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Process-wide message list; it only grows until ClearLog and is not touched by WriteLog.
        /// </summary>
        static List<string> m_strLogMessages = new List<string>();

        public static void ClearLog()
        {
            m_strLogMessages.Clear();
        }

        public static void LogMessage(string strMessage)
        {
            m_strLogMessages.Add(strMessage);
        }

        /// <summary>
        /// Appends all buffered messages to the named file. It does nothing for a null or empty
        /// name, and the buffer is not cleared afterwards, so writing twice repeats earlier
        /// messages.
        /// </summary>
        public static void WriteLog(string strFileName)
        {
            if (!String.IsNullOrEmpty(strFileName))
            {
                using (StreamWriter sw = new StreamWriter(strFileName, true))
                {
                    foreach (string strLog in m_strLogMessages)
                    {
                        sw.WriteLine(strLog);
                    }

                    sw.Close();
                }
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a SQL string literal. For example, it's
        /// becomes it''s; null passes through unchanged.
        /// </summary>
        static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// True only when the settings row for the user-domain property has VALUE equal to TRUE in
        /// any letter case. No row, a null value or any error gives false.
        /// </summary>
        static bool UsingDomain(ITable settingsTable)
        {
            IQueryFilter pQF = new QueryFilterClass();
            pQF.WhereClause = "UPPER(PROP_NAME) = '" + Constants.JTX_PROPERTY_USE_USER_DOMAIN + "'";
            ICursor pQueryCursor = null;

            try
            {
                // Search with recycling off, so the fetched row stays valid on its own; the
                // finally block releases the cursor on every path, including the early return.
                pQueryCursor = settingsTable.Search(pQF, false);

                IRow pCurrentRow = pQueryCursor.NextRow();

                if (pCurrentRow != null)
                {
                    string strValue = (string)pCurrentRow.get_Value(pCurrentRow.Fields.FindField("VALUE"));

                    if (strValue.ToUpper() == "TRUE")
                    {
                        return true;
                    }
                }
            }
            catch
            {
                // this property is new, and a new install wont have it
            }
            finally
            {
                if (pQueryCursor != null)
                {
                    Marshal.ReleaseComObject(pQueryCursor);
                }
            }

            return false;
        }

        /// <summary>
        /// Replaces IDs in one integer column using the map. For example, with {5→12}, a row
        /// holding 5 becomes 12 and a row holding 6 is left alone. Each row is read once, so a new
        /// value that happens to be another old key is not mapped again. A null value makes the
        /// cast throw; the cursor is still released, but the exception is not caught.
        /// </summary>
        static void UpdateTableIDs(ITable table, string field, Dictionary<int, int> xref)
        {
            ICursor jobTypeCursor = null;
            try
            {
                jobTypeCursor = table.Update(null, false);
                IRow row = null;
                while ((row = jobTypeCursor.NextRow()) != null)
                {
                    int jobTypeID = (int)row.get_Value(row.Fields.FindField(field));
                    if (xref.ContainsKey(jobTypeID))
                    {
                        row.set_Value(row.Fields.FindField(field), xref[jobTypeID]);
                        jobTypeCursor.UpdateRow(row);
                    }
                }
            }
            finally
            {
                if (jobTypeCursor != null)
                {
                    Marshal.ReleaseComObject(jobTypeCursor);
                }
            }
        }

        /// <summary>
        /// Turns each old job type that has no WORKFLOW_GUID into a job type linked to its own new
        /// workflow row. The workflow copies the job type's name, description and category and gets
        /// a new GUID, which is written back to the job type. After all job types are done, the job
        /// type IDs in the step, step cross-reference and blob tables are replaced by the new
        /// workflow IDs. Errors in the first phase are logged with their stack trace and rethrown,
        /// and then no remapping takes place.
        /// </summary>
        public static void MakeWorkflowsStandalone(
            ITable jobTypesTable,
            ITable workflowsTable,
            ITable jobTypeStepTable,
            ITable jobTypeStepXREFTable,
            ITable jobTypeBLOBTable)
        {
            LogMessage("PostInstallation: Making old-style JobType Workflows stand alone..");

            IQueryFilter pQF = new QueryFilterClass();
            // Only job types that have no workflow GUID yet are visited, so already-converted job
            // types are not given a second workflow.
            pQF.WhereClause = "WORKFLOW_GUID IS NULL OR WORKFLOW_GUID = ''";

            ICursor pUpdateCursor = null;
            ICursor pInsertCursor = null;
            Dictionary<int, int> jobTypeWorkflow = new Dictionary<int, int>();

            try
            {
                pUpdateCursor = jobTypesTable.Update(pQF, false);
                IRow pCurrentRow = null;
                while ((pCurrentRow = pUpdateCursor.NextRow()) != null)
                {
                    LogMessage("Found an old-style JobType with workflow, retrieving its JobTypeID...");
                    int jobTypeIDIndex = pCurrentRow.Fields.FindField("JOB_TYPE_ID");
                    object jobTypeIDObj = pCurrentRow.get_Value(jobTypeIDIndex);

                    // A job type with a null ID cannot be mapped to a workflow, so its row is
                    // deleted and not converted.
                    if (jobTypeIDObj == System.DBNull.Value)
                    {
                        LogMessage("Deleting an old-stype JobType with OID = " + pCurrentRow.OID
                            + " because it has a null JobTypeID..");
                        pCurrentRow.Delete();
                        continue;
                    }

                    int jobTypeID = (int)jobTypeIDObj;

                    LogMessage("Processing old-style workflow of JobType " + jobTypeID);

                    // make a new workflow with the same properties as the job type..
                    IRow newWorkflow = workflowsTable.CreateRow();
                    // WORKFLOW_ID copies the OID that CreateRow assigned, so the two are equal for
                    // these rows.
                    newWorkflow.set_Value(workflowsTable.FindField("WORKFLOW_ID"), newWorkflow.OID);
                    newWorkflow.set_Value(workflowsTable.FindField("WORKFLOW_NAME"),
                        pCurrentRow.get_Value(pCurrentRow.Fields.FindField("JOB_TYPE_NAME")));
                    newWorkflow.set_Value(workflowsTable.FindField("WORKFLOW_DESCRIPTION"),
                        pCurrentRow.get_Value(pCurrentRow.Fields.FindField("DESCRIPTION")));
                    newWorkflow.set_Value(workflowsTable.FindField("WORKFLOW_CATEGORY"),
                        pCurrentRow.get_Value(pCurrentRow.Fields.FindField("CATEGORY")));

                    // generate the guid..
                    string guid = Guid.NewGuid().ToString("b");
                    newWorkflow.set_Value(workflowsTable.FindField("OBJECT_GUID"), guid);
                    // Modification time is stored in UTC.
                    newWorkflow.set_Value(workflowsTable.FindField("OBJECT_MODIFIED"),
                        DateTime.Now.ToUniversalTime());
                    newWorkflow.Store();
                    LogMessage("Created a new Workflow record with ID = "
                        + newWorkflow.OID + ", GUID = " + guid);

                    // update the job type with the workflow guid..
                    pCurrentRow.set_Value(pCurrentRow.Fields.FindField("WORKFLOW_GUID"), guid);
                    // The GUID is written back through the update cursor, so this job type no
                    // longer matches the filter in a later run.
                    pUpdateCursor.UpdateRow(pCurrentRow);
                    LogMessage("Updated JobType " + jobTypeID + " with the new workflow GUID..");

                    int newWorkflowID = newWorkflow.OID;
                    // Records job type ID to workflow OID for the remapping below; two job types
                    // with the same ID make Add throw, and that is logged and rethrown.
                    jobTypeWorkflow.Add(jobTypeID, newWorkflowID);
                    LogMessage("JobType " + jobTypeID + " now uses workflow " + newWorkflowID);
                }
            }
            catch (Exception exc)
            {
                LogMessage("MakeWorkflowsStandalone caught exception: " + exc.Message
                    + ", with StackTrace: " + exc.StackTrace);

                // pass the exception up..
                throw exc;
            }
            finally
            {
                if (pUpdateCursor != null)
                {
                    Marshal.ReleaseComObject(pUpdateCursor);
                }

                if (pInsertCursor != null)
                {
                    Marshal.ReleaseComObject(pInsertCursor);
                }
            }

            LogMessage("Updating JobTypeSteps table with the new standalone workflows..");
            // The remapping runs only after every workflow exists. The blob table keys on
            // JOBTYPEID, while the other two tables use JOB_TYPE_ID.
            UpdateTableIDs(jobTypeStepTable, "JOB_TYPE_ID", jobTypeWorkflow);

            LogMessage("Updating JobTypeStepXREF table with the new standalone workflows..");
            UpdateTableIDs(jobTypeStepXREFTable, "JOB_TYPE_ID", jobTypeWorkflow);

            LogMessage("Updating JobTypeBlob table with the new standalone workflows..");
            UpdateTableIDs(jobTypeBLOBTable, "JOBTYPEID", jobTypeWorkflow);

            LogMessage("Finished making workflows standalone..");
        }

        public static void AddCurrentUserAsAdmin(ITable settingsTable, ITable userTable)
        {
            LogMessage("Adding current user " + Environment.UserName + " as WMX admin user..");

            string userName = Environment.UserName;
            string literalUserName = null;
            bool usingDomain = false;

            if (UsingDomain(settingsTable))
            {
                string seperator = "\\";
                userName = Environment.UserDomainName + seperator + userName;
                usingDomain = true;

                IWorkspace ipWS = ((IDataset)userTable).Workspace;
                IDatabaseConnectionInfo2 ipDBConInfo = (IDatabaseConnectionInfo2)ipWS;
                if (ipDBConInfo != null)
                {
                    esriConnectionDBMS dbType = ipDBConInfo.ConnectionDBMS;
                    if (dbType == esriConnectionDBMS.esriDBMS_PostgreSQL)
                    {
                        literalUserName = userName.Replace(seperator, "\\\\");
                    }
                }
            }

            string upperCaseName = userName.ToUpper();
            IQueryFilter pQF = new QueryFilterClass();
            // Both candidates are upper-cased and escaped and matched against UPPER(USERNAME), so
            // case differences in the stored login do not create a second user.
            string where = "UPPER(USERNAME) IN (" +
                JTXUtilities.GetLiteralMarker(((IDataset)userTable).Workspace) +
                EscapeLiteral(upperCaseName);

            if (literalUserName != null)
            {
                where += "'," + JTXUtilities.GetLiteralMarker(((IDataset)userTable).Workspace) +
                    EscapeLiteral(literalUserName.ToUpper());
            }

            where += "')";

            pQF.WhereClause = where;

            ICursor pQueryCursor = null;
            IRow pCurrentRow = null;

            try
            {
                // The cursor is non-recycling, so the fetched row stays usable after the cursor is
                // released in finally. If the search throws, pCurrentRow stays null and a new user
                // row is created below.
                pQueryCursor = userTable.Search(pQF, false);
                pCurrentRow = pQueryCursor.NextRow();

            }
            catch (Exception exc)
            {
                LogMessage("Failed adding the administrator user: " + exc.Message);
            }
            finally
            {
                if (pQueryCursor != null)
                {
                    Marshal.ReleaseComObject(pQueryCursor);
                }
            }

            if (pCurrentRow == null)
            {
                // create an administrator account using the current users login name..
                string firstName = Properties.Resources.PostInstallUserFirstName;
                string lastName = Properties.Resources.PostInstallUserLastName;
                string fullName = Properties.Resources.PostInstallUserFullName;

                if (usingDomain)
                {
                    firstName = Properties.Resources.PostInstallDomainUserFirstName;
                    lastName = Properties.Resources.PostInstallDomainUserLastName;
                    fullName = Properties.Resources.PostInstallDomainUserFullName;
                }

                string counterStr = "";
                // Looks for a free full name: i=0 tries the name as it is, then 1, 2 and so on up
                // to 999. If all 1000 are taken, the loop ends with counterStr "999", which is
                // used anyway.
                for (int i = 0; i < 1000; i++)
                {
                    counterStr = i == 0 ? "" : i.ToString();

                    // The counter is appended after the escaped name and before the closing quote,
                    // so it becomes part of the compared literal.
                    pQF.WhereClause = "UPPER(FULL_NAME) = " +
                        JTXUtilities.GetLiteralMarker(((IDataset)userTable).Workspace) +
                        EscapeLiteral(fullName.ToUpper()) + counterStr +
                        "'";

                    if (userTable.RowCount(pQF) == 0)
                    {
                        break;
                    }
                }

                // create a new row..
                pCurrentRow = userTable.CreateRow();
                pCurrentRow.set_Value(pCurrentRow.Fields.FindField("USERNAME"), userName);
                pCurrentRow.set_Value(pCurrentRow.Fields.FindField("FIRST_NAME"), firstName);
                // The same suffix goes on the last and full names but not the first name, so the
                // new full name matches the free name found above.
                pCurrentRow.set_Value(pCurrentRow.Fields.FindField("LAST_NAME"), lastName + counterStr);
                pCurrentRow.set_Value(pCurrentRow.Fields.FindField("FULL_NAME"), fullName + counterStr);
                pCurrentRow.set_Value(pCurrentRow.Fields.FindField("OBJECT_GUID"),
                    Guid.NewGuid().ToString("b"));
            }

            // Runs for both an existing and a newly created row; an existing user's names are kept
            // and only IS_ADMIN and the time change.
            pCurrentRow.set_Value(pCurrentRow.Fields.FindField("OBJECT_MODIFIED"),
                DateTime.Now.ToUniversalTime());
            pCurrentRow.set_Value(pCurrentRow.Fields.FindField("IS_ADMIN"), true);
            pCurrentRow.Store();

            LogMessage("Finished adding current user " + Environment.UserName + " as WMX admin user..");
        }

        /// <summary>
        /// Converts the map-view map kept in JOBTYPEMAPS under JOB_TYPE_ID -1 into a map row in
        /// JTX_MAPS. The stored map is written to a temporary .mxd file in the jobs directory and
        /// read back as a blob. The new map's GUID is saved in the properties table as
        /// MAPVIEW_MAP_GUID, and the old rows are then deleted. Errors are logged and not thrown,
        /// and the temporary file is deleted at the end either way.
        /// </summary>
        public static void UpdateMapViewMap(IWorkspace ipWS, 
            ITable ipJobTypeMapTable, 
            ITable ipPropertiesTable, 
            ITable ipJTXMapTable)
        {
            LogMessage("PostInstallation: Updating map view map..");
            ICursor ipC = null;
            IRow pR = null;

            IQueryFilter pQF = new QueryFilterClass();
            // the map view map had an old purpose field value of -1
            pQF.WhereClause = "JOB_TYPE_ID=-1";

            // fields in JOBTYPEMAPS
            string jt_mapView_mxdFieldName = "MAP_DOC";
            // Field positions are looked up once and reused; a missing field gives -1, and writing
            // to -1 later throws into the catch below.
            int jt_mapView_mxdFieldIdx = ipJobTypeMapTable.FindField(jt_mapView_mxdFieldName);

            // properties..
            int properties_nameIdx = ipPropertiesTable.FindField(Constants.FIELD_JTX_PROPERTIES_PROP_NAME);
            int properties_valueIdx = ipPropertiesTable.FindField(Constants.FIELD_JTX_PROPERTIES_VALUE);

            // fields in JTX_MAPS
            string jtx_map_IDField = "MAP_ID";
            string jtx_map_NameField = "MAP_NAME";
            string jtx_map_MXDField = "MAP_DOC";
            string jtx_map_DescriptionField = "MAP_DESCRIPTION";
            string page_layout_only_field = "PAGE_LAYOUT_ONLY";

            int jtx_map_IDIdx = ipJTXMapTable.FindField(jtx_map_IDField);
            int jtx_map_NameIdx = ipJTXMapTable.FindField(jtx_map_NameField);
            int jtx_map_MXDIdx = ipJTXMapTable.FindField(jtx_map_MXDField);
            int jtx_map_DescIdx = ipJTXMapTable.FindField(jtx_map_DescriptionField);
            int jtx_map_GUIDIdx = ipJTXMapTable.FindField(Constants.FIELD_GENERAL_GUID);
            int jtx_map_ModifiedIdx = ipJTXMapTable.FindField(Constants.FIELD_GENERAL_MODIFIED);
            int page_layout_only_idx = ipJTXMapTable.FindField(page_layout_only_field);

            // output directory..
            string jobDirectory = JTXUtilities.GetJTXJobsDirectory();

            string tempMapFile = null;
            try
            {
                ipC = ipJobTypeMapTable.Update(pQF, false);
                // These early returns still run the finally block, but skip the finished log
                // message; with no -1 row there is nothing to convert.
                if (ipC == null)
                    return;

                pR = ipC.NextRow();
                if (pR == null)
                    return;

                string mapName = "MapViewMap_Generated";
                string mapDescription = Properties.Resources.ImportedMapDescription;
                // The temporary file always has the same name, MapViewMap_Generated.mxd, in the
                // jobs directory.
                string mapNameMXD = mapName + ".mxd";

                tempMapFile = System.IO.Path.Combine(jobDirectory, mapNameMXD);

                // update the JTXMAPS..
                IRow jtx_map_row = ipJTXMapTable.CreateRow();
                jtx_map_row.set_Value(jtx_map_IDIdx, jtx_map_row.OID);
                jtx_map_row.set_Value(jtx_map_NameIdx, mapName);
                jtx_map_row.set_Value(jtx_map_DescIdx, mapDescription);

                // write the map doc..
                object oMap = pR.get_Value(jt_mapView_mxdFieldIdx);
                
                // A value that is not a blob, such as DBNull, skips the document step; the map row
                // is still created, just without a document.
                if (oMap is IMemoryBlobStream)
                {
                    IMemoryBlobStream oMapBlob = (IMemoryBlobStream)oMap;
                    IObjectStream os = new ObjectStreamClass();
                    os.Stream = oMapBlob;

                    // The map is deserialized from the blob through an object stream. It then
                    // becomes the contents of a new map document, which is saved and closed so the
                    // file is complete before LoadFromFile reads it.
                    IMap pMap = new MapClass();
                    IPersistStream pMapPersist = (IPersistStream)pMap;
                    pMapPersist.Load(os);

                    IMxdContents pMxdContents = (IMxdContents)pMap;
                    // An older file with the same name is removed so New starts from an empty
                    // document.
                    if (System.IO.File.Exists(tempMapFile))
                        System.IO.File.Delete(tempMapFile);

                    IMapDocument pMapDoc = new MapDocumentClass();
                    pMapDoc.New(tempMapFile);
                    pMapDoc.ReplaceContents(pMxdContents);
                    pMapDoc.Save(false, false);
                    pMapDoc.Close();
                    pMapDoc = null;

                    // now read it back into a blob..
                    IMemoryBlobStream pBlobStream = new MemoryBlobStreamClass();
                    pBlobStream.LoadFromFile(tempMapFile);
                    jtx_map_row.set_Value(jtx_map_MXDIdx, pBlobStream);
                }
                jtx_map_row.set_Value(page_layout_only_idx, false);
                string guid = Guid.NewGuid().ToString("B");
                jtx_map_row.set_Value(jtx_map_GUIDIdx, guid);
                jtx_map_row.set_Value(jtx_map_ModifiedIdx, DateTime.Now);
                jtx_map_row.Store();

                // add the properties table entry
                IRow pPropertyRow = ipPropertiesTable.CreateRow();
                pPropertyRow.set_Value(properties_nameIdx, "MAPVIEW_MAP_GUID");
                pPropertyRow.set_Value(properties_valueIdx, guid);
                pPropertyRow.Store();

                // delete the map from JOBTYPEMAPS..
                ipJobTypeMapTable.DeleteSearchedRows(pQF);
            }
            catch (Exception exc)
            {
                LogMessage("Updating map view map caught exception = " + exc.Message);
            }
            finally
            {
                if (ipC != null)
                {
                    Marshal.ReleaseComObject(ipC);
                    ipC = null;
                }

                // delete the temp map doc file..
                if (!String.IsNullOrEmpty(tempMapFile))
                    System.IO.File.Delete(tempMapFile);
            }

            LogMessage("Finished update map view map..");
        }

        /// <summary>
        /// Moves each job type's old maps into JTX_MAPS and links them back by GUID. The job type
        /// must have a positive ID and neither AOIMAP_GUID nor JOBMAP_GUID. Its AOI_BASE_MAP blob
        /// is written out as "&lt;name&gt;-AOI-Map.mxd", stored as a new map, and then cleared. Its
        /// JOBTYPEMAPS row is copied as "&lt;name&gt;-Job-Map" and deleted. Job types that already
        /// have either GUID are skipped, so a rerun does not duplicate maps.
        /// </summary>
        public static void UpdateJobTypeMaps(
            IWorkspace ipWS,
            ITable ipJobTypesTable,
            ITable ipJobTypeMapTable,
            ITable ipJTXMapTable)
        {
            LogMessage("PostInstallation: Updating old JobType maps..");
            ICursor ipC = null;
            IRow pR = null;

            IQueryFilter pQF = new QueryFilterClass();
            pQF.WhereClause = "";

            // get some indexes in JOBTYPES..
            string jobTypeIDFieldName = "JOB_TYPE_ID";
            string jobTypeNameFieldName = "JOB_TYPE_NAME";
            string jobTypeAOIMapFieldName = "AOI_BASE_MAP";
            string jobTypeAOIMapGUIDName = "AOIMAP_GUID";
            string jobTypeMapGUIDName = "JOBMAP_GUID";

            int jt_jobTypeIDIdx = ipJobTypesTable.FindField(jobTypeIDFieldName);
            int jt_jobTypeNameIdx = ipJobTypesTable.FindField(jobTypeNameFieldName);
            int jt_jobTypeAOIMapIdx = ipJobTypesTable.FindField(jobTypeAOIMapFieldName);
            int jt_jobTypeAOIMapGUIDIdx = ipJobTypesTable.FindField(jobTypeAOIMapGUIDName);
            int jt_jobMapGUIDIdx = ipJobTypesTable.FindField(jobTypeMapGUIDName);
                                        
            // fields in JOBTYPEMAPS
            string jt_mapDocFieldName = "MAP_DOC";
            string page_layout_only_field = "PAGE_LAYOUT_ONLY";

            int jt_mapDocFieldIdx = ipJobTypeMapTable.FindField(jt_mapDocFieldName);
            int page_layout_only_idx = ipJobTypeMapTable.FindField(page_layout_only_field);

            // fields in JTX_MAPS
            string jtx_map_IDField = "MAP_ID";
            string jtx_map_NameField = "MAP_NAME";
            string jtx_map_MXDField = "MAP_DOC";
            string jtx_map_DescriptionField = "MAP_DESCRIPTION";

            int jtx_map_IDIdx = ipJTXMapTable.FindField(jtx_map_IDField);
            int jtx_map_NameIdx = ipJTXMapTable.FindField(jtx_map_NameField);
            int jtx_map_MXDIdx = ipJTXMapTable.FindField(jtx_map_MXDField);
            int jtx_map_DescIdx = ipJTXMapTable.FindField(jtx_map_DescriptionField);
            int jtx_map_GUIDIdx = ipJTXMapTable.FindField(Constants.FIELD_GENERAL_GUID);
            int jtx_map_ModifiedIdx = ipJTXMapTable.FindField(Constants.FIELD_GENERAL_MODIFIED);
            int page_layout_only_Idx = ipJTXMapTable.FindField(page_layout_only_field);

            // output directory..
            string jobDirectory = JTXUtilities.GetJTXJobsDirectory();

            // An empty where clause visits every job type. This call and the ID cast are outside
            // any try, so their errors go to the caller and the cursor is not released.
            ipC = ipJobTypesTable.Update(pQF, false);

            while ((pR = ipC.NextRow()) != null)
            {
                // grab some information from the current row..
                int jobTypeID = (int)(pR.get_Value(jt_jobTypeIDIdx));
                // Job types with an ID of zero or below are passed over.
                if (jobTypeID > 0)
                {
                    string jobTypeName = (string)(pR.get_Value(jt_jobTypeNameIdx));

                    // ignore existing jobtypes that are mapped..
                    string currentJTAOIMapDocGUID = null;
                    object oTemp = pR.get_Value(jt_jobTypeAOIMapGUIDIdx);
                    // Only string values count as a GUID; DBNull leaves the local null, so a null
                    // column reads as not yet mapped.
                    if (oTemp is string)
                    {
                        currentJTAOIMapDocGUID = (string)oTemp;
                    }

                    string currentJTMapDocGUID = null;
                    oTemp = pR.get_Value(jt_jobMapGUIDIdx);
                    if (oTemp is string)
                    {
                        currentJTMapDocGUID = (string)oTemp;
                    }

                    // Both GUIDs must be empty, so a job type with only one map converted in an
                    // earlier run is not revisited.
                    if (String.IsNullOrEmpty(currentJTAOIMapDocGUID) && String.IsNullOrEmpty(currentJTMapDocGUID))
                    {
                        // Check if this job type has an AOI map
                        // update the data in JTX_MAPS..
                        // write the map doc..
                        IMemoryBlobStream oJTAOIMap = null;
                        oTemp = pR.get_Value(jt_jobTypeAOIMapIdx);
                        // Either test matches a null column; the blob is then treated as absent
                        // and the AOI step is skipped.
                        if ((oTemp is System.DBNull) || (oTemp == System.DBNull.Value))
                            oJTAOIMap = null;
                        else
                            oJTAOIMap = (IMemoryBlobStream)oTemp;

                        if (oJTAOIMap != null)
                        {
                            try
                            {
                                // pull the map doc from the blob..
                                IObjectStream os = new ObjectStreamClass();
                                os.Stream = oJTAOIMap;

                                IMap pMap = new MapClass();
                                IPersistStream pMapPersist = (IPersistStream)pMap;
                                pMapPersist.Load(os);

                                IMxdContents pMxdContents = (IMxdContents)pMap;

                                // For example, a job type named Edits produces the map name
                                // Edits-AOI-Map and the temporary file Edits-AOI-Map.mxd.
                                string mapName = jobTypeName + "-AOI-Map";
                                string mapNameMXD = mapName + ".mxd";
                                string mapDescription = Properties.Resources.ImportedMapDescription;
                                string tempMapFile = System.IO.Path.Combine(jobDirectory, mapNameMXD);

                                if (System.IO.File.Exists(tempMapFile))
                                    System.IO.File.Delete(tempMapFile);

                                IMapDocument pMapDoc = new MapDocumentClass();
                                pMapDoc.New(tempMapFile);
                                pMapDoc.ReplaceContents(pMxdContents);
                                pMapDoc.Save(false, false);
                                pMapDoc.Close();
                                pMapDoc = null;

                                // write it to a blob
                                IMemoryBlobStream pAOIMapBlobStream = new MemoryBlobStreamClass();
                                pAOIMapBlobStream.LoadFromFile(tempMapFile);

                                // add the map to the JTX maps table
                                IRow jtx_jt_map_row = ipJTXMapTable.CreateRow();
                                jtx_jt_map_row.set_Value(jtx_map_IDIdx, jtx_jt_map_row.OID);
                                jtx_jt_map_row.set_Value(jtx_map_NameIdx, mapName);
                                jtx_jt_map_row.set_Value(jtx_map_DescIdx, mapDescription);
                                jtx_jt_map_row.set_Value(jtx_map_MXDIdx, pAOIMapBlobStream);
                                jtx_jt_map_row.set_Value(page_layout_only_Idx, false);
                                string aoiMapGuid = Guid.NewGuid().ToString("B");
                                jtx_jt_map_row.set_Value(jtx_map_GUIDIdx, aoiMapGuid);
                                jtx_jt_map_row.set_Value(jtx_map_ModifiedIdx, DateTime.Now);
                                jtx_jt_map_row.Store();

                                // make sure any bad data is released as well..
                                try
                                {
                                    // The clearing is attempted twice, and a failure is ignored.
                                    // The finally block writes the AOI map GUID and stores the row
                                    // whether or not the blob was cleared.
                                    pR.set_Value(jt_jobTypeAOIMapIdx, DBNull.Value);
                                    
                                }
                                catch (Exception)
                                {
                                    try
                                    {
                                        pR.set_Value(jt_jobTypeAOIMapIdx, System.DBNull.Value);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                finally
                                {
                                    pR.set_Value(jt_jobTypeAOIMapGUIDIdx, aoiMapGuid);
                                    // Commit this job type once we know that we have a non-null AOI blob field
                                    pR.Store();
                                }

                                // delete the temp map doc file..
                                System.IO.File.Delete(tempMapFile);
                            }
                            catch (Exception) { }
                        }

                        // now the normal map..
                        try
                        {
                            // get the map for the job type
                            IQueryFilter pQF_mapdoc = new QueryFilterClass();
                            // The job type ID is numeric, so it goes into the where clause without
                            // quotes.
                            pQF_mapdoc.WhereClause = jobTypeIDFieldName + "=" + jobTypeID;
                            ICursor ipMapCursor = ipJobTypeMapTable.Update(pQF_mapdoc, false);
                            IRow pMapRow = null;
                            if (ipMapCursor != null)
                            {
                                if ((pMapRow = ipMapCursor.NextRow()) != null)
                                {
                                    string mapDescription = Properties.Resources.ImportedMapDescription;

                                    // update the old job type map..
                                    IRow jtx_job_map_row = ipJTXMapTable.CreateRow();
                                    jtx_job_map_row.set_Value(jtx_map_IDIdx, jtx_job_map_row.OID);
                                    string mapName = jobTypeName + "-Job-Map";
                                    jtx_job_map_row.set_Value(jtx_map_NameIdx, mapName);
                                    jtx_job_map_row.set_Value(jtx_map_DescIdx, mapDescription);
                                    // Unlike the AOI map, the job map blob and PAGE_LAYOUT_ONLY
                                    // are copied directly, with no round trip through a map
                                    // document.
                                    jtx_job_map_row.set_Value(jtx_map_MXDIdx, pMapRow.get_Value(jt_mapDocFieldIdx));
                                    jtx_job_map_row.set_Value(page_layout_only_Idx, pMapRow.get_Value(page_layout_only_idx));
                                    string jobMapGuid = Guid.NewGuid().ToString("B");
                                    jtx_job_map_row.set_Value(jtx_map_GUIDIdx, jobMapGuid);
                                    jtx_job_map_row.set_Value(jtx_map_ModifiedIdx, DateTime.Now);
                                    // job types can only have one map attached to it..
                                    jtx_job_map_row.Store();

                                    pR.set_Value(jt_jobMapGUIDIdx, jobMapGuid);
                                    pR.Store();
                                    // Removes all JOBTYPEMAPS rows for this job type, although
                                    // only the first was copied.
                                    ipJobTypeMapTable.DeleteSearchedRows(pQF_mapdoc);
                                }

                                Marshal.ReleaseComObject(ipMapCursor);
                                ipMapCursor = null;
                            }
                        }
                        catch (Exception map_exc) 
                        {
                            LogMessage("PostInstallation: Caught exception - " + map_exc.Message + " - during map update. Continuing..");
                        }
               
                    }
                }
            }// end while - go through all the job types..

            Marshal.ReleaseComObject(ipC);
            ipC = null;
            
            LogMessage("PostInstallation: Finished updating old JobType maps..");
        }

        /// <summary>
        /// Moves data from an old column to a new one. Every row's old value is copied into the new
        /// column, then the old column is dropped under an exclusive schema lock, and the lock goes
        /// back to shared. A null table does nothing. A missing old column is taken to mean the
        /// rename already happened. The new column must already exist, because its position is used
        /// without a check.
        /// </summary>
        public static void RenameColumn(ITable ipTable, 
            string oldFieldName, 
            string newFieldName)
        {
            if (ipTable == null)
                return;

            string tableName = "Unknown";
            try
            {
                // The name is only needed for log text, so any failure falls back to "Unknown".
                tableName = ((IDataset)ipTable).Name;
            }
            catch { }

            LogMessage(String.Format("PostInstallation: Renaming field {0} to {1} in table {2}..", 
                oldFieldName,
                newFieldName,
                tableName));

            ICursor ipC  = null;
            IRow pR = null;

            IQueryFilter pQF = new QueryFilterClass();
            pQF.WhereClause = "";

            int oldFieldNameIdx = ipTable.FindField(oldFieldName);
            int newFieldNameIdx = ipTable.FindField(newFieldName);

            if (oldFieldNameIdx < 0)
            {
                LogMessage(String.Format("PostInstallation: Did not find old field {0} in {1}, assuming already upgraded..",
                    oldFieldName,
                    tableName));
                return;
            }

            // An empty where clause makes the update cursor visit every row; each row is saved
            // with Store.
            ipC = ipTable.Update(pQF, false);
            while ((pR = ipC.NextRow())!=null)
            {
                object value = pR.get_Value(oldFieldNameIdx);
                pR.set_Value(newFieldNameIdx, value);
                pR.Store();
            }

            Marshal.ReleaseComObject(ipC);
            ipC = null;

            LogMessage("PostInstallation: Finished copying data from old field of " + tableName + ", getting an exclusive lock..");
            ISchemaLock sL = (ISchemaLock)ipTable;
            // The exclusive lock is taken only after the copy and is needed for DeleteField; the
            // shared lock is restored straight afterwards.
            sL.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);

            IField pF = ipTable.Fields.get_Field(oldFieldNameIdx);
            ipTable.DeleteField(pF);

            sL.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
            LogMessage("PostInstallation: Finished deleting the old field of " + tableName + " table, released the exclusive lock..");
        }

        /// <summary>
        /// Gives each job without a JOB_ID2 the value repository name, underscore, JOB_ID. Then,
        /// for jobs whose PARENT_JOB got a new JOB_ID2 in this run, it writes that value into
        /// PARENT_JOB_ID2. For example, repository REPO and job 42 give REPO_42, and a child with
        /// PARENT_JOB 42 gets PARENT_JOB_ID2 REPO_42.
        /// </summary>
        public static void UpdateJobID2(IWorkspace ipWS,
            ITable ipJobsTable,
            string strRepositoryName)
        {
            LogMessage("PostInstallation: Updating JobID2s in Jobs table, Repository name is " + strRepositoryName);
            Hashtable jobIDLookup = new Hashtable();
            IRow pR = null;

            IQueryFilter pQF = new QueryFilterClass();
            string jobIDFieldName = "JOB_ID";
            string jobID2FieldName = "JOB_ID2";
            int jobIDIdx = ipJobsTable.FindField(jobIDFieldName);
            int jobID2Idx = ipJobsTable.FindField(jobID2FieldName);

            pQF.WhereClause = jobID2FieldName + " = '' OR " + jobID2FieldName + " IS NULL";
            ICursor ipC = ipJobsTable.Update(pQF, false);
            int count = 0;
            while ((pR = ipC.NextRow()) != null)
            {
                object jobIDObj = pR.get_Value(jobIDIdx);
                // A JOB_ID that is not an int, null included, is skipped with a warning and gets
                // no JOB_ID2.
                if (jobIDObj is int)
                {
                    count++;

                    int jobOID = (int)jobIDObj;

                    string newJobID2 = strRepositoryName + "_" + jobOID;
                    pR.set_Value(jobID2Idx, newJobID2);
                    pR.Store();

                    // The lookup holds only jobs renamed in this pass; a duplicate JOB_ID makes
                    // Hashtable.Add throw to the caller.
                    jobIDLookup.Add(jobOID, newJobID2);
                }
                else
                {
                    int oid = -1;
                    try
                    {
                        oid = pR.OID;
                    }
                    catch 
                    {
                    }

                    // When reading the OID failed above, oid stays -1 and the warning says
                    // Unknown.
                    LogMessage("Warning: Could not update job with objectid " + (oid == -1 ? "Unknown" : pR.OID.ToString()));
                }

            }// end while..
            Marshal.ReleaseComObject(ipC);
            ipC = null;
            LogMessage("PostInstallation: Updated " + count + " jobs with new JobID2s in Jobs table, updating ParentJobID2s..");

            string parentJobID2FieldName = "PARENT_JOB_ID2";
            int parentJobID2Idx = ipJobsTable.FindField(parentJobID2FieldName);
            string parentJobIDFieldName = "PARENT_JOB";
            int parentJobIDIdx = ipJobsTable.FindField(parentJobIDFieldName);

            // go thru the jobs with a parentjoboid and assign them the parentjob2id..
            pQF.WhereClause = parentJobIDFieldName + " > 0";
            ipC = ipJobsTable.Update(pQF, false);
            count = 0;
            while ((pR = ipC.NextRow()) != null)
            {
                int oidToFind = (int)(pR.get_Value(parentJobIDIdx));
                if (!jobIDLookup.ContainsKey(oidToFind))
                {
                    // the parent got no new JobID2 in this run: keep the child's ParentJobID2
                    continue;
                }

                count++;
                string newParentJobID2 = (string)jobIDLookup[oidToFind];
                pR.set_Value(parentJobID2Idx, newParentJobID2);
                pR.Store();
            }

            Marshal.ReleaseComObject(ipC);
            ipC = null;

            LogMessage("PostInstallation: Updated " + count + " jobs with new ParentJobID2s in Jobs table..");
        }

        /// <summary>
        /// For each login with no ENCODED_PASSWORD, reads the PASSWORD blob's bytes, subtracts 1
        /// from each, and stores the result as Base64. For example, bytes 0x62 0x63 become 0x61
        /// 0x62, stored as "YWI=". Rows with a null PASSWORD are skipped, so a rerun visits only
        /// logins that still lack an encoded value.
        /// </summary>
        public static void UpdateWorkspaceLogins(IWorkspace ipWS, ITable ipLoginsTable)
        {
            LogMessage("Updating workspace logins to the new encoded_password field..");

            IRow pR = null;

            IQueryFilter pQF = new QueryFilterClass();
           
            pQF.WhereClause = "ENCODED_PASSWORD = '' OR ENCODED_PASSWORD IS NULL";
            ICursor ipC = ipLoginsTable.Update(pQF, false);

            int passwordIdx = ipLoginsTable.FindField("PASSWORD");
            int encodedPasswordIdx = ipLoginsTable.FindField("ENCODED_PASSWORD");
            while ((pR = ipC.NextRow()) != null)
            {
                // a login without a password (e.g. OS authentication) has nothing to encode
                if (pR.get_Value(passwordIdx) == DBNull.Value)
                    continue;

                // The blob is exported as a variant holding a byte array; the cast to byte[]
                // requires that form.
                IMemoryBlobStreamVariant passwordVariant = (IMemoryBlobStreamVariant)(pR.get_Value(passwordIdx));
                object passwordArrayObj;
                passwordVariant.ExportToVariant(out passwordArrayObj);
                byte[] passwordArray = (byte[])passwordArrayObj;
                byte[] decodedPassword = new byte[passwordArray.Length];
                // The shift works on a copy, leaving the exported array unchanged.
                passwordArray.CopyTo(decodedPassword, 0);
                // each character of password has been encoded by incrementing by 1
                for (int i = 0; i < decodedPassword.Length; i++)
                {
                    // Byte arithmetic here is unchecked, so a byte of 0 wraps to 255 and does not
                    // throw.
                    decodedPassword[i] -= 1;
                }

                // The Base64 text carries the shifted bytes exactly, with no character encoding
                // step in between.
                string encodedPassword = Convert.ToBase64String(decodedPassword);
                pR.set_Value(encodedPasswordIdx, encodedPassword);
                pR.Store();
            }

            Marshal.ReleaseComObject(ipC);
            ipC = null;

            LogMessage("Finished updating workspace logins to the new encoded_password field..");
        }
        #endregion Private Methods
    }
}
