/*
 * Gives each test its own SQLite repository file in the temp folder. A test seeds it with SQL and
 * parameters, runs UpgradeDatabase on it through the SDE workspace factory, and queries it back. A
 * new connection is opened for every query and pools are cleared before the file and log are
 * deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.JTX.Utilities;
using Microsoft.Data.Sqlite;

// The upgrade keeps its log in a static list: one upgrade at a time
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace JTXDatabaseUpgrade.Tests
{
    // A repository file that a test builds with plain SQL, upgrades through UpgradeDatabase and reads back
    internal sealed class Repository : IDisposable
    {
        /// <summary>
        /// This name is passed to the upgrade. Tests expect it in DATABASE_NAME and as the prefix
        /// of derived job IDs.
        /// </summary>
        public const string Name = "TestRepo";
        /// <summary>
        /// Matches a braced GUID with lower-case hex in 8-4-4-4-12 groups, the form the upgrade
        /// writes.
        /// </summary>
        public const string GuidPattern = "^\\{[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}\\}$";

        /// <summary>
        /// A fresh GUID per instance keeps test files apart.
        /// </summary>
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "jtx-" + Guid.NewGuid().ToString("N") + ".db");
        public readonly string LogFile;

        public Repository(string sql = "", params object[] args)
        {
            // With no SQL given, the file stays empty, which the upgrade treats as a new
            // repository.
            File.WriteAllBytes(Path, new byte[0]);
            LogFile = Path + ".log";
            if (sql != "")
                Execute(sql, args);
        }

        /// <summary>
        /// Each call opens a new workspace on the file, so a test can upgrade the same file twice.
        /// </summary>
        public bool Upgrade()
        {
            IPropertySet pPropSet = new PropertySetClass();
            pPropSet.SetProperty("DATABASE", Path);
            IWorkspace pWS = new SdeWorkspaceFactoryClass().Open(pPropSet, 0);
            return new JTXDatabaseUpgradeManager().UpgradeDatabase(pWS, "", LogFile, Name);
        }

        public string Log
        {
            get { return File.ReadAllText(LogFile); }
        }

        public void Execute(string sql, params object[] args)
        {
            Rows(sql, args);
        }

        // Each row's values, null for NULL
        public List<object[]> Rows(string sql, params object[] args)
        {
            List<object[]> rows = new List<object[]>();
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + Path))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                command.CommandText = sql;
                // Arguments bind by position as @p0, @p1 and so on.
                for (int i = 0; i < args.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, args[i]);
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        object[] values = new object[reader.FieldCount];
                        for (int i = 0; i < values.Length; i++)
                            values[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                        rows.Add(values);
                    }
                }
            }
            return rows;
        }

        public object Value(string sql, params object[] args)
        {
            // Reads the first column of the first row. With no rows the indexing throws.
            return Rows(sql, args)[0][0];
        }

        public List<string> Tables()
        {
            return Rows("SELECT name FROM sqlite_master WHERE type = 'table'").ConvertAll(row => (string)row[0]);
        }

        public List<string> Columns(string table)
        {
            return Rows("SELECT name FROM pragma_table_info(@p0)", table).ConvertAll(row => (string)row[0]);
        }

        public void Dispose()
        {
            // Pooled connections would keep the file open. Clearing them first lets File.Delete
            // remove it.
            SqliteConnection.ClearAllPools();
            File.Delete(Path);
            File.Delete(LogFile);
        }
    }
}
