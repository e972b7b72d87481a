// UpgradeRepository <repository file> <repository name> [log file]
// Opens a Workflow Manager repository (here a SQLite file; an empty file is a new repository) and
// upgrades it to the current schema.
using System;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.JTX.Utilities;

namespace UpgradeRepository
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("Usage: UpgradeRepository <repository file> <repository name> [log file]");
                return 1;
            }

            string strLogFile = args.Length > 2 ? args[2] : args[0] + ".log";

            IPropertySet pPropSet = new PropertySetClass();
            pPropSet.SetProperty("DATABASE", args[0]);
            IWorkspaceFactory pWSF = new SdeWorkspaceFactoryClass();
            IWorkspace pWS = pWSF.Open(pPropSet, 0);

            bool bUpgraded = new JTXDatabaseUpgradeManager().UpgradeDatabase(pWS, "", strLogFile, args[1]);

            Console.WriteLine(bUpgraded ? "Upgrade completed." : "Upgrade failed.");
            Console.WriteLine("Log: " + strLogFile);
            return bUpgraded ? 0 : 1;
        }
    }
}
