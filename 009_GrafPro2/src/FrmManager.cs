/*
 * Keeps process-wide registries in static Hashtables: open forms keyed by an access string, and
 * cached ItemDocInfo objects keyed the same way for restoring form data. Callers register forms
 * with AddFrm, find them by full key or by a type code plus plant name and ID, and drop them per
 * key or per plant. Type lookups compare part of the key: a 2-character type is matched against
 * key characters 1–2, and a 3-character type against characters 0–2. The tables have no locking,
 * and [Serializable] has no effect on static fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using SaPluginInterface;

using IXRIRIO.E33_Utils.GrafPro;
using SaEventLog = IXRIRIO.E33_Utils.EventLog.SaEventLog;
using IXRIRIO.E33_Utils.Exception;


using IXRIRIO.GrafPro.DataBase;


namespace GrafPro2
{
    #region class FrmManager
    [Serializable()]
    public class FrmManager
    {
        static Hashtable m_DocAnlage = new Hashtable();

        #region private static Hashtables
        /// <summary>
        /// Maps an access key string to a Form, and every lookup below relies on string keys.
        /// Entries are only removed explicitly, so forms stay referenced until RemoveFrm or
        /// RemoveAllFrmFromAnlage runs.
        /// </summary>
        static Hashtable m_FrmAnlage = new Hashtable();
        #endregion

        /// <summary>
        /// Maps an access key to an ItemDocInfo. RemoveAnlageDocInfo removes entries by key prefix.
        /// </summary>
        static Hashtable m_CacheForRestoreFormData = new Hashtable();
        #region private static Hashtables behandeln

        /// <summary>
        /// Refuses duplicates: if the key already maps to a Form, it returns false and the existing
        /// entry stays. A null key makes the Hashtable throw.
        /// </summary>
        internal static bool AddFrm(string strAccess, Form frm)
        {
            if (FindFrm(strAccess) != null)
                return false;

            m_FrmAnlage[strAccess] = frm;
            return true;
        }

        internal static void RemoveFrm(string strAccess)
        {
            m_FrmAnlage.Remove(strAccess);
        }


        /// <summary>
        /// Keys are collected first and removed afterwards, because changing a Hashtable during
        /// enumeration invalidates the enumerator. Only forms implementing ISaFrmView are compared
        /// by AnlageName, so other forms are never removed here.
        /// </summary>
        public static void RemoveAllFrmFromAnlage(string strAnlage)
        {
            ArrayList arrL = new ArrayList();
            IDictionaryEnumerator ide = m_FrmAnlage.GetEnumerator();
            while (ide.MoveNext())
            {
                string strKey = ide.Key as string;
                Form frm = ide.Value as Form;
                if (frm is ISaFrmView)
                {
                    ISaFrmView oFrmView = frm as ISaFrmView;
                    if (oFrmView.AnlageName == strAnlage)
                        arrL.Add(strKey);
                }
            }
            foreach (string strAccess in arrL)
                m_FrmAnlage.Remove(strAccess);
        }
        /// <summary>
        /// Returns null when the key is absent or its value is not a Form.
        /// </summary>
        public static Form FindFrm(string strAccess)
        {
            return m_FrmAnlage[strAccess] as Form;
        }

        /// <summary>
        /// Returns the first form in Hashtable order whose key type, plant name and ID all match.
        /// Because Hashtable order is unspecified, the result among duplicates is arbitrary. Type
        /// codes with a length other than 2 or 3 always give null.
        /// </summary>
        public static Form FindFrm(string strTyp, string strAnlage, int iId)
        {
            int lenTyp = strTyp.Length;
            if (lenTyp == 2 || lenTyp == 3)
            {
                IDictionaryEnumerator ide = m_FrmAnlage.GetEnumerator();
                while (ide.MoveNext())
                {
                    string strKey = ide.Key as string;
                    Form frm = ide.Value as Form;
                    // Example: with strTyp "AB", the key "XAB7" yields "AB" and matches. Every key
                    // must have at least 3 characters, or Substring throws.
                    string strSub = (lenTyp == 2) ? strKey.Substring(1, 2) : strKey.Substring(0, 3);
                    if (strTyp == strSub)
                    {
                        if (frm != null && frm is ISaFrmView)
                        {
                            ISaFrmView oFrm = (ISaFrmView) frm;
                            if (oFrm.AnlageName == strAnlage && oFrm.ID == iId)
                                return frm;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same key-type filter as FindFrm, but it matches on plant name, Ident, configuration GUID
        /// and data-sheet GUID, all compared with ordinal string equality.
        /// </summary>
        public static Form FindVisuFrm(string strTyp, string strAnlage, string strIdent, string strGUID, string strDatenBlattGuid)
        {
            int lenTyp = strTyp.Length;
            if (lenTyp == 2 || lenTyp == 3)
            {
                IDictionaryEnumerator ide = m_FrmAnlage.GetEnumerator();
                while (ide.MoveNext())
                {
                    string strKey = ide.Key as string;
                    Form frm = ide.Value as Form;
                    string strSub = (lenTyp == 2) ? strKey.Substring(1, 2) : strKey.Substring(0, 3);
                    if (strTyp == strSub)
                    {
                        if (frm != null && frm is ISaFrmVisuView)
                        {
                            ISaFrmVisuView oFrm = (ISaFrmVisuView)frm;
                            if (((ISaFrmView)oFrm).AnlageName == strAnlage && oFrm.Ident == strIdent && oFrm.KonfigurationsGuid == strGUID && oFrm.DatenBlattGuid == strDatenBlattGuid)
                                return frm;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Returns a new list of the ISaFrmView forms whose key type matches. The list is empty for
        /// type codes that are not 2 or 3 characters long.
        /// </summary>
        public static ArrayList EnumFrm(string strTyp)
        {
            ArrayList arrAccess = new ArrayList();
            int lenTyp = strTyp.Length;
            if (lenTyp == 2 || lenTyp == 3)
            {
                IDictionaryEnumerator ide = m_FrmAnlage.GetEnumerator();
                while (ide.MoveNext())
                {
                    string strKey = ide.Key as string;
                    Form frm = ide.Value as Form;
                    string strSub = (lenTyp == 2) ? strKey.Substring(1, 2) : strKey.Substring(0, 3);
                    if (strTyp == strSub)
                    {
                        if (frm != null && frm is ISaFrmView)
                            arrAccess.Add(frm);
                    }
                }
            }
            return arrAccess;
        }

        /// <summary>
        /// Returns every registered ISaFrmView form regardless of key type, in Hashtable order.
        /// </summary>
        public static ArrayList EnumFrm()
        {
            ArrayList arrAccess = new ArrayList();
            IDictionaryEnumerator ide = m_FrmAnlage.GetEnumerator();
            while (ide.MoveNext())
            {
                Form frm = ide.Value as Form;
                if (frm != null && frm is ISaFrmView )
                    arrAccess.Add(frm);
            }
            return arrAccess;
        }
        #endregion
        #region public static Hashtable m_CacheForRestoreFormData

        /// <summary>
        /// Replaces any existing entry for the key, so the newest ItemDocInfo always wins. It
        /// always returns true.
        /// </summary>
        internal static bool AddDocInfo(string strAccess, ItemDocInfo oDocInfo)
        {
            if (FindDocInfo(strAccess) != null)
                RemoveDocInfo(strAccess);

            m_CacheForRestoreFormData[strAccess] = oDocInfo;
            return true;
        }

        internal static void RemoveDocInfo(string strAccess)
        {
            m_CacheForRestoreFormData.Remove(strAccess);
        }
        public static ItemDocInfo FindDocInfo(string strAccess)
        {
            return m_CacheForRestoreFormData[strAccess] as ItemDocInfo;
        }

        /// <summary>
        /// Removes every cache entry whose key starts with strAccessPart, using an ordinal
        /// comparison. Keys shorter than the prefix are skipped, and an empty prefix removes all
        /// entries. Like RemoveAllFrmFromAnlage, it collects the keys before removing them.
        /// </summary>
        internal static void RemoveAnlageDocInfo(string strAccessPart)
        {
            ArrayList arrL = new ArrayList();
            int iLen = strAccessPart.Length;
            IDictionaryEnumerator ide = m_CacheForRestoreFormData.GetEnumerator();
            while (ide.MoveNext())
            {
                string strKey = ide.Key as string;
                if (strKey != null)
                {
                    if (strKey.Length >= iLen)
                    {
                        string strPart = strKey.Substring(0, iLen);
                        if (strAccessPart == strPart)
                            arrL.Add(strKey);
                    }
                }
            }
            foreach (string ZuL in arrL)
                m_CacheForRestoreFormData.Remove(ZuL);
        }
        #endregion
    }
    #endregion
}
