/*
 * Builds two menu trees for the main form: the tools menu with its settings submenu, and the
 * documentation menu. Each is appended to a parent item that the caller passes in. Almost every
 * entry gets its text by looking up a key through LangUtils, an icon from ImageLib, and a TALtag
 * holding that key in Tag. Items are created first and then attached with one AddRange per
 * container, so the order users see is set by those arrays, not by the order of creation. The
 * language and drive submenus are filled from runtime data, and the BACnet explorer entry is
 * hidden unless a class loaded from a plugin DLL is present and valid.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime;
using System.Runtime.Remoting;
using System.Collections.Generic;
using System.Windows.Forms;
using Northwoods.Go;


using SaPluginInterface;
using IXRIRIO.E33_Utils.EventLog;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.GrafPro.Interface;


#region ********************* namespace ************************
namespace GrafPro2
{
  #region ********************* class AppMainForm ************************
  /// <summary>
  /// application window
  /// implements ISaPluginHost
  /// </summary>
  public partial class AppMainForm : System.Windows.Forms.Form, IEventLogNotiy, IXRIRIO.E33_Utils.GrafPro.IMessengerNotify, IProjektDaten, ISaPluginHost, IAppForm, IAppForm_Base, IAppFormFunc,  ISplashWindow, IXRIRIO.E33_Utils.EventLog.SaErrorMessageBox.IFrmGpErrorText
  {
    /// <summary>
    /// Appends the tools entries to mc without clearing it, so mc must be non-null and any items it
    /// already holds stay ahead of the new ones.
    /// </summary>
    protected void CreateExtraMenu(ToolStripMenuItem mc)
    {
      // Parent-only entry with no click handler. Its settings children are built below and
      // attached in one step after all of them exist.
      ToolStripMenuItem menItemExtra = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuExtraEinstellungen"], ImageLib.GetInstanceImage("16_preferences.png"));
      menItemExtra.Tag = new TALtag("GrafPro.MenuExtraEinstellungen");

      ToolStripMenuItem menLanguageSelection = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuExtraSpracheWaehlen"], ImageLib.GetInstanceImage("16_earth_location.png"));
      menLanguageSelection.Tag = new TALtag("GrafPro.MenuExtraSpracheWaehlen");
      // Only the dictionary values are used, as both the translation key and the tag. The array is
      // sized to Count so the loop fills each slot exactly once. An empty dictionary gives an
      // empty submenu.
      Dictionary<string, string> languages = CreateSupportedUILanguages();
      ToolStripItem[] menuLanguageSelectionList = new ToolStripItem[languages.Count];
      int iLang = 0;
      foreach (KeyValuePair<string, string> item in languages)
      {
        // Every language entry shares OnLanguage_Click, so the handler tells them apart through
        // the sender, for example through the TALtag set next.
        ToolStripMenuItem mItem = new ToolStripMenuItem(LangUtils.Manager[item.Value], null, new EventHandler(OnLanguage_Click));
        mItem.Tag = new TALtag(item.Value);
        menuLanguageSelectionList[iLang] = mItem;
        iLang++;
      }
      menLanguageSelection.DropDownItems.AddRange(menuLanguageSelectionList);
      // Called only after the children are attached, so it sees the complete language list.
      UpdateCheckMenueItem(menLanguageSelection);

      ToolStripMenuItem menProjectDriveSelection = new ToolStripMenuItem(LangUtils.Manager["GrafPro.Projektlaufwerk"], ImageLib.GetInstanceImage("16_harddisk.png"));
      menProjectDriveSelection.Tag = new TALtag("GrafPro.Projektlaufwerk");
      // Drives are read once, when the menu is built, so a drive connected later does not appear
      // until the menu is rebuilt.
      System.IO.DriveInfo[] alleDrive = System.IO.DriveInfo.GetDrives();
      foreach (System.IO.DriveInfo item in alleDrive)
      {
        // Only fixed and network drives are offered. Removable, optical, RAM and unknown drive
        // types are skipped, so a machine with none of the two kinds gets an empty submenu.
        if (item.DriveType == System.IO.DriveType.Fixed || item.DriveType == System.IO.DriveType.Network)
        {
          // DriveInfo.ToString returns the drive name, such as "C:\", so these entries are not
          // translated. Unlike the other items, Tag holds the parent submenu item rather than a
          // TALtag, which lets the shared handler reach its siblings.
          ToolStripMenuItem mItem = new ToolStripMenuItem(item.ToString(), null, new EventHandler(OnProjektVerz_Click));
          mItem.Tag = menProjectDriveSelection;
          menProjectDriveSelection.DropDownItems.Add(mItem);
        }


      }
      // Runs after the drive loop, like the language update above, so it works on the finished
      // drive list.
      UpdateCheckMenueItem(menProjectDriveSelection);

      // A leaf entry: the click handler is passed straight to the constructor, with no submenu.
      ToolStripMenuItem menConfigFileDir = new ToolStripMenuItem(LangUtils.Manager["GrafPro.BibVerzeichnis"], ImageLib.GetInstanceImage("16_harddisk.png"), new EventHandler(OnBibVerz_Click));
      menConfigFileDir.Tag = new TALtag("GrafPro.BibVerzeichnis");

      //Logische Ident anzeigen
      ToolStripMenuItem menZeigeLogIdnet = new ToolStripMenuItem(LangUtils.Translate("GrafPro.FlagOnlineLabel"), ImageLib.GetInstanceImage("16_Label.png"), menuOnlineLabel);
      menZeigeLogIdnet.Tag = new TALtag("GrafPro.FlagOnlineLabel");

      ToolStripMenuItem menuBediengeraetezurVers = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuExtProg"], ImageLib.GetInstanceImage("16_window_edit.png"), new EventHandler(OnProgAnpassen));
      menuBediengeraetezurVers.Tag = new TALtag("GrafPro.MenuExtProg");

      ToolStripMenuItem menuEditDimList = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuExtraDimensionsliste"], ImageLib.GetInstanceImage("16_percent.png"), EditDimList);
      menuEditDimList.Tag = new TALtag("GrafPro.MenuExtraDimensionsliste");

      ToolStripMenuItem menuEditErsatztextList = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuExtraErsatztextliste"], ImageLib.GetInstanceImage("16_document_text.png"), EditErsatztextList);
      menuEditErsatztextList.Tag = new TALtag("GrafPro.MenuExtraErsatztextliste");

      ToolStripMenuItem menuEditPassworlList = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuExtraPasswortManager"], ImageLib.GetInstanceImage("16_lock.png"), EditPasswordList);
      menuEditPassworlList.Tag = new TALtag("GrafPro.MenuExtraPasswortManager");

      ToolStripMenuItem menuEditTimeout = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuExtraTimeout"], ImageLib.GetInstanceImage("16_navigate_end.png"), EditTimeout);
      menuEditTimeout.Tag = new TALtag("GrafPro.MenuExtraTimeout");

      //Modbus Geräte anlegen
      ToolStripMenuItem menuModbusGeraete = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuExtraModbusGeraete"], ImageLib.GetInstanceImage("16_Mod1.png"), new EventHandler(EditModbusGeraete));
      menuModbusGeraete.Tag = new TALtag("GrafPro.MenuExtraModbusGeraete");

      //Lizenz Installierung
      ToolStripMenuItem menuLicenceInstall = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuExtraLicenceInstall"], ImageLib.GetInstanceImage("16_certificate.png"), new EventHandler(LicenceInstall));
      menuLicenceInstall.Tag = new TALtag("GrafPro.MenuExtraLicenceInstall");

      // Five separate separator instances are needed because a ToolStripItem can belong to only
      // one collection, so reusing one would move it instead of repeating it.
      ToolStripSeparator  tss1 = new ToolStripSeparator();
      ToolStripSeparator  tss2 = new ToolStripSeparator();
      ToolStripSeparator  tss3 = new ToolStripSeparator();
      ToolStripSeparator  tss4 = new ToolStripSeparator();
      ToolStripSeparator  tss5 = new ToolStripSeparator();

      // Sets the display order of the settings submenu. The separators appear in the order tss4,
      // tss1, tss2, tss3, tss5, so their numbers do not match their position.
      menItemExtra.DropDownItems.AddRange(new ToolStripItem[] {
                 menLanguageSelection
                ,menProjectDriveSelection
                ,menConfigFileDir
                ,menuEditPassworlList
                ,menuEditTimeout
                , tss4
                ,menuModbusGeraete
                ,tss1
                ,menuEditDimList
                ,menuEditErsatztextList
                ,tss2
                ,menZeigeLogIdnet
                ,tss3
                ,menuBediengeraetezurVers
                ,tss5
                ,menuLicenceInstall
      });


      // Extratools - am Ende eingefügt

      ToolStripSeparator tsSeperator = new ToolStripSeparator();

      // Built after the settings submenu but placed ahead of it in mc by the final AddRange below.
      ToolStripMenuItem menuConsistency = new ToolStripMenuItem(LangUtils.Translate("GrafPro.Konsistenzprüfung"), ImageLib.GetInstanceImage("16_data_ok.png"), new EventHandler(menuConsistency_Click));
      menuConsistency.Tag = new TALtag("GrafPro.Konsistenzprüfung");

      // Parent-only export entry. Its three children are attached after mc is filled, which still
      // works because DropDownItems can be changed after the parent is in place.
      ToolStripMenuItem menuExport = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuExtraExport"], ImageLib.GetInstanceImage("16_data_next.png"));
      menuExport.Tag = new TALtag("GrafPro.MenuExtraExport");

      ToolStripMenuItem menuExportWebctrl = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuExtraWebCtrl"], ImageLib.GetInstanceImage("16_data_next.png"), new EventHandler(ExportWebCtrl));
      menuExportWebctrl.Tag = new TALtag("GrafPro.MenuExtraWebCtrl");

      ToolStripMenuItem menuExportInTouch = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuExtraInTouch"], ImageLib.GetInstanceImage("16_data_next.png"), new EventHandler(ExportInTouch));
      menuExportInTouch.Tag = new TALtag("GrafPro.MenuExtraInTouch");

      ToolStripMenuItem menuExportModbusSlave = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuExtraModbusSlave"], ImageLib.GetInstanceImage("16_data_next.png"), new EventHandler(ExportModbusSlaveProfil));
      menuExportModbusSlave.Tag = new TALtag("GrafPro.MenuExtraModbusSlave");


      // Whatever its variable name, this item carries the communication-trace text and the
      // menuTraceTcpIP handler.
      ToolStripMenuItem menExtraManageLanguage = new ToolStripMenuItem(LangUtils.Manager["GrafPro.Trace_Kommunikation"], ImageLib.GetInstanceImage("16_Diag.png"), new EventHandler(menuTraceTcpIP));
      menExtraManageLanguage.Tag = new TALtag("GrafPro.Trace_Kommunikation");
      // The check mark is read from Trace.Trace_TcpIp once, when the menu is built; later changes
      // to the flag show only if something updates Checked.
      menExtraManageLanguage.Checked = IXRIRIO.E33_Utils.GrafPro.Trace.Trace_TcpIp;

      // Whatever its variable name, this item carries the language-database text and the
      // menuManageLanguageDatabase handler.
      ToolStripMenuItem menExtraTrace = new ToolStripMenuItem(LangUtils.Manager["GrafPro.Manage_Language_Database"], ImageLib.GetInstanceImage("16_Diag.png"), new EventHandler(menuManageLanguageDatabase));
      menExtraTrace.Tag = new TALtag("GrafPro.Manage_Language_Database");

      ToolStripMenuItem menExtraTcpJournal = new ToolStripMenuItem(LangUtils.Manager["GrafPro.TcpIp_Journal_Anzeigen"], ImageLib.GetInstanceImage("16_Diag.png"), new EventHandler(menuShowTcpIpJournal_Click));
      menExtraTcpJournal.Tag = new TALtag("GrafPro.TcpIp_Journal_Anzeigen");

      //*** BACnet Explorer***********




      // 20230323 neu Kenntnisauswertung verpluggt
      m_instBAcnetExperience = IXRIRIO.E33_Utils.SFU.GetClassFromDLL("BACnetLibrary.WrapperDlgBACnetExperience", IXRIRIO.E33_Utils.DriveUtil.PluginPfad(),"YabeBACnetExperience.dll");


      // The item is always created and added. Whether it shows depends on m_instBAcnetExperience,
      // which is loaded just above from a plugin DLL in the plugin folder.
      ToolStripMenuItem menExtraBACnetExplorer = new ToolStripMenuItem(LangUtils.Manager["GrafPro.BACnet_Explorer_Anzeigen"], ImageLib.GetInstanceImage("16_Diag.png"), new EventHandler(menuShowBACnetExplorer_Click));



      // Hidden when the plugin class could not be loaded or reports IsValid false. The null test
      // comes first, so IsValid is never read on a missing instance.
      menExtraBACnetExplorer.Visible = (m_instBAcnetExperience != null && m_instBAcnetExperience.IsValid); // 20230323 parametriert
      menExtraBACnetExplorer.Tag = new TALtag("GrafPro.BACnet_Explorer_Anzeigen");
      //******************************
      ToolStripMenuItem menExtraDpStatus = new ToolStripMenuItem("Alle DP in Liste aufnehmen", ImageLib.GetInstanceImage("16_Diag.png"), new EventHandler(menuAddDpToList));
      // Unlike its neighbours, the display text is a fixed literal and is not looked up by key;
      // only the tag carries a language key.
      menExtraDpStatus.Tag = new TALtag("GrafPro.Alle_DP_in_Liste_aufnehmen");
      //******************************
      ToolStripMenuItem menExtraTrace_DP = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuExtraIDStatus"], ImageLib.GetInstanceImage("16_Diag.png"), new EventHandler(menuShowFill));
      menExtraTrace_DP.Tag = new TALtag("GrafPro.MenuExtraIDStatus");

      ToolStripMenuItem menExtraNewProp = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuExtraInheritNewPropSlotFb"], ImageLib.GetInstanceImage("16_Diag.png"), new EventHandler(menuNewPropertiesSlotFb));
      menExtraNewProp.Tag = new TALtag("GrafPro.MenuExtraInheritNewPropSlotFb");
      //******************************
      ToolStripMenuItem menExtraConvertComment = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuExtraConvertToNewText"], ImageLib.GetInstanceImage("16_Diag.png"), new EventHandler(menuCheckAndConvertCommentToTextExtObject));
      menExtraConvertComment.Tag = new TALtag("GrafPro.MenuExtraConvertToNewText");
 
      ToolStripMenuItem menNewLanguage = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuExtraCreateNewProjectLanguage"], ImageLib.GetInstanceImage("16_Diag.png"), new EventHandler(menuCreateNewProjectLanguage));
      menNewLanguage.Tag = new TALtag("GrafPro.CreateNewProjectLanguage");

      ToolStripMenuItem menSystemObjTracer = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuExtraQV"], ImageLib.GetInstanceImage("16_branch_view.png"), new EventHandler(menuShowQvInfo));
      menSystemObjTracer.Tag = new TALtag("GrafPro.MenuExtraQV");

      // Firmware update is placed last in the tools list, behind its own separator.
      ToolStripMenuItem menUpdateFirmware = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuExtraUpdateFirmware"], ImageLib.GetInstanceImage("16_6610_update.png"), new EventHandler(FirmwareUpdaten));
      menUpdateFirmware.Tag = new TALtag("GrafPro.MenuExtraUpdateFirmware");
      //bis hier menuExtra

      ToolStripSeparator tsBtnSep2;
      tsBtnSep2 = new ToolStripSeparator();

      // Final order of the tools menu: consistency check, the export submenu, the settings
      // submenu, then the diagnostic entries, with firmware update at the end. The anonymous
      // separator is created inline because it is used only once.
      mc.DropDownItems.AddRange(new ToolStripItem[] { 
                    menuConsistency
                    ,menuExport
                    ,tsSeperator
                    ,menItemExtra
                    ,new ToolStripSeparator()
                    ,menExtraBACnetExplorer
                    ,menExtraDpStatus 
                    ,menExtraTrace_DP
                    ,menExtraManageLanguage
                    ,menExtraTrace
                    ,menExtraTcpJournal
                    ,menExtraNewProp
                    ,menExtraConvertComment
                    ,menNewLanguage
                    ,menSystemObjTracer
                    ,tsBtnSep2
                    ,menUpdateFirmware
      });

      // Fills the export submenu last. It is safe to do this after menuExport joined mc because
      // the children are only shown when the submenu opens.
      menuExport.DropDownItems.AddRange(new ToolStripItem[] { menuExportWebctrl, menuExportInTouch, menuExportModbusSlave });
      //***********************************
     }
    
    /// <summary>
    /// Builds the documentation menu and appends it to a_MenuItem, which must be non-null. None of
    /// the entries get an icon; the image argument is null or left out throughout.
    /// </summary>
    protected void createDokumentationMenu(ToolStripMenuItem a_MenuItem)
    {
      ToolStripMenuItem menuExportUebersichtsBild = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuDokumentationProjektübersicht"], null, new EventHandler(menuDokumentationProjectOverview_Click));
      menuExportUebersichtsBild.Tag = new TALtag("GrafPro.MenuDokumentationProjektübersicht");

      // Parent-only entry for the assignment lists. Its documentation and startup variants are
      // attached further down.
      ToolStripMenuItem menuExportListen = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuDokumentationBelegungsliste"]);
      menuExportListen.Tag = new TALtag("GrafPro.MenuDokumentationBelegungsliste");

      // Keys starting with "$" are looked up through the same Manager indexer as the "GrafPro."
      // keys and stored in the tag the same way.
      ToolStripMenuItem menuListenDoc = new ToolStripMenuItem(LangUtils.Manager["$PDFListeContextMenuMakeAssignmentListDocumentation"], null, new EventHandler(menuDokumentationBelegungslisteDoku_Click));
      menuListenDoc.Tag = new TALtag("$PDFListeContextMenuMakeAssignmentListDocumentation");

      ToolStripMenuItem menuListenBetrieb = new ToolStripMenuItem(LangUtils.Manager["$PDFListeContextMenuMakeAssignmentListStartup"], null, new EventHandler(menuDokumentationBelegungslisteBetrieb_Click));
      menuListenBetrieb.Tag = new TALtag("$PDFListeContextMenuMakeAssignmentListStartup");

      // MODBUS
      ToolStripMenuItem menuModbus = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuDokumentationModbusDPListe"]);
      // Parent-only Modbus entry. Like the assignment lists, it splits into a documentation
      // variant and a startup variant.
      menuModbus.Tag = new TALtag("GrafPro.MenuDokumentationModbusDPListe");
      ToolStripMenuItem menuModbusListenDoc = new ToolStripMenuItem(LangUtils.Manager["$PDFListeContextMenuMakeModbusDPListDocumentation"], null, new EventHandler(menuDokumentationModbusDPListeDoku_Click));
      menuModbusListenDoc.Tag = new TALtag("$PDFListeContextMenuMakeModbusDPListDocumentation");

      ToolStripMenuItem menuModbusListenBetrieb = new ToolStripMenuItem(LangUtils.Manager["$PDFListeContextMenuMakeModbusDPListStartup"], null, new EventHandler(menuDokumentationModbusDPListeBetrieb_Click));
      menuModbusListenBetrieb.Tag = new TALtag("$PDFListeContextMenuMakeModbusDPListStartup");

      ToolStripMenuItem menuSignalListe = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuDokumentationSignalliste"], null, new EventHandler(menuDokumentationSingalList_Click));
      menuSignalListe.Tag = new TALtag("GrafPro.MenuDokumentationSignalliste");

      ToolStripMenuItem menuParameterListe = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuDokumentationParameterliste"], null, new EventHandler(menuDokumentationParameterList_Click));
      menuParameterListe.Tag = new TALtag("GrafPro.MenuDokumentationParameterliste");

      ToolStripMenuItem menuDatenpunktListe = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuDokumentationDatenpunktliste"], null, new EventHandler(menuDokumentationDataPointList_Click));
      menuDatenpunktListe.Tag = new TALtag("GrafPro.MenuDokumentationDatenpunktliste");

      ToolStripMenuItem menuTimeAndCalendar = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuDokumentationZeitprogrammUndKalenderliste"], null, new EventHandler(menuTimeprogrammAndCalendarList_Click));
      menuTimeAndCalendar.Tag = new TALtag("GrafPro.MenuDokumentationZeitprogrammUndKalenderliste");

      ToolStripMenuItem menuParameterAquisitionList = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuDokumentationParameterAquisitionList"], null, new EventHandler(menuParameterAquisitionList_Click));
      menuParameterAquisitionList.Tag = new TALtag("GrafPro.MenuDokumentationParameterAquisitionList");

      // BACNET
      ToolStripMenuItem menuBACnet = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuDokumentationBACnet"]);
      // Parent-only BACnet entry. Its children list objects per device and per station, each with
      // its own handler.
      menuBACnet.Tag = new TALtag("GrafPro.MenuDokumentationBACnet");
      ToolStripMenuItem menuBACnetDevice = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuDokumentationBACnetDeviceObjectList"], null, new EventHandler(menuBACnetObjectListDevice_Click));
      menuBACnetDevice.Tag = new TALtag("GrafPro.MenuDokumentationBACnetDeviceObjectList");
      ToolStripMenuItem menuBACnetStation = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuDokumentationBACnetSationObjectList"], null, new EventHandler(menuBACnetObjectListStation_Click));
      menuBACnetStation.Tag = new TALtag("GrafPro.MenuDokumentationBACnetSationObjectList");

      ToolStripMenuItem menuProzessview = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuDokumentationProzessview"]);
      // Parent-only process view entry, exported either as ASCII or as CSV through the two
      // handlers below.
      menuProzessview.Tag = new TALtag("GrafPro.MenuDokumentationProzessview");
      ToolStripMenuItem menuProzessviewAscii = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuDokumentationProzessview.ASCII"], null, new EventHandler(menuDokumentationProzessviewASCII_Click));
      menuProzessviewAscii.Tag = new TALtag("GrafPro.MenuDokumentationProzessview.ASCII");
      ToolStripMenuItem menuProzessviewCsv = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuDokumentationProzessview.CSV"], null, new EventHandler(menuDokumentationProzessviewCSV_Click));
      menuProzessviewCsv.Tag = new TALtag("GrafPro.MenuDokumentationProzessview.CSV");

      // The four submenus are filled before they are attached, so each parent arrives in
      // a_MenuItem already complete.
      menuExportListen.DropDownItems.AddRange(new ToolStripItem[] { menuListenDoc, menuListenBetrieb });
      menuModbus.DropDownItems.AddRange(new ToolStripItem[] { menuModbusListenDoc, menuModbusListenBetrieb });
      menuBACnet.DropDownItems.AddRange(new ToolStripItem[] { menuBACnetDevice, menuBACnetStation });
      menuProzessview.DropDownItems.AddRange(new ToolStripItem[] { menuProzessviewAscii, menuProzessviewCsv });

      // Display order differs from creation order: assignment lists first, then the data point
      // list and the project overview, with the Modbus, BACnet and process view submenus last.
      a_MenuItem.DropDownItems.AddRange(new ToolStripItem[] { menuExportListen, menuDatenpunktListe, menuExportUebersichtsBild, menuParameterListe, menuSignalListe, menuParameterAquisitionList, menuTimeAndCalendar,  menuModbus, menuBACnet, menuProzessview });
      //********

    }

  }
  #endregion ********************* class AppMainForm ************************
}
#endregion ********************* namespace ************************
