// Stand-in for ArcObjects' ESRI.ArcGIS.DataSourcesGDB (a COM library of ArcGIS that no registry serves):
// an "SDE" connection here opens the SQLite file named by its DATABASE property; the other SDE
// connection properties (SERVER, INSTANCE, USER, ...) are not used.
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesGDB
{
    public class SdeWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace Open(IPropertySet ConnectionProperties, int hWnd)
        {
            return new SqliteWorkspace((string)ConnectionProperties.GetProperty("DATABASE"));
        }
    }
}
