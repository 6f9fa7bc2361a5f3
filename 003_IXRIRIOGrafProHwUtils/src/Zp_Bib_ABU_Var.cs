/*
 * String constants naming the section names and item keys of status data, grouped into two structs
 * used only as constant holders.
 */
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.Ftp;
using IXRIRIO.GrafPro.HwUtils.UploadViaFtp;

namespace IXRIRIO.GrafPro.HwUtils
{
    public struct STATUS_SECTIONS
    {
        public const string SYSTEM = "SYSTEM";
        public const string FEHLER = "FEHLER";
    }

    public struct STATUS_ITEMS
    {
        public const string time = "time";
        public const string date = "date";
        public const string t = "t";
    }
}
