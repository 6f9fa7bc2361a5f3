/*
 * Shows a modal dialog that lists projects or project archives in a grid, lets the user pick one,
 * and exposes the choice through read-only properties after it closes. The constructor sets
 * captions and reads the archive subdirectory name. Mode has to be set before the dialog is shown,
 * because FormOpenAnlage_Load reads it to decide what to scan and which columns to build: project
 * directories (0), directories that hold archive files (1), or the archive files in one folder
 * (2). Each grid row carries a DateiInfo in its tag, and header clicks cycle a ColumnHeaderTag's
 * direction and re-sort through SortGrid. Double-click or Open runs SelectRowEntry, which fills
 * the result fields and closes with OK. In mode 1 the Search button can instead take an archive
 * through a file dialog.
 */
#pragma warning disable IDE1006, CS1591, WMC1002, WMC1000

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using static IXRIRIO.GrafPro.Registry;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.MSGrid;
using E33_Utils = IXRIRIO.E33_Utils;

using SaPluginInterface;

namespace GrafPro2
{
  public class FormOpenAnlage : System.Windows.Forms.Form
	{

    // Projektinformationen
    private string m_strAnlagenPfad = "";
		/// <summary>
		/// Set by SelectRowEntry from the directory segment above "\GrafPro", or by btnSearch_Click
		/// from the info dialog and then from the name of the archive's .xml entry.
		/// </summary>
		private string m_strProjektName		  = "";             //  GrafPro/Projekte/Projektname
		private string m_strProjektPfad       = "";				      //  GrafPro/Projekte/Projektname
		private string m_strFullProjektFileName     = "";		  //  .../Projektname.xml
    /// <summary>
    /// Archive subdirectory name read in the constructor. Load appends it to each project directory
    /// to find archive files, and SelectRowEntry appends it to the project path to build
    /// m_strFullArchivPfad.
    /// </summary>
    private string m_strArchivSubDir      = "";

		/// <summary>
		/// In mode 2 Load sets this to the constructor path and scans it. In modes 0 and 1
		/// SelectRowEntry derives it. A non-empty value also lets btnSearch_Click close the dialog
		/// with OK.
		/// </summary>
		private string m_strFullArchivPfad	= "";				    //  var Archiv mit kompletten Pfad
		/// <summary>
		/// Only btnSearch_Click writes this, and only when the chosen archive contains an .xml
		/// entry.
		/// </summary>
		private string m_strFullArchivFile	= "";				    // userselected Archivfile

    /// <summary>
    /// Backing value of Mode: 0, 1 or 2, as listed in the Mode summary.
    /// </summary>
    private int    m_Mode = 0;

    /// <summary>
    /// Row payload for the grid. It wraps a FileInfo for a project file or an archive, or, when
    /// Info is null, only a directory name (mode 1 entries). It may also carry properties parsed
    /// from a zip comment.
    /// </summary>
    class DateiInfo
    {
      public System.IO.FileInfo m_Info = null;
      protected string m_FileName = "";
      protected IXRIRIO.E33_Utils.SaPropertyList m_propList = null;

      public DateiInfo( IXRIRIO.E33_Utils.SaPropertyList propList, System.IO.FileInfo Info, string Name )
      {
        m_propList = propList;
        m_Info = Info;
        m_FileName = Name;
      }

      /// <summary>
      /// Linear search in which the first property with a matching name wins. It returns "" when
      /// there is no list or no match, and Load then falls back to the file times.
      /// </summary>
      public string GetProjektInfoEigenschaft(string strKenner)
      {
        if (m_propList != null)
        {
          foreach (SaProperty pr in m_propList)
          {
            if (pr.Name == strKenner) return pr.Wert;
          }
        }
        return "";
      }

      /// <summary>
      /// Without a FileInfo this is the stored name, so a mode 1 entry shows its directory name
      /// here.
      /// </summary>
      public string Name
      {
        get
        {
          if (m_Info != null) return m_Info.Name; else return m_FileName;
        }
      }
      /// <summary>
      /// For mode 1 entries this is only the directory name, which SelectRowEntry combines into a
      /// full project file path.
      /// </summary>
      public string FullName
      {
        get
        {
          if (m_Info != null) return m_Info.FullName; else return m_FileName;
        }
      }
      /// <summary>
      /// Empty for name-only entries, so SelectRowEntry builds the project path itself in that
      /// case.
      /// </summary>
      public string DirectoryName
      {
        get
        {
          if (m_Info != null) return m_Info.DirectoryName; else return "";
        }
      }
      /// <summary>
      /// Empty for name-only entries, so Load's extension stripping leaves the whole directory
      /// name.
      /// </summary>
      public string Extension
      {
        get
        {
          if (m_Info != null) return m_Info.Extension; else return "";
        }
      }
      /// <summary>
      /// The " --- " placeholder appears only for entries without a FileInfo.
      /// </summary>
      public string CreationTime
      {
        get
        {
          if (m_Info != null) return m_Info.CreationTime.ToString(); else return " --- ";
        }
      }
      public string LastWriteTime
      {
        get
        {
          if (m_Info != null) return m_Info.LastWriteTime.ToString(); else return " --- ";
        }
      }
    }

    private System.Windows.Forms.Label lbTxtSuchenIn;
    private System.Windows.Forms.Button btnOpen;
    private System.Windows.Forms.Button btnAbort;
    private CMSGrid cmsGrid;
    private System.Windows.Forms.Label lbTxtAnlagenPath;
    private System.Windows.Forms.Button btnSearch;

    // public begin ##############################################################################

    public class ColumnHeaderTag
    {
      /// <summary>
      /// Direction remembered per column header. Keine is only a starting state, because
      /// GetNextSortAction never returns it.
      /// </summary>
      public enum CHT_SORT
      {
        Keine = 0,
        Aufsteigend = 1,
        Absteigend = 2
      }

      /// <summary>
      /// Sort key string such as "NAME" or "DATE_CHANGE"; cmsGrid_Header_Click passes it to
      /// SortGrid.
      /// </summary>
      protected object m_Obj = null;
      protected CHT_SORT m_Sort = CHT_SORT.Keine;
      protected int m_iColumn = -1;

      public ColumnHeaderTag(object obj)
      {
        m_Obj = obj;
      }
      public ColumnHeaderTag(object obj, CHT_SORT sort)
      {
        m_Obj = obj;
        m_Sort = sort;
      }

      /// <summary>
      /// Cycles Keine to Aufsteigend, Aufsteigend to Absteigend, and Absteigend back to
      /// Aufsteigend. A header created with Absteigend therefore sorts ascending on its first
      /// click.
      /// </summary>
      public CHT_SORT GetNextSortAction()
      {
        if (m_Sort == CHT_SORT.Keine)
        {
          m_Sort = CHT_SORT.Aufsteigend;
          return m_Sort;
        }
        else if (m_Sort == CHT_SORT.Aufsteigend)
        {
          m_Sort = CHT_SORT.Absteigend;
          return m_Sort;
        }
        else
        {
          m_Sort = CHT_SORT.Aufsteigend;
          return m_Sort;
        }
      }

      public object Obj
      {
        get { return m_Obj; }
      }
    }

    /// <summary>
    /// Newest LastWriteTime first. Entries without a FileInfo compare equal to everything, so their
    /// position among the rest is not defined by this comparer.
    /// </summary>
    protected class ItemSortModifiedDate : System.Collections.Generic.IComparer<DateiInfo>
    {
      int System.Collections.Generic.IComparer<DateiInfo>.Compare(DateiInfo x, DateiInfo y)
      {
        if (x.m_Info != null && y.m_Info != null)
        {
          if (x.m_Info.LastWriteTime > y.m_Info.LastWriteTime) return -1;
          else if (x.m_Info.LastWriteTime < y.m_Info.LastWriteTime) return 1;
          else return 0;
        }
        else return 0;
      }
    }
    /// <summary>
    /// Culture-sensitive string comparison of Name, A to Z.
    /// </summary>
    protected class ItemSortAlphaUp : System.Collections.Generic.IComparer<DateiInfo>
    {
      int System.Collections.Generic.IComparer<DateiInfo>.Compare(DateiInfo x, DateiInfo y)
      {
        return x.Name.CompareTo(y.Name);
      }
    }
    /// <summary>
    /// Inverts the same comparison, giving Z to A; used for the initial order in mode 2.
    /// </summary>
    protected class ItemSortAlphaDown : System.Collections.Generic.IComparer<DateiInfo>
    {
      int System.Collections.Generic.IComparer<DateiInfo>.Compare(DateiInfo x, DateiInfo y)
      {
        int i = x.Name.CompareTo(y.Name);
        if (i > 0) return -1; else if (i < 0) return 1; else return 0;
      }
    }

    /// <summary>
    /// Absteigend, the default, puts the newest change first; Aufsteigend or Keine puts the oldest
    /// first. Rows whose tag is not a DateiInfo compare equal.
    /// </summary>
    protected class ItemSortModifiedDateEx : System.Collections.Generic.IComparer<CGridRow>
    {
      protected ColumnHeaderTag.CHT_SORT m_sort = ColumnHeaderTag.CHT_SORT.Absteigend;
      public ItemSortModifiedDateEx()
      {

      }
      public ItemSortModifiedDateEx(ColumnHeaderTag.CHT_SORT sort)
      {
        m_sort = sort;
      }

      int System.Collections.Generic.IComparer<CGridRow>.Compare(CGridRow x, CGridRow y)
      {
        if (x.tag != null && y.tag != null && 
            x.tag is DateiInfo && y.tag is DateiInfo)
        {
          if (((DateiInfo)x.tag).m_Info.LastWriteTime > ((DateiInfo)y.tag).m_Info.LastWriteTime) return (m_sort==ColumnHeaderTag.CHT_SORT.Absteigend) ? -1 : 1;
          else if (((DateiInfo)x.tag).m_Info.LastWriteTime < ((DateiInfo)y.tag).m_Info.LastWriteTime) return (m_sort == ColumnHeaderTag.CHT_SORT.Absteigend) ? 1 :-1;
          else return 0;
        }
        else return 0;
      }
    }
    /// <summary>
    /// Absteigend gives Z to A; any other direction gives A to Z. Rows without a DateiInfo tag
    /// compare equal.
    /// </summary>
    protected class ItemSortAlphaEx : System.Collections.Generic.IComparer<CGridRow>
    {
      protected ColumnHeaderTag.CHT_SORT m_sort = ColumnHeaderTag.CHT_SORT.Absteigend;
      public ItemSortAlphaEx()
      {

      }
      public ItemSortAlphaEx( ColumnHeaderTag.CHT_SORT sort)
      {
        m_sort = sort;
      }

      int System.Collections.Generic.IComparer<CGridRow>.Compare(CGridRow x, CGridRow y)
      {
        if (x.tag != null && y.tag != null &&
            x.tag is DateiInfo && y.tag is DateiInfo)
        {
          int i = ((DateiInfo)x.tag).Name.CompareTo(((DateiInfo)y.tag).Name);
          if (i > 0) return (m_sort == ColumnHeaderTag.CHT_SORT.Absteigend) ? -1 : 1; 
          else if (i < 0) return (m_sort == ColumnHeaderTag.CHT_SORT.Absteigend) ? 1 : -1;
          else return 0;
        }
        else return 0;
      }
    }

    // public begin ##############################################################################

    /// <summary>
    /// Sortiert die Zeilen des Grids nach der angegebenen Spalte und Richtung
    /// </summary>
    protected virtual void SortGrid(String strSortMethode, ColumnHeaderTag.CHT_SORT  sort)
    {
      // Copies the rows, sorts the copy with the comparer chosen by the key prefix, then clears
      // the grid and adds the rows back in the new order. Only keys starting with NAME or
      // DATE_CHANGE are matched; any other key leaves the row order as it is. An exception is
      // shown in a message box, and cursor and layout are restored either way.
      this.Cursor = Cursors.WaitCursor;
      cmsGrid.SuspendLayout();

      try
      {
        List<CGridRow> mylist = new List<CGridRow>();

        // A separate list is needed because the grid's row collection is cleared before the sorted
        // rows are added back.
        foreach (CGridRow row in cmsGrid.rows) mylist.Add(row);

        List<CGridRow> myNewSortList = null;

        // Case-insensitive prefix test, so "name" and "NAME" both select the alphabetical
        // comparer.
        if (strSortMethode.ToUpper().StartsWith("NAME"))
        {
          mylist.Sort(new ItemSortAlphaEx(sort));
          myNewSortList = mylist;
        }
        else if (strSortMethode.ToUpper().StartsWith("DATE_CHANGE"))
        {
          mylist.Sort(new ItemSortModifiedDateEx(sort));
          myNewSortList = mylist;
        }

        if (myNewSortList != null)
        {
          // Liste löschen und neu füllen
          cmsGrid.rows.Clear();

          foreach (CGridRow iRow in myNewSortList)
            cmsGrid.rows.Add(iRow);
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message);
      }

      cmsGrid.ResumeLayout();
      this.Cursor = Cursors.Default;
    }


    /// <summary>
    /// Mode is not a constructor argument, so callers set it through the property between
    /// construction and ShowDialog.
    /// </summary>
    public FormOpenAnlage(String strAnlagenPath)
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
      InitializeComponentDPI(); // manuelle addendum für proper display auf PCs mit erhöhte auflösung.

			this.Text = LangUtils.Translate("GrafPro.FormOpenAnlage");

			lbTxtSuchenIn.Text = LangUtils.Translate("GrafPro.FormOpenAnlage_SuchenIn");
			btnOpen.Text       = LangUtils.Translate("GrafPro.FormOpenAnlage_BtnOeffnen");
			btnAbort.Text      = LangUtils.Translate("GrafPro.BtnAbbrechen");
      // Load reads the path back from this label in modes 0 and 1.
      lbTxtAnlagenPath.Text = strAnlagenPath;

      m_strAnlagenPfad     = strAnlagenPath;
      // Read once here from the path definitions under Arch/ProjectArchieve/Path; Load and
      // SelectRowEntry both depend on it.
      m_strArchivSubDir = Daten.PathDef.GetXmlProp("Arch", "ProjectArchieve", "Path");
    }

    /// <summary>
    /// Acts only when scaling is reported and either axis exceeds 96 DPI. It then widens Open and
    /// Abort from 90 to 100 pixels and Search to 120 pixels, and moves them left so Abort still
    /// ends at x 715 (615 + 100) and the buttons do not overlap (387 + 120 = 507 &lt; 510, 510 +
    /// 100 = 610 &lt; 615).
    /// </summary>
    private void InitializeComponentDPI()                         // manuelle addendum für proper display auf PCs mit erhöhte auflösung.
    {
      int dpiX, dpiY;
      bool IsDpiUsed = E33_Utils.SystemSettings.GetSystemDPIScaling(out dpiX, out dpiY);

      if (IsDpiUsed)                                              // proper display will only done if result is larger than 96
      {
        if (dpiX > 96 || dpiY > 96)
        {                                                         // here it is to be corrected:

          btnOpen.Location = new System.Drawing.Point(510, 430);  // left position of Open button and its size
          btnOpen.Size     = new System.Drawing.Size(100, 23);

          btnAbort.Location = new System.Drawing.Point(615, 430); // left position of Abort button and its size
          btnAbort.Size     = new System.Drawing.Size(100, 23);

          btnSearch.Location = new System.Drawing.Point(387, 430);// left position of Search button and its size
          btnSearch.Size     = new System.Drawing.Size(120, 23);
        }
      }
    }

    private void FormOpenAnlage_Load(object sender, EventArgs e)
		{
      // The Search button stays hidden, as set by the designer, except in mode 1.
      if (Mode == 1)
      {
        btnSearch.Text  = LangUtils.Translate("BTN_Search");
        btnSearch.Visible = true;
      }

      String strAnlagenPfad = lbTxtAnlagenPath.Text;

      // In mode 2 the constructor path is itself the archive folder to list.
      if (Mode == 2)
      {
        strAnlagenPfad = m_strAnlagenPfad;
        m_strFullArchivPfad = m_strAnlagenPfad;
      }

      this.SuspendLayout();
      try
			{
        ((SaPluginInterface.IAppFormFunc)E33_Utils.GrafPro.Globals.AppForm).AddWaiter( 1, "WaitExtractArchive", LangUtils.Translate("GrafPro.FormOpenAnlage_ExtractArchivedData"), null );

        // Collects one DateiInfo per listed project or archive; it is sorted below and then turned
        // into grid rows.
        List<DateiInfo> fileList = new List<DateiInfo>();

        if (Mode < 2)
        {
          if (System.IO.Directory.Exists(strAnlagenPfad))
          {
            string[] directories = System.IO.Directory.GetDirectories(strAnlagenPfad);

            foreach (var directory in directories)
            {
              // Relative directory name, for example "C:\Anlagen" with "C:\Anlagen\P1" gives "P1".
              // It is used to build both the project file path and the archive folder path.
              string DoRemove = directory.Substring(strAnlagenPfad.Length + 1);
              string strFullProjFile = E33_Utils.DriveUtil.ProjektDirectoryVorlage(DoRemove) + "\\" + DoRemove + ".xml";
              string ArchFile = E33_Utils.DriveUtil.ProjektSubDir(DoRemove, m_strArchivSubDir);

              // Stays empty when the archive folder does not exist, so mode 1 skips that
              // directory.
              string[] filesArch = new string[0];
              if (System.IO.Directory.Exists(ArchFile))
              {
                // alle archivierte Dateien, exist archiv zeit evaluieren
                filesArch = System.IO.Directory.GetFiles(ArchFile);
              }

              // Mode 1 lists only directories whose archive folder holds at least one file, as
              // name-only entries without a FileInfo.
              if (m_Mode == 1)
              {
                // search archive name
                if (filesArch.GetLength(0) < 1)
                  continue;

                DateiInfo myDatei = new DateiInfo(null, null, DoRemove);
                fileList.Add(myDatei);
              }
              else if (System.IO.File.Exists(strFullProjFile))
              {
                // open enviroment
                System.IO.FileInfo file = new System.IO.FileInfo(strFullProjFile);
                if (file != null)
                  fileList.Add(new DateiInfo(null, file, ""));
              }
            }
          }
        }
        else
        {
          // alle archivierte verzeichnissenanzeigen
          string[] filesArch = new string[0];
              
          // Mode 2 adds every file in the folder. The properties come from the zip comment split
          // at CRLF, so Created and Modified values there win over file times.
          if (System.IO.Directory.Exists(m_strFullArchivPfad))
          {
            // alle archivierte Dateien, exist archiv zeit evaluieren
            filesArch = System.IO.Directory.GetFiles(m_strFullArchivPfad);

            foreach (var arch in filesArch)
            {
              System.IO.FileInfo file = new System.IO.FileInfo(arch);
              if (file != null)
              {
                // Archive
                string strZipComment = E33_Utils.ZipUtils.ZipComment(arch);
                E33_Utils.SaPropertyList propList = new E33_Utils.SaPropertyList(strZipComment, "\r\n");
                fileList.Add(new DateiInfo(propList, file, ""));
              }
            }
          }

        }

        // Projekte sortieren anhand:
        // 1. Name
        // 2. letzte Änderung
        ColumnHeaderTag.CHT_SORT ctLastColSort = ColumnHeaderTag.CHT_SORT.Absteigend;
        ColumnHeaderTag.CHT_SORT ctSortFirstColumn = ColumnHeaderTag.CHT_SORT.Absteigend;

        // Initial order: mode 0 newest change first, mode 1 A to Z, mode 2 Z to A. The name header
        // starts at Aufsteigend in modes 1 and 2, so its first click sorts Z to A.
        if (m_Mode == 0)
        {
          fileList.Sort(new ItemSortModifiedDate());
          ctLastColSort = ColumnHeaderTag.CHT_SORT.Absteigend;
        }
        else if (m_Mode == 1)
        {
          fileList.Sort(new ItemSortAlphaUp());
          ctSortFirstColumn = ColumnHeaderTag.CHT_SORT.Aufsteigend;
        }
        else if (m_Mode == 2)
        {
          fileList.Sort(new ItemSortAlphaDown());
          ctSortFirstColumn = ColumnHeaderTag.CHT_SORT.Aufsteigend;
        }

        cmsGrid.BackColor    = MsGridUtils.GRID_COLOR_Background;
        cmsGrid.rowBackColor = MsGridUtils.CELL_COLOR_ReadOnly;
        cmsGrid.alternateRowBackColor = MsGridUtils.CELL_COLOR_ReadOnly;

        // Spalten neu aufsetzen
        // sorting by caption
        ColumnHeaderTag cht = new ColumnHeaderTag(null, ColumnHeaderTag.CHT_SORT.Aufsteigend);
        // Stored on the grid itself; nothing in this class reads it back.
        cmsGrid.Tag = cht; // letztsortierung Header neu holen
        cmsGrid.Text = "";

        // The name column is always present; in mode 2 it is captioned as an archive name.
        CGridColumnHeaderWithTag col = new CGridColumnHeaderWithTag();
        col.text = LangUtils.Translate("GrafPro.FormOpenAnlage_ProjektName");
        if (Mode == 2)
          col.text = LangUtils.Translate("GrafPro.FormOpenAnlage_ArchivName");
        col.width = 320;
        col.click += new System.Windows.Forms.MouseEventHandler(this.cmsGrid_Header_Click);
        col.tag = new ColumnHeaderTag("NAME", ctSortFirstColumn);
        cmsGrid.columnHeaders.Add(col);

        // Resulting columns: mode 0 shows name and last change; mode 1 shows name only; mode 2
        // shows name, created, last change and archived.
        if (Mode != 1)
        {
          if( m_Mode != 0 )
          {
            // sorting by creation date
            CGridColumnHeaderWithTag col2 = new CGridColumnHeaderWithTag();
            col2.text = LangUtils.Translate("$Erstellungsdatum");
            col2.width = 115;
            col2.click += new System.Windows.Forms.MouseEventHandler(this.cmsGrid_Header_Click);
            // SortGrid does not match the DATE_CREATION key, so a click here advances the tag's
            // direction but keeps the row order.
            col2.tag = new ColumnHeaderTag("DATE_CREATION", ColumnHeaderTag.CHT_SORT.Absteigend);
            cmsGrid.columnHeaders.Add(col2);
          }

          // sorting by change date
          CGridColumnHeaderWithTag col3 = new CGridColumnHeaderWithTag();
          col3.text = LangUtils.Translate("GrafPro.FormOpenAnlage_letzteÄnderung");
          col3.width = 115;
          col3.click += new System.Windows.Forms.MouseEventHandler(this.cmsGrid_Header_Click);
          col3.tag = new ColumnHeaderTag("DATE_CHANGE", ctLastColSort);
          cmsGrid.columnHeaders.Add(col3);
        }

        if (m_Mode == 2)
        {
          // sorting by change date
          CGridColumnHeaderWithTag col4 = new CGridColumnHeaderWithTag();
          col4.text = LangUtils.Translate("GrafPro.FormOpenAnlage_Archiviert");
          col4.width = 115;
          col4.click += new System.Windows.Forms.MouseEventHandler(this.cmsGrid_Header_Click);
          // DATE_ARCHIVE is not matched by SortGrid either.
          col4.tag = new ColumnHeaderTag("DATE_ARCHIVE", ctLastColSort);
          cmsGrid.columnHeaders.Add(col4);
        }

        // Only rows are cleared here, not column headers, so this setup relies on Load running
        // once per dialog.
        cmsGrid.rows.Clear();
        foreach (var iFile in fileList)
        {
          CGridRow row = new CGridRow();
          row.tag = iFile;
          
          // Zelleninhalt
          CGridTextCell iGridTextCell = new CGridTextCell();
          // Name
          iGridTextCell.Value = iFile.Name.Substring(0, iFile.Name.Length - iFile.Extension.Length);
          iGridTextCell.selectable = false;
          row.cells.Add(iGridTextCell);

          if(Mode != 1 )
          {
            if( m_Mode != 0 )
            {
              // Created Date
              string strCreated = iFile.GetProjektInfoEigenschaft("Created");
              iGridTextCell = new CGridTextCell();
              iGridTextCell.Value = (strCreated.Length > 0) ? strCreated : iFile.CreationTime;
              iGridTextCell.selectable = false;
              row.cells.Add(iGridTextCell);
            }
            // Modified
            string strModified  = iFile.GetProjektInfoEigenschaft("Modified");
            iGridTextCell = new CGridTextCell();
            iGridTextCell.Value = (strModified.Length > 0) ? strModified : iFile.LastWriteTime;
            iGridTextCell.selectable = false;
            row.cells.Add(iGridTextCell);
          }

          // For archives the file's creation time is shown as the archiving time.
          if( m_Mode == 2 )
          {
            // letzte Archivierung
            iGridTextCell = new CGridTextCell();
            iGridTextCell.Value = iFile.CreationTime;
            iGridTextCell.selectable = false;
            row.cells.Add(iGridTextCell);
          }


          // Zeile hinzufügen
					cmsGrid.rows.Add(row);
        }

        // Pads and stretches the columns so the header row fills the grid width.
        cmsGrid.addDummyColumn(cmsGrid.BackColor);
        cmsGrid.extendLastColumn();
      }
      catch (System.Exception)
			{
			}

			// Reached whether or not filling failed, so layout is resumed and the waiter removed
			// in both cases.
			this.ResumeLayout( false );

      ((SaPluginInterface.IAppFormFunc)E33_Utils.GrafPro.Globals.AppForm).RemoveWaiter("WaitExtractArchive", true);
    }


    private void FormOpenAnlage_FormClosing(object sender, FormClosingEventArgs e)
		{
		}

		private void btnOpen_Click(object sender, System.EventArgs e)
		{
      // btnOpen is only enabled after cmsGrid_MouseUp has hit a row, but the null test still
      // guards a stale selection.
      if (cmsGrid.selectedRow != null)
      {
        SelectRowEntry(cmsGrid.selectedRow);
      }
		}

		private void btnAbort_Click(object sender, System.EventArgs e)
		{
			// Leaves all result properties as they were, so callers should check DialogResult
			// first.
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
    /// <summary>
    /// sort the grid column.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void cmsGrid_Header_Click(object sender, MouseEventArgs e)
    {
      // Only headers created in Load carry a ColumnHeaderTag, and only left clicks sort. The
      // direction is advanced before SortGrid runs.
      CGridColumnHeaderWithTag myHeader = sender as CGridColumnHeaderWithTag;
      if (myHeader != null)
      {
        if (e.Button == MouseButtons.Left)
        {
          ColumnHeaderTag tag = myHeader.tag as ColumnHeaderTag;
          if (tag != null)
            SortGrid(tag.Obj as String, tag.GetNextSortAction());
        }
      }
    }

    private void cmsGrid_MouseUp(object sender, MouseEventArgs e)
    {
      // Clicking empty space clears the selection and disables Open. Hitting a row but no cell
      // enables Open and keeps the previous selection.
      if (sender is CMSGrid)
      {
        CGridRow row = null;
        CGridCell cell = null;
        int i = MsGridUtils.GetRowCell((CMSGrid)sender, e, ref row, ref cell);

        btnOpen.Enabled = (row != null);

        if (row == null)
        {
          cmsGrid.selectedRow = null;
          return;
        }

        if (cell == null)
          return;

        cmsGrid.selectedRow = row;
      }
    }

    private void cmsGrid_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      // Opens the row under the cursor immediately, but only when both a row and a cell were hit.
      if (sender is CMSGrid)
      {
        CGridRow row = null;
        CGridCell cell = null;
        int i = MsGridUtils.GetRowCell((CMSGrid)sender, e, ref row, ref cell);

        if (row == null)
          return;

        if (cell == null)
          return;

        SelectRowEntry(row);
      }
    }

    private void SelectRowEntry(CGridRow row)
    {
      // Fills the result fields from the row's DateiInfo and closes with OK. A row without a
      // DateiInfo still closes with OK, leaving the fields unchanged.
      DateiInfo myDatei = row.tag as DateiInfo;
      if (myDatei != null)
      {
        if (myDatei.m_Info != null)
        {
          // In mode 2 the archive's zip comment is shown first. Cancelling that dialog returns
          // without closing, so the user can pick again.
          if (Mode == 2)
          {
            // Project show Info Comment.
            string strProjektInfo = E33_Utils.ZipUtils.ZipComment(myDatei.FullName);
            if (strProjektInfo.Length > 0)
            {
              FormProjektInfo dlg = new FormProjektInfo();
              dlg.InfoString = strProjektInfo;
              DialogResult rslt = dlg.ShowDialog();
              if (rslt == System.Windows.Forms.DialogResult.Cancel)
                return;
            }
          }

          m_strFullProjektFileName = myDatei.FullName;
          m_strProjektPfad = myDatei.DirectoryName;
        }
        else
        {
          // Name-only mode 1 entry: "C:\A" and "P1" give "C:\A\P1\GrafPro\P1.xml", and the path is
          // cut at the last backslash to "C:\A\P1\GrafPro". File existence is not checked.
          m_strFullProjektFileName = m_strAnlagenPfad + "\\" + myDatei.FullName + "\\GrafPro\\" + myDatei.FullName + ".xml";
          // directory
          int i = m_strFullProjektFileName.LastIndexOf("\\");
          if (i > 0)
            m_strProjektPfad = m_strFullProjektFileName.Substring(0, i);
        }

        // let's extract Projektname aus Dateinamen
        if (m_strFullProjektFileName.Trim().Length > 0 && Mode < 2)
        {
          try
          {
            int i = m_strProjektPfad.LastIndexOf("\\GrafPro");
            String strFile = "";
            if (i > 0)
              strFile = m_strProjektPfad.Substring(0, i);

            if ((i = strFile.LastIndexOf('\\')) > 0)
            {
              m_strProjektName = strFile.Substring(i + 1);
            }

            // The archive path is the project path plus the configured subdirectory; for the
            // example above that is "C:\A\P1\GrafPro\" followed by the subdirectory name.
            m_strFullArchivPfad = m_strProjektPfad + "\\" + m_strArchivSubDir;

          }
          catch (System.SystemException)
          {
          }
        }
      }


      DialogResult = DialogResult.OK;
      this.Close();
    }

    /// <summary>
    /// mit der Angabe des Mode's lässt sich auch die Ansicht ändern
    /// 0: normal, alle Projekte des eingestellten Anlagenpfads
    /// 1: Projekte, die bereits ein Archiv haben, normal auf Verzeichnissene
    /// 2: Projekte, die bereits ein Archiv haben, Archiv Variante
    /// </summary>
    public int Mode
    {
      set
      {
        // Load reads it once to pick what to scan and which columns to build, and also uses it to
        // show the Search button; SelectRowEntry reads it again. Set it before ShowDialog.
        m_Mode = value;
      }
      get
      {
        return m_Mode;
      }
    }

    /// <summary>
    /// Projektdatei ( gibt leere Zeichenfolge wenn Projekt nicht existiert )
    /// </summary>
    public string FullFileName
    {
      get
      {
        // Set only by SelectRowEntry; btnSearch_Click leaves it untouched.
        return m_strFullProjektFileName;
      }
    }

    /// <summary>
    /// Projektname
    /// </summary>
    public string ProjektName
    {
      get
      {
        return m_strProjektName;
      }
    }
    /// <summary>
    /// Projektpfad
    /// </summary>
    public string ProjektPfad
    {
      get
      {
        return m_strProjektPfad;
      }
    }
    /// <summary>
    /// Archivpfad
    /// </summary>
    public string ArchivPfad
    {
      get
      {
        // In mode 2 this is the scanned folder, set in Load; in modes 0 and 1 it is set by
        // SelectRowEntry.
        return m_strFullArchivPfad;
      }
    }
    /// <summary>
    /// ausgewählte Archivdatei
    /// </summary>
    public string ArchivFile
    {
      get
      {
        return m_strFullArchivFile;
      }
    }

    /// <summary>
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Suche nach einem Projektarchiv über den Dateidialog; ermittelt Projektname und Archivdatei
    /// </summary>
		private void btnSearch_Click(object sender, System.EventArgs e)
		{
      // Lets the user choose a .zip or .arc archive, checks that it is a project archive, takes
      // the project name from it, and closes with OK when an archive path or file is known.
      OpenFileDialog openFileDialog1 = new OpenFileDialog();
      
      openFileDialog1.Title = LangUtils.Translate("GrafPro.ZipSearch");

      openFileDialog1.Filter = LangUtils.Translate("ProfilArchiveFilterText") + " (*.zip, *.arc)| *.zip;*.arc";
      openFileDialog1.FilterIndex = 1;

      // Starts in the transport path, with a trailing backslash removed, when that folder exists;
      // otherwise in the plant path.
      string strPathProjekt = Daten.TransportPath;
      if (strPathProjekt != "")
      {
        if (strPathProjekt.EndsWith("\\")) strPathProjekt = strPathProjekt.Substring(0, strPathProjekt.Length - 1);
      }

      
      string strPath = E33_Utils.DriveUtil.AnlagenPfad();
      string strFil = "";
      
      if( strPathProjekt != "" && Directory.Exists(strPathProjekt)) strPath = strPathProjekt;

      // Runs again only through the continue below, when the info dialog is cancelled. It then
      // reopens at the converted archive's folder with that file preselected. Every other path
      // leaves through break or return.
      for (; ; )
      {
        openFileDialog1.InitialDirectory = strPath;
        
        openFileDialog1.RestoreDirectory = true;

        if (strFil != "") openFileDialog1.FileName = strFil;
        if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
          strFil = openFileDialog1.FileName;

          // An empty result counts as "not a project archive": a message is shown, and the method
          // returns without closing the dialog.
          if ((strFil = E33_Utils.ZipUtils.RestoreZipArchiveFromStringArchive(strFil, null)) == "")
          {
            E33_Utils.MessageBoxSa.Show(LangUtils.Translate("MSG_Kein_Projektarchiv"), LangUtils.Translate("GrafPro.ZipRestore"));
            return;
          }

          strPath = E33_Utils.DriveUtil.GetPath(strFil);

          // Confirming the info dialog supplies a project name and directory; the name may be
          // replaced below by the .xml entry's name.
          string strProjektInfo = E33_Utils.ZipUtils.ZipComment(strFil);
          if (strProjektInfo.Length > 0)
          {
            FormProjektInfo dlg = new FormProjektInfo();
            dlg.InfoString = strProjektInfo;
            DialogResult rslt = dlg.ShowDialog();
            if (rslt == System.Windows.Forms.DialogResult.Cancel)
              continue;
            else
            {
              SaProjektInfo iInfo = dlg.ProjektInfo;
              m_strProjektName = iInfo.Projektname;
              m_strProjektPfad = iInfo.Projektverzeichnis;
            }
          }

          try
          {
            // The first .xml entry, matched case-insensitively, marks the archive as a project
            // archive and fixes m_strFullArchivFile.
            List<string> myFiles = E33_Utils.ZipUtils.ListFilesInZip(strFil, false);
            string strFile = "";
            foreach (string iFile in myFiles)
            {
              if (iFile.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
              {
                strFile = iFile;
                m_strFullArchivFile = strFil;
                break;
              }
            }

            // No .xml entry found: a message is shown, DialogResult is reset to None, and the
            // break below ends the loop.
            if (m_strFullArchivFile.Length == 0)
            {
              E33_Utils.MessageBoxSa.Show(LangUtils.Translate("MSG_Kein_Projektarchiv"), LangUtils.Translate("GrafPro.ZipRestore"));
              DialogResult = System.Windows.Forms.DialogResult.None;
            }
            else
            {
              // ich brauche Projektname
              string strName = "";

              // Normalises the entry path. "Proj/GrafPro/Anlage.XML" becomes "Anlage.XML", and the
              // name becomes "Anlage".
              if (strFile.Contains(@"/")) strFile = strFile.Replace('/', '\\');
              
              int i = strFile.LastIndexOf(@"\");
              if (i >= 0 && i < strFile.Length) strFile = strFile.Substring(i + 1);

              i = strFile.LastIndexOf(".xml", StringComparison.OrdinalIgnoreCase);
              if (i >= 0 && i < strFile.Length) strName = strFile.Substring(0, i);

              // An empty name, as in ".xml", keeps the earlier name and resets DialogResult to
              // None.
              if (strName != "")
              {
                m_strProjektName = strName;
              }
              else
                DialogResult = System.Windows.Forms.DialogResult.None;
              
              break;
            }
          }
          catch (System.Exception exx)
          {
            // Archive listing failed: the error is shown and the dialog stays open.
            E33_Utils.MessageBoxSa.Show(LangUtils.TranslateMsgBoxText("MSG_Projektarchiv_defekt", exx.Message), LangUtils.Translate("GrafPro.ZipRestore"));
            DialogResult = System.Windows.Forms.DialogResult.None;
          }
        }

        // Ends the loop after a cancelled file dialog or after any completed attempt.
        break;
      }


      // Closes with OK once either archive field is non-empty; otherwise the dialog stays open for
      // another search or a grid selection.
      if (m_strFullArchivPfad.Length > 0 || m_strFullArchivFile.Length > 0 )
      {
        DialogResult = System.Windows.Forms.DialogResult.OK;
        this.Close();
      }
    }

    /// <summary> 
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // The designer container exists only for designer components; controls are released by
      // base.Dispose.
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Vom Windows Form-Designer generierter Code
    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung. 
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
		{
      IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader> cGridColumnHeader1 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader>();
      IXRIRIO.MSGrid.CMSGridState cMSGridState1 = new IXRIRIO.MSGrid.CMSGridState();
      IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cGridRow1 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
      IXRIRIO.MSGrid.CNotifyList<int> cNotifyList1 = new IXRIRIO.MSGrid.CNotifyList<int>();
      IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cGridRow2 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
      this.lbTxtSuchenIn = new System.Windows.Forms.Label();
      this.btnOpen = new System.Windows.Forms.Button();
      this.btnAbort = new System.Windows.Forms.Button();
      this.cmsGrid = new IXRIRIO.MSGrid.CMSGrid();
      this.lbTxtAnlagenPath = new System.Windows.Forms.Label();
      this.btnSearch = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // lbTxtSuchenIn
      // 
      this.lbTxtSuchenIn.Location = new System.Drawing.Point(15, 9);
      this.lbTxtSuchenIn.Name = "lbTxtSuchenIn";
      this.lbTxtSuchenIn.Size = new System.Drawing.Size(107, 17);
      this.lbTxtSuchenIn.TabIndex = 3;
      this.lbTxtSuchenIn.Text = "Suchen in:";
      this.lbTxtSuchenIn.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // btnOpen
      // 
      this.btnOpen.Enabled = false;
      this.btnOpen.Location = new System.Drawing.Point(529, 430);
      this.btnOpen.Name = "btnOpen";
      this.btnOpen.Size = new System.Drawing.Size(90, 23);
      this.btnOpen.TabIndex = 3;
      this.btnOpen.Text = "Öffnen";
      this.btnOpen.UseVisualStyleBackColor = true;
      this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
      // 
      // btnAbort
      // 
      this.btnAbort.Location = new System.Drawing.Point(625, 430);
      this.btnAbort.Name = "btnAbort";
      this.btnAbort.Size = new System.Drawing.Size(90, 23);
      this.btnAbort.TabIndex = 4;
      this.btnAbort.Text = "Abbrechen";
      this.btnAbort.UseVisualStyleBackColor = true;
      this.btnAbort.Click += new System.EventHandler(this.btnAbort_Click);
      // 
      // cmsGrid
      // 
      this.cmsGrid.alternateRowBackColor = System.Drawing.Color.Gainsboro;
      this.cmsGrid.BackColor = System.Drawing.Color.Gainsboro;
      this.cmsGrid.columnHeaderHeight = 22;
      this.cmsGrid.columnHeaders = cGridColumnHeader1;
      this.cmsGrid.drawBorder = true;
      this.cmsGrid.focusedCellPosition = new System.Drawing.Point(-1, -1);
      this.cmsGrid.gridState = cMSGridState1;
      this.cmsGrid.highlightColor = System.Drawing.SystemColors.Highlight;
      this.cmsGrid.highlightTextColor = System.Drawing.SystemColors.HighlightText;
      this.cmsGrid.Location = new System.Drawing.Point(15, 35);
      this.cmsGrid.multiselect = false;
      this.cmsGrid.Name = "cmsGrid";
      this.cmsGrid.rowBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(255)))));
      this.cmsGrid.rowHeadersWidth = 30;
      this.cmsGrid.rowHeight = 22;
      this.cmsGrid.rows = cGridRow1;
      this.cmsGrid.selectedRow = null;
      this.cmsGrid.selectedRowIndex = -1;
      this.cmsGrid.selectedRowIndexes = cNotifyList1;
      this.cmsGrid.selectedRows = cGridRow2;
      this.cmsGrid.Size = new System.Drawing.Size(700, 384);
      this.cmsGrid.TabIndex = 1;
      this.cmsGrid.Text = "cmsGrid";
      this.cmsGrid.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
      this.cmsGrid.toolTip = null;
      this.cmsGrid.toolTipText = "";
      this.cmsGrid.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.cmsGrid_MouseDoubleClick);
      this.cmsGrid.MouseUp += new System.Windows.Forms.MouseEventHandler(this.cmsGrid_MouseUp);
      // 
      // lbTxtAnlagenPath
      // 
      this.lbTxtAnlagenPath.BackColor = System.Drawing.SystemColors.Window;
      this.lbTxtAnlagenPath.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.lbTxtAnlagenPath.Location = new System.Drawing.Point(128, 9);
      this.lbTxtAnlagenPath.Name = "lbTxtAnlagenPath";
      this.lbTxtAnlagenPath.Size = new System.Drawing.Size(587, 17);
      this.lbTxtAnlagenPath.TabIndex = 0;
      this.lbTxtAnlagenPath.Text = "label1";
      this.lbTxtAnlagenPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // btnSearch
      // 
      this.btnSearch.Location = new System.Drawing.Point(433, 430);
      this.btnSearch.Name = "btnSearch";
      this.btnSearch.Size = new System.Drawing.Size(90, 23);
      this.btnSearch.TabIndex = 2;
      this.btnSearch.Text = "Durchsuchen";
      this.btnSearch.UseVisualStyleBackColor = true;
      this.btnSearch.Visible = false;
      this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
      // 
      // FormOpenAnlage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(727, 465);
      this.Controls.Add(this.btnSearch);
      this.Controls.Add(this.btnOpen);
      this.Controls.Add(this.lbTxtAnlagenPath);
      this.Controls.Add(this.cmsGrid);
      this.Controls.Add(this.btnAbort);
      this.Controls.Add(this.lbTxtSuchenIn);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormOpenAnlage";
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "FormOpenAnlage";
      this.Load += new System.EventHandler(this.FormOpenAnlage_Load);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormOpenAnlage_FormClosing);
      this.ResumeLayout(false);

    }
    #endregion
  }
}
