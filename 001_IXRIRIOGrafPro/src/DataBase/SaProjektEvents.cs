/*
 * Stores project events as rows of a named table inside a TurboDataSetGP, one row per event
 * identifier, and maps them to and from ItemEvent objects. The constructor makes sure the table
 * exists, SetItem inserts or updates a row keyed by IdentEvent, and the GetItem overloads and the
 * indexer read rows back. Every access looks the table up by name through DT, so after
 * OnUpdateDataSet replaces the data set, all later reads and writes go to the table of the new
 * set.
 */
using System;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.TurboDataSet;
using System.Windows.Forms;

namespace IXRIRIO.GrafPro.DataBase
{
    [Serializable]
    public class SaProjektEvents
    {
        /// <summary>
        /// Plain carrier for one event row; every field is a string, including the date and time,
        /// exactly as read from or written to the table.
        /// </summary>
        public class ItemEvent
        {
            public string IdentEvent { get; set; }
            public string User { get; set; }
            public string DateTime { get; set; }
            public string Result { get; set; }
            public string Comment { get; set; }
            public string MoreData { get; set; }
        };
        #region Member

        private const string cnstTabName = "TabProjektEvents";
        private const string cnstColIdentEvent = "identEvent";
        private const string cnstColUser = "user";
        private const string cnstColDateTime = "dateTime";
        private const string cnstColResult = "result";
        private const string cnstColKommentar = "kommentar";
        private const string cnstColMoreData = "moreData";

        private TurboDataSetGP m_dsCfg = null;
        /// <summary>
        /// Column order passed to addRow when a new event row is created; filled once in the
        /// constructor.
        /// </summary>
        private string[] m_tabColumnNamen = null;
        #endregion
        #region Konstruktor
        public SaProjektEvents(TurboDataSetGP dsCfg)
        {
            m_dsCfg = dsCfg;

            m_tabColumnNamen = new string[] { cnstColIdentEvent, cnstColUser, cnstColDateTime, cnstColResult, cnstColKommentar, cnstColMoreData };

            #region Tabelle anlegen (falls nicht vorhanden)
            // A missing table is added under cnstTabName, the same name DT looks up, so the DT
            // accesses that follow refer to this table.
            if (DT == null)
            {
                m_dsCfg.addTable(new TurboDataTableGP(cnstTabName));
            }
            // Missing columns are added only when the table already holds rows; an empty table is
            // left as it is here.
            if (DT.rowCount > 0)
            {
                if (!DT.containsColumn(cnstColIdentEvent)) DT.addColumn(cnstColIdentEvent);
                if (!DT.containsColumn(cnstColUser)) DT.addColumn(cnstColUser);
                if (!DT.containsColumn(cnstColDateTime)) DT.addColumn(cnstColDateTime);
                if (!DT.containsColumn(cnstColResult)) DT.addColumn(cnstColResult);
                if (!DT.containsColumn(cnstColKommentar)) DT.addColumn(cnstColKommentar);
                if (!DT.containsColumn(cnstColMoreData)) DT.addColumn(cnstColMoreData);
            }
            #endregion
        }
        #endregion

        #region Owner section  ---------------------------------------------------
        #region Reaktion auf Veränderung des Docs ReloadEvent

        /// <summary>
        /// Only the reference is swapped; because DT looks the table up on each access, later calls
        /// work on the new data set without any rebuild.
        /// </summary>
        public void OnUpdateDataSet(TurboDataSetGP dsFbCfg)
        {
            if (m_dsCfg != dsFbCfg)
            {
                m_dsCfg = dsFbCfg;
            }
        }
        #endregion
        #endregion
        #region Tabellen-Operationen

        /// <summary>
        /// Inserts or updates by IdentEvent: a negative index from findRowIndex means no row with
        /// that identifier exists yet, so a new row is added and all six columns are written.
        /// </summary>
        public bool SetItem(SaProjektEvents.ItemEvent item)
        {
            TurboDataTableGP dataTable = DT;
            int drEvent = dataTable.findRowIndex(cnstColIdentEvent, item.IdentEvent);
            if (drEvent < 0)
            {
                drEvent = dataTable.addRow(m_tabColumnNamen);
                dataTable.setItem(cnstColIdentEvent, drEvent, item.IdentEvent);
                dataTable.setItem(cnstColUser, drEvent, item.User);
                dataTable.setItem(cnstColDateTime, drEvent, item.DateTime);
                dataTable.setItem(cnstColResult, drEvent, item.Result);
                dataTable.setItem(cnstColKommentar, drEvent, item.Comment);
                dataTable.setItem(cnstColMoreData, drEvent, item.MoreData);
            }
            else
            {
                // For an existing row only the columns whose values differ are written, and the
                // identifier column is left alone because it already matched. Example: stored row
                // E1 has result OK; a call with the same values but result FAIL writes only the
                // result column.
                SaProjektEvents.ItemEvent aktItem = GetItem(drEvent, dataTable);
                if (aktItem.User != item.User) dataTable.setItem(cnstColUser, drEvent, item.User);
                if (aktItem.DateTime != item.DateTime) dataTable.setItem(cnstColDateTime, drEvent, item.DateTime);
                if (aktItem.Result != item.Result) dataTable.setItem(cnstColResult, drEvent, item.Result);
                if (aktItem.Comment != item.Comment) dataTable.setItem(cnstColKommentar, drEvent, item.Comment);
                if (aktItem.MoreData != item.MoreData) dataTable.setItem(cnstColMoreData, drEvent, item.MoreData);
            }
            // Returns true on both paths; no outcome is reported as false.
            return true;
        }
        /// <summary>
        /// Reads a row by index from the table passed in, which need not be DT. A negative index
        /// yields null, so a not-found search result can be passed straight through.
        /// </summary>
        public SaProjektEvents.ItemEvent GetItem(int dr, TurboDataTableGP dataTable)
        {
            if (dr >= 0)
            {
                string strIdentEvent = dataTable.getItem(cnstColIdentEvent, dr);
                string strUser = dataTable.getItem(cnstColUser, dr);
                string strDateTime = dataTable.getItem(cnstColDateTime, dr);
                string strResult = dataTable.getItem(cnstColResult, dr);
                string strComment = dataTable.getItem(cnstColKommentar, dr);
                string strMoreData = dataTable.getItem(cnstColMoreData, dr);

                SaProjektEvents.ItemEvent _item = new ItemEvent()
                {
                    IdentEvent = strIdentEvent,
                    User = strUser,
                    DateTime = strDateTime,
                    Result = strResult,
                    Comment = strComment,
                    MoreData = strMoreData
                };
                return _item;

            }
            else
                return null;
        }

        /// <summary>
        /// Searches DT for the identifier and returns null when findRowIndex gives a negative
        /// index.
        /// </summary>
        public SaProjektEvents.ItemEvent GetItem(string strSearchIdentEvent)
        {
            TurboDataTableGP dataTable = DT;
            int drIdentEvent = dataTable.findRowIndex(cnstColIdentEvent, strSearchIdentEvent);
            if (drIdentEvent >= 0)
                return GetItem(drIdentEvent, dataTable);
            else
                return null;

        }

        /// <summary>
        /// Read-only shorthand for GetItem(string), with the same null result for an unknown
        /// identifier.
        /// </summary>
        public SaProjektEvents.ItemEvent this[string strSearchIdentEvent]
        {
            get
            {
                return GetItem(strSearchIdentEvent);
            }
        }
        #endregion
        #region privat
        #region privat Zugriff Tabelle
        private TurboDataTableGP DT
        {
            get
            {
                TurboDataTableGP curDT = m_dsCfg.getTable(cnstTabName);
                return curDT;
            }
        }
        #endregion
        #endregion
    }
}
