/*
 * Each test seeds a repository with legacy job-type tables through SQL, runs Upgrade, and then
 * queries the upgraded tables to check the result. The first test checks that each job type with
 * an id gets its own workflow store row and that step, cross-reference and blob rows are
 * re-pointed at the new workflow ids. The second test checks that map blobs move into the map
 * store under names built from the job type name. It also checks that their GUIDs are linked back
 * and that no exported .mxd files are left in the temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.JTX.Utilities.Properties;
using Xunit;

namespace JTXDatabaseUpgrade.Tests
{
    public class WorkflowAndMapTests
    {
        [Fact]
        public void JobTypeWorkflowsBecomeStandalone()
        {
            // The third job type has a NULL JOB_TYPE_ID, and step 3 points at job type 99, which
            // has no job type row; both are edge cases for the upgrade.
            using (Repository repository = new Repository(
                "CREATE TABLE JTX_JOB_TYPES (OBJECTID INTEGER PRIMARY KEY, JOB_TYPE_ID INTEGER, JOB_TYPE_NAME VARCHAR(100), DESCRIPTION VARCHAR(1000), CATEGORY VARCHAR(50));" +
                "INSERT INTO JTX_JOB_TYPES (JOB_TYPE_ID, JOB_TYPE_NAME, DESCRIPTION, CATEGORY) VALUES " +
                "(10, 'Edit', 'Edit parcels', 'Cadastre'), (20, 'Review', 'Review edits', 'QA'), (NULL, 'Broken', NULL, NULL);" +
                "CREATE TABLE JTX_JOB_TYPE_STEP (OBJECTID INTEGER PRIMARY KEY, STEP_ID INTEGER, JOB_TYPE_ID INTEGER);" +
                "INSERT INTO JTX_JOB_TYPE_STEP (STEP_ID, JOB_TYPE_ID) VALUES (1, 10), (2, 20), (3, 99);" +
                "CREATE TABLE JTX_JOB_TYPE_STEP_XREF (OBJECTID INTEGER PRIMARY KEY, ID INTEGER, JOB_TYPE_ID INTEGER);" +
                "INSERT INTO JTX_JOB_TYPE_STEP_XREF (ID, JOB_TYPE_ID) VALUES (1, 20);" +
                "CREATE TABLE JTX_JOB_TYPE_BLOB (OBJECTID INTEGER PRIMARY KEY, JOBTYPEID INTEGER, JOBTYPE_BLOB BLOB);" +
                "INSERT INTO JTX_JOB_TYPE_BLOB (JOBTYPEID, JOBTYPE_BLOB) VALUES (10, x'00');"))
            {
                Assert.True(repository.Upgrade());

                List<object[]> workflows = repository.Rows("SELECT W.WORKFLOW_ID, W.OBJECTID, W.WORKFLOW_NAME, W.WORKFLOW_DESCRIPTION, W.WORKFLOW_CATEGORY, " +
                    "W.OBJECT_GUID FROM JTX_JOB_TYPES T JOIN JTX_WORKFLOW_STORE W ON W.OBJECT_GUID = T.WORKFLOW_GUID ORDER BY T.JOB_TYPE_ID");
                // Only two workflows are expected because the job type with the NULL id gets none,
                // and the count at the end shows that row is removed.
                Assert.Equal(2, workflows.Count);
                // The slice 2..5 takes the name, description and category columns of the joined
                // row.
                Assert.Equal(new object[] { "Edit", "Edit parcels", "Cadastre" }, workflows[0][2..5]);
                Assert.Equal(new object[] { "Review", "Review edits", "QA" }, workflows[1][2..5]);
                foreach (object[] workflow in workflows)
                {
                    // A new workflow's WORKFLOW_ID must equal its OBJECTID.
                    Assert.Equal(workflow[1], workflow[0]);
                    Assert.Matches(Repository.GuidPattern, (string)workflow[5]);
                }
                Assert.Equal(2L, repository.Value("SELECT COUNT(*) FROM JTX_JOB_TYPES"));

                // Steps for job types 10 and 20 now hold the workflow ids, while the step pointing
                // at the missing job type 99 keeps 99; integers come back as long, hence 99L.
                Assert.Equal(new object[] { workflows[0][0], workflows[1][0], 99L },
                    repository.Rows("SELECT JOB_TYPE_ID FROM JTX_JOB_TYPE_STEP ORDER BY STEP_ID").ConvertAll(row => row[0]));
                Assert.Equal(workflows[1][0], repository.Value("SELECT JOB_TYPE_ID FROM JTX_JOB_TYPE_STEP_XREF"));
                Assert.Equal(workflows[0][0], repository.Value("SELECT JOBTYPEID FROM JTX_JOB_TYPE_BLOB"));
            }
        }

        [Fact]
        public void MapsMoveIntoTheMapStore()
        {
            // The random suffix gives unique map names, so the temp file check at the end cannot
            // be fooled by files from other runs.
            string jobTypeName = "Parcels" + Guid.NewGuid().ToString("N");
            byte[] aoiMap = { 1, 2, 3 }, jobMap = { 4, 5 }, mapViewMap = { 6, 7, 8, 9 };
            // The parameters @p0 to @p3 bind, in order, to the four values after the SQL.
            using (Repository repository = new Repository(
                "CREATE TABLE JTX_JOB_TYPES (OBJECTID INTEGER PRIMARY KEY, JOB_TYPE_ID INTEGER, JOB_TYPE_NAME VARCHAR(100), AOI_BASE_MAP BLOB);" +
                "INSERT INTO JTX_JOB_TYPES (JOB_TYPE_ID, JOB_TYPE_NAME, AOI_BASE_MAP) VALUES (1, @p0, @p1);" +
                "CREATE TABLE JTX_JOB_TYPE_MAP_DOC (OBJECTID INTEGER PRIMARY KEY, JOB_TYPE_ID INTEGER, MAP_DOC BLOB, PAGE_LAYOUT_ONLY INTEGER);" +
                "INSERT INTO JTX_JOB_TYPE_MAP_DOC (JOB_TYPE_ID, MAP_DOC, PAGE_LAYOUT_ONLY) VALUES (1, @p2, 1), (-1, @p3, 0);",
                jobTypeName, aoiMap, jobMap, mapViewMap))
            {
                Assert.True(repository.Upgrade());

                Dictionary<string, object[]> maps = new Dictionary<string, object[]>();
                foreach (object[] row in repository.Rows("SELECT MAP_NAME, MAP_DOC, MAP_DESCRIPTION, PAGE_LAYOUT_ONLY, OBJECT_GUID FROM JTX_MAP_STORE"))
                    maps.Add((string)row[0], row);
                Assert.Equal(3, maps.Count);
                // The slice 1..4 is document, description and page-layout flag; only the job map
                // keeps PAGE_LAYOUT_ONLY 1 from its source row.
                Assert.Equal(new object[] { aoiMap, Resources.ImportedMapDescription, 0L }, maps[jobTypeName + "-AOI-Map"][1..4]);
                Assert.Equal(new object[] { jobMap, Resources.ImportedMapDescription, 1L }, maps[jobTypeName + "-Job-Map"][1..4]);
                Assert.Equal(new object[] { mapViewMap, Resources.ImportedMapDescription, 0L }, maps["MapViewMap_Generated"][1..4]);

                // The AOI blob is cleared from the job type, which now refers to both maps by
                // GUID.
                Assert.Equal(new object[] { null, maps[jobTypeName + "-AOI-Map"][4], maps[jobTypeName + "-Job-Map"][4] },
                    repository.Rows("SELECT AOI_BASE_MAP, AOIMAP_GUID, JOBMAP_GUID FROM JTX_JOB_TYPES")[0]);
                // The map view map's GUID is kept as the MAPVIEW_MAP_GUID property.
                Assert.Equal(maps["MapViewMap_Generated"][4], repository.Value("SELECT VALUE FROM JTX_PROPERTIES WHERE PROP_NAME = 'MAPVIEW_MAP_GUID'"));
                Assert.Empty(repository.Rows("SELECT * FROM JTX_JOB_TYPE_MAP_DOC"));
                Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), jobTypeName + "-AOI-Map.mxd")));
                Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "MapViewMap_Generated.mxd")));
            }
        }
    }
}
