/*
 * Builds repositories in the shape older schemas left and checks that the upgrade keeps their data
 * while bringing them to the current schema. Each test covers one kind of change: widened or added
 * fields, filled defaults, renamed columns, GUID-keyed cross references and derived job IDs. One
 * test upgrades a repository twice to show that a second run adds nothing.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.JTX;
using Xunit;

namespace JTXDatabaseUpgrade.Tests
{
    // Repositories an older Workflow Manager left: tables with OBJECTID, some of the fields and rows
    public class ExistingRepositoryTests
    {
        [Fact]
        public void TablesAndFieldsAreCompletedAndTheirRowsFilled()
        {
            // Each table has only some of the current fields, so the upgrade must add the rest
            // around rows that already exist.
            using (Repository repository = new Repository(
                "CREATE TABLE JTX_JOBS (OBJECTID INTEGER PRIMARY KEY, JOB_ID INTEGER, DESCRIPTION VARCHAR(100));" +
                "INSERT INTO JTX_JOBS (JOB_ID, DESCRIPTION) VALUES (1, 'first job');" +
                "CREATE TABLE JTX_STATUS (OBJECTID INTEGER PRIMARY KEY, NAME VARCHAR(50), CAPTION VARCHAR(50), OBJECT_GUID VARCHAR(40));" +
                "INSERT INTO JTX_STATUS (NAME, CAPTION, OBJECT_GUID) VALUES ('Ready', NULL, NULL), ('Closed', 'Done', '{kept}');" +
                "CREATE TABLE JTX_PROP_RELATIONSHIPS (OBJECTID INTEGER PRIMARY KEY, TABLE_NAME VARCHAR(50));" +
                "INSERT INTO JTX_PROP_RELATIONSHIPS (TABLE_NAME) VALUES ('PARCELS');" +
                "CREATE TABLE JTX_DATABASE_SCHEMA (OBJECTID INTEGER PRIMARY KEY, DATABASE_UID VARCHAR(50), MAJOR_VERSION INTEGER, MINOR_VERSION INTEGER);" +
                "INSERT INTO JTX_DATABASE_SCHEMA (DATABASE_UID, MAJOR_VERSION, MINOR_VERSION) VALUES ('{old}', 0, 40);"))
            {
                Assert.True(repository.Upgrade());

                Assert.Equal("VARCHAR(500)", repository.Value("SELECT type FROM pragma_table_info('JTX_JOBS') WHERE name = 'DESCRIPTION'"));
                // Added fields are handled differently: OBJECT_GUID and OBJECT_MODIFIED get
                // values, while PRIORITY is left NULL.
                object[] job = repository.Rows("SELECT DESCRIPTION, OBJECT_GUID, OBJECT_MODIFIED, PRIORITY FROM JTX_JOBS")[0];
                Assert.Equal("first job", job[0]);
                Assert.Matches(Repository.GuidPattern, (string)job[1]);
                Assert.NotNull(job[2]);
                Assert.Null(job[3]);

                // Ordering by OBJECTID keeps the two status rows in insertion order for the checks
                // below.
                List<object[]> statuses = repository.Rows("SELECT CAPTION, OBJECT_GUID FROM JTX_STATUS ORDER BY OBJECTID");
                // The status with no caption gets its NAME as caption ("Ready"), and its missing
                // GUID is generated.
                Assert.Equal("Ready", statuses[0][0]);
                Assert.Matches(Repository.GuidPattern, (string)statuses[0][1]);
                // A status that already had a caption and a GUID keeps both.
                Assert.Equal(new object[] { "Done", "{kept}" }, statuses[1]);

                // TABLE_NAME becomes NAME with its value.
                Assert.Equal("PARCELS", repository.Value("SELECT NAME FROM JTX_PROP_RELATIONSHIPS"));

                // The existing schema row is updated in place: it keeps its UID, becomes version
                // 0.54 and gets the repository name passed to the upgrade.
                Assert.Equal(new object[] { "{old}", 0L, 54L, Repository.Name },
                    Assert.Single(repository.Rows("SELECT DATABASE_UID, MAJOR_VERSION, MINOR_VERSION, DATABASE_NAME FROM JTX_DATABASE_SCHEMA")));
            }
        }

        [Fact]
        public void PrivilegeCrossReferencesAreKeyedByGuid()
        {
            // Cross references use integer IDs. Privilege 3 and group 8 do not exist.
            using (Repository repository = new Repository(
                "CREATE TABLE JTX_PRIVILEGES (OBJECTID INTEGER PRIMARY KEY, PRIV_ID INTEGER, PRIV_NAME VARCHAR(50));" +
                "INSERT INTO JTX_PRIVILEGES (PRIV_ID, PRIV_NAME) VALUES (1, 'CreateJob'), (2, 'DeleteJob');" +
                "CREATE TABLE JTX_USER_GROUPS (OBJECTID INTEGER PRIMARY KEY, GROUP_ID INTEGER, GROUP_NAME VARCHAR(100));" +
                "INSERT INTO JTX_USER_GROUPS (GROUP_ID, GROUP_NAME) VALUES (7, 'Editors');" +
                "CREATE TABLE JTX_PRIV_XREF (OBJECTID INTEGER PRIMARY KEY, PRIV_ID INTEGER, GROUP_ID INTEGER);" +
                "INSERT INTO JTX_PRIV_XREF (PRIV_ID, GROUP_ID) VALUES (2, 7), (3, 7), (1, 8);"))
            {
                Assert.True(repository.Upgrade());

                // Only the reference with an existing privilege and group survives. It is re-keyed
                // by their OBJECT_GUIDs.
                object[] xref = Assert.Single(repository.Rows("SELECT PRIV_UID, GROUP_UID FROM JTX_PRIV_XREF"));
                Assert.Equal(repository.Value("SELECT OBJECT_GUID FROM JTX_PRIVILEGES WHERE PRIV_ID = 2"), xref[0]);
                Assert.Equal(repository.Value("SELECT OBJECT_GUID FROM JTX_USER_GROUPS WHERE GROUP_ID = 7"), xref[1]);
                Assert.Matches(Repository.GuidPattern, (string)xref[0]);
                // The integer key columns are dropped once the GUID columns are filled.
                Assert.DoesNotContain("PRIV_ID", repository.Columns("JTX_PRIV_XREF"));
                Assert.DoesNotContain("GROUP_ID", repository.Columns("JTX_PRIV_XREF"));
            }
        }

        [Fact]
        public void MissingSettingsGetTheirDefaults()
        {
            // NULL settings must get defaults, while settings with a value, including 0, must keep
            // it.
            using (Repository repository = new Repository(
                "CREATE TABLE JTX_STEP_TYPE (OBJECTID INTEGER PRIMARY KEY, STEP_TYPE_ID INTEGER, PLATFORM SMALLINT);" +
                "INSERT INTO JTX_STEP_TYPE (STEP_TYPE_ID, PLATFORM) VALUES (1, NULL), (2, 1);" +
                "CREATE TABLE JTX_JOB_TYPES (OBJECTID INTEGER PRIMARY KEY, JOB_TYPE_ID INTEGER, JOB_TYPE_NAME VARCHAR(100), CAN_CHANGE_DATA_WS SMALLINT, STATE SMALLINT);" +
                "INSERT INTO JTX_JOB_TYPES (JOB_TYPE_ID, JOB_TYPE_NAME, CAN_CHANGE_DATA_WS, STATE) VALUES (1, 'Edit', NULL, NULL), (2, 'Review', 0, 0);" +
                "CREATE TABLE JTX_JOB_QUERIES (OBJECTID INTEGER PRIMARY KEY, NAME VARCHAR(100), EDIT_MODE INTEGER);" +
                "INSERT INTO JTX_JOB_QUERIES (NAME, EDIT_MODE) VALUES ('Mine', NULL);" +
                "CREATE TABLE JTX_REPORT_QUERIES (OBJECTID INTEGER PRIMARY KEY, ID INTEGER, EDIT_MODE INTEGER);" +
                "INSERT INTO JTX_REPORT_QUERIES (ID, EDIT_MODE) VALUES (1, NULL);" +
                "CREATE TABLE JTX_PROPERTIES (OBJECTID INTEGER PRIMARY KEY, PROP_NAME VARCHAR(50), VALUE VARCHAR(250));" +
                "INSERT INTO JTX_PROPERTIES (PROP_NAME, VALUE) VALUES ('AOIOVERLAP', 'TRUE'), ('AUTOCLOSEJOB', 'FALSE'), " +
                "('EXTPROPTAB', 'Job Details'), ('LINKPROPTAB', '');"))
            {
                Assert.True(repository.Upgrade());

                // Step type 1 had NULL PLATFORM and gets jtxStepTypePlatformAll. Step type 2 keeps
                // its 1.
                Assert.Equal(new object[] { (long)jtxStepTypePlatform.jtxStepTypePlatformAll, 1L },
                    repository.Rows("SELECT PLATFORM FROM JTX_STEP_TYPE ORDER BY STEP_TYPE_ID").ConvertAll(row => row[0]));
                // A NULL CAN_CHANGE_DATA_WS becomes -1 and a NULL STATE becomes jtxJTS_Published.
                Assert.Equal(new object[] { -1L, (long)jtxJobTypeState.jtxJTS_Published },
                    repository.Rows("SELECT CAN_CHANGE_DATA_WS, STATE FROM JTX_JOB_TYPES WHERE JOB_TYPE_ID = 1")[0]);
                // Zeros are values, not missing, so job type 2 keeps 0 in both columns.
                Assert.Equal(new object[] { 0L, 0L }, repository.Rows("SELECT CAN_CHANGE_DATA_WS, STATE FROM JTX_JOB_TYPES WHERE JOB_TYPE_ID = 2")[0]);
                // NULL EDIT_MODE becomes jtxQEM_Combined in both query tables.
                Assert.Equal((long)jtxQueryEditMode.jtxQEM_Combined, repository.Value("SELECT EDIT_MODE FROM JTX_JOB_QUERIES"));
                Assert.Equal((long)jtxQueryEditMode.jtxQEM_Combined, repository.Value("SELECT EDIT_MODE FROM JTX_REPORT_QUERIES"));

                // AOIOVERLAP "TRUE" is rewritten to "allow". AUTOCLOSEJOB keeps FALSE, although a
                // new repository gets TRUE. The missing properties are added. EXTPROPTAB and
                // LINKPROPTAB are gone from this table.
                Assert.Equal(new[] { "AOIOVERLAP=allow", "AOISELECTIONCOLOR=255", "AUTOCLOSEJOB=FALSE", "CONFIRMPROCEDURALCHECK=FALSE",
                    "REQUIREPROCEDURALCHECKSTART=FALSE", "SHOWSTEPDESCTAB=TRUE" },
                    repository.Rows("SELECT PROP_NAME || '=' || VALUE FROM JTX_PROPERTIES ORDER BY PROP_NAME").ConvertAll(row => row[0]));
                // The two tab properties move to every job type. An empty LINKPROPTAB is replaced
                // by "Linked Properties". ORDER BY 1 sorts the concatenated strings.
                Assert.Equal(new[] { "1 EXTPROPTAB=Job Details", "1 LINKPROPTAB=Linked Properties", "2 EXTPROPTAB=Job Details", "2 LINKPROPTAB=Linked Properties" },
                    repository.Rows("SELECT JOB_TYPE_ID || ' ' || PROP_NAME || '=' || VALUE FROM JTX_JOB_TYPE_PROPERTIES ORDER BY 1").ConvertAll(row => row[0]));
            }

            // a repository that only had EXTPROPTAB, upgraded twice: the job type gets it once
            using (Repository repository = new Repository(
                "CREATE TABLE JTX_JOB_TYPES (OBJECTID INTEGER PRIMARY KEY, JOB_TYPE_ID INTEGER, JOB_TYPE_NAME VARCHAR(100));" +
                "INSERT INTO JTX_JOB_TYPES (JOB_TYPE_ID, JOB_TYPE_NAME) VALUES (1, 'Edit');" +
                "CREATE TABLE JTX_PROPERTIES (OBJECTID INTEGER PRIMARY KEY, PROP_NAME VARCHAR(50), VALUE VARCHAR(250));" +
                "INSERT INTO JTX_PROPERTIES (PROP_NAME, VALUE) VALUES ('EXTPROPTAB', 'Job Details');"))
            {
                // The second upgrade runs on an already upgraded file and must not add a second
                // copy of either property.
                Assert.True(repository.Upgrade());
                Assert.True(repository.Upgrade());

                // LINKPROPTAB was never present, yet each job type gets it with its default.
                Assert.Equal(new[] { "1 EXTPROPTAB=Job Details", "1 LINKPROPTAB=Linked Properties" },
                    repository.Rows("SELECT JOB_TYPE_ID || ' ' || PROP_NAME || '=' || VALUE FROM JTX_JOB_TYPE_PROPERTIES ORDER BY 1").ConvertAll(row => row[0]));
            }
        }

        [Fact]
        public void RenamedColumnsMoveTheirValues()
        {
            using (Repository repository = new Repository(
                "CREATE TABLE JTX_JOB_BLOB (OBJECTID INTEGER PRIMARY KEY, JOBID INTEGER, BLOB BLOB);" +
                "INSERT INTO JTX_JOB_BLOB (JOBID, BLOB) VALUES (1, x'0102');" +
                "CREATE TABLE JTX_JOB_TYPE_BLOB (OBJECTID INTEGER PRIMARY KEY, JOBTYPEID INTEGER, BLOB BLOB);" +
                "INSERT INTO JTX_JOB_TYPE_BLOB (JOBTYPEID, BLOB) VALUES (1, x'0304');" +
                "CREATE TABLE JTX_JOB_ATTACHMENTS (OBJECTID INTEGER PRIMARY KEY, JOB_ID INTEGER, TYPE INTEGER);" +
                "INSERT INTO JTX_JOB_ATTACHMENTS (JOB_ID, TYPE) VALUES (1, 2);" +
                "CREATE TABLE JTX_NOTIFICATIONS (OBJECTID INTEGER PRIMARY KEY, ID INTEGER, TYPE VARCHAR(50));" +
                "INSERT INTO JTX_NOTIFICATIONS (ID, TYPE) VALUES (1, 'JobAssigned');" +
                "CREATE TABLE JTX_NOTIFICATION_SUBSCRIBERS (OBJECTID INTEGER PRIMARY KEY, TYPE VARCHAR(50), EMAIL VARCHAR(100));" +
                "INSERT INTO JTX_NOTIFICATION_SUBSCRIBERS (TYPE, EMAIL) VALUES ('JobClosed', 'lead@example.com');"))
            {
                Assert.True(repository.Upgrade());

                // Each renamed column carries its value into the new name, and the old column is
                // dropped. Blob bytes come back unchanged.
                Assert.Equal(new byte[] { 1, 2 }, repository.Value("SELECT JOB_BLOB FROM JTX_JOB_BLOB"));
                Assert.Equal(new byte[] { 3, 4 }, repository.Value("SELECT JOBTYPE_BLOB FROM JTX_JOB_TYPE_BLOB"));
                // ATTACHMENT_TYPE holds the old integer TYPE as text, "2".
                Assert.Equal("2", repository.Value("SELECT ATTACHMENT_TYPE FROM JTX_JOB_ATTACHMENTS"));
                Assert.Equal("JobAssigned", repository.Value("SELECT NOTIF_TYPE FROM JTX_NOTIFICATIONS"));
                Assert.Equal("JobClosed", repository.Value("SELECT NOTIF_TYPE FROM JTX_NOTIFICATION_SUBSCRIBERS"));
                Assert.DoesNotContain("BLOB", repository.Columns("JTX_JOB_BLOB"));
                Assert.DoesNotContain("BLOB", repository.Columns("JTX_JOB_TYPE_BLOB"));
                Assert.DoesNotContain("TYPE", repository.Columns("JTX_JOB_ATTACHMENTS"));
                Assert.DoesNotContain("TYPE", repository.Columns("JTX_NOTIFICATIONS"));
                Assert.DoesNotContain("TYPE", repository.Columns("JTX_NOTIFICATION_SUBSCRIBERS"));
            }
        }

        [Fact]
        public void JobsGetRepositoryJobIDs()
        {
            using (Repository repository = new Repository(
                "CREATE TABLE JTX_JOBS (OBJECTID INTEGER PRIMARY KEY, JOB_ID INTEGER, PARENT_JOB INTEGER, JOB_ID2 VARCHAR(500), PARENT_JOB_ID2 VARCHAR(500));" +
                "INSERT INTO JTX_JOBS (JOB_ID, PARENT_JOB, JOB_ID2, PARENT_JOB_ID2) VALUES (5, NULL, NULL, NULL), (6, 5, NULL, NULL), " +
                "(7, NULL, 'Other_7', NULL), (8, 7, 'Other_8', 'Other_7');"))
            {
                Assert.True(repository.Upgrade());

                // A NULL JOB_ID2 becomes the repository name, an underscore and JOB_ID, for
                // example "TestRepo_5". A NULL PARENT_JOB_ID2 takes the parent's derived ID. Jobs
                // 7 and 8 already had IDs, and they are kept.
                Assert.Equal(new List<object[]>
                    {
                        new object[] { "TestRepo_5", null },
                        new object[] { "TestRepo_6", "TestRepo_5" },
                        new object[] { "Other_7", null },
                        new object[] { "Other_8", "Other_7" }
                    },
                    repository.Rows("SELECT JOB_ID2, PARENT_JOB_ID2 FROM JTX_JOBS ORDER BY JOB_ID"));
            }
        }
    }
}
