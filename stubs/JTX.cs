// Stand-in for Workflow Manager's core, ESRI.ArcGIS.JTX (a COM library of ArcGIS that no registry
// serves): the log, the system utility that widens a table field, the blob helper and the enum
// members the upgrade calls. The enum values are this stand-in's own.
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.JTX
{
    public enum jtxStepTypePlatform
    {
        jtxStepTypePlatformAll = 3
    }

    public enum jtxJobTypeState
    {
        jtxJTS_Published = 1
    }

    public enum jtxQueryEditMode
    {
        jtxQEM_Combined = 2
    }

    public interface IJTXLog
    {
        string Path { get; set; }
        int LogLevel { get; set; }
    }

    public class JTXLog : IJTXLog, ILog
    {
        public string Path { get; set; }
        public int LogLevel { get; set; }
    }

    public interface IJTXSystemUtilities2
    {
        void UpgradeTableField(IWorkspace pWorkspace, ITable pTable, IField pExpectedField, IField pExistingField, ILog pLog);
    }

    public class JTXUtilityClass : IJTXSystemUtilities2
    {
        // Widens the existing column to the expected definition, keeping its data
        public void UpgradeTableField(IWorkspace pWorkspace, ITable pTable, IField pExpectedField, IField pExistingField, ILog pLog)
        {
            ((SqliteTable)pTable).WidenField(pExistingField, pExpectedField);
        }
    }

    public interface IJTXBlobHelper2
    {
        IMemoryBlobStream StringToStream2(string strValue, bool bFlag);
    }

    public class JTXBlobHelperClass : IJTXBlobHelper2
    {
        // One byte per character, each raised by one: the encoding of stored passwords
        public IMemoryBlobStream StringToStream2(string strValue, bool bFlag)
        {
            byte[] bytes = new byte[strValue.Length];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = (byte)(strValue[i] + 1);
            return new MemoryBlobStreamClass(bytes);
        }
    }
}
