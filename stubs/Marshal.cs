// Stand-in for the COM release calls of System.Runtime.InteropServices.Marshal. The upgrade releases
// its ArcObjects references with them; the stand-ins hold no COM references, so nothing is released.
// It sits in an enclosing namespace of ESRI.ArcGIS.JTX.Utilities, so C# finds it first.
using System;

namespace ESRI.ArcGIS
{
    public static class Marshal
    {
        public static int ReleaseComObject(object o)
        {
            if (o == null)
                throw new ArgumentNullException("o");
            return 0;
        }

        public static int FinalReleaseComObject(object o)
        {
            return ReleaseComObject(o);
        }
    }
}
