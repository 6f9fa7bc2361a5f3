/*
 * Opens a WPF vector-graphic editor (DlgXamlVecEditor) for a visualization graphic, starting
 * either from a grid data-point item or from a multi-display format item. Each open editor is
 * recorded in m_TabEditXamlVecGraphic, keyed by graphic ID. The button handler removes that entry
 * and saves on OK, and the deletion checks answer false while a matching entry is present. The
 * file also copies the selected objects of the current Go plan view into a DataInPlan. That plan
 * is either stored in the form's copy slot or written as a new app folder (.gap, .txt,
 * .projectInfo and an Image folder), and PasteAppFromFileData reads such a folder back. A last
 * method checks the FB priority order of a project's plans and offers to reorganize them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms.Integration;
using System.Text;
using System.Windows.Forms;
using System.IO;

using Northwoods.Go;


using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.XmlObjFactory;
using CopyDaten = IXRIRIO.GrafPro.CopyDaten;

using IXRIRIO.GrafPro.Bibliothek.ManageMultiDisplayFormatObjectGrafik;
using GProFormAnlageVisualization;
using static GProFormAnlageVisualization.FormVisuGrid;

namespace GrafPro2
{
    public partial class AppMainForm : Form
    {
        #region Path

        /// <summary>
        /// Opens the editor for the graphic behind a grid data-point item. Returns false only when
        /// an editor is already registered, for this ID or any other. In every other case it
        /// returns true: when the arguments fail the checks, when the graphic is not found, when
        /// opening throws, and when the editor opens.
        /// </summary>
        public bool EditXamlVecGraphic(string strAnlagenName, string strKonfigurationsGuid, string strDatenBlattGuid, object itemDPVar)
        {
            IXRIRIO.GrafPro.DataBase.Anlage anlage = IXRIRIO.GrafPro.Daten.GetProjekt(strAnlagenName);
            ItemDpVisuGrid itemDP = itemDPVar as ItemDpVisuGrid;
            // Empty GUID strings count as missing. The GUIDs are tested through Length, so a null
            // string throws here, outside the try block below.
            if (anlage != null && strKonfigurationsGuid.Length > 0 && strDatenBlattGuid.Length > 0 && itemDP != null)
            {
                IXRIRIO.GrafPro.Bibliothek.CSaGPItemVisuObjektGrafik itemGrafik;

                // If this item already has an editor, that window is brought forward and no second
                // editor is created.
                if (m_TabEditXamlVecGraphic.ContainsKey(itemDP.ID))
                {
                    PathDataGrafik path = m_TabEditXamlVecGraphic[itemDP.ID];
                    if (path != null && path.Dlg != null)
                    {
                        path.Dlg.WindowState = System.Windows.WindowState.Normal;
                        path.Dlg.Activate();
                        // Setting Topmost to true and then back to false raises the window above
                        // the others once without leaving it pinned on top.
                        path.Dlg.Topmost = true;
                        path.Dlg.Topmost = false;
                        path.Dlg.Focus();
                    }
                    ((SaPluginInterface.IAppFormFunc)Globals.AppForm).RemoveWaiter("VecEditor_ImageLoaded", false);
                    // No document will load on this path, so the waiter registered under
                    // "VecEditor_ImageLoaded" is removed here. When an editor does open,
                    // VecEditor_DocumentLoaded removes it instead.
                    return false;
                }

                // Only one editor may be open at a time, because any entry in the table blocks a
                // new one. Example: with ID 5 being edited, a request for ID 9 returns false and
                // opens nothing.
                if (m_TabEditXamlVecGraphic.Count >= 1)
                {
                    ((SaPluginInterface.IAppFormFunc)Globals.AppForm).RemoveWaiter("VecEditor_ImageLoaded", false);
                    return false;
                }

                // The graphic is looked up by the item's ID. If it is not found, nothing opens, no
                // message is shown and the method still returns true.
                itemGrafik = anlage.VISUAL_ENUM.GetItemGrafik(itemDP.ID);
                if (itemGrafik != null)
                {
                    try
                    {
                        // One proxy instance serves all five editor interfaces set below. The save
                        // and button handlers expect it back as oProxy, and
                        // VecEditor_ButtonClicked disposes it.
                        ProxyDataGrafikEditor proxyEditor = new ProxyDataGrafikEditor(itemDP.ID, "", anlage.Name);

                        // The editor gets the project name, the item ID cast to int, and the
                        // graphic's stored VisuCfgValue as the document. The button handler later
                        // casts result.ID back to uint to find the table entry, so the ID must
                        // survive that round trip.
                        SVGLibEditor.DlgXamlVecEditor.DataVecEditor dataEditor = new SVGLibEditor.DlgXamlVecEditor.DataVecEditor(anlage.Name,
                                                                                             (int)itemDP.ID,
                                                                                             itemGrafik.VisuCfgValue,
                                                                                             "");


                        // The script and library folders are derived from the visualization
                        // elements path. The user library folder comes from a separate DriveUtil
                        // path.
                        SVGLibEditor.DlgXamlVecEditor.IniVecEditor iniEditor = new SVGLibEditor.DlgXamlVecEditor.IniVecEditor()
                        {
                            IFRequestdatenpunkte = proxyEditor,
                            IFRequestLangSupport = proxyEditor,
                            IFRequestVecDescription = proxyEditor,
                            IFVecEditorLog = proxyEditor,
                            IFVecEditorManager = proxyEditor,

                            JavaScriptPath = Path.Combine(DriveUtil.VisuElementePfad(), "JavaScript"),
                            ProzessViewBibLibPath = Path.Combine(DriveUtil.VisuElementePfad(), "ProzessViewBibLib"),
                            UserProzessviewBibPfad = DriveUtil.UserProzessviewBibPfad()
                        };
                        

                        SVGLibEditor.DlgXamlVecEditor VecEditor = new SVGLibEditor.DlgXamlVecEditor(dataEditor, iniEditor);
                        VecEditor.WindowState = System.Windows.WindowState.Normal;
                        VecEditor.WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;

                        // All four handlers are attached before Show, so no event the editor
                        // raises after it appears is missed.
                        VecEditor.btnClicked += new SVGLibEditor.DlgXamlVecEditor.DlgXamlVecEditorBtnHandler(VecEditor_ButtonClicked);
                        VecEditor.btnSaveClicked += new SVGLibEditor.DlgXamlVecEditor.DlgXamlVecEditorSaveDocumentHandler(VecEditor_SaveDocumentClicked);
                        VecEditor.docLoaded += new SVGLibEditor.DlgXamlVecEditor.DlgXamlVecEditorImageLoadedHandler(VecEditor_DocumentLoaded);
                        VecEditor.docChanged += new SVGLibEditor.DlgXamlVecEditor.DlgXamlVecEditorChangeDocumentHandler(VecEditor_DocumentChanged);

                        // The entry is added before the window is shown. This entry is what blocks
                        // a second editor and what CanDeleteXamlVecGraphic and
                        // CanDeleteNodeVisuHierarchie inspect, and VecEditor_ButtonClicked removes
                        // it.
                        m_TabEditXamlVecGraphic.Add(itemDP.ID, new PathDataGrafik(itemDP.ID, strKonfigurationsGuid, strDatenBlattGuid, VecEditor, proxyEditor));
                        UpdateInbetriebnahmeToolButton();
                        // The editor is a WPF window shown modelessly from a WinForms form.
                        // EnableModelessKeyboardInterop lets keyboard input reach it.
                        ElementHost.EnableModelessKeyboardInterop(VecEditor);
                        VecEditor.Show();
                    }
                    catch (Exception ex)
                    {
                        // Errors raised while building or showing the editor are reported in a
                        // message box titled with the translated full title. The method then falls
                        // through to return true.
                        MessageBox.Show(ex.Message, LangUtils.Translate("GrafPro.FullTitle"));
                    }
                }
            }

            return true;
        }
        #endregion

        #region Bild oder ToolTiptext

        /// <summary>
        /// Opens the editor for one multi-display format (image or tooltip text) of the graphic
        /// with ID uiID. Every path returns false, whether or not an editor opens, so callers
        /// cannot tell from the result.
        /// </summary>
        public bool EditXamlVecGraphic(string strAnlagenName, uint uiID, object itemGrafikFormat)
        {
            IXRIRIO.GrafPro.DataBase.Anlage anlage = IXRIRIO.GrafPro.Daten.GetProjekt(strAnlagenName);
            ItemMultiDisplayFormatObjectGrafik itemMultiDisplayFormat = itemGrafikFormat as ItemMultiDisplayFormatObjectGrafik;
            // An ID of 0 is rejected along with a missing project or a wrong item type.
            if (anlage != null && uiID > 0 && itemMultiDisplayFormat != null)
            {
                IXRIRIO.GrafPro.Bibliothek.CSaGPItemVisuObjektGrafik itemGrafik;

                if (m_TabEditXamlVecGraphic.ContainsKey(uiID))
                {
                    PathDataGrafik path = m_TabEditXamlVecGraphic[uiID];
                    if (path != null && path.Dlg != null)
                    {
                        path.Dlg.WindowState = System.Windows.WindowState.Normal;
                        path.Dlg.Activate();
                        path.Dlg.Topmost = true;
                        path.Dlg.Topmost = false;
                        path.Dlg.Focus();
                    }
                    ((SaPluginInterface.IAppFormFunc)Globals.AppForm).RemoveWaiter("VecEditor_ImageLoaded", false);
                    return false;
                }

                // As in the other overload, an editor open for any ID blocks this one.
                if (m_TabEditXamlVecGraphic.Count >= 1)
                {
                    ((SaPluginInterface.IAppFormFunc)Globals.AppForm).RemoveWaiter("VecEditor_ImageLoaded", false);
                    return false;
                }

                itemGrafik = anlage.VISUAL_ENUM.GetItemGrafik(uiID);
                if (itemGrafik != null)
                {
                    try
                    {
                        // At least one visualization object must exist in the project, because
                        // lst[0].KonfigurationsGuid is stored for the entry. With an empty list
                        // nothing opens and no message is shown.
                        List<CSaGPItemVisuObjektEnum> lst = anlage.VISUAL_ENUM.GetListVisuObjects();

                        if (lst.Count > 0)
                        {
                            // Here the proxy carries the format ID next to the graphic ID, where
                            // the first overload passes an empty string.
                            ProxyDataGrafikEditor proxyEditor = new ProxyDataGrafikEditor(itemGrafik.ID, itemMultiDisplayFormat.ID, anlage.Name);

                            // The document is the decompressed CompessedData of the format, and
                            // the format ID is passed along with it.
                            SVGLibEditor.DlgXamlVecEditor.DataVecEditor dataEditor = new SVGLibEditor.DlgXamlVecEditor.DataVecEditor(anlage.Name,
                                                                                                 (int)itemGrafik.ID,
                                                                                                 SFU.DecompressString(itemMultiDisplayFormat.CompessedData),
                                                                                                 itemMultiDisplayFormat.ID);


                            SVGLibEditor.DlgXamlVecEditor.IniVecEditor iniEditor = new SVGLibEditor.DlgXamlVecEditor.IniVecEditor()
                            {
                                IFRequestdatenpunkte = proxyEditor,
                                IFRequestLangSupport = proxyEditor,
                                IFRequestVecDescription = proxyEditor,
                                IFVecEditorLog = proxyEditor,
                                IFVecEditorManager = proxyEditor,

                                JavaScriptPath = Path.Combine(DriveUtil.VisuElementePfad(), "JavaScript"),
                                ProzessViewBibLibPath = Path.Combine(DriveUtil.VisuElementePfad(), "ProzessViewBibLib"),
                                UserProzessviewBibPfad = DriveUtil.UserProzessviewBibPfad()
                            };


                            SVGLibEditor.DlgXamlVecEditor VecEditor = new SVGLibEditor.DlgXamlVecEditor(dataEditor, iniEditor);
                            VecEditor.WindowState = System.Windows.WindowState.Normal;
                            VecEditor.WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;

                            VecEditor.btnClicked += new SVGLibEditor.DlgXamlVecEditor.DlgXamlVecEditorBtnHandler(VecEditor_ButtonClicked);
                            VecEditor.btnSaveClicked += new SVGLibEditor.DlgXamlVecEditor.DlgXamlVecEditorSaveDocumentHandler(VecEditor_SaveDocumentClicked);
                            VecEditor.docLoaded += new SVGLibEditor.DlgXamlVecEditor.DlgXamlVecEditorImageLoadedHandler(VecEditor_DocumentLoaded);
                            VecEditor.docChanged += new SVGLibEditor.DlgXamlVecEditor.DlgXamlVecEditorChangeDocumentHandler(VecEditor_DocumentChanged);

                            // The entry is keyed by the graphic ID. The format ID takes the slot
                            // that the first overload fills with strDatenBlattGuid, so
                            // CanDeleteNodeVisuHierarchie compares hierarchy keys against the
                            // format ID for such entries.
                            m_TabEditXamlVecGraphic.Add(itemGrafik.ID, new PathDataGrafik(itemGrafik.ID, lst[0].KonfigurationsGuid, itemMultiDisplayFormat.ID, VecEditor, proxyEditor));
                            UpdateInbetriebnahmeToolButton();
                            ElementHost.EnableModelessKeyboardInterop(VecEditor);
                            VecEditor.Show();
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, LangUtils.Translate("GrafPro.FullTitle"));
                    }
                }
            }
            return false;
        }
        #endregion

        #region Handler Vec-Editor

        private void VecEditor_DocumentChanged(object sender, int iChanges)
        {
        }

        /// <summary>
        /// Raised once the editor has loaded its document. It ends the waiter that a successful
        /// open leaves in place.
        /// </summary>
        private void VecEditor_DocumentLoaded(object sender, double dbLoadingTime)
        {
            ((SaPluginInterface.IAppFormFunc)Globals.AppForm).RemoveWaiter("VecEditor_ImageLoaded", false);
        }

        /// <summary>
        /// Saves the editor's current result into the project through SaveGrafikDataStreamToAnlage.
        /// The table entry and the proxy are left unchanged.
        /// </summary>
        private void VecEditor_SaveDocumentClicked(object sender, SVGLibEditor.DlgXamlVecEditor.DataVecEditor result, object oProxy)
        {
            ProxyDataGrafikEditor proxy = oProxy as ProxyDataGrafikEditor;
            if (result != null && proxy != null)
            {
                bool bSave = SaveGrafikDataStreamToAnlage(result, proxy);
            }
        }

        /// <summary>
        /// Any editor button first unregisters the editor's ID so that a new editor may be opened.
        /// Only the OK button saves the result, and the proxy is disposed whenever it is non-null.
        /// </summary>
        private void VecEditor_ButtonClicked(object sender, SVGLibEditor.UserControlEditor.ButtonEventArgs args, SVGLibEditor.DlgXamlVecEditor.DataVecEditor result, object oProxy)
        {
            ProxyDataGrafikEditor proxy = oProxy as ProxyDataGrafikEditor;
            if (result != null && proxy != null)
            {
                // The key is result.ID cast to uint, which matches the itemDP.ID or itemGrafik.ID
                // used when the entry was added.
                if (m_TabEditXamlVecGraphic.ContainsKey((uint)result.ID))
                    m_TabEditXamlVecGraphic.Remove((uint)result.ID);

                if (args.Tag == SVGLibEditor.UserControlEditor.ButtonEventArgs.SRC.btnOkClick)
                {
                    bool bSave = SaveGrafikDataStreamToAnlage(result, proxy);
                }
            }

            // Runs after the table may have changed, just as it does after each Add in the open
            // methods.
            UpdateInbetriebnahmeToolButton();

            if (proxy != null)
                proxy.Dispose();
        }
        #endregion

        #region Plan erzeugen oder kopieren
        /// <summary>
        /// Answers false while an editor is registered for uiId.
        /// </summary>
        public bool CanDeleteXamlVecGraphic(uint uiId)
        {
            if (m_TabEditXamlVecGraphic != null && m_TabEditXamlVecGraphic.ContainsKey(uiId)) return false;
            else return true;
        }

        /// <summary>
        /// The keys of tab are compared with the DatenBlattGuid of each open editor, and any match
        /// forbids deletion. A null tab forbids deletion whenever any editor is open. Example: with
        /// one editor holding "G1", a tab containing "G1" gives false, and a tab with only other
        /// keys gives true.
        /// </summary>
        public bool CanDeleteNodeVisuHierarchie(Hashtable tab)
        {
            if (tab != null)
            {
                Dictionary<uint, PathDataGrafik>.Enumerator list = m_TabEditXamlVecGraphic.GetEnumerator();
                while (list.MoveNext())
                {
                    if (tab.ContainsKey(list.Current.Value.DatenBlattGuid)) return false;
                }

            }
            else
            {
                if (m_TabEditXamlVecGraphic.Count > 0) return false;
            }

            return true;
        }

        /// <summary>
        /// Only IDs whose kind from GetKennerFromID is VisuObjektGrafik are looked up. For those,
        /// the result is true only if the current project has a graphic with that ID, and false
        /// when there is no current project. IDs of any other kind give true without a lookup.
        /// </summary>
        public bool IsObjectInProject(uint uiId)
        {
            switch (IXRIRIO.GrafPro.DbUtils.IdMgr.GetKennerFromID(uiId))
            {
                case IDKenner.VisuObjektGrafik:
                IXRIRIO.GrafPro.DataBase.Anlage anlage = Daten.CurrentProjekt;

                if (anlage == null) return false;
                return anlage.VISUAL_ENUM.GetItemGrafik(uiId) != null;

            }

            return true;
        }

        public object CopyDataObject
        {
            get { return m_CopyDataObject as CopyDaten.DataInItem; }
            set { m_CopyDataObject = value; }
        }

        /// <summary>
        /// Writes a copied plan as a new app folder under the user library path, after the user
        /// confirms a name and a comment in a dialog.
        /// </summary>
        public void CreateAppFromCopyData(object copyData)
        {
            try
            {
                // The argument is expected to be a DataInPlan. Anything else leaves copyPlan null,
                // and its first member access throws into the catch below.
                CopyDaten.DataInPlan copyPlan = copyData as CopyDaten.DataInPlan;

                string userPath = DriveUtil.UserBibPfad();
                FormCreateAppFromCopyData dlgNewTemplate = new FormCreateAppFromCopyData(userPath);

                string comment = "";
                // The comment is prefilled from the plan's logical addresses. One address yields
                // just its text. Several are joined as "text [address]". Example: (12,"Pump") and
                // (15,"Fan") give "Pump [12], Fan [15]" once the trailing ", " is cut.
                if (copyPlan.tabDpToModbus != null)
                {
                    List<KeyValuePair<uint, string>> list = copyPlan.tabDpToModbus.ListLogAdr();
                    if (list.Count == 1)
                        comment = list[0].Value;
                    else if (list.Count > 1)
                    {
                        foreach (KeyValuePair<uint, string> pair in list)
                            comment += pair.Value + " [" + pair.Key.ToString() + "], ";
                        if (comment.EndsWith(", ")) comment = comment.Substring(0, comment.Length - 2);
                    }
                }
                dlgNewTemplate.Comment = comment;


                // Nothing is written unless the dialog returns OK.
                DialogResult dlgRes = dlgNewTemplate.ShowDialog();
                if (dlgRes == DialogResult.OK)
                {
                    // Layout example: for NameApp "Boiler", the files Boiler.gap, Boiler.txt and
                    // Boiler.projectInfo plus an Image folder all go into userPath\Boiler joined
                    // with AnlagenPfadPart2.
                    string strNewAppDir = Path.Combine(userPath, dlgNewTemplate.NameApp);
                    string strNewAppOptPath = Path.Combine(strNewAppDir, DriveUtil.AnlagenPfadPart2);
                    string strNewAppImagePath = Path.Combine(strNewAppOptPath, "Image");
                    string strNewAppGapFile = Path.Combine(strNewAppOptPath, dlgNewTemplate.NameApp + ".gap");
                    string strNewAppTxtFile = Path.Combine(strNewAppOptPath, dlgNewTemplate.NameApp + ".txt");
                    string strNewAppProjectInfo = Path.Combine(strNewAppOptPath, dlgNewTemplate.NameApp + ".projectInfo");

                    // This runs before the text, plan and image files are written into
                    // strNewAppOptPath and its Image subfolder.
                    DriveUtil.CreateDirectoryGP(strNewAppImagePath);

                    // The comment from the dialog is written as UTF-8, replacing any existing .txt
                    // file.
                    StreamWriter stream = new StreamWriter(strNewAppTxtFile, false, System.Text.Encoding.UTF8);
                    stream.Write(dlgNewTemplate.Comment);
                    stream.Close();

                    /* コピーした情報を保存（雛形ファイル） */
                    foreach (CSaGPItemInfoObjekt obj in copyPlan.listInfoObj)
                    {
                        string sep = ";";
                        char[] arrSep = sep.ToCharArray();
                        // BauPlan is split on ';' into at most 10 fields, with the last field
                        // keeping the rest. Image and Rtf entries with at least six fields name
                        // their file at index 5. Example: "Image;a;b;c;d;logo.png" copies logo.png
                        // from copyPlan.ImagePath into the new Image folder, overwriting any
                        // existing file.
                        string[] arrPlanObj = obj.BauPlan.Split(arrSep, 10);

                        if (arrPlanObj.Length >= 6 &&
                                (arrPlanObj[0] == "Image" ||
                                arrPlanObj[0] == "Rtf"))
                        {
                            string strSrcFile = Path.Combine(copyPlan.ImagePath, arrPlanObj[5]);
                            string strDestFile = Path.Combine(strNewAppImagePath, arrPlanObj[5]);
                            File.Copy(strSrcFile, strDestFile, true);
                        }
                    }

                    // The serialized plan in the .gap file is what PasteAppFromFileData reads back
                    // with Deserialize.
                    FileStream fs = new FileStream(strNewAppGapFile, FileMode.OpenOrCreate);
                    copyPlan.Serialize(fs);
                    fs.Close();

                    StreamWriter streamProjectInfo = new StreamWriter(strNewAppProjectInfo, false, System.Text.Encoding.UTF8);
                    // The project info is stored as XML. PasteAppFromFileData finds this file by
                    // changing the extension of the .gap path.
                    string projectInfo = copyPlan.ProjektInfo.ToXmlString();
                    streamProjectInfo.WriteLine(projectInfo);
                    streamProjectInfo.Flush();
                    streamProjectInfo.Close();


                    /* update UI */
                    Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.FinishImportCopyPlan, null));
                }
            }
            catch (Exception ex)
            {
                // On any failure, the exception is wrapped as a GPException with the translated
                // open-project text, written to the error log under this method and shown to the
                // user.
                GPException gpex = GPException.CastException(ex, LangUtils.Manager["GrafPro.DialogOpenAnlageText2"]);
                SaEventLog.Do.WriteToErrLog(System.Reflection.MethodInfo.GetCurrentMethod(), gpex);
                SaErrorMessageBox.DisplayError(gpex);
            }
        }

        /// <summary>
        /// Reads a plan file written by CreateAppFromCopyData back into a DataInPlan. Returns null
        /// when Deserialize reports it incomplete, or after an error has been shown.
        /// </summary>
        public object PasteAppFromFileData(string strFileName)
        {
            try
            {
                CopyDaten.DataInPlan dataPlan = new CopyDaten.DataInPlan();

                bool bCompleat = false;
                using (FileStream f = new FileStream(strFileName, FileMode.Open, FileAccess.Read))
                {
                    IXRIRIO.GrafPro.DataBase.Anlage anlage = Daten.GetProjekt(Daten.CurrentProjektName);
                    // Deserialize gets data-point info from the current project's FbCfg, or null
                    // when no current project is loaded.
                    bCompleat = dataPlan.Deserialize(f, anlage == null ? null : anlage.FbCfg.CreateDpInfo());
                    f.Close();
                }

                if (!bCompleat) return null;

                /* Image histPath anpassen if Image from File */
                int iFile = strFileName.LastIndexOf(Path.DirectorySeparatorChar);
                // The directory part of the path is everything before the last separator. Example:
                // "D:\Lib\Boiler\opt\Boiler.gap" gives "D:\Lib\Boiler\opt", so the image source
                // becomes "D:\Lib\Boiler\opt\Image". A name without any separator makes Substring
                // throw into the catch.
                string strPath = strFileName.Substring(0, iFile);
                string strSrc = Path.Combine(strPath, @"Image");

                // Only the "<LOCAL>" marker is replaced by the Image folder next to the file. Any
                // other stored ImagePath is kept as it is.
                if (dataPlan.ImagePath == "<LOCAL>")
                    dataPlan.ImagePath = strSrc;

                SaPropertyList projectInfoData = new SaPropertyList();
                // The .projectInfo file next to the plan file is optional. When it is missing, the
                // plan gets an empty SaPropertyList.
                string strAppInfoFile = Path.ChangeExtension(strFileName, "projectInfo");
                if (File.Exists(strAppInfoFile))
                {
                    string projectXml = File.ReadAllText(strAppInfoFile, System.Text.Encoding.UTF8);
                    projectInfoData.FromXmlString(projectXml);
                }

                if (dataPlan != null) dataPlan.ProjektInfo = projectInfoData;

                return dataPlan;
            }
            catch (Exception ex)
            {
                GPException gpex = GPException.CastException(ex, LangUtils.Manager["GrafPro.DialogOpenAnlageText2"]);
                SaEventLog.Do.WriteToErrLog(System.Reflection.MethodInfo.GetCurrentMethod(), gpex);
                SaErrorMessageBox.DisplayError(gpex);
            }

            return null;
        }
        #endregion

        #region Kopieren 
        /// <summary>
        /// Kopieren der Selektierten Bausteine 
        /// </summary>
        /// <param name="target"></param>
        public void CopySelectedObjectsTo(SaPluginInterface.CopySelectedObjectsTo target)
        {
            try
            {
                // Copying happens only when the current page is a FrmPlanGoView with a view.
                // Otherwise nothing is copied and no message is shown.
                PlugInFormFbView.FrmPlanGoView form = GetCurrentPageForm() as PlugInFormFbView.FrmPlanGoView;
                if (form != null && form.View != null)
                {
                    IXRIRIO.GrafPro.DataBase.Anlage anlage = Daten.CurrentProjekt;
                    CopyDaten.DataInPlan copyPlan;

                    /* >>>>> 取得 Connections and FB's */
                    Hashtable tabAllObjekt = new Hashtable();

                    // The selection is walked once to build tabAllObjekt, keyed by object ID.
                    // Links map to a table of connection numbers, parameter objects to a table of
                    // sequences, and function blocks, IO circuits, QV and info objects to null.
                    // Duplicate selections are skipped through the ContainsKey checks.
                    IGoCollectionEnumerator goEnum = form.View.Selection.GetEnumerator();
                    while (goEnum.MoveNext())
                    {
                        GoObject obj = goEnum.Current;
                        if (obj != null)
                        {
                            if (obj is SaMultiLink)
                            {
                                SaMultiLink link = (SaMultiLink)obj;
                                uint ID = link.HndVerbindung.ID;
                                // Each connection number under one connection ID maps to the
                                // number path of its enclosing links. Links that are not inside a
                                // container map to null.
                                uint uiVerbindungsNummer = GpConvert.ToUInt(link.HndVerbindung.Nr.ToString());

                                if (!tabAllObjekt.ContainsKey(ID))
                                    tabAllObjekt.Add(ID, new Hashtable());

                                Hashtable tabReferenz = (Hashtable)tabAllObjekt[ID];

                                if (!tabReferenz.ContainsKey(uiVerbindungsNummer))
                                {
                                    if (link.ContainerMultiLink != null)
                                    {
                                        /* PSMultiLink */
                                        List<uint> linkPath = new List<uint>();
                                        SaContainerMultiLink linkContainer = link.ContainerMultiLink;
                                        // The loop climbs from container to root link to outer
                                        // container, inserting at the front so that the path runs
                                        // outermost first. Example: a link whose container's root
                                        // is link 7, lying inside a container rooted at link 3,
                                        // gets the path [3, 7].
                                        do
                                        {
                                            SaMultiLink root = linkContainer.RootMultiLink;
                                            string sHandleNumber = root.HndVerbindung.Nr.ToString();
                                            linkPath.Insert(0, GpConvert.ToUInt(sHandleNumber));
                                            linkContainer = root.ContainerMultiLink;
                                        } while (linkContainer != null);

                                        tabReferenz.Add(uiVerbindungsNummer, linkPath);
                                    }
                                    else tabReferenz.Add(uiVerbindungsNummer, null);
                                }
                            }
                            else if (obj is SaParameterObject)
                            {
                                // Parameter objects are grouped under their function-block object
                                // ID and keyed by the Sequence value as a string.
                                uint uiIDFBObjekt = ((SaParameterObject)obj).ParaConnection.ID;
                                string sequenz = ((SaParameterObject)obj).ParaConnection.Sequence.ToString();

                                if (!tabAllObjekt.ContainsKey(uiIDFBObjekt))
                                    tabAllObjekt.Add(uiIDFBObjekt, new Hashtable());

                                Hashtable paraObj = (Hashtable)tabAllObjekt[uiIDFBObjekt];
                                if (!paraObj.ContainsKey(sequenz))
                                    paraObj.Add(sequenz, null);
                            }
                            else if (obj is SaFunctionCircuit)
                            {
                                // Function blocks, IO circuits, QV objects and info objects need
                                // only their ID, so their value stays null.
                                uint uiFBId = (uint)((SaFunctionCircuit)obj).FBData.ID;
                                if (!tabAllObjekt.ContainsKey(uiFBId))
                                    tabAllObjekt.Add(uiFBId, null);
                            }
                            else if (obj is SaIOCircuit)
                            {
                                uint uiFBId = (uint)((SaIOCircuit)obj).FBData.ID;
                                if (!tabAllObjekt.ContainsKey(uiFBId))
                                    tabAllObjekt.Add(uiFBId, null);
                            }
                            else if (obj is SaQvObjekt)
                            {
                                uint uiFBId = (uint)((SaQvObjekt)obj).AdminObjekt.ID;
                                    if (!tabAllObjekt.ContainsKey(uiFBId))
                                        tabAllObjekt.Add(uiFBId, null);
                            }
                            else if (obj is SaInfoComment)
                            {
                                uint uiFBId = (uint)((SaInfoComment)obj).InfoObjekt.ID;
                                if (!tabAllObjekt.ContainsKey(uiFBId))
                                    tabAllObjekt.Add(uiFBId, null);
                            }
                            else if (obj is SaInfoRTF)
                            {
                                uint uiFBId = (uint)((SaInfoRTF)obj).InfoObjekt.ID;
                                if (!tabAllObjekt.ContainsKey(uiFBId))
                                    tabAllObjekt.Add(uiFBId, null);
                            }
                            else if (obj is SaInfoGrafik)
                            {
                                uint uiFBId = (uint)((SaInfoGrafik)obj).InfoObjekt.ID;
                                if (!tabAllObjekt.ContainsKey(uiFBId))
                                    tabAllObjekt.Add(uiFBId, null);
                            }
                        }
                    }
                    /* <<<<< 取得 Connections and FB's */

                    /* >>>>> Plan container erzeugen */
                    copyPlan = anlage.FbCfg.CopyPlanDataToSaClipboard(((SaPluginInterface.ISaFrmView)form).ID, tabAllObjekt);

                    /* >>>>>  return */
                    if (copyPlan != null) copyPlan.ProjektInfo = anlage.ProjektInfo;

                    // A new-app target writes the plan out through CreateAppFromCopyData. Any
                    // other target stores it in the app form's CopyDataObject for a later paste.
                    // In both cases the plan carries the project's ProjektInfo.
                    if (target == SaPluginInterface.CopySelectedObjectsTo.NewApp)
                    {
                        CreateAppFromCopyData(copyPlan);
                    }
                    else
                    {
                        ((SaPluginInterface.IAppFormFunc)Globals.AppForm).CopyDataObject = copyPlan;
                    }
                    /* <<<<< return selection */
                }
            }
            catch (Exception ex)
            {
                // Errors are handled the same way as in CreateAppFromCopyData: wrapped, logged
                // under this method and shown.
                GPException gpex = GPException.CastException(ex, LangUtils.Manager["GrafPro.DialogOpenAnlageText2"]);
                SaEventLog.Do.WriteToErrLog(System.Reflection.MethodInfo.GetCurrentMethod(), gpex);
                SaErrorMessageBox.DisplayError(gpex);
            }
        }




        #endregion

        /// <summary>
        /// Checks the FB priority order of every plan in the given project. If any plan is
        /// inconsistent, it lists those plans and lets the user reorganize them. It returns true in
        /// every case: for a null or non-Anlage argument, when no plan is listed, and whatever the
        /// user answers.
        /// </summary>
        public bool CheckAndReOrgPrioFBsFromAnlage(object oAnl)
        {
            Anlage anlage = oAnl as Anlage;
            if (anlage != null)
            {
                List<CSaGProFunktionsbausteine.ItemCheckAnlagePrioFBs> list = anlage.FbCfg.FB.CheckAnlagePrioFBs();
                /* needful */
                if (list.Count > 0)
                {
                    StringBuilder sInfo = new StringBuilder();
                    sInfo.AppendLine(@"Unstimmigkeiten in der FB-Prioritätenreihenfolge der folgenden Pläne festgestellt");
                    sInfo.AppendLine(@"");
                    foreach (CSaGProFunktionsbausteine.ItemCheckAnlagePrioFBs item in list)
                    {
                        // Each listed entry's IdPM is turned into the plan's full path for the
                        // message.
                        string strPlan = anlage.FbCfg.FullPathFromPlanID((int)item.IdPM);
                        sInfo.AppendLine(@" * " + strPlan);
                    }
                    sInfo.AppendLine(@"");
                    sInfo.Append(@"Pläne reorganisieren ?");

                    if (MessageBoxSa.Show(sInfo.ToString(), LangUtils.Translate("GrafPro.FullTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // After the user answers Yes, each listed plan's priority list is
                        // reorganized in turn, then a confirmation is shown. Answering No changes
                        // nothing.
                        foreach (CSaGProFunktionsbausteine.ItemCheckAnlagePrioFBs item in list) anlage.FbCfg.FB.ReOrgPriorityList((int)item.IdPM);

                        MessageBoxSa.Show(@"Reorganisieren Done", LangUtils.Translate("GrafPro.FullTitle"));
                    }
                }

            }

            return true;
        }

    }
}
