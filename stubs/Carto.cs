// Stand-in for ArcObjects' ESRI.ArcGIS.Carto (a COM library of ArcGIS that no registry serves). A map
// is not drawn here: a map keeps the contents it loads from a stream, and a map document writes them
// to its file.
using System.IO;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Carto
{
    public interface IMap
    {
    }

    public interface IMxdContents
    {
    }

    public interface IMapDocument
    {
        void New(string sDocument);
        void ReplaceContents(IMxdContents pObject);
        void Save(bool bUseRelativePaths, bool bCreateThumbnail);
        void Close();
    }

    public class MapClass : IMap, IPersistStream, IMxdContents
    {
        internal byte[] m_contents = new byte[0];

        public void Load(IStream pstm)
        {
            m_contents = MemoryBlobStreamClass.Read(pstm);
        }

        public void Save(IStream pstm, int fClearDirty)
        {
            MemoryBlobStreamClass.Write(pstm, m_contents);
        }
    }

    public class MapDocumentClass : IMapDocument
    {
        private string m_path;
        private MapClass m_map;

        public void New(string sDocument)
        {
            m_path = sDocument;
            m_map = new MapClass();
        }

        public void ReplaceContents(IMxdContents pObject)
        {
            m_map = (MapClass)pObject;
        }

        public void Save(bool bUseRelativePaths, bool bCreateThumbnail)
        {
            File.WriteAllBytes(m_path, m_map.m_contents);
        }

        public void Close()
        {
            m_path = null;
            m_map = null;
        }
    }
}
