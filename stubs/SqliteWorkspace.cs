// Stand-in for an ArcGIS geodatabase workspace: a SQLite file through Microsoft.Data.Sqlite.
// Transactions, queries and schema changes are SQLite's own.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using Microsoft.Data.Sqlite;

namespace ESRI.ArcGIS.Geodatabase
{
    internal sealed class SqliteWorkspace : IWorkspace, IFeatureWorkspace, ITransactions, ISQLSyntax,
        IVersionedWorkspace, IDatabaseConnectionInfo2
    {
        private readonly SqliteConnection m_connection;
        private SqliteTransaction m_transaction;

        internal SqliteWorkspace(string strPath)
        {
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
            builder.DataSource = strPath;
            builder.Mode = SqliteOpenMode.ReadWrite;
            m_connection = new SqliteConnection(builder.ToString());
            m_connection.Open();
        }

        // Microsoft.Data.Sqlite wants the open transaction on every command; the arguments are @p0, @p1, ...
        internal SqliteCommand Command(string strSql, params object[] args)
        {
            SqliteCommand command = m_connection.CreateCommand();
            command.Transaction = m_transaction;
            command.CommandText = strSql;
            for (int i = 0; i < args.Length; i++)
                command.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
            return command;
        }

        internal void Execute(string strSql, params object[] args)
        {
            using (SqliteCommand command = Command(strSql, args))
                command.ExecuteNonQuery();
        }

        internal static string Quote(string strName)
        {
            return "\"" + strName.Replace("\"", "\"\"") + "\"";
        }

        public ITable OpenTable(string Name)
        {
            SqliteTable table = new SqliteTable(this, Name);
            // A missing table is detected by its empty column list and raised as a plain
            // Exception. ArcObjects, reached through COM interop, raises a COMException instead.
            if (table.Fields.FieldCount == 0)
                throw new Exception("Table " + Name + " not found");
            return table;
        }

        public ITable CreateTable(string Name, IFields Fields, UID CLSID, UID EXTCLSID, string ConfigKeyword)
        {
            List<string> columns = new List<string>();
            for (int i = 0; i < Fields.FieldCount; i++)
                columns.Add(SqliteTable.ColumnDefinition(Fields.get_Field(i)));
            Execute("CREATE TABLE " + Quote(Name) + " (" + String.Join(", ", columns) + ")");
            return new SqliteTable(this, Name);
        }

        public IQueryDef CreateQueryDef()
        {
            return new SqliteQueryDef(this);
        }

        public void StartTransaction()
        {
            m_transaction = m_connection.BeginTransaction();
        }

        public void CommitTransaction()
        {
            m_transaction.Commit();
            m_transaction = null;
        }

        public void AbortTransaction()
        {
            m_transaction.Rollback();
            m_transaction = null;
        }

        // "database.owner.table"; the parts that are missing are empty
        public void ParseTableName(string FullName, out string dbName, out string ownerName, out string TableName)
        {
            string[] parts = FullName.Split('.');
            TableName = parts[parts.Length - 1];
            ownerName = parts.Length > 1 ? parts[parts.Length - 2] : "";
            dbName = parts.Length > 2 ? parts[parts.Length - 3] : "";
        }

        // The versions are the NAME column of the workspace's SDE_VERSIONS table
        public IVersion FindVersion(string Name)
        {
            using (SqliteCommand command = Command("SELECT COUNT(*) FROM SDE_VERSIONS WHERE NAME = @p0", Name))
            {
                // A missing version likewise raises a plain Exception rather than a COMException,
                // and the version returned holds no state.
                if ((long)command.ExecuteScalar() == 0)
                    throw new Exception("Version " + Name + " not found");
            }
            return new SqliteVersion();
        }

        public esriConnectionDBMS ConnectionDBMS
        {
            get { return esriConnectionDBMS.esriDBMS_Unknown; }
        }

        private sealed class SqliteVersion : IVersion
        {
        }
    }
}
