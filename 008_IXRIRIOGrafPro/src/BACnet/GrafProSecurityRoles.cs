/*
 * Maps four fixed security role numbers to role texts held in one static dictionary, and converts
 * in both directions. A text lookup returns the role's number or -1. A number lookup returns the
 * stored text, or a generated "USER(n)" text for unknown numbers. The two list properties build
 * new lists from the same dictionary on each call, and GetTextRoles passes each stored text
 * through LangUtils.Translate.
 */
using System;
using System.Collections.Generic;

using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.BACnet
{
    public class GrafProSecurityRoles
    {

        #region SecurityRoles - feste Zuordnung User <-> Value
        public enum SecurityRoles : int {Default=0, User=10, Service=20, Admin=30}
        /// <summary>
        /// The keys are the enum values cast to int, so lookups by number and by role agree; a role
        /// added to the enum appears nowhere until it gets an entry here.
        /// </summary>
        protected static Dictionary<int, string> m_DefUserRoles = new Dictionary<int, string>
        {
            {(int)SecurityRoles.Default, "GrafPro.SecurityRole.Default"},
            {(int)SecurityRoles.User,    "GrafPro.SecurityRole.User"},
            {(int)SecurityRoles.Service, "GrafPro.SecurityRole.Service"},
            {(int)SecurityRoles.Admin,   "GrafPro.SecurityRole.Admin"}
        };
        #endregion

        #region GetSecRoleValue/User
        public static KeyValuePair<string, int> GetSecRoleValue(string strUser)
        {
            // Matching ignores case because both sides are upper-cased, but the returned key is
            // the upper-cased input, not the stored text: "grafpro.securityrole.user" gives
            // ("GRAFPRO.SECURITYROLE.USER", 10).
            strUser = strUser.ToUpper();
            // check if available
            foreach (KeyValuePair<int, string> kv in m_DefUserRoles)
            {
                if (kv.Value.ToUpper() == strUser) return new KeyValuePair<string, int>(strUser, kv.Key);
            }
            // -1 marks an unknown text, since no role uses a negative number.
            return new KeyValuePair<string, int>(strUser, -1);
        }
        // **************************************************************************************
        public static KeyValuePair<string, int> GetSecRoleUser(int iValue)
        {
            // For a number without an entry, e.g. 25, the result is ("USER(25)", 25), so callers
            // always get a displayable text.
            return new KeyValuePair<string, int>(m_DefUserRoles.ContainsKey(iValue) ? m_DefUserRoles[iValue] : "USER("+iValue.ToString()+")", iValue);
        }
        // **************************************************************************************
        public static KeyValuePair<string, int> GetSecRoleDefault { get{ return GetSecRoleUser((int)SecurityRoles.Default);} }
        // **************************************************************************************
        #endregion

        #region GetRoles(Text)
        // returns combobox data ... index=value, items=usernames
        public static List<KeyValuePair<string, int>> GetRoles
        {
            get
            {
                List<KeyValuePair<string, int>> list = new List<KeyValuePair<string, int>>();
                // Pairs are swapped to text-then-number, matching GetSecRoleValue's result shape.
                foreach (KeyValuePair<int, string> kv in m_DefUserRoles) list.Add(new KeyValuePair<string, int>(kv.Value, kv.Key));
                return list;
            }
        }
        // **************************************************************************************
        // eindeutige Werte
        public static List<string> GetTextRoles
        {
            get 
            {
                List<string> list = new List<string>();
                foreach (KeyValuePair<int, string> kv in m_DefUserRoles) list.Add(LangUtils.Translate(kv.Value));
                return list;
            }
        }
        // **************************************************************************************
        #endregion

    }
}
