/*
 * Checks two extremes: an empty file upgraded to a complete current schema, and a failing upgrade
 * that must leave the file untouched. The first reads the expected tables and fields from the
 * upgrade's own private field map through reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ESRI.ArcGIS.JTX.Utilities;
using Xunit;

namespace JTXDatabaseUpgrade.Tests
{
    public class NewRepositoryTests
    {
        [Fact]
        public void AnEmptyRepositoryIsBuiltAtSchema054()
        {
            using (Repository repository = new Repository())
            {
                Assert.True(repository.Upgrade());

                // BuildFieldMap is private, so it is called through reflection on a new manager.
                // Each key is a table and each list holds its fields.
                Dictionary<string, List<Field>> fieldMap = (Dictionary<string, List<Field>>)typeof(JTXDatabaseUpgradeManager)
                    .GetMethod("BuildFieldMap", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(new JTXDatabaseUpgradeManager(), null);
                // The map holds 64 tables. Every one, with every field, must exist after the
                // upgrade.
                Assert.Equal(64, fieldMap.Count);
                List<string> tables = repository.Tables();
                // JTX_JOBS_AOI is created by no step of a fresh upgrade.
                Assert.DoesNotContain("JTX_JOBS_AOI", tables);
                foreach (KeyValuePair<string, List<Field>> table in fieldMap)
                {
                    Assert.Contains(table.Key, tables);
                    List<string> columns = repository.Columns(table.Key);
                    foreach (Field field in table.Value)
                        Assert.Contains(field.Name, columns);
                }

                // A new repository gets exactly one schema row: version 0.54, the given name and a
                // new braced GUID.
                List<object[]> schema = repository.Rows("SELECT MAJOR_VERSION, MINOR_VERSION, DATABASE_NAME, DATABASE_UID FROM JTX_DATABASE_SCHEMA");
                Assert.Single(schema);
                Assert.Equal(new object[] { 0L, 54L, Repository.Name }, schema[0][0..3]);
                Assert.Matches(Repository.GuidPattern, (string)schema[0][3]);

                Assert.Equal(new[] { "AOISELECTIONCOLOR=255", "AUTOCLOSEJOB=TRUE", "CONFIRMPROCEDURALCHECK=FALSE",
                    "REQUIREPROCEDURALCHECKSTART=FALSE", "SHOWSTEPDESCTAB=TRUE" },
                    repository.Rows("SELECT PROP_NAME || '=' || VALUE FROM JTX_PROPERTIES ORDER BY PROP_NAME").ConvertAll(row => row[0]));

                // The current user is added as administrator, with IS_ADMIN -1.
                Assert.Equal(-1L, repository.Value("SELECT IS_ADMIN FROM JTX_USERS WHERE USERNAME = @p0", Environment.UserName));
                Assert.EndsWith("Upgrade completed" + Environment.NewLine, repository.Log);
            }
        }

        [Fact]
        public void AFailedUpgradeLeavesTheRepositoryAsItWas()
        {
            // A step row with NULL JOB_TYPE_ID makes Upgrade return false.
            using (Repository repository = new Repository(
                "CREATE TABLE JTX_JOB_TYPE_STEP (OBJECTID INTEGER PRIMARY KEY, STEP_ID INTEGER, JOB_TYPE_ID INTEGER);" +
                "INSERT INTO JTX_JOB_TYPE_STEP (STEP_ID, JOB_TYPE_ID) VALUES (1, NULL);"))
            {
                Assert.False(repository.Upgrade());

                // No table or column is added by the failed run, so the upgrade's changes hold all
                // together or not at all.
                Assert.Equal(new[] { "JTX_JOB_TYPE_STEP" }, repository.Tables());
                Assert.Equal(new[] { "OBJECTID", "STEP_ID", "JOB_TYPE_ID" }, repository.Columns("JTX_JOB_TYPE_STEP"));
                Assert.Contains("Upgrade failed", repository.Log);
            }
        }
    }
}
