/*
 * Checks how the upgrade turns legacy connection rows into data workspaces, logins and user
 * records. ConnFile serializes a property set the way legacy CONNFILE blobs hold one, and each
 * test inserts such blobs through the @p parameters of Repository. Each test then upgrades the
 * file and reads the new tables back with plain SQL. SQLite returns its integers as long, so every
 * expected number is written as a long literal.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.JTX.Utilities.Properties;
using Xunit;

namespace JTXDatabaseUpgrade.Tests
{
    public class ConnectionTests
    {
        /// <summary>
        /// Each legacy row pairs a user name with a serialized connection.
        /// </summary>
        private const string ConnInfoTable = "CREATE TABLE JTX_CONN_INFO (OBJECTID INTEGER PRIMARY KEY, USERNAME VARCHAR(50), CONNFILE BLOB);";
        private const string InsertConnInfo = "INSERT INTO JTX_CONN_INFO (USERNAME, CONNFILE) VALUES ";

        // A legacy CONNFILE: a saved property set whose password bytes are each one less than its characters
        private static byte[] ConnFile(string strServer, string strDatabase, string strUser, string strPassword, string strAuthentication)
        {
            // The password is stored with every byte one less than its character. The tests expect
            // the clear text back, Base64 encoded, in ENCODED_PASSWORD, so the upgrade must add
            // the one back.
            byte[] password = Encoding.ASCII.GetBytes(strPassword);
            for (int i = 0; i < password.Length; i++)
                password[i] -= 1;

            IPropertySet pPropSet = new PropertySetClass();
            pPropSet.SetProperty("SERVER", strServer);
            // INSTANCE is derived from the server. For gisserver it is "sde:sqlserver:gisserver",
            // which the first test expects in JTX_DATABASES.
            pPropSet.SetProperty("INSTANCE", "sde:sqlserver:" + strServer);
            pPropSet.SetProperty("DATABASE", strDatabase);
            pPropSet.SetProperty("VERSION", "SDE.DEFAULT");
            pPropSet.SetProperty("USER", strUser);
            // "OSA" here becomes OS_AUTHENTICATION 1 in JTX_DATABASES. "DBMS" is used for database
            // logins.
            pPropSet.SetProperty("AUTHENTICATION_MODE", strAuthentication);
            pPropSet.SetProperty("PASSWORD", password);

            // The property set is saved into a memory blob stream and exported as a byte array,
            // giving the bytes a CONNFILE column holds.
            IMemoryBlobStream pStream = new MemoryBlobStreamClass();
            ((IPersistStream)pPropSet).Save(pStream, 0);
            object bytes;
            ((IMemoryBlobStreamVariant)pStream).ExportToVariant(out bytes);
            return (byte[])bytes;
        }

        [Fact]
        public void ASharedDataUserBecomesTheDefaultDataWorkspace()
        {
            // The data file's SDE_VERSIONS lists job_1 only. The expected VERSION_CREATED values
            // match this: 1 for job 1 and 0 for job 2, whose job_2 version is absent.
            using (Repository data = new Repository("CREATE TABLE SDE_VERSIONS (NAME VARCHAR(64)); INSERT INTO SDE_VERSIONS VALUES ('job_1');"))
            using (Repository repository = new Repository(ConnInfoTable + InsertConnInfo + "('JTX', @p0), ('DATAUSER', @p1);" +
                "CREATE TABLE JTX_JOB_TYPES (OBJECTID INTEGER PRIMARY KEY, JOB_TYPE_ID INTEGER, JOB_TYPE_NAME VARCHAR(100));" +
                "INSERT INTO JTX_JOB_TYPES (JOB_TYPE_ID, JOB_TYPE_NAME) VALUES (1, 'Edit');" +
                "CREATE TABLE JTX_JOBS (OBJECTID INTEGER PRIMARY KEY, JOB_ID INTEGER, VERSION VARCHAR(100), PARENT_VERSION VARCHAR(100));" +
                "INSERT INTO JTX_JOBS (JOB_ID, VERSION, PARENT_VERSION) VALUES (1, 'job_1', 'DEFAULT'), (2, 'job_2', 'DEFAULT');" +
                "CREATE TABLE JTX_LAYERS (OBJECTID INTEGER PRIMARY KEY, ID INTEGER, QUAL_TABLE_NAME VARCHAR(100));" +
                "INSERT INTO JTX_LAYERS (ID, QUAL_TABLE_NAME) VALUES (1, 'gisdb.gisowner.parcels');" +
                "CREATE TABLE JTX_TRANSACTION_SESSIONS (OBJECTID INTEGER PRIMARY KEY, SESSION_ID INTEGER);" +
                "INSERT INTO JTX_TRANSACTION_SESSIONS (SESSION_ID) VALUES (1);",
                ConnFile("jtxserver", "jtx.db", "jtx", "jtxpass", "DBMS"), ConnFile("gisserver", data.Path, "editor", "secret", "OSA")))
            {
                Assert.True(repository.Upgrade());

                // Only one data workspace results. The DATAUSER connection supplies it and names
                // it "default".
                object[] database = Assert.Single(repository.Rows(
                    "SELECT DB_ID, DB_NAME, SERVER, INSTANCE, DBASE, VERSION, OS_AUTHENTICATION, INDIVIDUAL_LOGINS FROM JTX_DATABASES"));
                string dbID = (string)database[0];
                Assert.Matches(Repository.GuidPattern, dbID);
                // DBASE is the data file's path taken from the connection. The last two values are
                // OS_AUTHENTICATION 1 and INDIVIDUAL_LOGINS 0, because a shared user means no
                // per-user logins.
                Assert.Equal(new object[] { "default", "gisserver", "sde:sqlserver:gisserver", data.Path, "SDE.DEFAULT", 1L, 0L }, database[1..]);
                // A shared user yields one login, for "ALL", whose password is the recovered clear
                // text in Base64.
                Assert.Equal(new object[] { dbID, "ALL", "editor", Convert.ToBase64String(Encoding.ASCII.GetBytes("secret")) },
                    Assert.Single(repository.Rows("SELECT DB_ID, JTX_LOGIN, USERNAME, ENCODED_PASSWORD FROM JTX_LOGIN_INFO")));

                // Every job type gets the new workspace as its default, and CAN_CHANGE_DATA_WS is
                // set to -1.
                Assert.Equal(new object[] { dbID, -1L }, repository.Rows("SELECT DEFAULT_DATA_WS_ID, CAN_CHANGE_DATA_WS FROM JTX_JOB_TYPES")[0]);
                // Every job's ACTIVE_DB points at the new workspace.
                Assert.Equal(new object[] { dbID, dbID }, repository.Rows("SELECT ACTIVE_DB FROM JTX_JOBS ORDER BY JOB_ID").ConvertAll(row => row[0]));
                // JTX_JOBS_DB gets one row per job, carrying the version names over from JTX_JOBS.
                Assert.Equal(new List<object[]>
                    {
                        new object[] { 1L, dbID, "job_1", "DEFAULT", 1L },
                        new object[] { 2L, dbID, "job_2", "DEFAULT", 0L }
                    },
                    repository.Rows("SELECT JOB_ID, DB_ID, VERSION, PARENT_VERSION, VERSION_CREATED FROM JTX_JOBS_DB ORDER BY JOB_ID"));
                // QUAL_TABLE_NAME is split at its dots: "gisdb.gisowner.parcels" gives database
                // gisdb, owner gisowner and table parcels.
                Assert.Equal(new object[] { dbID, "gisdb", "gisowner", "parcels", 0L, -1L, -1L }, repository.Rows(
                    "SELECT DATA_WS_ID, TABLE_DATABASE, TABLE_OWNER, TABLE_NAME, ALL_DBS, MATCH_OWNER, MATCH_DATABASE FROM JTX_LAYERS")[0]);
                // Transaction sessions are tied to the new workspace too.
                Assert.Equal(dbID, repository.Value("SELECT DATA_WS_ID FROM JTX_TRANSACTION_SESSIONS"));
            }
        }

        [Fact]
        public void NamedUsersGetALoginEach()
        {
            // Without a DATAUSER row, each named user gets a login. Both connections name the same
            // server and database, so they share one workspace. The second connection has no user
            // or password.
            using (Repository repository = new Repository(ConnInfoTable + InsertConnInfo + "('alice', @p0), ('bob', @p1);",
                ConnFile("gisserver", "data.db", "alice_db", "a1", "DBMS"), ConnFile("gisserver", "data.db", "", "", "OSA")))
            {
                Assert.True(repository.Upgrade());

                object[] database = Assert.Single(repository.Rows("SELECT DB_ID, INDIVIDUAL_LOGINS FROM JTX_DATABASES"));
                Assert.Equal(1L, database[1]);
                // The login with no user or password keeps NULL in both columns rather than empty
                // text.
                Assert.Equal(new List<object[]>
                    {
                        new object[] { database[0], "alice", "alice_db", Convert.ToBase64String(Encoding.ASCII.GetBytes("a1")) },
                        new object[] { database[0], "bob", null, null }
                    },
                    repository.Rows("SELECT DB_ID, JTX_LOGIN, USERNAME, ENCODED_PASSWORD FROM JTX_LOGIN_INFO ORDER BY JTX_LOGIN"));
            }
        }

        [Fact]
        public void AMigratedRepositoryKeepsItsDataWorkspaces()
        {
            // A JTX_DATABASES row that already exists means the connection rows have been
            // migrated.
            using (Repository repository = new Repository(ConnInfoTable + InsertConnInfo + "('DATAUSER', @p0);" +
                "CREATE TABLE JTX_DATABASES (OBJECTID INTEGER PRIMARY KEY, DB_ID VARCHAR(39), DB_NAME VARCHAR(100));" +
                "INSERT INTO JTX_DATABASES (DB_ID, DB_NAME) VALUES ('{migrated}', 'production');",
                ConnFile("gisserver", "data.db", "editor", "secret", "DBMS")))
            {
                Assert.True(repository.Upgrade());

                Assert.Equal(new object[] { "{migrated}", "production" }, Assert.Single(repository.Rows("SELECT DB_ID, DB_NAME FROM JTX_DATABASES")));
                // The migration is skipped as a whole, so not even the DATAUSER row yields a
                // login.
                Assert.Empty(repository.Rows("SELECT * FROM JTX_LOGIN_INFO"));
                Assert.Contains("Data connection information already migrated", repository.Log);
            }
        }

        [Fact]
        public void AnExistingUserIsMadeAdministrator()
        {
            // The current user is stored in upper case. The single row afterwards shows it was
            // matched ignoring case, not added again.
            using (Repository repository = new Repository(
                "CREATE TABLE JTX_USERS (OBJECTID INTEGER PRIMARY KEY, USERNAME VARCHAR(100), FULL_NAME VARCHAR(200), IS_ADMIN SMALLINT);" +
                "INSERT INTO JTX_USERS (USERNAME, FULL_NAME, IS_ADMIN) VALUES (@p0, 'Me', 0);", Environment.UserName.ToUpperInvariant()))
            {
                Assert.True(repository.Upgrade());

                Assert.Equal(new object[] { "Me", -1L }, Assert.Single(repository.Rows("SELECT FULL_NAME, IS_ADMIN FROM JTX_USERS")));
            }
        }

        [Fact]
        public void ADomainAdministratorGetsAFullNameOfItsOwn()
        {
            using (Repository repository = new Repository(
                "CREATE TABLE JTX_PROPERTIES (OBJECTID INTEGER PRIMARY KEY, PROP_NAME VARCHAR(50), VALUE VARCHAR(250));" +
                "INSERT INTO JTX_PROPERTIES (PROP_NAME, VALUE) VALUES ('USEUSERDOMAIN', 'TRUE');" +
                "CREATE TABLE JTX_USERS (OBJECTID INTEGER PRIMARY KEY, USERNAME VARCHAR(100), FULL_NAME VARCHAR(200));" +
                "INSERT INTO JTX_USERS (USERNAME, FULL_NAME) VALUES ('someone', @p0);", Resources.PostInstallDomainUserFullName))
            {
                Assert.True(repository.Upgrade());

                object[] user = repository.Rows("SELECT USERNAME, FIRST_NAME, LAST_NAME, FULL_NAME, IS_ADMIN, OBJECT_GUID FROM JTX_USERS WHERE USERNAME <> 'someone'")[0];
                // Because the default full name is taken, the new administrator gets "1" appended
                // to its last name and full name. Its first name stays the default.
                Assert.Equal(new object[] { Environment.UserDomainName + "\\" + Environment.UserName, Resources.PostInstallDomainUserFirstName,
                    Resources.PostInstallDomainUserLastName + "1", Resources.PostInstallDomainUserFullName + "1", -1L }, user[0..5]);
                Assert.Matches(Repository.GuidPattern, (string)user[5]);
            }
        }
    }
}
