// Stand-in for the licence component GProLic, written for this project: it always refuses.

using IXRIRIO.E33_Utils;

namespace GProLic
{
    /// <summary>
    /// Reads the licence information of a licence file. The stand-in knows no valid licence: for
    /// every file it reports none, so the caller keeps its demo values (demo mode).
    /// </summary>
    public static class Main
    {
        /// <summary>
        /// Returns the licence's properties, or null when the file holds no valid licence (always,
        /// here). strGPWert is the licence value, empty without a licence.
        /// </summary>
        public static SaProperty GetLicInfo(out string strGPWert, string strLicFile)
        {
            strGPWert = "";
            return null;
        }
    }
}
