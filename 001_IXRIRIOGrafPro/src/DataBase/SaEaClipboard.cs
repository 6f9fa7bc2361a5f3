/*
 * Keeps a clipboard of I/O channel objects and persists it to EaTemp.xml under the plant path. The
 * constructor reads an existing file through TempEALoad. If that fails, it clears the list and
 * deletes the file. AddEA, Remove and Clear change only the in-memory list and set the modified
 * flag. Save writes only when that flag is set: it first creates the data set and table if none
 * were loaded and a project is open, then rebuilds every row. DS and EAT are shared between
 * loading and saving.
 */
using System;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using DATABASE = IXRIRIO.GrafPro.Bibliothek.DATABASE;

namespace IXRIRIO.GrafPro.DataBase
{
    public class SaEaClipboard
    {
        /// <summary>
        /// Rebuilt from DriveUtil.AnlagenPfad in the constructor, Save and CreateEaClipboard, so
        /// each of them uses the plant path current at the moment of the call.
        /// </summary>
        private string m_EaTempName = "";
        /// <summary>
        /// Both stay null until a file is read or CreateEaClipboard runs; EaClipboardExists
        /// requires both to be non-null.
        /// </summary>
        private TurboDataSetGP DS = null;
        private TurboDataTableGP EAT = null;

        private GrafPro.WmBibliothek.XML_EAList m_EA_List = null;
        /// <summary>
        /// Set only by AddEA, Remove and Clear when they change the list; loading the file leaves
        /// it false.
        /// </summary>
        private bool bModified = false;

        public SaEaClipboard()
        {
            m_EA_List = new GrafPro.WmBibliothek.XML_EAList();
            m_EaTempName = DriveUtil.AnlagenPfad() + "\\EaTemp.xml";

            if (System.IO.File.Exists(m_EaTempName))
            {
                try
                {
                    DS = new TurboDataSetGP();
                    DS.readXml(m_EaTempName);
                    EAT = (TurboDataTableGP)DS.getTable("TabHardwareEA");

                    TempEALoad(EAT);
                }
                catch (Exception)
                {
                    // Any failure while reading or converting discards the entries loaded so far
                    // and removes the file, so the next start begins empty.
                    m_EA_List.Clear();
                    System.IO.File.Delete(m_EaTempName);
                }
            }
        }

        public GrafPro.WmBibliothek.XML_EAList EA_List
        {
            get { return m_EA_List; }
        }

        public int Count
        {
            get { return (EA_List != null) ? EA_List.Count : 0; }
        }

        public bool Modified
        {
            get { return bModified; }
        }

        /// <summary>
        /// Entries are unique by Id. If an entry with the same Id is already present, the method
        /// returns false and neither the list nor the flag changes.
        /// </summary>
        public bool AddEA(GrafPro.WmBibliothek.XML_EA neu_ea)
        {
            bool bFound = false;
            foreach (GrafPro.WmBibliothek.XML_EA ea in EA_List)
            {
                if (ea.Id == neu_ea.Id)
                {
                    bFound = true;
                    break;
                }
            }

            if (bFound == true)
                return false;

            EA_List.Add(neu_ea);
            bModified = true;
            return true;
        }

        public bool Remove(GrafPro.WmBibliothek.XML_EA ea)
        {
            // The flag is set only when an entry was actually removed.
            bool bRet = EA_List.Remove(ea);
            if (bRet == true)
                bModified = true;
            return bRet;
        }

        public void Clear()
        {
            // An already empty clipboard is not marked modified, so a later Save writes nothing.
            if (EA_List != null && EA_List.Count > 0)
            {
                EA_List.Clear();
                bModified = true;
            }
        }

        /// <summary>
        /// Builds one channel object per table row. The channel type comes from Wert if it is a
        /// known key of Kanaltypen. Otherwise it is looked up by StrTyp through FindWert. If both
        /// fail, the channel is left uninitialised.
        /// </summary>
        private void TempEALoad(TurboDataTableGP eat)
        {
            int iMenge = eat.rowCount;
            for (int iCount = 0; iCount < iMenge; iCount++)
            {
                GrafPro.WmBibliothek.XML_EA ea = new GrafPro.WmBibliothek.XML_EA();
                string idHW = eat.getItem("idHW", iCount);
                string sEANr = eat.getItem("EANr", iCount);
                uint uiIdPIO = eat.getItemUInt("idPIO", iCount);
                string sWert = eat.getItem("Wert", iCount);
                string sTyp = eat.getItem("Typ", iCount);
                string sStrTyp = eat.getItem("StrTyp", iCount);

                SaProperty prop = GrafPro.WmBibliothek.XML_EA.Kanaltypen[sWert];
                if (prop != null)
                {
                    ea.InitKanal(sWert);
                }
                else
                {
                    if (sStrTyp.Length > 0)
                    {
                        string sFoundWert = GrafPro.WmBibliothek.XML_EA.Kanaltypen.FindWert(sStrTyp);
                        if (sFoundWert != null)
                        {
                            ea.InitKanal(sFoundWert);
                        }
                    }
                }

                string sMin = eat.getItem("MbMin", iCount);
                string sMax = eat.getItem("MbMax", iCount);
                string sDim = eat.getItem("Dim", iCount);
                ea.Messbereich.Update(sMin, sMax, sDim);

                string sPwMin = eat.getItem("PwMin", iCount);
                string sPwMax = eat.getItem("PwMax", iCount);
                ea.Prozesswert.Update(sPwMin, sPwMax);

                // FB is reset to 0 and the PIO id is taken from the row, before RemoveUnused runs
                // on the initialised channel.
                ea.FB = 0;
                ea.SetPIO(uiIdPIO);
                ea.RemoveUnused();

                string sOptions = "";
                // The Options column may be absent. When present, its properties overwrite
                // Bezeichnung and Wert of matching properties or are appended. A parse error is
                // swallowed, and the channel is still added without them.
                if (eat.containsColumn("Options"))
                {
                    try
                    {
                        sOptions = eat.getItem("Options", iCount);
                        SaPropertyList prop_list = new SaPropertyList();
                        prop_list.FromXmlString(sOptions);

                        foreach (SaProperty prop2 in prop_list)
                        {
                            SaProperty p = ea.FindProp(prop2.Name);
                            if (p != null)
                            {
                                p.Bezeichnung = prop2.Bezeichnung;
                                p.Wert = prop2.Wert;
                            }
                            else
                                ea.AddProp(prop2);
                        }
                    }
                    catch (Exception e)
                    {
                        string strText = e.Message;
                    }
                }

                m_EA_List.Add(ea);
            }
        }

        public void Save()
        {
            if (bModified == false)
                return;

            // Without a loaded table, an empty one is created. If no project is open, the method
            // returns without writing and the flag stays set.
            if (EaClipboardExists() == false)
                if (CreateEaClipboard() == false)
                    return;	// kein aktuell geöffnetes Projekt

            try
            {
                EAT = (TurboDataTableGP)DS.getTable("TabHardwareEA");
                // The table is cleared and refilled from the list, so the file mirrors the list
                // exactly. idHW, EANr and idFB are written as fixed zeros.
                EAT.Clear();
                foreach (GrafPro.WmBibliothek.XML_EA ea in EA_List)
                {
                    int iRow = EAT.addRow(DATABASE.HARDWARE_EA.FLD_LISTE);
                    EAT.setItem("idHW", iRow, GpConvert.ToHex("0"));
                    EAT.setItem("EANr", iRow, "0");

                    EAT.setItem("Wert", iRow, ea.Kanaltyp.Wert);
                    EAT.setItem("Typ", iRow, GpConvert.ToHex(ea.Kanaltyp.uiBitmuster));
                    EAT.setItem("StrTyp", iRow, ea.Kanaltyp.StrTyp);
                    EAT.setItem("Change", iRow, "true");

                    EAT.setItem("MbMin", iRow, ea.Messbereich.sMin);
                    EAT.setItem("MbMax", iRow, ea.Messbereich.sMax);
                    EAT.setItem("Dim", iRow, ea.Messbereich.sDim);

                    EAT.setItem("PwMin", iRow, ea.Prozesswert.sMin);
                    EAT.setItem("PwMax", iRow, ea.Prozesswert.sMax);

                    EAT.setItem("idPIO", iRow, GpConvert.ToHex(ea.PIO));
                    EAT.setItem("idFB", iRow, "0");

                    string sOptions = ea.m_PropList.ToXmlString();
                    EAT.setItem("Options", iRow, sOptions);
                }

                m_EaTempName = DriveUtil.AnlagenPfad() + "\\EaTemp.xml";
                string sPath = DriveUtil.GetPath(m_EaTempName);
                // The target directory is created if missing before saveXml writes the file.
                if (System.IO.Directory.Exists(sPath) == false)
                    System.IO.Directory.CreateDirectory(sPath);

                DS.saveXml(m_EaTempName);
            }
            catch (SystemException)
            {
            }
        }

        private bool EaClipboardExists()
        {
            if (DS != null && EAT != null)
                return true;
            return false;
        }

        /// <summary>
        /// DS is replaced before the project check, so on false it is an empty set and EAT is still
        /// null. On true, EAT is still null; Save assigns it from DS right after. Columns follow
        /// DATABASE.HARDWARE_EA.FLD_LISTE.
        /// </summary>
        private bool CreateEaClipboard()
        {
            m_EaTempName = DriveUtil.AnlagenPfad() + "\\EaTemp.xml";
            DS = new TurboDataSetGP();
            Anlage anlage = Daten.CurrentProjekt;
            if (anlage == null || anlage.Name == "")
                return false;

            TurboDataTableGP tableEA = new TurboDataTableGP("TabHardwareEA");
            DS.addTable(tableEA);

            tableEA = (TurboDataTableGP)DS.getTable("TabHardwareEA");
            foreach (string s in DATABASE.HARDWARE_EA.FLD_LISTE)
            {
                tableEA.addColumn(s);
            }

            return true;
        }
    }
}
