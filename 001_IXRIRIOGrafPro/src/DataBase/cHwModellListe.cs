/*
 * Collects the model nodes of a copied tree and rewrites their paths. Add drops rows that Init
 * rejects. RemoveAsNode strips a shared leading path. The UpdateIDs overloads remap and prepend
 * ids, and UpdateLfdNr renumbers the nodes.
 */
using System;
using System.Collections.Generic;

namespace IXRIRIO.GrafPro.DataBase
{
    class cHwModellListe : List<cHwModell>
    {
        public cHwModellListe()
        {
        }

        public void Add( uint newID,
                         int lfdnrOffset,
                         string[] data,
                         string strPrefix )
        {
            cHwModell m = new cHwModell();
            if (m.Init( newID, lfdnrOffset, data, strPrefix ) == true)
                base.Add( m );
        }

        /// <summary>
        /// The count to strip comes from the first node's depends and is removed from every node's
        /// front; each node needs at least that many entries. It returns that count, or 0 for an
        /// empty list.
        /// </summary>
        public int RemoveAsNode()
        {
            if (this.Count == 0)
                return 0;

            cHwModell h = this[0];
            int iCount = h.depends.Count;
            foreach (cHwModell model in this)
            {
                for (int i = 0; i < iCount; i++)
                    model.depends.RemoveAt( 0 );
            }
            return iCount;
        }

        /// <summary>
        /// Remaps in two phases. New ids still carry the offset, so a new id equal to some other
        /// node's old id cannot be remapped again. For example, old 5 maps to 0x40000003, and the
        /// second loop turns that into 3.
        /// </summary>
        public void UpdateIDs()
        {
            for (int i = 0; i < this.Count; i++)
            {
                cHwModell h = this[i];
                uint oldId = h.idHW;
                uint newId = h.idHwNew;

                foreach (cHwModell m in this)
                {
                    for (int j = 0; j < m.depends.Count; j++)
                    {
                        if (m.depends[j] == oldId)
                            m.depends[j] = newId;
                    }
                }
            }

            foreach (cHwModell m in this)
            {
                if (m.idHwNew > 0x40000000)
                    m.idHwNew -= 0x40000000;

                for (int j = 0; j < m.depends.Count; j++)
                {
                    if (m.depends[j] > 0x40000000)
                        m.depends[j] -= 0x40000000;
                }
            }
        }

        /// <summary>
        /// Inserting from last to first at index 0 keeps insertPfad's order in front of each path.
        /// </summary>
        public void UpdateIDs( List<UInt32> insertPfad )
        {
            foreach (cHwModell m in this)
            {
                for (int i = insertPfad.Count - 1; i >= 0; i--)
                {
                    m.depends.Insert( 0, insertPfad[i] );
                }
            }
        }

        /// <summary>
        /// With maxLfdNr 10 and three nodes, they get 11, 12 and 13, and 14 is returned.
        /// </summary>
        public int UpdateLfdNr( int maxLfdNr )
        {
            foreach (cHwModell h in this)
            {
                h.lfdNr = ++maxLfdNr;
            }
            return ++maxLfdNr;
        }
    }
}
