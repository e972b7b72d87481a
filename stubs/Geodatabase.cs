// Stand-in for ArcObjects' ESRI.ArcGIS.Geodatabase (a COM library of ArcGIS that no registry serves):
// the interfaces, enums and plain classes the upgrade calls, with only the members it calls. The
// workspace, tables, rows and cursors behind them are a SQLite file (SqliteWorkspace.cs, SqliteTable.cs).
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    /// <summary>
    /// Numbered 0 to 6 in this order, unlike ArcObjects, where esriFieldTypeSingle sits between
    /// Integer and Double and Geometry comes before Blob, so only the first two members share the
    /// library's numbers.
    /// </summary>
    public enum esriFieldType
    {
        esriFieldTypeSmallInteger,
        esriFieldTypeInteger,
        esriFieldTypeDouble,
        esriFieldTypeString,
        esriFieldTypeDate,
        esriFieldTypeOID,
        esriFieldTypeBlob
    }

    public enum esriSchemaLock
    {
        esriSharedSchemaLock,
        esriExclusiveSchemaLock
    }

    /// <summary>
    /// esriDBMS_SQLServer is 1 and esriDBMS_PostgreSQL 2 here, while ArcObjects numbers them
    /// otherwise and has more members, so compare by member, not by number.
    /// </summary>
    public enum esriConnectionDBMS
    {
        esriDBMS_Unknown,
        esriDBMS_SQLServer,
        esriDBMS_PostgreSQL
    }

    public interface IWorkspace
    {
    }

    public interface IWorkspaceFactory
    {
        IWorkspace Open(IPropertySet ConnectionProperties, int hWnd);
    }

    public interface IFeatureWorkspace
    {
        ITable OpenTable(string Name);
        ITable CreateTable(string Name, IFields Fields, UID CLSID, UID EXTCLSID, string ConfigKeyword);
        IQueryDef CreateQueryDef();
    }

    public interface ITransactions
    {
        void StartTransaction();
        void CommitTransaction();
        void AbortTransaction();
    }

    public interface ISQLSyntax
    {
        void ParseTableName(string FullName, out string dbName, out string ownerName, out string TableName);
    }

    public interface IVersion
    {
    }

    public interface IVersionedWorkspace
    {
        IVersion FindVersion(string Name);
    }

    public interface IDatabaseConnectionInfo2
    {
        esriConnectionDBMS ConnectionDBMS { get; }
    }

    public interface IDataset
    {
        string Name { get; }
        IWorkspace Workspace { get; }
    }

    public interface ISchemaLock
    {
        void ChangeSchemaLock(esriSchemaLock schemaLock);
    }

    public interface IField
    {
        string Name { get; }
        esriFieldType Type { get; }
        int Length { get; }
    }

    public interface IFieldEdit
    {
        string Name { set; }
        esriFieldType Type { get; set; }
        int Length { set; }
        int Precision { set; }
        int Scale { set; }
    }

    public interface IFields
    {
        int FieldCount { get; }
        IField get_Field(int Index);
        int FindField(string Name);
    }

    public interface IFieldsEdit : IFields
    {
        void AddField(IField Field);
    }

    public interface IObjectClassDescription
    {
        IFields RequiredFields { get; }
    }

    public interface IQueryFilter
    {
        string WhereClause { get; set; }
        string SubFields { get; set; }
    }

    public interface IQueryDef
    {
        string Tables { get; set; }
        string SubFields { get; set; }
        string WhereClause { get; set; }
        ICursor Evaluate();
    }

    public interface IRowBuffer
    {
        IFields Fields { get; }
        object get_Value(int Index);
        void set_Value(int Index, object Value);
    }

    public interface IRow : IRowBuffer
    {
        int OID { get; }
        void Store();
        void Delete();
    }

    public interface ICursor
    {
        IRow NextRow();
        void UpdateRow(IRow Row);
        void DeleteRow();
        /// <summary>
        /// Returns nothing here, while ArcObjects' ICursor.InsertRow returns the new row's object
        /// ID.
        /// </summary>
        void InsertRow(IRowBuffer buffer);
        void Flush();
        int FindField(string Name);
    }

    public interface ITable
    {
        IFields Fields { get; }
        int FindField(string Name);
        void AddField(IField Field);
        void DeleteField(IField Field);
        ICursor Search(IQueryFilter QueryFilter, bool Recycling);
        ICursor Update(IQueryFilter QueryFilter, bool Recycling);
        ICursor Insert(bool useBuffering);
        IRowBuffer CreateRowBuffer();
        IRow CreateRow();
        int RowCount(IQueryFilter QueryFilter);
        void DeleteSearchedRows(IQueryFilter QueryFilter);
    }

    public class FieldClass : IField, IFieldEdit
    {
        public string Name { get; set; }
        public esriFieldType Type { get; set; }
        public int Length { get; set; }
        public int Precision { get; set; }
        public int Scale { get; set; }
    }

    public class FieldsClass : IFieldsEdit
    {
        private readonly List<IField> m_fields = new List<IField>();

        public int FieldCount
        {
            get { return m_fields.Count; }
        }

        public IField get_Field(int Index)
        {
            return m_fields[Index];
        }

        public int FindField(string Name)
        {
            return m_fields.FindIndex(field => String.Equals(field.Name, Name, StringComparison.OrdinalIgnoreCase));
        }

        public void AddField(IField Field)
        {
            m_fields.Add(Field);
        }
    }

    public class ObjectClassDescriptionClass : IObjectClassDescription
    {
        public IFields RequiredFields
        {
            get
            {
                IFieldEdit pOIDField = new FieldClass();
                pOIDField.Name = "OBJECTID";
                pOIDField.Type = esriFieldType.esriFieldTypeOID;

                IFieldsEdit pFields = new FieldsClass();
                pFields.AddField((IField)pOIDField);
                return pFields;
            }
        }
    }

    public class QueryFilterClass : IQueryFilter
    {
        public string WhereClause { get; set; }
        public string SubFields { get; set; }
    }
}
