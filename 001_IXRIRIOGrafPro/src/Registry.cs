/*
 * Reads values from the application's appSettings section. Every read swallows exceptions. The
 * string, integer and double variants map a missing key or an out-of-range number to the given
 * default.
 */
using System;

namespace IXRIRIO.GrafPro
{
    public class Registry
    {
        /// <summary>
        /// Returns "" for a missing key or a failed read, so the caller cannot tell those cases
        /// from an empty value.
        /// </summary>
        public static string AppSettings(string strKey)
        {
            string strRet = "";
            try
            {
                System.Collections.Specialized.NameValueCollection settings =
                    System.Configuration.ConfigurationManager.AppSettings;
                strRet = settings[strKey];
                if (strRet == null)
                    strRet = "";
            }
            catch (Exception)
            {
            }
            return strRet;
        }

        /// <summary>
        /// Returns null for a missing key or a failed read; the typed accessors rely on this to
        /// apply their defaults.
        /// </summary>
        private static string GetAppSettings( string strKey )
        {
            string strRet = null;
            try
            {
                System.Collections.Specialized.NameValueCollection settings =
                    System.Configuration.ConfigurationManager.AppSettings;
                strRet = settings[strKey];
            }
            catch (Exception)
            {
            }
            return strRet;
        }

        public static string AppSettingsString( string strKey, string strDefault = null )
        {
            string str = GetAppSettings( strKey );
            return (str == null) ? strDefault : str;
        }
        /// <summary>
        /// Out-of-range values are replaced by the default, not clamped. For example, with min 1,
        /// max 10 and default 5, a stored "20" returns 5, and with no default it returns null.
        /// </summary>
        public static int? AppSettingsInteger( string strKey,
                                               int? iDefault = null,
                                               int? iMin = null,
                                               int? iMax = null )
        {
            string str = GetAppSettings( strKey );
            if (str != null)
            {
                int i = IXRIRIO.E33_Utils.GpConvert.ToInt( str );
                if (iMin != null && i < iMin.Value)
                    return (iDefault == null) ? null : (int?)iDefault.Value;
                else if (iMax != null && i > iMax.Value)
                    return (iDefault == null) ? null : (int?)iDefault.Value;
                else
                    return (int?)i;
            }
            else
                return (iDefault == null) ? null : (int?)iDefault.Value;
        }
        /// <summary>
        /// Same rules as AppSettingsInteger. For example, with max 2.5 and default 1.0, a stored
        /// "3" returns 1.0.
        /// </summary>
        public static double? AppSettingsDouble( string strKey,
                                                 double? dbDefault = null,
                                                 double? dbMin = null,
                                                 double? dbMax = null )
        {
            string str = GetAppSettings( strKey );
            if (str != null)
            {
                double db = IXRIRIO.E33_Utils.GpConvert.ToDouble( str );
                if (dbMin != null && db < dbMin.Value)
                    return (dbDefault == null) ? null : (double?)dbDefault.Value;
                else if (dbMax != null && db > dbMax.Value)
                    return (dbDefault == null) ? null : (double?)dbDefault.Value;
                else
                    return (double?)db;
            }
            else
                return (dbDefault == null) ? null : (double?)dbDefault.Value;
        }

        /// <summary>
        /// Created once when the class is first used and shared by all callers.
        /// </summary>
        public static RegDaten Daten = new RegDaten();
    }
}
