// Stand-in for ArcGIS geodatabase rows, row buffers, cursors and query definitions over a SQLite file.
// get_Value gives int, short, double, string, DateTime, an IMemoryBlobStream or DBNull.Value, as the
// field's type says; set_Value converts as COM does (true/false to -1/0, an enum to its number, a
// number written to a string field to its text, an IMemoryBlobStream to its bytes).
using System;
using System.Collections.Generic;
using System.Globalization;
using ESRI.ArcGIS.esriSystem;
using Microsoft.Data.Sqlite;

namespace ESRI.ArcGIS.Geodatabase
{
    internal sealed class SqliteRow : IRow
    {
        private readonly SqliteTable m_table;
        private readonly IFields m_fields;
        private readonly int m_oid;
        private readonly object[] m_values;
        private readonly bool[] m_changed;

        internal SqliteRow(SqliteTable table, IFields pFields, int oid, object[] values)
        {
            m_table = table;
            m_fields = pFields;
            m_oid = oid;
            m_values = values;
            m_changed = new bool[values.Length];
        }

        public int OID
        {
            get { return m_oid; }
        }

        public IFields Fields
        {
            get { return m_fields; }
        }

        public object get_Value(int Index)
        {
            return m_values[Index];
        }

        /// <summary>
        /// There is no length check: SQLite keeps a string longer than the VARCHAR length whole,
        /// where a geodatabase rejects it.
        /// </summary>
        public void set_Value(int Index, object Value)
        {
            m_values[Index] = ToFieldType(Value, m_fields.get_Field(Index).Type);
            m_changed[Index] = true;
        }

        public void Store()
        {
            List<string> columns = new List<string>();
            List<object> values = ChangedValues(columns);
            if (columns.Count == 0)
                return;

            for (int i = 0; i < columns.Count; i++)
                columns[i] += " = @p" + i;
            values.Add(m_oid);
            m_table.SqliteWorkspace.Execute("UPDATE " + SqliteWorkspace.Quote(m_table.Name) + " SET " + String.Join(", ", columns)
                + " WHERE rowid = @p" + (values.Count - 1), values.ToArray());
            Array.Clear(m_changed, 0, m_changed.Length);
        }

        public void Delete()
        {
            m_table.SqliteWorkspace.Execute("DELETE FROM " + SqliteWorkspace.Quote(m_table.Name) + " WHERE rowid = @p0", m_oid);
        }

        // The quoted columns that were set, and their values as SQLite takes them
        internal List<object> ChangedValues(List<string> columns)
        {
            List<object> values = new List<object>();
            for (int i = 0; i < m_values.Length; i++)
            {
                if (!m_changed[i])
                    continue;

                columns.Add(SqliteWorkspace.Quote(m_fields.get_Field(i).Name));
                object value = m_values[i];
                IMemoryBlobStreamVariant pBlob = value as IMemoryBlobStreamVariant;
                if (pBlob != null)
                    pBlob.ExportToVariant(out value);
                values.Add(value);
            }
            return values;
        }

        internal static object ReadValue(SqliteDataReader reader, int ordinal, esriFieldType type)
        {
            if (reader.IsDBNull(ordinal))
                return DBNull.Value;

            switch (type)
            {
                case esriFieldType.esriFieldTypeOID:
                case esriFieldType.esriFieldTypeInteger:
                    return Convert.ToInt32(reader.GetValue(ordinal), CultureInfo.InvariantCulture);
                case esriFieldType.esriFieldTypeSmallInteger:
                    return Convert.ToInt16(reader.GetValue(ordinal), CultureInfo.InvariantCulture);
                case esriFieldType.esriFieldTypeDouble:
                    return reader.GetDouble(ordinal);
                case esriFieldType.esriFieldTypeDate:
                    return reader.GetDateTime(ordinal);
                case esriFieldType.esriFieldTypeBlob:
                    return new MemoryBlobStreamClass(reader.GetFieldValue<byte[]>(ordinal));
                default:
                    return Convert.ToString(reader.GetValue(ordinal), CultureInfo.InvariantCulture);
            }
        }

        private static object ToFieldType(object value, esriFieldType type)
        {
            if (value == null || value is DBNull)
                return DBNull.Value;
            if (value is bool)
                value = (bool)value ? -1 : 0;
            if (value is Enum)
                value = Convert.ToInt32(value);

            switch (type)
            {
                case esriFieldType.esriFieldTypeOID:
                case esriFieldType.esriFieldTypeInteger:
                    return Convert.ToInt32(value, CultureInfo.InvariantCulture);
                case esriFieldType.esriFieldTypeSmallInteger:
                    return Convert.ToInt16(value, CultureInfo.InvariantCulture);
                case esriFieldType.esriFieldTypeDouble:
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case esriFieldType.esriFieldTypeDate:
                    return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                case esriFieldType.esriFieldTypeBlob:
                    return (IMemoryBlobStream)value;
                default:
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }

    internal sealed class SqliteCursor : ICursor
    {
        private readonly SqliteTable m_table;
        private readonly IFields m_fields;
        private readonly List<SqliteRow> m_rows;
        private int m_position = -1;

        internal SqliteCursor(SqliteTable table, IFields pFields, List<SqliteRow> rows)
        {
            m_table = table;
            m_fields = pFields;
            m_rows = rows;
        }

        /// <summary>
        /// Recycling is ignored: each call gives a distinct row object, whereas an ArcObjects
        /// recycling cursor hands back one reused row, so only here does a row kept past the next
        /// call still hold its own values.
        /// </summary>
        public IRow NextRow()
        {
            if (m_position + 1 >= m_rows.Count)
                return null;
            return m_rows[++m_position];
        }

        public void UpdateRow(IRow Row)
        {
            Row.Store();
        }

        public void DeleteRow()
        {
            m_rows[m_position].Delete();
        }

        public void InsertRow(IRowBuffer buffer)
        {
            m_table.Insert((SqliteRow)buffer);
        }

        /// <summary>
        /// Does nothing, since InsertRow has already written each row; an ArcObjects insert cursor
        /// opened with buffering holds rows until Flush.
        /// </summary>
        public void Flush()
        {
        }

        public int FindField(string Name)
        {
            return m_fields.FindField(Name);
        }
    }

    // The cursor of a query definition holds just its SubFields
    internal sealed class SqliteQueryDef : IQueryDef
    {
        private readonly SqliteWorkspace m_workspace;

        internal SqliteQueryDef(SqliteWorkspace workspace)
        {
            m_workspace = workspace;
        }

        public string Tables { get; set; }
        public string SubFields { get; set; }
        public string WhereClause { get; set; }

        public ICursor Evaluate()
        {
            string strSql = "SELECT " + SubFields + " FROM " + Tables;
            if (!String.IsNullOrEmpty(WhereClause))
                strSql += " WHERE " + WhereClause;

            IFieldsEdit pFields = new FieldsClass();
            List<SqliteRow> rows = new List<SqliteRow>();
            using (SqliteCommand command = m_workspace.Command(strSql))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                    pFields.AddField(SqliteTable.FieldFromColumn(reader.GetName(i), reader.GetDataTypeName(i), false));

                while (reader.Read())
                {
                    object[] values = new object[reader.FieldCount];
                    for (int i = 0; i < values.Length; i++)
                        values[i] = SqliteRow.ReadValue(reader, i, pFields.get_Field(i).Type);
                    rows.Add(new SqliteRow(null, pFields, -1, values));
                }
            }
            return new SqliteCursor(null, pFields, rows);
        }
    }
}
