// Stand-in for ArcGIS geodatabase tables over a SQLite file (rows, cursors and query definitions are
// in SqliteRow.cs). A cursor reads its rows when it opens, so that rows may be updated, deleted and columns dropped while
// it is open. Types map both ways: OID = INTEGER PRIMARY KEY, Integer = INTEGER, SmallInteger = SMALLINT,
// Double = DOUBLE, String = VARCHAR(length), Date = DATETIME, Blob = BLOB.
using System;
using System.Collections.Generic;
using Microsoft.Data.Sqlite;

namespace ESRI.ArcGIS.Geodatabase
{
    internal sealed class SqliteTable : ITable, IDataset, ISchemaLock
    {
        private readonly SqliteWorkspace m_workspace;
        private readonly string m_name;

        internal SqliteTable(SqliteWorkspace workspace, string strName)
        {
            m_workspace = workspace;
            m_name = strName;
        }

        public string Name
        {
            get { return m_name; }
        }

        public IWorkspace Workspace
        {
            get { return m_workspace; }
        }

        internal SqliteWorkspace SqliteWorkspace
        {
            get { return m_workspace; }
        }

        // Read from SQLite each time, so that they are the columns as they are after each schema change
        public IFields Fields
        {
            get
            {
                IFieldsEdit pFields = new FieldsClass();
                using (SqliteCommand command = m_workspace.Command("SELECT name, type, pk FROM pragma_table_info(@p0)", m_name))
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        pFields.AddField(FieldFromColumn(reader.GetString(0), reader.GetString(1), reader.GetInt64(2) > 0));
                }
                return pFields;
            }
        }

        public int FindField(string Name)
        {
            return Fields.FindField(Name);
        }

        public void AddField(IField Field)
        {
            m_workspace.Execute("ALTER TABLE " + SqliteWorkspace.Quote(m_name) + " ADD COLUMN " + ColumnDefinition(Field));
        }

        public void DeleteField(IField Field)
        {
            m_workspace.Execute("ALTER TABLE " + SqliteWorkspace.Quote(m_name) + " DROP COLUMN " + SqliteWorkspace.Quote(Field.Name));
        }

        // Widens a column to a new definition keeping its data: SQLite alters no column type in place
        internal void WidenField(IField pExistingField, IField pExpectedField)
        {
            FieldClass pWideField = new FieldClass();
            pWideField.Name = pExistingField.Name + "_WIDENED";
            pWideField.Type = pExpectedField.Type;
            pWideField.Length = pExpectedField.Length;

            AddField(pWideField);
            m_workspace.Execute("UPDATE " + SqliteWorkspace.Quote(m_name) + " SET " + SqliteWorkspace.Quote(pWideField.Name)
                + " = " + SqliteWorkspace.Quote(pExistingField.Name));
            DeleteField(pExistingField);
            m_workspace.Execute("ALTER TABLE " + SqliteWorkspace.Quote(m_name) + " RENAME COLUMN "
                + SqliteWorkspace.Quote(pWideField.Name) + " TO " + SqliteWorkspace.Quote(pExistingField.Name));
        }

        /// <summary>
        /// QueryFilter.SubFields is ignored: every column is read, where ArcObjects fetches only
        /// the listed fields.
        /// </summary>
        public ICursor Search(IQueryFilter QueryFilter, bool Recycling)
        {
            IFields pFields = Fields;
            return new SqliteCursor(this, pFields, Rows(pFields, Where(QueryFilter)));
        }

        public ICursor Update(IQueryFilter QueryFilter, bool Recycling)
        {
            return Search(QueryFilter, Recycling);
        }

        /// <summary>
        /// useBuffering is ignored: each InsertRow runs its INSERT at once.
        /// </summary>
        public ICursor Insert(bool useBuffering)
        {
            return new SqliteCursor(this, Fields, new List<SqliteRow>());
        }

        public IRowBuffer CreateRowBuffer()
        {
            IFields pFields = Fields;
            object[] values = new object[pFields.FieldCount];
            for (int i = 0; i < values.Length; i++)
                values[i] = DBNull.Value;
            return new SqliteRow(this, pFields, -1, values);
        }

        // Inserted at once, so that its OID is known
        public IRow CreateRow()
        {
            using (SqliteCommand command = m_workspace.Command("INSERT INTO " + SqliteWorkspace.Quote(m_name) + " DEFAULT VALUES RETURNING rowid"))
            {
                long oid = (long)command.ExecuteScalar();
                return Rows(Fields, " WHERE rowid = " + oid)[0];
            }
        }

        public int RowCount(IQueryFilter QueryFilter)
        {
            using (SqliteCommand command = m_workspace.Command("SELECT COUNT(*) FROM " + SqliteWorkspace.Quote(m_name) + Where(QueryFilter)))
                return Convert.ToInt32(command.ExecuteScalar());
        }

        public void DeleteSearchedRows(IQueryFilter QueryFilter)
        {
            m_workspace.Execute("DELETE FROM " + SqliteWorkspace.Quote(m_name) + Where(QueryFilter));
        }

        /// <summary>
        /// Takes no lock and never fails, unlike ArcObjects, which raises an error when an
        /// exclusive lock is asked for while another connection holds a shared one.
        /// </summary>
        public void ChangeSchemaLock(esriSchemaLock schemaLock)
        {
        }

        internal void Insert(SqliteRow pBuffer)
        {
            List<string> columns = new List<string>();
            List<object> values = pBuffer.ChangedValues(columns);
            List<string> parameters = new List<string>();
            for (int i = 0; i < values.Count; i++)
                parameters.Add("@p" + i);
            m_workspace.Execute("INSERT INTO " + SqliteWorkspace.Quote(m_name) + " (" + String.Join(", ", columns) + ") VALUES ("
                + String.Join(", ", parameters) + ")", values.ToArray());
        }

        private static string Where(IQueryFilter pQueryFilter)
        {
            if (pQueryFilter == null || String.IsNullOrEmpty(pQueryFilter.WhereClause))
                return "";
            return " WHERE " + pQueryFilter.WhereClause;
        }

        private List<SqliteRow> Rows(IFields pFields, string strWhere)
        {
            List<SqliteRow> rows = new List<SqliteRow>();
            using (SqliteCommand command = m_workspace.Command("SELECT rowid, * FROM " + SqliteWorkspace.Quote(m_name) + strWhere))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    object[] values = new object[pFields.FieldCount];
                    for (int i = 0; i < values.Length; i++)
                        values[i] = SqliteRow.ReadValue(reader, i + 1, pFields.get_Field(i).Type);
                    rows.Add(new SqliteRow(this, pFields, (int)reader.GetInt64(0), values));
                }
            }
            return rows;
        }

        internal static IField FieldFromColumn(string strName, string strDeclaredType, bool bPrimaryKey)
        {
            FieldClass pField = new FieldClass();
            pField.Name = strName;
            string strType = strDeclaredType.ToUpperInvariant();
            if (bPrimaryKey && strType == "INTEGER")
                pField.Type = esriFieldType.esriFieldTypeOID;
            else if (strType == "SMALLINT")
                pField.Type = esriFieldType.esriFieldTypeSmallInteger;
            else if (strType.StartsWith("INT"))
                pField.Type = esriFieldType.esriFieldTypeInteger;
            else if (strType == "DOUBLE")
                pField.Type = esriFieldType.esriFieldTypeDouble;
            else if (strType == "DATETIME")
                pField.Type = esriFieldType.esriFieldTypeDate;
            else if (strType == "BLOB")
                pField.Type = esriFieldType.esriFieldTypeBlob;
            else
            {
                pField.Type = esriFieldType.esriFieldTypeString;
                int open = strType.IndexOf('(');
                if (open >= 0)
                    pField.Length = Int32.Parse(strType.Substring(open + 1, strType.IndexOf(')') - open - 1));
            }
            return pField;
        }

        internal static string ColumnDefinition(IField pField)
        {
            string strType;
            switch (pField.Type)
            {
                case esriFieldType.esriFieldTypeOID: strType = "INTEGER PRIMARY KEY"; break;
                case esriFieldType.esriFieldTypeInteger: strType = "INTEGER"; break;
                case esriFieldType.esriFieldTypeSmallInteger: strType = "SMALLINT"; break;
                case esriFieldType.esriFieldTypeDouble: strType = "DOUBLE"; break;
                case esriFieldType.esriFieldTypeDate: strType = "DATETIME"; break;
                case esriFieldType.esriFieldTypeBlob: strType = "BLOB"; break;
                default: strType = "VARCHAR(" + pField.Length + ")"; break;
            }
            return SqliteWorkspace.Quote(pField.Name) + " " + strType;
        }
    }
}
