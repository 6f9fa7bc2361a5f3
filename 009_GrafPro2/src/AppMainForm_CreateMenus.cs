/*
 * Fills the drop-down lists of four menus of the main form: file, edit, view and commissioning.
 * Each method gets an existing parent ToolStripMenuItem from its caller and only appends children
 * to it. It never creates or clears the top-level item, so calling a method twice on the same
 * parent would add a second copy of every entry. Each entry takes its text from LangUtils.Manager
 * by a resource key, its icon from ImageLib.GetInstanceImage, and its click action from a handler
 * method of this partial form class. A few initial states are read once from Registry.Daten while
 * the items are built.
 */
using System;
using System.Collections.Generic;

using System.Resources;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using Northwoods.Go;








using IXRIRIO.GrafPro;





using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.GrafPro.Interface;
using SaPluginInterface;







namespace GrafPro2
{
    public partial class AppMainForm : Form, IEventLogNotiy, IMessengerNotify, IProjektDaten, ISaPluginHost, IAppForm, IAppForm_Base, IAppFormFunc,  ISplashWindow,  SaErrorMessageBox.IFrmGpErrorText 
    {       

        /// <summary>
        /// Builds the file menu in five groups separated by separators. In order, the groups are
        /// new/open, close/save, the zip actions, the optional 65xx import, and quit. The order of
        /// the array passed to AddRange decides the on-screen order, not the order in which the
        /// items are created.
        /// </summary>
        protected void CreateDateiMenu(ToolStripMenuItem mc)
        {
            // Datei -> Neu
            ToolStripMenuItem mc_new = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuNeu"], ImageLib.GetInstanceImage("16_data_new"), new EventHandler(this.menuFileNew_Click));

            // The tag holds the same resource key that was used to look up the item's text, so
            // code that reads Tag can recover which key the entry belongs to.
            mc_new.Tag = new TALtag("GrafPro.MenuNeu");


            // Datei -> Oeffnen
            ToolStripMenuItem mc_open = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuOeffnen"], ImageLib.GetInstanceImage("16_data_into"), new EventHandler(this.menuFileOpen_Click));

            mc_open.Tag = new TALtag("GrafPro.MenuOeffnen");

            // Trennstrich
            ToolStripSeparator sep = new ToolStripSeparator();


            // Datei -> Schließen
            ToolStripMenuItem mc_close = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuSchliessen"], ImageLib.GetInstanceImage("16_data_close.png"), new EventHandler(this.menuFileClose_Click));

            mc_close.Tag = new TALtag("GrafPro.MenuSchliessen");


            // Datei -> Speichern
            ToolStripMenuItem mc_save = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuSpeichern"], ImageLib.GetInstanceImage("16_data_disk"), new EventHandler(this.menuFileSaveAs_Click));

            mc_save.Tag = new TALtag("GrafPro.MenuSpeichern");

            // Ctrl+S invokes the same handler as clicking this entry, so saving works without
            // opening the menu.
            mc_save.ShortcutKeys = Keys.Control | Keys.S;


            // Datei -> Speichern unter ...
            ToolStripMenuItem mc_saveas = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuSpeichernUnter"], ImageLib.GetInstanceImage("16_data_disk"), new EventHandler(this.menuFileSaveAsNewProject_Click));

            mc_saveas.Tag = new TALtag("GrafPro.MenuSpeichernUnter");

            // Trennstrich
            ToolStripSeparator sep1 = new ToolStripSeparator();


            // Datei -> Zip -> Save
            ToolStripMenuItem mc_zip_save = new ToolStripMenuItem(LangUtils.Manager["GrafPro.ZipSave"], ImageLib.GetInstanceImage("16_funnel_down.png"), new EventHandler(this.menuFileZipSave_Click));

            mc_zip_save.Tag = new TALtag("GrafPro.ZipSave");


            // Datei -> Zip -> Save as
            ToolStripMenuItem mc_zip_saveas = new ToolStripMenuItem(LangUtils.Manager["GrafPro.ZipSaveAs"], ImageLib.GetInstanceImage("16_funnel_disk.png"), new EventHandler(this.menuFileZipSaveAs_Click));

            mc_zip_saveas.Tag = new TALtag("GrafPro.ZipSaveAs");


            // Datei -> Zip -> Restore
            ToolStripMenuItem mc_zip_restore = new ToolStripMenuItem(LangUtils.Manager["GrafPro.ZipRestore"], ImageLib.GetInstanceImage("16_funnel_up.png"), new EventHandler(this.menuFileZipRestore_Click));

            mc_zip_restore.Tag = new TALtag("GrafPro.ZipRestore");


            // Trennstrich
            ToolStripSeparator sep2 = new ToolStripSeparator();


            // Datei -> Import 65xx
            ToolStripMenuItem mc_import65xx = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuImport65xx"], ImageLib.GetInstanceImage("16_Grafkon.png"), new EventHandler(this.Import65xx));


            mc_import65xx.Tag = new TALtag("GrafPro.MenuImport65xx");
            ToolStripSeparator sep3 = new ToolStripSeparator();


            // Both the import entry and the separator after it are tied to the same flag. When the
            // flag is false, only sep2 remains between the zip group and quit, so two separators
            // never appear next to each other. The flag is read only here, so a later change to it
            // has no effect on this menu unless it is built again.
            mc_import65xx.Visible = sep3.Visible = Registry.Daten.Import65xxFlag;


            // Datei -> Beenden
            ToolStripMenuItem mc_quit = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuBeenden"], null, new EventHandler(this.menuFileExit_Click));

            // The quit entry has a null image, so it shows text only.
            mc_quit.Tag = new TALtag("GrafPro.MenuBeenden");

            // This item is created after quit but is placed in the zip group, directly after
            // restore, by the AddRange array below.
            ToolStripMenuItem mc_zipparaimport = new ToolStripMenuItem(LangUtils.Manager["GrafPro.ZipParaUebernahme"], ImageLib.GetInstanceImage("16_funnel_into.png"), new EventHandler(this.menuFileZipParaUebernahme_Click));

            mc_zipparaimport.Tag = new TALtag("GrafPro.ZipParaUebernahme");

            // und alles dem Datei Menü hinzufügen

            mc.DropDownItems.AddRange(new ToolStripItem[] { mc_new, mc_open, 
                                                            sep, mc_close, mc_save, mc_saveas, 
                                                            sep1, mc_zip_save, mc_zip_saveas, mc_zip_restore, mc_zipparaimport,
                                                            sep2, mc_import65xx, sep3,
                                                            mc_quit });
        }


        /// <summary>
        /// Builds the edit menu with undo/redo, select all, data point and navigation entries, and
        /// two copy actions. Three of these entries carry keyboard shortcuts.
        /// </summary>
        protected void CreateBearbeitenMenu(ToolStripMenuItem mc)
        {

            // Bearbeiten -> Undo
            ToolStripMenuItem mc_undo = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuUndo"], ImageLib.GetInstanceImage("16_undo.png"), new EventHandler(this.menuEditUndo_Click));

            mc_undo.Tag = new TALtag("GrafPro.MenuUndo");

            // Ctrl+Z and Ctrl+Y below are tied to the undo and redo handlers, so the standard
            // editing keys reach them without the menu being open.
            mc_undo.ShortcutKeys = Keys.Control | Keys.Z;


            // Bearbeiten -> ReDo
            ToolStripMenuItem mc_redo = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuRedo"], ImageLib.GetInstanceImage("16_redo.png"), new EventHandler(this.menuEditReDo_Click));

            mc_redo.Tag = new TALtag("GrafPro.MenuRedo");

            mc_redo.ShortcutKeys = Keys.Control | Keys.Y;

            // Trennstrich
            ToolStripSeparator sep = new ToolStripSeparator();


            // Bearbeiten -> Alles selektieren
            ToolStripMenuItem mc_getdatafrom = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuAllesSelektieren"], ImageLib.GetInstanceImage("16_selection.png"), new EventHandler(this.menuAllesMarkieren_Click));

            mc_getdatafrom.Tag = new TALtag("GrafPro.MenuAllesSelektieren");

            // Ctrl+A triggers the select-all handler.
            mc_getdatafrom.ShortcutKeys = Keys.Control | Keys.A;

            // Trennstrich
            ToolStripSeparator sep1 = new ToolStripSeparator();

            // Bearbeiten -> Datenpunkte
            ToolStripMenuItem mc_dpkt = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuBearbeitenDpkt"], ImageLib.GetInstanceImage("16_tables_edit.png"), new EventHandler(this.menuDatenpunkte_Click));

            mc_dpkt.Tag = new TALtag("GrafPro.MenuBearbeitenDpkt");


            // Bearbeiten -> Navigations-Optionen-Unter-Menü
            ToolStripMenuItem mc_navi = new ToolStripMenuItem(LangUtils.Manager["GrafPro.Navi"]);
            // This item was created from its text alone, so its icon is set afterwards through the
            // property. No click handler is attached to it in this method.
            mc_navi.Image = ImageLib.GetInstanceImage("16_find.png");
            // Like every other entry, the navigation item is tagged with the key its text came
            // from.
            mc_navi.Tag = new TALtag("GrafPro.Navi");


            // Trennstrich
            ToolStripSeparator sep3 = new ToolStripSeparator();


            // Bearbeiten -> Kopieren von Datenpunkten aus anderen geladenen Projekten
            ToolStripMenuItem mc_copyFrom = new ToolStripMenuItem(LangUtils.Manager["GrafPro.KopierenAusProjekt"], ImageLib.GetInstanceImage("16_element_copy.png"), new EventHandler(this.menuCopyFrom_Click));

            mc_copyFrom.Tag = new TALtag("GrafPro.KopierenAusProjekt");


            // Bearbeiten -> Kopieren von selektierten Objekten
            ToolStripMenuItem mc_copyObjSel = new ToolStripMenuItem(LangUtils.Manager["GrafPro.KopierenSelektierteObjekte"], ImageLib.GetInstanceImage("16_copy.png"), new EventHandler(this.menuCopySelObjects_Click));

            mc_copyObjSel.Tag = new TALtag("GrafPro.KopierenSelektierteObjekte");


            // und alles dem Bearbeiten Menü hinzufügen

            mc.DropDownItems.AddRange(new ToolStripItem[] { mc_undo, mc_redo, sep, mc_getdatafrom, sep1
                                                            , mc_dpkt, mc_navi, sep3 
                                                            , mc_copyFrom, mc_copyObjSel});
        }


        /// <summary>
        /// Builds the view menu: the process-model toggle, the shared-view switch, the zoom
        /// commands, a fixed-percentage zoom submenu, and refresh.
        /// </summary>
        protected void CreateAnsichtMenu(ToolStripMenuItem mc)
        {

            // The null image argument leaves this entry without an icon; clicks go to
            // menuToggleModell_Click.
            ToolStripMenuItem mc_toggleprozessmodell = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuAnsichtProzessModell"],null, new EventHandler(this.menuToggleModell_Click));

            mc_toggleprozessmodell.Tag = new TALtag("GrafPro.MenuAnsichtProzessModell");

            // Separates the model toggle from the shared-view entry.
            ToolStripSeparator view_sep0 = new ToolStripSeparator();

            ToolStripMenuItem mc_showSharedView = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuAnsichtSharedView"], ImageLib.GetInstanceImage("16_table.png"),new EventHandler(this.menuShowSharedView_Click));

            mc_showSharedView.Tag = new TALtag("GrafPro.MenuAnsichtSharedView");
            // The check mark starts from the stored setting. CheckOnClick is not set, so it
            // changes later only if a handler sets Checked itself.
            mc_showSharedView.Checked = Registry.Daten.ShowSharedView;

            // Separates the shared-view entry from the zoom commands.
            ToolStripSeparator view_sep1 = new ToolStripSeparator();


            // Ansicht -> Zoom IN
            ToolStripMenuItem mc_zoomin = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuAnsichtZoomIn"], ImageLib.GetInstanceImage("16_zoom_in.bmp"), new EventHandler(this.menuViewZoomIn_Click));

            mc_zoomin.Tag = new TALtag("GrafPro.MenuAnsichtZoomIn");


            // Ansicht -> Zoom OUT
            ToolStripMenuItem mc_zoomout = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuAnsichtZoomOut"], ImageLib.GetInstanceImage("16_zoom_out.bmp"), new EventHandler(this.menuViewZoomOut_Click));

            mc_zoomout.Tag = new TALtag("GrafPro.MenuAnsichtZoomOut");



            // Ansicht -> Zoom FIT TO SIZE
            ToolStripMenuItem mc_zoomfit = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuAnsichtZoomFit"], ImageLib.GetInstanceImage("16_fit_to_size.bmp"), new EventHandler(this.menuViewZoomToFit_Click));

            mc_zoomfit.Tag = new TALtag("GrafPro.MenuAnsichtZoomFit");





            // Ansicht -> Zoom 1 : 1
            ToolStripMenuItem mc_nozoom = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuAnsichtZoomNormal"], ImageLib.GetInstanceImage("16_view_1_1.bmp"), new EventHandler(this.menuViewZoomToNormal_Click));

            mc_nozoom.Tag = new TALtag("GrafPro.MenuAnsichtZoomNormal");





            // Zoom
            ToolStripMenuItem mc_zoomtomenu = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuAnsichtZoomTo"], ImageLib.GetInstanceImage("16_view_var.png"));

            // This entry has no handler of its own; it only serves as the parent for the five
            // fixed zoom levels added below.
            mc_zoomtomenu.Tag = new TALtag("GrafPro.MenuAnsichtZoomTo");



            // The percentage labels are literal strings rather than resource lookups, and they get
            // no tag, so they stay the same in every language.
            ToolStripMenuItem mc_zoom100 = new ToolStripMenuItem("100 %", null, new EventHandler(this.menuViewZoom100_Click));
            ToolStripMenuItem mc_zoom75 = new ToolStripMenuItem("75 %", null, new EventHandler(this.menuViewZoom75_Click));
            ToolStripMenuItem mc_zoom60 = new ToolStripMenuItem("60 %", null, new EventHandler(this.menuViewZoom60_Click));
            ToolStripMenuItem mc_zoom50 = new ToolStripMenuItem("50 %", null, new EventHandler(this.menuViewZoom50_Click));
            ToolStripMenuItem mc_zoom25 = new ToolStripMenuItem("25 %", null, new EventHandler(this.menuViewZoom25_Click));
            // Each level has its own handler instead of one shared handler with a parameter.
            // Adding a new level therefore needs both a new item here and a new handler method.
            mc_zoomtomenu.DropDownItems.AddRange(new ToolStripItem[] { mc_zoom100, mc_zoom75, mc_zoom60, mc_zoom50, mc_zoom25 });

            ToolStripSeparator sep1 = new ToolStripSeparator();

            // Ansicht -> Refresh
            ToolStripMenuItem mc_refresh = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuAnsichtRefresh"], ImageLib.GetInstanceImage("16_refresh.png"), new EventHandler(this.menuViewRefresh_Click));

            mc_refresh.Tag = new TALtag("GrafPro.MenuAnsichtRefresh");


            // und alles dem Ansicht Menü hinzufügen

            mc.DropDownItems.AddRange(new ToolStripItem[] { 
                mc_toggleprozessmodell,
                view_sep0,
                mc_showSharedView, view_sep1,
                mc_zoomin, mc_zoomout, mc_zoomfit, mc_nozoom, mc_zoomtomenu,
                sep1, mc_refresh });
        }

        /// <summary>
        /// Builds the commissioning menu: the online-mode toggle, system start, then profile
        /// export/import and the multi-selection parameter export/import, each pair after its own
        /// separator. Resource keys here use no "GrafPro." prefix.
        /// </summary>
        protected void CreateInbetriebnahmeMenu(ToolStripMenuItem mc)
        {
            // Inbetriebnahme -> Onlinebetrieb
            ToolStripMenuItem mc_onlinebetrieb = new ToolStripMenuItem(LangUtils.Manager["Onlinebetrieb"], ImageLib.GetInstanceImage("16_online.bmp"), new EventHandler(this.menuToggleOnlinebetrieb_Click));

            // Text and tag both use the key "Onlinebetrieb".
            mc_onlinebetrieb.Tag = new TALtag("Onlinebetrieb");            

            // Alt+O toggles online mode from the keyboard through the same handler as a click.
            mc_onlinebetrieb.ShortcutKeys = Keys.Alt | Keys.O;

            // The entry starts unchecked; showing the current online state is left to code outside
            // this method.
            mc_onlinebetrieb.Checked = false;


            // Inbetriebnahme -> Systemstart
            ToolStripMenuItem mc_ModeChanged = new ToolStripMenuItem(LangUtils.Manager["Systemstart.Menu"], ImageLib.GetInstanceImage("16_transform.png"), new EventHandler(this.menuCreateUploadSymbTab_Click));

            // The text comes from "Systemstart.Menu", but the tag stores "Systemstart". Anything
            // that reads the key back from Tag therefore sees the shorter key, not the one used
            // for the text.
            mc_ModeChanged.Tag = new TALtag("Systemstart");


            // Trennstrich
            ToolStripSeparator sep = new ToolStripSeparator();


            // Inbetriebnahme -> Parameter Profile exportieren
            ToolStripMenuItem mc_profileexportpara = new ToolStripMenuItem(LangUtils.Manager["HW.MenueProfilExport"], ImageLib.GetInstanceImage("16_gear_connection_out.png"), new EventHandler(this.Profile_Export_Command));

            // Profile export and the multi-selection parameter export further down share the same
            // outgoing icon; they differ only in text and handler.
            mc_profileexportpara.Tag = new TALtag("HW.MenueProfilExport");  


            // Inbetriebnahme -> Parameter Profile importieren
            ToolStripMenuItem mc_profileimportpara = new ToolStripMenuItem(LangUtils.Manager["HW.MenueProfilImport"], ImageLib.GetInstanceImage("16_gear_connection_into.png"), new EventHandler(this.Profile_Import_Command));

            // Profile import uses the incoming icon, which the parameter import further down uses
            // as well.
            mc_profileimportpara.Tag = new TALtag("HW.MenueProfilImport"); 

            
            // Trennstrich
            ToolStripSeparator sep1 = new ToolStripSeparator();


            // Inbetriebnahme -> Para (Mutiselegt) exportieren
            ToolStripMenuItem mc_profilemultiexportpara = new ToolStripMenuItem(LangUtils.Manager["HW.MenueParaExport"], ImageLib.GetInstanceImage("16_gear_connection_out.png"), new EventHandler(this.Para_Export_Command));

            // This export goes to Para_Export_Command, while the profile export above goes to
            // Profile_Export_Command.
            mc_profilemultiexportpara.Tag = new TALtag("HW.MenueParaExport");


            // Inbetriebnahme -> Para (Mutiselegt) importieren
            ToolStripMenuItem mc_profilemultiimportpara = new ToolStripMenuItem(LangUtils.Manager["HW.MenueParaImport"], ImageLib.GetInstanceImage("16_gear_connection_into.png"), new EventHandler(this.Para_Import_Command));

            // The last entry in the menu; the AddRange call below appends the two parameter items
            // after sep1.
            mc_profilemultiimportpara.Tag = new TALtag("HW.MenueParaImport");
            
            
            // und alles dem Inbetriebnahme Menü hinzufügen
            mc.DropDownItems.AddRange(new ToolStripItem[] { mc_onlinebetrieb,
                                                            mc_ModeChanged,
                                                            sep,
                                                            mc_profileexportpara,
                                                            mc_profileimportpara,
                                                            sep1,
                                                            mc_profilemultiexportpara,
                                                            mc_profilemultiimportpara});
        }
    }
}
