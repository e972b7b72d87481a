using System.IO;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.JTX.Utilities
{
    internal static class JTXUtilities
    {
        /// <summary>
        /// The opening of a string literal, quote included, for the workspace's DBMS.
        /// </summary>
        public static string GetLiteralMarker(IWorkspace ipWorkspace)
        {
            IDatabaseConnectionInfo2 ipDBConInfo = (IDatabaseConnectionInfo2)ipWorkspace;
            return ipDBConInfo.ConnectionDBMS == esriConnectionDBMS.esriDBMS_SQLServer ? "N'" : "'";
        }

        /// <summary>
        /// The folder where job map documents are written: the user's temp folder.
        /// </summary>
        public static string GetJTXJobsDirectory()
        {
            return Path.GetTempPath();
        }
    }
}
