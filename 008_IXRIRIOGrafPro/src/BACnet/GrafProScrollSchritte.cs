/*
 * Holds a fixed table of scroll steps, from 1000 down to 0.0001, and gives each step a display
 * text and a number of decimal places. Every key pairs the step number with a language
 * placeholder, which Translate swaps for the translated text. Lookups by text therefore compare
 * against translated keys, while lookups by value compare rounded numbers. GetNKSfromScrollSchritt
 * turns a step into the decimal count that Ixririo_BACnetXmlAtt.FormatValue uses for analog
 * values.
 */
using System;
using System.Collections.Generic;
using IXRIRIO.E33_Utils.GrafPro;


namespace IXRIRIO.GrafPro.BACnet
{
    public class GrafProScrollSchritte
    {
        #region "static protected Dictionary m_DefScrollSchritte"
        /// <summary>
        /// Keys hold the untranslated placeholder, never the shown text; the placeholder suffix
        /// names the decimal group (keine, eine, zwei, drei, vier). Several entries are written as
        /// float literals, so their stored double differs slightly from the decimal shown, and the
        /// rounding in the lookups below brings both back to the same number.
        /// </summary>
        protected static Dictionary<string, double> m_DefScrollSchritte = new Dictionary<string, double>{
                                                                                { "1000 / GrafPro.ScollSchritt_keine_NK", 1000.0d },
                                                                                { "500 / GrafPro.ScollSchritt_keine_NK", 500.0d },
                                                                                { "200 / GrafPro.ScollSchritt_keine_NK", 200.0d },
                                                                                { "100 / GrafPro.ScollSchritt_keine_NK", 100.0d },
                                                                                { "50 / GrafPro.ScollSchritt_keine_NK", 50.0d },
                                                                                { "20 / GrafPro.ScollSchritt_keine_NK", 20.0d },
                                                                                { "10 / GrafPro.ScollSchritt_keine_NK", 10.0d },
                                                                                { "5 / GrafPro.ScollSchritt_keine_NK", 5.0d },
                                                                                { "2 / GrafPro.ScollSchritt_keine_NK", 2.0d },
                                                                                { "1 / GrafPro.ScollSchritt_keine_NK", 1.0d },
                                                                                { "0.5 / GrafPro.ScollSchritt_eine_NK", 0.5d},
                                                                                { "0.2 / GrafPro.ScollSchritt_eine_NK", 0.2f},
                                                                                { "0.1 / GrafPro.ScollSchritt_eine_NK", 0.1f},
                                                                                { "0.05 / GrafPro.ScollSchritt_zwei_NK", 0.05f},
                                                                                { "0.02 / GrafPro.ScollSchritt_zwei_NK", 0.02f},
                                                                                { "0.01 / GrafPro.ScollSchritt_zwei_NK", 0.01f},
                                                                                { "0.005 / GrafPro.ScollSchritt_drei_NK", 0.005f},
                                                                                { "0.002 / GrafPro.ScollSchritt_drei_NK", 0.002f},
                                                                                { "0.001 / GrafPro.ScollSchritt_drei_NK", 0.001f},
                                                                                { "0.0005 / GrafPro.ScollSchritt_vier_NK", 0.0005f},
                                                                                { "0.0002 / GrafPro.ScollSchritt_vier_NK", 0.0002f},
                                                                                { "0.0001 / GrafPro.ScollSchritt_vier_NK", 0.0001f }
            };
        #endregion "static protected Dictionary m_DefScrollSchritte"

        #region "protected static members"
        /// <summary>
        /// Replaces only the first placeholder found, checked in the order none, one, two, three,
        /// four decimals; a string without any placeholder is returned unchanged. Example: "0.05 /
        /// GrafPro.ScollSchritt_zwei_NK" becomes "0.05 / " followed by the translation of that key.
        /// </summary>
        protected static string Translate(string str)
        {
            if( str.IndexOf("GrafPro.ScollSchritt_keine_NK")>=0)
                return str.Replace("GrafPro.ScollSchritt_keine_NK",LangUtils.Translate("GrafPro.ScollSchritt_keine_NK"));
            else if (str.IndexOf("GrafPro.ScollSchritt_eine_NK") >= 0)
                return str.Replace("GrafPro.ScollSchritt_eine_NK",LangUtils.Translate("GrafPro.ScollSchritt_eine_NK"));
            else if (str.IndexOf("GrafPro.ScollSchritt_zwei_NK")>=0)
                return str.Replace("GrafPro.ScollSchritt_zwei_NK", LangUtils.Translate("GrafPro.ScollSchritt_zwei_NK"));
            else if (str.IndexOf("GrafPro.ScollSchritt_drei_NK")>=0)
                return str.Replace("GrafPro.ScollSchritt_drei_NK", LangUtils.Translate("GrafPro.ScollSchritt_drei_NK"));
            else if (str.IndexOf("GrafPro.ScollSchritt_vier_NK")>=0)
                return str.Replace("GrafPro.ScollSchritt_vier_NK", LangUtils.Translate("GrafPro.ScollSchritt_vier_NK"));

            return str;
        }
        #endregion "protected static members"

        #region "public static functions for scroll steps"
        public static Object GetScrollSchritt (string strScrollSchritt)
        {
            // The argument must not be null; after trimming it has to equal a translated key
            // exactly, so whether a text matches depends on the current language.
            strScrollSchritt= strScrollSchritt.Trim();
            foreach (KeyValuePair<string, double> pair in m_DefScrollSchritte)
            {
                // Each key is translated anew for every comparison, so the table itself stays
                // language-neutral.
                string str= Translate(pair.Key);
                // A match comes back boxed as a KeyValuePair holding the translated text and the
                // step value; no match gives null, which callers test before unboxing.
                if (str == strScrollSchritt)
                    return new KeyValuePair<string, double>(str, pair.Value);
            }
            return null;
        }

        public static Object GetScrollSchritt(double dbValue)
        {
           foreach (KeyValuePair<string, double> pair in m_DefScrollSchritte)
                {
                    // Both numbers are compared as millionths after rounding to six places. So 0.1
                    // and the float-based 0.1 entry both become 100000 and match, while a step
                    // such as 0.3 matches no entry and gives null.
                    ulong lVal = (ulong)(System.Math.Round(dbValue, 6) * 1000000);
                    ulong lValComp = (ulong)(System.Math.Round(pair.Value, 6) * 1000000);
                    if (lVal == lValComp)
                        return new KeyValuePair<string, double>(Translate(pair.Key), pair.Value);
                }

            return null;
        }
        public static KeyValuePair<string, double> GetDefaultScrollSchritt
        {
            get {
                // The default step is 0.1, which GetNKSfromScrollSchritt maps to one decimal
                // place.
                return new KeyValuePair<string, double>(Translate("0.1 / GrafPro.ScollSchritt_eine_NK"), 0.1f);
            }
        }
        public static List<KeyValuePair<string, double>> GetScrollSchritte
        {
            get
            {
            // Each call builds a new list with translated texts in the dictionary's enumeration
            // order; changing it does not change the table.
            List<KeyValuePair<string, double>> lstRet= new List<KeyValuePair<string, double>>();
                foreach (KeyValuePair<string, double> pair in m_DefScrollSchritte)
                {
                    lstRet.Add(new KeyValuePair<string, double>(Translate(pair.Key), pair.Value));
                }
                return lstRet;
            }
        }

        public static List<string> GetTextScrollSchritte
        {
            get
            {
                List<string> lstRet = new List<string>();
                foreach (KeyValuePair<string, double> pair in m_DefScrollSchritte)
                {
                    // Same translated texts as GetScrollSchritte, without the values.
                    lstRet.Add(Translate(pair.Key));
                }
                return lstRet;
            }
        }

        public static int GetNKSfromScrollSchritt(KeyValuePair<string, double> scrollSchritt)
        {
            // Only the step value counts; the text of the pair is ignored.
            return GetNKSfromScrollSchritt(scrollSchritt.Value);
        }

        public static int GetNKSfromScrollSchritt(double dbScrollSchritt)
        {
            // Only the fractional part counts, rounded to five places and scaled by 100000.
            // Example: 12.05 gives rest 0.05 and code 5000, so two decimals; 10 gives code 0 and
            // no decimals; 1.5 gives 50000 and one decimal.
            var dRest = System.Math.Round(dbScrollSchritt - System.Math.Floor(dbScrollSchritt),5);
            var iValue = System.Convert.ToInt32(System.Math.Round(dRest * 100000.0d));
            // The codes are the 1, 2 and 5 steps of each decade from 0.00001 to 0.5, mapping to
            // five down to one decimal places.
            switch (iValue)
            {
                case 1: // 0.00001
                    return 5;
                case 2: // 0.00002
                    return 5;
                case 5: // 0.00005
                    return 5;
                case 10: // 0.0001
                    return 4;
                case 20: // 0.0002
                    return 4;
                case 50: // 0.0005
                    return 4;
                case 100: // 0.001
                    return 3;
                case 200: // 0.002
                    return 3;
                case 500: // 0.005
                    return 3;
                case 1000: // 0.01
                    return 2;
                case 2000: // 0.02
                    return 2;
                case 5000: // 0.05
                    return 2;
                case 10000: // 0.1
                    return 1;
                case 20000: // 0.2
                    return 1;
                case 50000: // 0.5
                    return 1;
                case 0:// 0.0
                    return 0;
            }
            // Any fraction not in the table, such as 0.3 with code 30000 or 0.25 with code 25000,
            // falls back to two decimal places.
            return 2;
        }
        #endregion "public static functions for scroll steps"

    }
}// END OF NAMESPACE IXRIRIO.GrafPro.BACnet
