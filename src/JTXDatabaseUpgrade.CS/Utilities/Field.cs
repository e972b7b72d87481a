using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.JTX.Utilities
{
    /// <summary>
    /// The definition of one field of the Workflow Manager schema, as the field map holds it.
    /// </summary>
    internal class Field
    {
        private readonly string m_name;
        private readonly esriFieldType m_type;
        private readonly int m_length;
        private readonly int m_precision;
        private readonly int m_scale;

        public Field(string name, esriFieldType type, int length, int precision, int scale)
        {
            m_name = name;
            m_type = type;
            m_length = length;
            m_precision = precision;
            m_scale = scale;
        }

        public string Name { get { return m_name; } }
        public esriFieldType Type { get { return m_type; } }
        public int Length { get { return m_length; } }
        public int Precision { get { return m_precision; } }
        public int Scale { get { return m_scale; } }
    }
}
