/*
 * Pairs function-block IDs with I/O point IDs, where a nonzero m_IoID means the pair is linked.
 * Callers add FB IDs, let Fill resolve each one through HwInfo to an EA's PIO, then prune with
 * RemoveUnlinked or RemoveLinked.
 */
using System.Collections.Generic;
using IXRIRIO.GrafPro.DataBase;

namespace IXRIRIO.GrafPro.HwUtils
{
    public class FbZuordnung
    {
        public int m_FbID = 0;
        public int m_IoID = 0;
        public FbZuordnung()
        {
        }

        public FbZuordnung(int fb, int io)
        {
            m_FbID = fb;
            m_IoID = io;
        }
    }
    public class FbZuordnungsListe : List<FbZuordnung>
    {
        /// <summary>
        /// Adds an entry with I/O ID 0, so it counts as unlinked until Fill resolves it. Returns
        /// the new count.
        /// </summary>
        public int AddFb(int id)
        {
            Add(new FbZuordnung(id, 0));
            return Count;
        }
        public int Fill()
        {
            // A fresh HwInfo does every lookup in this pass.
            HwInfo hwInfo = new HwInfo();
            int linked = 0;
            foreach (FbZuordnung item in this)
            {
                // Entries with FB ID 0 are never looked up and keep their current I/O ID.
                if (item.m_FbID == 0)
                    continue;
                // When no EA carries this FB, the entry is left untouched and not counted, so the
                // return value counts only the links made in this call.
                EaInfo EaInfo = hwInfo.FindEAByFbID(item.m_FbID);
                if (EaInfo != null)
                {
                    item.m_IoID = (int)EaInfo.PIO;
                    linked++;
                }
            }
            return linked;
        }
        public int RemoveUnlinked()
        {
            //wegwerfen von allem was nicht verlinkt ist.
            List<FbZuordnung> unlinked = GetUnlinkedList();
            foreach (FbZuordnung item in unlinked)
                this.Remove(item);
            return this.Count;
        }
        public int RemoveLinked()
        {
            //wegwerfen von allem was verlinkt ist.
            List<FbZuordnung> unlinked = GetLinkedList();
            foreach (FbZuordnung item in unlinked)
                this.Remove(item);
            return this.Count;
        }
        protected FbZuordnungsListe GetLinkedList()
        {
            //alle einträge die einen Partner haben (ID ist nicht 0) Werden in einer Liste zurückgegeben.
            FbZuordnungsListe list = new FbZuordnungsListe();
            foreach (FbZuordnung item in this)
            {
                if (item.m_IoID != 0)
                {
                    list.Add(item);
                }
            }
            return list;
        }
        protected FbZuordnungsListe GetUnlinkedList()
        {
            //alle einträge die keinen Partner haben (ID ist 0) Werden in einer Liste zurückgegeben.
            FbZuordnungsListe list = new FbZuordnungsListe();
            foreach (FbZuordnung item in this)
            {
                if (item.m_IoID == 0)
                {
                    list.Add(item);
                }
            }
            return list;
        }
    }
}
