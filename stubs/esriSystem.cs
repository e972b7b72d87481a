// Stand-in for ArcObjects' ESRI.ArcGIS.esriSystem (a COM library of ArcGIS that no registry serves):
// property sets, memory blob and object streams, UIDs and logs, with only the members the upgrade calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace ESRI.ArcGIS.esriSystem
{
    /// <summary>
    /// IStream declares no members here, unlike COM's IStream, which has Read, Write and Seek. The
    /// stubs reach the bytes through MemoryBlobStreamClass.Read and Write instead.
    /// </summary>
    public interface IStream
    {
    }

    public interface IPersistStream
    {
        void Load(IStream pstm);
        void Save(IStream pstm, int fClearDirty);
    }

    public interface IPropertySet
    {
        object GetProperty(string Name);
        void SetProperty(string Name, object Value);
    }

    public interface IMemoryBlobStream : IStream
    {
        void LoadFromFile(string FileName);
    }

    public interface IMemoryBlobStreamVariant
    {
        void ExportToVariant(out object Value);
    }

    public interface IObjectStream : IStream
    {
        IStream Stream { get; set; }
    }

    public interface UID
    {
        object Value { get; set; }
    }

    public interface ILog
    {
    }

    public class UIDClass : UID
    {
        public object Value { get; set; }
    }

    public class ObjectStreamClass : IObjectStream
    {
        public IStream Stream { get; set; }
    }

    public class MemoryBlobStreamClass : IMemoryBlobStream, IMemoryBlobStreamVariant
    {
        private byte[] m_bytes = new byte[0];

        public MemoryBlobStreamClass()
        {
        }

        internal MemoryBlobStreamClass(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public void LoadFromFile(string FileName)
        {
            m_bytes = File.ReadAllBytes(FileName);
        }

        public void ExportToVariant(out object Value)
        {
            Value = m_bytes.Clone();
        }

        // The bytes behind a stream: a memory blob's own, or those of the stream an object stream wraps
        internal static byte[] Read(IStream pStream)
        {
            IObjectStream pObjectStream = pStream as IObjectStream;
            return pObjectStream != null ? Read(pObjectStream.Stream) : ((MemoryBlobStreamClass)pStream).m_bytes;
        }

        internal static void Write(IStream pStream, byte[] bytes)
        {
            ((MemoryBlobStreamClass)pStream).m_bytes = bytes;
        }
    }

    // Values are strings or byte arrays; Save writes them in a format of this stand-in's own, which Load reads.
    public class PropertySetClass : IPropertySet, IPersistStream
    {
        private readonly Dictionary<string, object> m_properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object GetProperty(string Name)
        {
            return m_properties[Name];
        }

        public void SetProperty(string Name, object Value)
        {
            m_properties[Name] = Value;
        }

        public void Load(IStream pstm)
        {
            using (BinaryReader reader = new BinaryReader(new MemoryStream(MemoryBlobStreamClass.Read(pstm))))
            {
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    string name = reader.ReadString();
                    m_properties[name] = reader.ReadBoolean() ? (object)reader.ReadBytes(reader.ReadInt32()) : reader.ReadString();
                }
            }
        }

        /// <summary>
        /// fClearDirty is ignored because this stub keeps no dirty state, whereas COM's
        /// IPersistStream.Save clears the dirty flag when the argument is nonzero.
        /// </summary>
        public void Save(IStream pstm, int fClearDirty)
        {
            MemoryStream buffer = new MemoryStream();
            using (BinaryWriter writer = new BinaryWriter(buffer))
            {
                writer.Write(m_properties.Count);
                foreach (KeyValuePair<string, object> property in m_properties)
                {
                    writer.Write(property.Key);
                    byte[] bytes = property.Value as byte[];
                    writer.Write(bytes != null);
                    if (bytes != null)
                    {
                        writer.Write(bytes.Length);
                        writer.Write(bytes);
                    }
                    else
                        writer.Write(Convert.ToString(property.Value));
                }
            }
            MemoryBlobStreamClass.Write(pstm, buffer.ToArray());
        }
    }
}
