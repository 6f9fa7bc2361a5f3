/*
 * Shows the data points of the current plant in a filterable grid, lets the user edit one point in
 * a property dialog, and lets the user change flags, archive values and replacement texts of many
 * selected points at once. Load sends InitFormDP through the messenger, and ClientMessengerNotify
 * then calls InitFrom, which loads the point index, column layouts and station list and checks the
 * analog signal view. Each view's radio handler rebuilds the columns and posts SearchDP. SearchDP
 * clears m_list, SearchIt fills it with the points that pass the station filter and the ITstFunc
 * name test, and ShowIt turns each point into a grid row whose tag is its DpData. Edits parse each
 * point's property string, change it, write it back, rebuild the affected rows and store the
 * project with a history text. m_bRefresh stays false until InitFrom has set its defaults, so the
 * control events raised before then start no search.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;
using System.Xml;
using System.Reflection;
using System.Diagnostics;

using SaPluginInterface;
using IXRIRIO.E33_Utils.GrafPro;
using Northwoods.Go;

using IXRIRIO.MSGrid;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.DataBase;
using DpData = IXRIRIO.GrafPro.DataBase.DpInfo.DpData;
using Daten = IXRIRIO.GrafPro.Daten;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.GoObjects;
using IXRIRIO.GrafPro.SharedDlg;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils;
using System.Diagnostics.CodeAnalysis;
using IXRIRIO.GrafPro.HwUtils;

namespace GrafPro2
{
  public partial class FormDatenpunkte : Form, IMessengerNotify, IEditDpProp, IFbGraphDoc, ISaGoUpdateWithObject
  {
    /// <summary>
    /// Selects how convertSearchString turns user input into a regex: CV_SearchDlg escapes special
    /// characters and maps wildcards, CV_Normal anchors literal characters, and CV_None yields an
    /// empty pattern, which matches every name.
    /// </summary>
    public enum RegexConvertSearchPattern        { CV_None, CV_Normal, CV_SearchDlg }
    /// <summary>
    /// Created once in Load. It carries the InitFormDP and SearchDP requests back into
    /// ClientMessengerNotify, and FormClosed terminates it and sets it back to null.
    /// </summary>
    private GpMessengerClient m_MailCli = null;

    /// <summary>
    /// Fallback number format with two decimals, used when no decimal count can be taken from a
    /// scroll step; 12.345 is then shown with two digits after the separator.
    /// </summary>
    public const  string      AnaF              = "f2";      // Anzeige: Dezimalstellen
    /// <summary>
    /// Upper length for descriptions, state-text summaries and list values shown in cells;
    /// LimitToMaxChar only shortens texts longer than this.
    /// </summary>
    public const  int         MaxCharEST        = 65;
    /// <summary>
    /// Number of timer ticks to wait after the last keystroke in the search box; with the default
    /// 100 ms interval of a Forms timer this is about one and a half seconds.
    /// </summary>
    public const  int         StartRefreshTimer = 15;
    /// <summary>
    /// Idx of the last station combo entry; SearchIt treats it as meaning "points used in no
    /// station" rather than as a station number.
    /// </summary>
    public const  int         NichtZugeordnet   = 0xFFFFFF;

    /// <summary>
    /// Copied from Globals.BACnetProject in the constructor. When false, CreateGridColumn skips the
    /// BACnet header and the Tst classes add no BACnet cell, so cells and headers stay aligned.
    /// </summary>
    protected bool m_IsBACnetProject = false;

    /// <summary>
    /// Column layouts, one per view, filled from the XML file by
    /// ReadPropertyListFromPDFListenDruck; CreateGridColumn works on a copy of the chosen list, so
    /// extra columns never end up in these lists.
    /// </summary>
    protected SaPropertyList m_listPropDP               = new SaPropertyList();
    protected SaPropertyList m_listPropAnaSig           = new SaPropertyList();
    protected SaPropertyList m_listPropBinSig           = new SaPropertyList();
    protected SaPropertyList m_listPropMultistateSig    = new SaPropertyList();
    protected SaPropertyList m_listPropAnaPar           = new SaPropertyList();
    protected SaPropertyList m_listPropBinPar           = new SaPropertyList();
    protected SaPropertyList m_listPropMultistatePar    = new SaPropertyList();
    /// <summary>
    /// Index of all data points of the plant, built in InitFrom; SearchDP does nothing while it is
    /// still null.
    /// </summary>
    protected DpInfo         m_dpInfo                   = null;
    /// <summary>
    /// Maps CPU ID to station number. InitFrom clears and refills it while filling the station
    /// combo, and a CPU ID that occurs twice is added only once.
    /// </summary>
    protected Hashtable      m_tabCpuIdtoStation        = new Hashtable();
    /// <summary>
    /// Plant name set in InitFrom; NameAnlage returns it, and DoUpdateObjectData sends it with
    /// every change notice.
    /// </summary>
    protected string         m_strNameAnlage            = "";
    /// <summary>
    /// Result of the last search, sorted by name. SearchDP clears it, SearchIt appends to it, and
    /// ShowIt turns each entry into a grid row.
    /// </summary>
    protected List<DpData>   m_list                     = new List<DpData>();

    /// <summary>
    /// Gate for every search trigger. It stays false until InitFrom has assigned the initial
    /// control values, so the events raised by those assignments start no search.
    /// </summary>
    protected bool                m_bRefresh          = false;
    /// <summary>
    /// Countdown in timer ticks for the delayed text search; -1 means idle, and TextChanged sets it
    /// to StartRefreshTimer.
    /// </summary>
    protected int                 m_iRefreshTimer     = -1;
    protected string              m_strFilter         = "";   // Filter (Suchstring von GUI)
    /// <summary>
    /// Plan IDs of the point in the edit dialog, one per station. EditDP fills it from m_dpInfo and
    /// clears it after the dialog; IdPlanPM and IdCPU read it.
    /// </summary>
    protected List<uint>          m_listIdPMEdit      = new List<uint>();
    /// <summary>
    /// Row of the point in the edit dialog. UpdateWithObject and UpdateGrid() read its tag, so they
    /// only work while EditDP has this field set.
    /// </summary>
    protected CGridRow            m_rowEdit           = null;
    /// <summary>
    /// Key state from the last KeyDown on the grid, cleared on KeyUp; MouseDown reads Ctrl from it
    /// once and then clears it.
    /// </summary>
    protected ActiveKeyEvent      m_aktivKeyEvent     = null;
    /// <summary>
    /// Set in InitFrom when any CPU is a Modbus slave; a register column is then added to the
    /// headers and to every row.
    /// </summary>
    private   bool                m_bModbusSlave      = false;
    /// <summary>
    /// Popup shown for multi-row changes, kept so that Enter in one of its value boxes can close
    /// it.
    /// </summary>
    private   ContextMenuStrip    m_popup             = null;

    // Konstruktor
    public FormDatenpunkte()
    {
      // The controls must exist before the DPI and language code below changes their size,
      // position and text.
      InitializeComponent();

      // DPI setzen
      InitializeComponentDPI();

      // Übernahme Resource in Controls
      LangUtils.Manager.initForm(this);
      // These captions are assigned after initForm, so the translation keys given here decide the
      // final texts, whatever initForm set.
      lblTxtAutomationsStation.Text = LangUtils.TranslateCond("$PDFAutomationsstation");

      lblTxtFilter.Text = LangUtils.Translate("DLG_FormDatenpunkte_Filter");
      lblTxtGesamt.Text = LangUtils.Translate("DLG_SearchRepl_Gesamt");
      lblTxtPara.Text = LangUtils.Translate("DLG_SearchRepl_Parameter");
      lblTxtSig.Text = LangUtils.Translate("DLG_SearchRepl_Signale");

      ckbGrossKlein.Text              = LangUtils.Translate("m_ctrlLabelCheckUpperLower");
      ckbParaListen.Text              = LangUtils.Translate("DLG_FormDatenpunkte_Listen");

      rbParaAnalog.Text               = LangUtils.Translate("DLG_FormDatenpunkte_Analog");
      rbParaBinaer.Text               = LangUtils.Translate("DLG_FormDatenpunkte_Binaer");
      rbParaMehrwertig.Text           = LangUtils.Translate("DLG_FormDatenpunkte_Mehrwertig");

      rbSigAnalog.Text                = LangUtils.Translate("DLG_FormDatenpunkte_Analog");
      rbSigBinaer.Text                = LangUtils.Translate("DLG_FormDatenpunkte_Binaer");
      rbSigMehrwertig.Text            = LangUtils.Translate("DLG_FormDatenpunkte_Mehrwertig");

      rbAllDP.Text                    = LangUtils.Translate("DLG_FormDatenpunkte_AllDP");

      lbWaitMsg1.Text                 = LangUtils.Translate("GrafPro.Meldung.VorgangVorbereiten");
      lbWaitMsg2.Text                 = LangUtils.TranslateCond("$PDFBitteWarten");

      m_ctrlBtnHelp.Text              = LangUtils.Translate("GrafPro.BtnHilfe");

      btFilterListLoad.Text           = LangUtils.Translate("DLG_FormDatenpunkte_BtnLoadFilterList");
      // InitializeComponent hides this button; the constructor always shows it.
      btFilterListLoad.Visible        = true;

      // Initial range only; SearchIt sets Maximum to the number of indexed points before each
      // search.
      m_pBar.Minimum        = 0;
      m_pBar.Maximum        = 100;

      m_IsBACnetProject = Globals.BACnetProject;
    }

    /// <summary>
    /// Moves and enlarges the filter and status controls when the system scaling is above 96 dpi in
    /// either direction, so larger text fits. When the query fails or returns 96 dpi, the
    /// InitializeComponent layout stays.
    /// </summary>
    private void InitializeComponentDPI()
    {
      int iDpiX;
      int iDpiY;
      if (SystemSettings.GetSystemDPIScaling(out iDpiX, out iDpiY) == true)
      {
        if (iDpiX > 96 || iDpiY > 96)
        {
          lblTxtAutomationsStation.AutoSize = false;
          lblTxtAutomationsStation.Size     = new Size(185, 24);
          lblTxtAutomationsStation.Location = new Point(8, 20);
          
          lblTxtFilter.AutoSize = false;
          lblTxtFilter.Size     = new Size(185, 24);
          lblTxtFilter.Location = new Point(8, 58);
          
          m_cbAS.Location                 = new Point(203, 20);
          m_cbAS.Font                     = new Font("MS Sans Serif", 10.0F, FontStyle.Regular, GraphicsUnit.Point);

          tbSuchstring.Location           = new Point(203, 58);
          tbSuchstring.Font               = new Font("MS Sans Serif", 10.0F, FontStyle.Regular, GraphicsUnit.Point);
          
          lblTxtSig.Location              = new Point(1005,36);
          lblTxtSig.Font                  = new Font("MS Sans Serif", 9.0F, FontStyle.Regular, GraphicsUnit.Point);
          
          lblTxtPara.Location              = new Point(1143,36);
          lblTxtPara.Font                  = new Font("MS Sans Serif", 9.0F, FontStyle.Regular, GraphicsUnit.Point);
          
          rbParaMehrwertig.Size           = new Size(145,26);
          rbSigMehrwertig.Size            = new Size(145,26);

          ckbGrossKlein.Location          = new Point(203,90);
          btFilterListLoad.Location       = new Point(203,120);

          // AutoSize is switched off first; otherwise the fixed size set on the next line would be
          // replaced by the measured text size.
          lblTxtGesamt.AutoSize           = false;
          lblTxtGesamt.Size               = new Size(130, 20);
          lblTxtGesamt.Location           = new Point(10, 6);
          m_lGesamt.Location              = new Point(140, 11);
          m_pBar.Location                 = new Point(178, 6);
        }
      }
    }

    // Anzeigen, Buttons und Koordinaten auffrischen
    private void FormDatenpunkte_Load( object sender, EventArgs e )
    {
      // Sets the caption, creates the messenger client only once and posts InitFormDP. That hint
      // comes back through ClientMessengerNotify, so the actual loading happens in InitFrom, not
      // here.
      Text = LangUtils.Translate( "GrafPro.MenuDatenpunkte" );

      if( m_MailCli == null )
        m_MailCli = Globals.GrafProMessenger.CreateClient( this );

      m_MailCli.RaiseAsyncNotify( this, new SaPlugInEventArgs( (EventHint) EventHint.InitFormDP ) );
      Invalidate();
    }

    private void FormDatenpunkte_FormClosed(object sender, FormClosedEventArgs e)
    {
      // Stops the search timer first, so no tick can post SearchDP through a client that is being
      // terminated.
      tiRefresh.Enabled = false;

      if (m_MailCli != null)
      {
        m_MailCli.Terminate();
        m_MailCli = null;
      }
    }

    // ClientMessengerNotify: Server   --> Client  -pushen-
    public uint ClientMessengerNotify(object source, SaPlugInEventArgs args, bool bUseInvokeRequired)
    {
      // Calls from another thread are sent again to the UI thread with Invoke and handled there.
      // On the UI thread the hint is dispatched: InitFormDP runs InitFrom and SearchDP runs
      // SearchDP. Other hints are ignored, and 0 is always returned.
      if (bUseInvokeRequired && InvokeRequired)
        Invoke(new GpMessengerClient.MessengerNotifyDelegate(ClientMessengerNotify),
            new object[] { source, args, bUseInvokeRequired });
      else
      {
        switch ((EventHint)args.Hint)
        {
          case EventHint.InitFormDP:
            {
              InitFrom();
            }
            break;

          case EventHint.SearchDP:
            {
              SearchDP();
            }
            break;
        }
      }
      return 0;
    }

    private void m_ctrlOKButton_Click(object sender, EventArgs e)
    {
      // Sets OK explicitly, replacing the Cancel that InitializeComponent assigns to this button,
      // then closes the form.
      DialogResult = DialogResult.OK;
      Close();
    }

    private void m_ctrlCancelButton_Click(object sender, EventArgs e)
    {
      // Closes with Cancel; InitializeComponent hides this button.
      DialogResult = DialogResult.Cancel;
      Close();
    }

    private void m_ctrlBtnHelp_Click(object sender, EventArgs e)
    {
      // Datei 
      string datei = DriveUtil.DokumentenPfad() + @"\";
      // The file name comes from a translation key, so each language can point to its own document
      // in the documents folder.
      string exportIniVar = LangUtils.Translate("DokuVereinfachteDpAenderung");
      datei += exportIniVar;

      // Opens the help file in the application's own viewer under the HELP key.
      Globals.AppForm.ShowExtPdfViewer("HELP", datei);
    }

    private void btnDatenpunkteSuchen_Click(object sender, EventArgs e)
    {
      // Runs the search directly instead of posting it through the messenger; InitializeComponent
      // hides this button.
      SearchDP();
    }

    private void btFilterListLoad_Click(object sender, EventArgs e)
    {
      // Selects the grid rows whose names appear as whole lines in a chosen CSV file, then lists
      // the names that matched no row. Each trimmed, non-empty line counts as one name.
      OpenFileDialog ofd = new OpenFileDialog();
      ofd.Title             = LangUtils.Translate("DLG_FormDatenpunkte_Caption_LoadFilterList");
      ofd.Filter            = LangUtils.Translate("DLG_FormDatenpunkte_Extension_LoadFilterList") + " (*.csv)|*.csv";
      ofd.FilterIndex       = 1;
      ofd.InitialDirectory  = DriveUtil.ProgrammPfad();
      ofd.RestoreDirectory  = true;
      
      if(ofd.ShowDialog() == DialogResult.OK)
      {
        Hashtable tab = new Hashtable();        
        StreamReader objReader = new System.IO.StreamReader(ofd.FileName);
        if(objReader != null)
        {
          while(true)
          {
            string sLine = objReader.ReadLine();
            if(sLine == null)
            {
              break;
            }
            sLine = sLine.Trim();
            if(sLine.Length > 0)
            {
              // The Hashtable uses default string keys, so matching against row.text is exact and
              // case-sensitive, a line that contains separators counts as one name, and a
              // duplicate line is counted only once.
              if(! tab.ContainsKey(sLine))
                tab.Add(sLine, new UseCnt());
            }
          }
          // The reader is closed after the last line has been read, before any grid work begins.
          objReader.Close();
        }
        if(tab.Count > 0)
        {
          msGrid.SuspendLayout();
          try
          {
            CNotifyList<CGridRow> listSelectedRows = new CNotifyList<CGridRow>();
            // The old selection is cleared before matching, so a file with no matching name leaves
            // no row selected.
            msGrid.selectedRows.Clear();
            foreach(CGridRow row in msGrid.rows)
            {
              if(tab.ContainsKey(row.text))
              {
                listSelectedRows.Add(row);
                // Counts the hits for each name; a name still at 0 afterwards is reported as not
                // found.
                UseCnt x = (UseCnt) tab[row.text];
                x.Value++;
              }
            }
            if(listSelectedRows.Count > 0)
            {
              msGrid.selectedRows           = listSelectedRows;
              // Scrolls to the first selected row index so at least one hit is visible.
              int idx                       = msGrid.selectedRowIndexes[0];
              msGrid.ensureRowVisible(idx);
            }
          }
          catch(Exception ex)
          {
            // A failure while selecting is shown in a message box, and the grid layout is resumed
            // either way.
            MessageBox.Show(ex.Message);
          }
          msGrid.ResumeLayout();

          // Example: a file with A, B and C where only A and C are grid rows leaves B at count 0,
          // so B is shown in the message window.
          List<string> listNotFound = new List<string>();
          IDictionaryEnumerator enumerator = tab.GetEnumerator();
          while(enumerator.MoveNext())
          {
            UseCnt cnt = (UseCnt) enumerator.Value;
            if(cnt.Value < 1)
              listNotFound.Add((string)enumerator.Key);
          }
          if(listNotFound.Count > 0)
          {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach(string s in listNotFound)
              sb.AppendLine(s);

            FormShowRTF frm = new FormShowRTF(LangUtils.Translate("DLG_FormDatenpunkte_Caption_Msg")
              , LangUtils.Translate("DLG_FormDatenpunkte_Title_Msg"), sb.ToString());
            frm.ShowDialog();
          }
        }
      }
    }

    // Exakte Zuordnung, Groß- und Kleinschreibung beachten
    private void ckbGrossKlein_CheckedChanged(object sender, EventArgs e)
    {
      // Case sensitivity changes the regex options, so a new search is posted. Before InitFrom has
      // finished, m_bRefresh is false and nothing happens.
      if (m_bRefresh)
        m_MailCli.RaiseAsyncNotify(this, new SaPlugInEventArgs((EventHint)EventHint.SearchDP));
      Update();
    }

    // Automationsstation:
    private void cbAS_SelectedIndexChanged(object sender, EventArgs e)
    {
      // A station change posts a new search. InitFrom sets index 0 while m_bRefresh is still
      // false, so that assignment starts no search.
      if (m_bRefresh)
        m_MailCli.RaiseAsyncNotify(this, new SaPlugInEventArgs((EventHint)EventHint.SearchDP));
      Update();
    }

    // Listen -->
    private void ckbParaListen_CheckedChanged(object sender, EventArgs e)
    {
      // The Listen box changes both the columns and the parameter object type that SearcherDP
      // accepts, so the current view is rebuilt through this class's Refresh.
      Refresh();
    }

    // auf Analog,Binär,... --> es werden Datenpunkte gesucht
    private void rbSigAnalog_CheckedChanged(object sender, EventArgs e)
    {
      // CheckedChanged fires for the button being cleared and for the one being checked. Each Init
      // method acts on its own Checked value, so only the newly checked view rebuilds its columns
      // and searches.
      InitAnaSig();
    }

    private void rbSigBinaer_CheckedChanged(object sender, EventArgs e)
    {
      InitBinSig();
    }

    private void rbSigMehrwertig_CheckedChanged(object sender, EventArgs e)
    {
      InitMultistateSig();
    }

    private void rbParaAnalog_CheckedChanged(object sender, EventArgs e)
    {
      InitAnaPar();
    }

    private void rbParaBinaer_CheckedChanged(object sender, EventArgs e)
    {
      InitBinPar();
    }

    private void rbParaMehrwertig_CheckedChanged(object sender, EventArgs e)
    {
      InitMultistatePar();
    }

    private void rbAllDP_CheckedChanged(object sender, EventArgs e)
    {
      InitDP();
    }

    private void tbSuchstring_TextChanged(object sender, EventArgs e)
    {
      // Typing only restarts the countdown; the search waits until the timer has run down after
      // the last keystroke.
      if (m_bRefresh)
        m_iRefreshTimer = StartRefreshTimer;
    }
    /// <summary>
    /// Example: after a keystroke the counter is 15. Each tick lowers it, and at 0 the text is
    /// compared with m_strFilter and a search is posted if the text changed. The next tick takes
    /// the counter to -1, which stops further checks until the next keystroke.
    /// </summary>
    private void tiRefresh_Tick(object sender, EventArgs e)
    {
      if (m_bRefresh)
      {
        if (m_iRefreshTimer >= 0)
        {
          m_iRefreshTimer--;
          if (m_iRefreshTimer <= 0)
          {
            if (tbSuchstring.Text != m_strFilter)
            {
              m_strFilter = tbSuchstring.Text;
              m_MailCli.RaiseAsyncNotify(this, new SaPlugInEventArgs((EventHint)EventHint.SearchDP));
            }
          }
        }
      }
    }

    // Suchstring in einen regulären Ausdruck umwandeln
    protected virtual string convertSearchString(string a_strSearchString, RegexConvertSearchPattern cv)
    {
      // A cv value without a branch below, such as CV_None, returns the empty pattern, which
      // matches every name.
      string strPattern = "";
      if (cv == RegexConvertSearchPattern.CV_SearchDlg)
      {
        // The special characters . ( ) [ ] are escaped first; only then are ? and * mapped to .
        // and .*, so the dots they produce stay unescaped, and < becomes a word boundary. Example:
        // 'Ab*.tx?' becomes 'Ab.*\.tx.'. The pattern is not anchored, so it matches anywhere in a
        // name, and characters such as + or $ keep their regex meaning.
        strPattern = a_strSearchString.Replace(".", "\\.");
        strPattern = strPattern.Replace("(", "\\(");
        strPattern = strPattern.Replace(")", "\\)");
        strPattern = strPattern.Replace("[", "\\[");
        strPattern = strPattern.Replace("]", "\\]");
        strPattern = strPattern.Replace("?", ".");
        strPattern = strPattern.Replace("*", ".*");
        strPattern = strPattern.Replace("<", "\\b");
      }
      else if (cv == RegexConvertSearchPattern.CV_Normal)
      {
        // Builds the pattern one character at a time. Wildcards map to .* and .?; ^ goes in front
        // only when the first character is a literal, and $ goes at the end only when the last one
        // is. Example: 'ab*' gives '^ab.*' and 'a?c' gives '^a.?c$'. Literal characters are not
        // escaped.
        char[] chars = a_strSearchString.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
          switch (chars[i])
          {
            case '*':
              strPattern += ".*";
              break;
            case '?':
              strPattern += ".?";
              break;
            default:
              if (i == 0)
                strPattern += "^";
              strPattern += chars[i].ToString();
              if (i == chars.Length - 1)
                strPattern += "$";
              break;
          }
        }
      }
      return strPattern;
    }

    // Suchstring mit FilterRegel versehen
    protected virtual Regex CreateRegex()
    {
      // Always uses the CV_SearchDlg conversion, and the case box decides IgnoreCase. The initial
      // search text '*' becomes '.*' and matches every name.
      RegexOptions options = RegexOptions.None;
      if (!ckbGrossKlein.Checked)
        options |= RegexOptions.IgnoreCase;
      string strPattern = convertSearchString(tbSuchstring.Text, RegexConvertSearchPattern.CV_SearchDlg);
      return new Regex(strPattern, options);
    }

    // Text auf maximale Länge kürzen
    protected virtual string LimitToMaxChar(string strIn, int iMaxChr)
    {
      // Only texts longer than MaxCharEST are cut; they keep iMaxChr - 4 characters followed by '
      // ...'. Example with 65: a 70-character text becomes 61 characters plus ' ...', 65 in all.
      if (strIn.Length > MaxCharEST)
        strIn = strIn.Substring(0, iMaxChr - 4) + " ...";
      return strIn;
    }

    // Spaltendefinitionen aus der XML-Datei laden
    private void ReadPropertyListFromPDFListenDruck()
    {
      // Reads the seven column layouts from one XML file. A missing section leaves that list as it
      // was. A load or parse error is logged and shown but not rethrown, and the lists after the
      // point of failure stay unread.
      string strFile = DriveUtil.XMLPfad() + "\\ParamUndSigListenDruck.xml";
      XmlDocument doc = new XmlDocument();
      // With no resolver, external resources referenced by the file are not loaded.
      doc.XmlResolver = null;
      try
      {
        doc.Load(strFile);
        XmlNode root = doc;
        XmlNode node = null;

        node = XmlUtil.FindNodeByName(root, "SpaltenDatenpunktliste");
        if (node != null)
          m_listPropDP.Init(node);
        node = XmlUtil.FindNodeByName(root, "SpaltenAnalogSignalliste");
        if (node != null)
          m_listPropAnaSig.Init(node);
        node = XmlUtil.FindNodeByName(root, "SpaltenBinärSignalliste");
        if (node != null)
          m_listPropBinSig.Init(node);
        node = XmlUtil.FindNodeByName(root, "SpaltenMultistateSignalliste");
        if (node != null)
          m_listPropMultistateSig.Init(node);
        node = XmlUtil.FindNodeByName(root, "SpaltenAnalogParameterliste");
        if (node != null)
          m_listPropAnaPar.Init(node);
        node = XmlUtil.FindNodeByName(root, "SpaltenBinärParameterliste");
        if (node != null)
          m_listPropBinPar.Init(node);
        node = XmlUtil.FindNodeByName(root, "SpaltenMultistateParameterliste");
        if (node != null)
          m_listPropMultistatePar.Init(node);
      }
      catch (Exception exc)
      {
        string strMsg = "Fehler beim Auswerten der XML-Datei" + strFile;
        SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, strMsg);
        MessageBox.Show(strMsg + "\r\n" + exc.Message, LangUtils.Translate("GrafPro.FullTitle"));
      }
    }

    // Angeklickt
    private void cmsGrid_Header_Click(object sender, MouseEventArgs e)
    {
      // Header clicks come from the header object itself. Its index in columnHeaders equals the
      // cell index in each row, because the row-header name column has no cell.
      CGridColumnHeaderWithTag gch = sender as CGridColumnHeaderWithTag;
      if (gch != null)
      {
        if (e.Button == MouseButtons.Left)
        {
          int idx = msGrid.columnHeaders.IndexOf(gch);
          ColumnHeaderTag.CHT_SORT sort = ColumnHeaderTag.CHT_SORT.Aufsteigend;
          // The sort state lives in one ColumnHeaderTag on the grid, created by CreateGridColumn;
          // without it the sort is always ascending.
          ColumnHeaderTag cht = msGrid.Tag as ColumnHeaderTag;
          if (cht != null)
            sort = cht.GetNextSortAction(idx);
          SortGrid(idx, sort);
        }
      }
    }

    // Maus + Tastatur holen
    private void msGrid_MouseDown(object sender, MouseEventArgs e)
    {
      // A left or right press on a cell moves the focus. On a row header it selects that row
      // unless Ctrl is held or several rows are already selected. A left press on the top-left
      // corner sorts by the name column.
      if (sender != null && sender is CMSGrid)
      {
        if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
        {
          CMSGrid grid = (CMSGrid)sender;
          int iRow = grid.getRowAt(e.Y);
          int iCol = grid.getColumnAt(e.X);

          if (iRow >= 0 && iCol >= 0)
            grid.focusedCellPosition = new Point(iCol, iRow);
          else if (iRow >= 0 && iCol == -1)
          {
            // The Ctrl state is read once and then dropped, so a later click cannot see a stale
            // key.
            bool bCtrl = m_aktivKeyEvent != null && m_aktivKeyEvent.Ctrl;
            m_aktivKeyEvent = null;

            if (!bCtrl && grid.selectedRows.Count <= 1)
              grid.selectedRowIndex = iRow;
          }
          else if (iRow == -1 && iCol == -1)
          {
            if (e.Button == MouseButtons.Left)
            {
              // Index -1 stands for the row-header name column. The grid tag starts at column -1
              // with ascending order, so the first corner click returns descending; SearchIt has
              // already sorted the rows ascending by name.
              ColumnHeaderTag.CHT_SORT sort = ColumnHeaderTag.CHT_SORT.Aufsteigend;
              ColumnHeaderTag cht = msGrid.Tag as ColumnHeaderTag;
              if (cht != null)
                sort = cht.GetNextSortAction(-1);
              SortGrid(-1, sort);
            }
          }
        }
      }
    }


    // Grid -->
    private void msGrid_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      if (sender != null && sender is CMSGrid)
      {
        CGridCell cell = null;
        CGridRow row = null;
        // Finds the row and cell under the pointer; a left double click opens the edit dialog for
        // that row, and EditDP ignores a null row.
        MsGridUtils.GetRowCell((CMSGrid)sender, e, ref row, ref cell);

        if (e.Button == MouseButtons.Left)
        {
          EditDP(cell, row);
        }
      }
    }

    private void msGrid_MouseClick(object sender, MouseEventArgs e)
    {
      if (sender != null && sender is CMSGrid)
      {
        CGridCell cell = null;
        CGridRow row = null;
        MsGridUtils.GetRowCell((CMSGrid)sender, e, ref row, ref cell);
        if (e.Button == MouseButtons.Right)
        {
          // Popups are only offered when the program is not online. With a selection, the flags
          // menu acts on all selected rows; without one, a right click on a cell offers only the
          // edit entry.
          if (!Globals.OnlineBetrieb)
          {
            m_popup = null;
            int c = msGrid.selectedRows.Count;
            if (c >= 1)
            {
              // The selection is copied, so the menu acts on the rows that were selected at the
              // time of the click even if the selection changes later.
              List<CGridRow> l = new List<CGridRow>(msGrid.selectedRows);
              // Lokales Menü erzeugen
              if (l.Count == 1)
              {
                // With exactly one selected row the single-point edit entry is shown; its tag
                // holds the cell and the row, which editierenToolStripMenuItem_Click reads back.
                List<object> x = new List<object>();
                x.Add(cell);
                x.Add(row);
                toolStripMenuItem1.Text         = LangUtils.Manager["GrafPro.MenuDatenpunkteEditDP"];
                toolStripMenuItem1.Image        = ImageLib.GetInstanceImage("16_contract.png");
                toolStripMenuItem1.Tag          = x;
                toolStripMenuItem1.Visible      = true;
                toolStripSeparator3.Visible     = true;
              }
              else
              {
                toolStripMenuItem1.Visible      = false;
                toolStripSeparator3.Visible     = false;
              }
              // The row list goes on each parent menu item, and the set and delete items get their
              // parent as tag further down, so SetFlag and ResetFlag reach the rows in two tag
              // steps.
              changeFlagExport.Tag = l;
              changeFlagUeberwachung.Tag = l;
              changeFlagArchCPU.Tag = l;
              changeFlagArchGLT.Tag = l;
              changeReplacementTexts.Tag = l;

              // The value boxes get the rows directly and are reset to fixed defaults each time
              // the menu opens.
              tbArchCycleValue.Tag = l;
              tbArchCycleValue.Text = "10";
              tbArchTotzoneValue.Tag = l;
              tbArchTotzoneValue.Text = "1.0";

              // Ersatztexte holen
              // holt immer die Ersatztexte des aktuellen Projektes
              Ersatztexte ets = new Ersatztexte();
              // The replacement texts come from the global list of the current project,
              // translated, and fill both combos; the first entry is preselected when the list is
              // not empty.
              ets.AddRange(Globals.Ersatztexte_0);
              List<string> Texts = LangUtils.Translate(ets, 2);

              cbReplacementTextValues_0.ComboBox.Items.Clear();
              cbReplacementTextValues_0.ComboBox.Items.AddRange(Texts.ToArray());
              cbReplacementTextValues_1.ComboBox.Items.Clear();
              cbReplacementTextValues_1.ComboBox.Items.AddRange(Texts.ToArray());

              cbReplacementTextValues_0.Tag = l;
              cbReplacementTextValues_1.Tag = l;
              if (cbReplacementTextValues_0.ComboBox.Items.Count > 0)
                cbReplacementTextValues_0.ComboBox.SelectedIndex = 0;
              if (cbReplacementTextValues_1.ComboBox.Items.Count > 0)
                cbReplacementTextValues_1.ComboBox.SelectedIndex = 0;

              menuItemArchCpuLoeschen.Tag = changeFlagArchCPU;
              menuItemArchCpuSetzen.Tag = changeFlagArchCPU;
              menuItemArchGltLoeschen.Tag = changeFlagArchGLT;
              menuItemArchGltSetzen.Tag = changeFlagArchGLT;
              menuItemExportLoeschen.Tag = changeFlagExport;
              menuItemExportSetzen.Tag = changeFlagExport;
              menuItemUberwachungSetzen.Tag = changeFlagUeberwachung;
              menuItemUeberwachungLoeschen.Tag = changeFlagUeberwachung;

              changeReplacementText_0.Tag = changeReplacementTexts;
              changeReplacementText_1.Tag = changeReplacementTexts;

              // Texte setzen
              changeFlagExport.Text = LangUtils.Translate("GrafPro.MenuExtraExport");
              changeFlagUeberwachung.Text = LangUtils.Translate("GrafPro.TextLimitEnable");
              changeFlagArchCPU.Text = LangUtils.Translate("GrafPro.Arch");
              changeFlagArchGLT.Text = LangUtils.Translate("GrafPro.ArchGLT");
              changeArchCycle.Text = LangUtils.Translate("GrafPro.ArchTime");
              changeArchTotzone.Text = LangUtils.Translate("GrafPro.ArchGLTdeadband");
              changeReplacementTexts.Text = LangUtils.Translate("GrafPro.ReplacementTexts");

              changeReplacementText_0.Text = LangUtils.Translate("GrafPro.ReplacementText_x", "0");
              changeReplacementText_1.Text = LangUtils.Translate("GrafPro.ReplacementText_x", "1");

              menuItemExportSetzen.Text = LangUtils.Translate("DLG_Set");
              menuItemUberwachungSetzen.Text = LangUtils.Translate("DLG_Set");
              menuItemArchCpuSetzen.Text = LangUtils.Translate("DLG_Set");
              menuItemArchGltSetzen.Text = LangUtils.Translate("DLG_Set");

              menuItemExportLoeschen.Text = LangUtils.Translate("DLG_Delete");
              menuItemUeberwachungLoeschen.Text = LangUtils.Translate("DLG_Delete");
              menuItemArchCpuLoeschen.Text = LangUtils.Translate("DLG_Delete");
              menuItemArchGltLoeschen.Text = LangUtils.Translate("DLG_Delete");

              //  Menüs einblenden
              if (rbSigAnalog.Checked || rbSigBinaer.Checked)
              {
                // Analog and binary signals show all flag and archive entries; the deadband entry
                // appears only for analog signals and the replacement texts only for binary ones.
                changeFlagExport.Visible = true;
                changeFlagUeberwachung.Visible = true;
                changeFlagArchCPU.Visible = true;
                changeFlagArchGLT.Visible = true;
                changeArchCycle.Visible = true;
                changeArchTotzone.Visible = rbSigAnalog.Checked;
                changeReplacementTexts.Visible = rbSigBinaer.Checked;
              }
              else if (rbSigMehrwertig.Checked)
              {
                // Multistate signals offer export, CPU archive and the archive cycle only.
                changeFlagExport.Visible = true;
                changeFlagUeberwachung.Visible = false;
                changeFlagArchCPU.Visible = true;
                changeFlagArchGLT.Visible = false;
                changeArchCycle.Visible = true;
                changeArchTotzone.Visible = false;
                changeReplacementTexts.Visible = false;
              }
              else if (rbParaAnalog.Checked || rbParaBinaer.Checked)
              {
                // For parameters, the GLT archive and the analog deadband entries are hidden in
                // list mode, matching the columns that CreateGridColumn skips there.
                changeFlagExport.Visible = true;
                changeFlagUeberwachung.Visible = false;
                changeFlagArchCPU.Visible = false;
                changeFlagArchGLT.Visible = !ListenParameterChecked;
                changeArchCycle.Visible = false;
                changeArchTotzone.Visible = rbParaAnalog.Checked && !ListenParameterChecked;
                changeReplacementTexts.Visible = rbParaBinaer.Checked;
              }
              else if (rbParaMehrwertig.Checked)
              {
                // Multistate parameters offer only the export flag.
                changeFlagExport.Visible = true;
                changeFlagUeberwachung.Visible = false;
                changeFlagArchCPU.Visible = false;
                changeFlagArchGLT.Visible = false;
                changeArchCycle.Visible = false;
                changeArchTotzone.Visible = false;
                changeReplacementTexts.Visible = false;
              }
              else if (rbAllDP.Checked)
              {
                // The all-points view also offers only the export flag, the one column TstDP
                // shows.
                changeFlagExport.Visible = true;
                changeFlagUeberwachung.Visible = false;
                changeFlagArchCPU.Visible = false;
                changeFlagArchGLT.Visible = false;
                changeArchCycle.Visible = false;
                changeArchTotzone.Visible = false;
                changeReplacementTexts.Visible = false;
              }

              abbrechenToolStripMenuItemFlags.Text  = LangUtils.Manager["GrafPro.MenueFrmEAinAbort"];
              ContextMenuStrip popup                = contextMenuStripFlags;

              if (popup != null)
              {
                // The popup opens 2 pixels right of and below the pointer, converted from grid to
                // screen coordinates.
                Point pt = msGrid.PointToScreen(new Point(e.X + 2, e.Y + 2));
                popup.Show(pt);

                // Damit bei Enter-Taste vom TextFeld die Popup wieder geschlossen werden kann.
                m_popup = popup;
              }
            }
            else
            {
              // Without a selection, only a hit on a cell opens the edit menu; a click beside the
              // cells does nothing.
              if (cell != null)
              {
                List<object> x = new List<object>();
                x.Add(cell);
                x.Add(row);
                editierenToolStripMenuItem.Text = LangUtils.Manager["GrafPro.MenuDatenpunkteEditDP"];
                editierenToolStripMenuItem.Image = ImageLib.GetInstanceImage("16_contract.png");
                editierenToolStripMenuItem.Visible = true;
                editierenToolStripMenuItem.Tag = x;
                abbrechenToolStripMenuItemEdit.Text = LangUtils.Manager["GrafPro.MenueFrmEAinAbort"];

                ContextMenuStrip popup = contextMenuStripEdit;

                if (popup != null)
                {
                  Point pt = msGrid.PointToScreen(new Point(e.X + 2, e.Y + 2));
                  popup.Show(pt);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Keydown und KeyUp --> wird in KeyDown und KeyUp im zusammenhang mit Ctrl verwendet.
    /// </summary>
    private void msGrid_KeyDown(object sender, KeyEventArgs e)
    {
      // Stores a copy of the key state for the Ctrl check in MouseDown.
      m_aktivKeyEvent = new ActiveKeyEvent(e);
    }
    private void msGrid_KeyUp(object sender, KeyEventArgs e)
    {
      m_aktivKeyEvent = null;
    }

    // Datenpunkt/Parameter editieren
    private void editierenToolStripMenuItem_Click(object sender, EventArgs e)
    {
      if (sender != null && sender is ToolStripMenuItem)
      {
        // Shared by both edit entries; the tag is the list of cell and row built in
        // msGrid_MouseClick.
        List<object> x = ((ToolStripMenuItem)sender).Tag as List<object>;
        if (x != null && x.Count >= 2)
        {
          CGridCell cell = x[0] as CGridCell;
          CGridRow row = x[1] as CGridRow;
          EditDP(cell, row);
        }
      }
    }

    // Flag für die gewünschte Zielwirkung setzen
    private void SetFlag(ToolStripMenuItem mi1)
    {
      // mi1 is a set entry whose tag is its parent menu, and the parent's tag holds the rows. For
      // each row holding a BACnet object, the property string is parsed, the flag of the parent's
      // kind is turned on if it is off, and the string is written back. The rows are then rebuilt
      // and the project stored once.
      if (mi1 != null && mi1.Tag != null && mi1.Tag is ToolStripMenuItem)
      {
        ToolStripMenuItem mi_Combi = (ToolStripMenuItem)mi1.Tag; 
        List<CGridRow> rows = mi_Combi.Tag as List<CGridRow>;
        if (rows != null && rows.Count > 0)
        {
          foreach (CGridRow row in rows)
          {
            DpData dp = row.tag as DpData;
            if (dp != null && dp.Value != null && dp.Value is IBACnet_Object)
            {
              Ixririo_BACnetXmlAtt prop = new Ixririo_BACnetXmlAtt(((IBACnet_Object)dp.Value).Properties);
              // The parent item, compared by reference, decides which flag changes. For
              // monitoring, binary types use Alarm_Value_Enable and analog values Limit_Enable,
              // and other object types stay unchanged.
              if (mi_Combi.Equals(changeFlagExport))
              {
                if (prop.Export == false)
                {
                  prop.Export = true;
                  ((IBACnet_Object)dp.Value).Properties = prop.ToString();
                }
              }
              else if (mi_Combi.Equals(changeFlagUeberwachung))
              {
                if (prop.Name == "BINARY_VALUE" || prop.Name == "IXRIRIO_REF_BINARY_T")
                {
                  if (prop.Alarm_Value_Enable == false)
                  {
                    prop.Alarm_Value_Enable = true;
                    ((IBACnet_Object)dp.Value).Properties = prop.ToString();
                  }
                }
                else if (prop.Name == "ANALOG_VALUE")
                {
                  if (prop.Limit_Enable == false)
                  {
                    prop.Limit_Enable = true;
                    ((IBACnet_Object)dp.Value).Properties = prop.ToString();
                  }
                }
              }
              else if (mi_Combi.Equals(changeFlagArchCPU))
              {
                if (prop.Arch == false)
                {
                  prop.Arch = true;
                  ((IBACnet_Object)dp.Value).Properties = prop.ToString();
                }
              }
              else if (mi_Combi.Equals(changeFlagArchGLT))
              {
                if (prop.ArchGLT == false)
                {
                  prop.ArchGLT = true;
                  ((IBACnet_Object)dp.Value).Properties = prop.ToString();
                }
              }
            }
          }
          // The rows are rebuilt from the changed properties before storing, so the grid shows the
          // new flags; store also runs when no flag changed.
          this.UpdateGrid(rows);
          Daten.CurrentProjekt.store("Properties Set Flags");
        }
      }
    }

    // Flag für die gewünschte Zielwirkung setzen
    private void ResetFlag(ToolStripMenuItem mi1)
    {
      // Counterpart of SetFlag: clears the chosen flag where it is on, using the same two tag
      // steps and the same monitoring rule by object type, then rebuilds the rows and stores with
      // its own history text.
      if (mi1 != null && mi1.Tag != null && mi1.Tag is ToolStripMenuItem)
      {
        ToolStripMenuItem mi_Combi = (ToolStripMenuItem)mi1.Tag;
        List<CGridRow> rows = mi_Combi.Tag as List<CGridRow>;
        if (rows != null && rows.Count > 0)
        {
          foreach (CGridRow row in rows)
          {
            DpData dp = row.tag as DpData;
            if (dp != null && dp.Value != null && dp.Value is IBACnet_Object)
            {
              Ixririo_BACnetXmlAtt prop = new Ixririo_BACnetXmlAtt(((IBACnet_Object)dp.Value).Properties);
              if (mi_Combi.Equals(changeFlagExport))
              {
                if (prop.Export == true)
                {
                  prop.Export = false;
                  ((IBACnet_Object)dp.Value).Properties = prop.ToString();
                }
              }
              else if (mi_Combi.Equals(changeFlagUeberwachung))
              {
                if (prop.Name == "BINARY_VALUE" || prop.Name == "IXRIRIO_REF_BINARY_T")
                {
                  if (prop.Alarm_Value_Enable == true)
                  {
                    prop.Alarm_Value_Enable = false;
                    ((IBACnet_Object)dp.Value).Properties = prop.ToString();
                  }
                }
                else if (prop.Name == "ANALOG_VALUE")
                {
                  if (prop.Limit_Enable == true)
                  {
                    prop.Limit_Enable = false;
                    ((IBACnet_Object)dp.Value).Properties = prop.ToString();
                  }
                }
              }
              else if (mi_Combi.Equals(changeFlagArchCPU))
              {
                if (prop.Arch == true)
                {
                  prop.Arch = false;
                  ((IBACnet_Object)dp.Value).Properties = prop.ToString();
                }
              }
              else if (mi_Combi.Equals(changeFlagArchGLT))
              {
                if (prop.ArchGLT == true)
                {
                  prop.ArchGLT = false;
                  ((IBACnet_Object)dp.Value).Properties = prop.ToString();
                }
              }
            }
          }
          this.UpdateGrid(rows);
          Daten.CurrentProjekt.store("Properties Reset Flags");
        }
      }
    }

    private void menuItemExportSetzen_Click(object sender, EventArgs e)
    {
      // The set and delete entries of all four flags share SetFlag and ResetFlag; the parent in
      // each item's tag decides which flag is changed.
      SetFlag(sender as ToolStripMenuItem);
    }
    private void menuItemExportLoeschen_Click(object sender, EventArgs e)
    {
      ResetFlag(sender as ToolStripMenuItem);
    }
    
    private void menuItemUberwachungSetzen_Click(object sender, EventArgs e)
    {
      SetFlag(sender as ToolStripMenuItem);
    }
    private void menuItemUeberwachungLoeschen_Click(object sender, EventArgs e)
    {
      ResetFlag(sender as ToolStripMenuItem);
    }

    private void menuItemArchCpuSetzen_Click(object sender, EventArgs e)
    {
      SetFlag(sender as ToolStripMenuItem);
    }
    private void menuItemArchCpuLoeschen_Click(object sender, EventArgs e)
    {
      ResetFlag(sender as ToolStripMenuItem);
    }

    private void menuItemArchGltSetzen_Click(object sender, EventArgs e)
    {
      SetFlag(sender as ToolStripMenuItem);
    }
    private void menuItemArchGltLoeschen_Click(object sender, EventArgs e)
    {
      ResetFlag(sender as ToolStripMenuItem);
    }

    private void tbArchCycleValue_KeyPress(object sender, KeyPressEventArgs e)
    {
      // Enter applies the cycle to all rows in the box's tag, clamped to 1..999, so '0' becomes 1.
      // For other keys only digits and Backspace reach the box, and MaxLength 3 limits the input
      // to three digits.
      if (this.IsReturnKeyCharPressed(e) == true)
      {
        ToolStripTextBox tb = sender as ToolStripTextBox;
        if (tb != null && tb.Tag != null && tb.Tag is List<CGridRow>)
        {
          int iCycle = GpConvert.ToInt(tb.Text);
          if (iCycle < 1)
            iCycle = 1;
          else if (iCycle > 999)
            iCycle = 999;
          this.SetRowsPropertiesValues(tb.Tag, EditedValueControlInstance.tbArchCycleValue, iCycle);
        }
        // Enter is marked handled, so the carriage return is not added to the text.
        e.Handled = true;
      }
      else
      {
        switch (e.KeyChar)
        {
          case (char)Keys.Back:
          case '0':
          case '1':
          case '2':
          case '3':
          case '4':
          case '5':
          case '6':
          case '7':
          case '8':
          case '9':
            {
              e.Handled = false;
            }
            break;
          default:
            {
              e.Handled = true;
            }
            break;
        }
      }
    }

    private void tbArchTotzoneValue_KeyPress(object sender, KeyPressEventArgs e)
    {
      // Enter applies the deadband to the tagged rows, and values below 0 become 0. Otherwise only
      // digits, Backspace and a single decimal separator are accepted.
      if (this.IsReturnKeyCharPressed(e) == true)
      {
        ToolStripTextBox tb = sender as ToolStripTextBox;
        if (tb != null && tb.Tag != null && tb.Tag is List<CGridRow>)
        {
          double dTotz = GpConvert.ToDouble(tb.Text);
          if (dTotz < 0.0)
            dTotz = 0.0;

          this.SetRowsPropertiesValues(tb.Tag, EditedValueControlInstance.tbArchTotzoneValue, dTotz);
        }
        e.Handled = true;
      }
      else
      {
        switch (e.KeyChar)
        {
          case ',':
          case '.':
            {
              // Reads the field's current text. Once either '.' or ',' is present, any further
              // separator is rejected, so '1.5' cannot become '1.5,2'.
              string tbText = tbArchTotzoneValue.Text;
              bool isPoint = tbText.IndexOf('.') >= 0;
              bool isComma = tbText.IndexOf(',') >= 0;
              if (isPoint || isComma)
              {
                e.Handled = true;
              }
              else
              {
                e.Handled = false;
              }
            }
            break;
          case (char)Keys.Back:
          case '1':
          case '2':
          case '3':
          case '4':
          case '5':
          case '6':
          case '7':
          case '8':
          case '9':
          case '0':
            {
              e.Handled = false;
            }
            break;
          default:
            {
              e.Handled = true;
            }
            break;
        }
      }
    }

    private void cbReplacementTextValues_0_KeyPress(object sender, KeyPressEventArgs e)
    {
      // Combo 0 edits text 0 and combo 1 edits text 1; the flag passed to SetReplacementText
      // selects which.
      this.SetReplacementText(sender, e, true);
    }

    private void cbReplacementTextValues_1_KeyPress(object sender, KeyPressEventArgs e)
    {
      this.SetReplacementText(sender, e, false);
    }

    private void SetReplacementText(object sender, KeyPressEventArgs e, bool bInactive)
    {
      // Only Enter is handled: it writes the combo text, typed or chosen, to all tagged rows.
      // Other keys are left to the combo.
      if (this.IsReturnKeyCharPressed(e) == true)
      {
        ToolStripComboBox tb = sender as ToolStripComboBox;
        if (tb != null && tb.Tag != null && tb.Tag is List<CGridRow>)
        {
          if (bInactive == true)
            this.SetRowsPropertiesValues(tb.Tag, EditedValueControlInstance.cbReplacementText0Value, tb.Text);
          else
            this.SetRowsPropertiesValues(tb.Tag, EditedValueControlInstance.cbReplacementText1Value, tb.Text);
        }
        e.Handled = true;
      }
    }

    private void FormDatenpunkte_Resize(object sender, EventArgs e)
    {
      // Pushes the size back up to at least 820 by 570 pixels whenever the form is resized below
      // that.
      if (this.Width < 820)
        this.Width = 820;
      if (this.Height < 570)
        this.Height = 570;
    }

    /// <summary>
    /// Names the value that SetRowsPropertiesValues writes; each kind needs a matching boxed type
    /// in oValue.
    /// </summary>
    private enum EditedValueControlInstance
    {
      tbArchCycleValue,
      tbArchTotzoneValue,
      cbReplacementText0Value,
      cbReplacementText1Value
    }

    /// <summary>
    /// Writes one value into every tagged row that holds a BACnet object. ArchTimeCycle needs a
    /// boxed int, ArchDeadBand a double and the texts a string; a different type makes the unboxing
    /// throw. Afterwards the rows are rebuilt and the project stored once. If no row holds a BACnet
    /// object, no history text is set and nothing is stored.
    /// </summary>
    private void SetRowsPropertiesValues(object tag, EditedValueControlInstance editedValueControlInstance, object oValue)
    {
      string sHistoryMsg = "";
      List<CGridRow> rows = tag as List<CGridRow>;
      if (rows != null && rows.Count > 0)
      {
        foreach (CGridRow row in rows)
        {
          DpData dp = row.tag as DpData;
          if (dp != null && dp.Value != null && dp.Value is IBACnet_Object)
          {
            Ixririo_BACnetXmlAtt prop = new Ixririo_BACnetXmlAtt(((IBACnet_Object)dp.Value).Properties);
            switch (editedValueControlInstance)
            {
              case EditedValueControlInstance.tbArchCycleValue:
                {
                  prop.ArchTimeCycle = (int)oValue;
                  sHistoryMsg = "Properties ArchTimeCycle Changed";
                }
                break;
              case EditedValueControlInstance.tbArchTotzoneValue:
                {
                  prop.ArchDeadBand = (double)oValue;
                  sHistoryMsg = "Properties ArchTotzone Changed";
                }
                break;
              case EditedValueControlInstance.cbReplacementText0Value:
                {
                  prop.txt0 = (string)oValue;
                  sHistoryMsg = "Properties Replacement Text0 Changed";
                }
                break;
              case EditedValueControlInstance.cbReplacementText1Value:
                {
                  prop.txt1 = (string)oValue;
                  sHistoryMsg = "Properties Replacement Text1 Changed";
                }
                break;
            }
            ((IBACnet_Object)dp.Value).Properties = prop.ToString();
          }
        }
        this.UpdateGrid(rows);
        Daten.CurrentProjekt.store(sHistoryMsg);
      }
    }

    // true   --> return key
    // false  --> continue
    private bool IsReturnKeyCharPressed(KeyPressEventArgs e)
    {
      // On Enter, closes the stored popup so the menu does not stay open after a value has been
      // applied; returns whether Enter was pressed.
      if (e.KeyChar == '\r')
      {
        // Damit bei Enter-Taste vom Textfeld die Popup wieder geschlossen werden kann.
        if (m_popup != null)
          m_popup.Close();
        return true;
      }
      else
        return false;
    }

    // Daten zurückspielen (IEditDpProp) Aufruf von Dlg_DpProp
    // obj  --> NULL     ==> Dialog abgebrochen
    //          CSaGPItemDatenpunkt  ==> Datenpunkt Dialog
    // return false   history kann gelöscht werden (letzter Eintrag)
    public bool UpdateWithObject(object obj)
    {
      // EditDP calls this after an OK dialog, passing the working copy; it relies on m_rowEdit
      // being set by EditDP. The copy is merged only if its Id equals that of the edited row's
      // object, otherwise a short message is shown. The result is always false.
      if(obj != null)
      {
        // Anlage holen
        Anlage anlage = Daten.GetProjekt(NameAnlage);
        Func.CHECK(anlage == null, 10000);
      
        if(obj is CSaGPItemDatenpunkt)
        {
          // For data points, the row and the change notice are always refreshed after the merge,
          // and a BACnet attribute change is also announced synchronously.
          DpData dpData = (DpData) m_rowEdit.tag;
          CSaGPItemDatenpunkt dpDlg = dpData.Value as CSaGPItemDatenpunkt;
          if(dpDlg != null && dpDlg.Id == ((CSaGPItemDatenpunkt)obj).Id)
          {
            dpDlg.UpdateWithWorkingCopy((CSaGPItemDatenpunkt)obj);
            if(dpDlg.LastUpdateBACnetDataChanged == true)
              Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs((EventHint)EventHint.AnlageBACnetAttrChanged));
            Hashtable tabChangedIDs = new Hashtable();
            tabChangedIDs.Add(dpDlg.ID, null);
            UpdateGrid();                     
            DoUpdateObjectData(tabChangedIDs);
            Daten.CurrentProjekt.store("Properties DP");
          }
          else
          {
            MessageBox.Show("Signal=?");
          }
        }
        else if(obj is CSaGPItemParameter)
        {
          DpData dpData = (DpData) m_rowEdit.tag;
          CSaGPItemParameter para = dpData.Value as CSaGPItemParameter;
          if(para != null && para.Id == ((CSaGPItemParameter)obj).Id)
          {
            // For parameters, the merge returns a length, and only a value above 0 leads to the
            // grid update, notice and store.
            int iLenDF = para.UpdateWithWorkingCopy((CSaGPItemParameter)obj);
            if(para.LastUpdateBACnetDataChanged == true)
              Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs((EventHint)EventHint.AnlageBACnetAttrChanged));
            if(iLenDF > 0)
            {
              Hashtable tabChangedIDs = new Hashtable();
              tabChangedIDs.Add((int)para.ID, null);
              UpdateGrid();                    
              DoUpdateObjectData(tabChangedIDs);
              Daten.CurrentProjekt.store("Properties Para");
            }
            if(OnlineBetrieb())
            {
              if(IFDoc.IdCPU != 0)
              {
                // Online and with a known CPU, the parameter is also sent to the station of the
                // first plan ID, without a save on the station.
                Globals.AppForm.SendParaToPlanStation(para, (uint)IFDoc.IdPlanPM, IXRIRIO.GrafPro.Registry.Daten.Para_WriteCmdTimeout, SendParaToStation.NoSaveStation, this);
              }
            }
          }
          else
          {
            MessageBox.Show("Para=?");
          }
        }
      }
      return false;
    }
    // IFbGraphDoc
    public IFbGraphDoc         IFDoc
    {
      get
      {
        // The form acts as its own IFbGraphDoc for the edit dialog.
        return this;
      }
    }

    // IFbGraphDoc
    // Wird verwendet zum feststellen während des Editierens der Parameter/Datenpunkte
    public bool                OnlineBetrieb()
    {
      return Globals.OnlineBetrieb;
    }

    // IFbGraphDoc
    // Aktualisieren angezeigter Daten
    public void                DoUpdateObjectData(Hashtable tabChangedIDs)
    {
      // Announces synchronously that object data of this plant changed; the changed IDs are the
      // keys of the table.
      Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs((EventHint) EventHint.AnlageDataChanged, m_strNameAnlage, (int) AnlageChangeHint.ObjectData, tabChangedIDs));
    }

    // IFbGraphDoc
    //  AssocBy  Administration
    public uint                AssocByAdmin(uint uiId)
    {
      // Delegates to the plant's administration object and returns 0 when the plant is not found.
      Anlage anlage = Daten.GetProjekt(IFDoc.NameAnlage);
      if(anlage != null)
        return anlage.FbCfg.AdminObj.AssocBy(uiId);
      return 0;
    }
    // IFbGraphDoc
    //  AssocBy  EA
    // return 
    public object              AssocWithEA(uint uiId)
    {
      // Finds the I/O object linked to a point. For data points, the first connection whose source
      // is an external instance is tried first; if that gives no I/O object, each external
      // destination is tried in order. For parameters only the connection list is scanned. The
      // result is null when the plant, the hardware info or any link is missing.
      IHwInfo hwInfo        = Globals.AppForm.GetHwInfo();
      Anlage anlage       =	Daten.GetProjekt(IFDoc.NameAnlage);

      if(anlage != null && hwInfo != null)
      {
        object addrEa       = anlage.FbCfg.DP(uiId);
        if (addrEa == null)
          return null;

        if(addrEa is CSaGPItemDatenpunkt)
        {
          CSaGPItemDatenpunkt dp    =	(CSaGPItemDatenpunkt)addrEa;
          CSaGPItemVerbindung[]  pVerb       = dp.EnumVerbindungen();
          if(pVerb != null)
          {
            IfEaInfo  ifEaInfo      = null;

            // Zuerst suchen ob der Datenpunkt als Quelle verdrahtet ist
            uint uiIdEa         = 0;
            foreach (CSaGPItemVerbindung pVerbDP in pVerb)
            {
              if (pVerbDP != null)
              {
                // External instances are recognised by the kind that IdMgr reads from the ID.
                IDKenner kq = IdMgr.GetKennerFromID((uint)pVerbDP.IdQuelleFB);
                if (kq == IDKenner.CFC_InstanzExtern)
                {
                  uiIdEa  = (uint) pVerbDP.IdQuelleFB;
                  break;
                }
              }
            }
            // ID EA gefunden
            if (uiIdEa != 0)
              ifEaInfo = hwInfo.FindEAObjByFbID(uiIdEa) as IfEaInfo;

            // falls nicht gefunden, dann suchen, ob der Datenpunkt als Ziel verdrahtet ist
            if (ifEaInfo == null)
            {
              List<uint>  l     = new List<uint>();
              foreach (CSaGPItemVerbindung pVerbDP in pVerb)
              {
                if (pVerbDP != null)
                {
                  IDKenner ke = IdMgr.GetKennerFromID((uint)pVerbDP.IdZielFB);
                  if (ke == IDKenner.CFC_InstanzExtern)
                    l.Add((uint)pVerbDP.IdZielFB);
                }
              }
              if (l.Count > 0)
              {
                foreach (uint item in l)
                {
                  ifEaInfo = hwInfo.FindEAObjByFbID(item) as IfEaInfo;
                  if (ifEaInfo != null)
                    break;
                }
              }
            }
            return ifEaInfo;
          }
        }
        else if(addrEa is CSaGPItemParameter)
        {
          CSaGPItemParameter para               = (CSaGPItemParameter)addrEa;
          List<CSaGPItemParameterConnection>    pVerb       = para.EnumConnection();
          if(pVerb != null)
          {
            IfEaInfo ifEaInfo                    = null;

            List<uint>  l     = new List<uint>();
            foreach (CSaGPItemParameterConnection pVerbDP in pVerb)
            {
              if (pVerbDP != null)
              {
                IDKenner ke = IdMgr.GetKennerFromID(pVerbDP.IdFB);
                if (ke == IDKenner.CFC_InstanzExtern)
                  l.Add(pVerbDP.IdFB);
              }
            }
            if (l.Count > 0)
            {
              foreach (uint item in l)
              {
                ifEaInfo = hwInfo.FindEAObjByFbID(item) as IfEaInfo;
                if (ifEaInfo != null)
                  break;
              }
            }
            return ifEaInfo;
          }
        }
      }
      return null;
    }

    // Event von allen Gruppen, wenn ein Objekt entfernt werden soll
    public void RemoveObj(GoObject obj)
    {
      // The form has no drawing, so the group callbacks and View are not supported and throw.
      throw new Exception("This Method ist not supportet in this Class");
    }

    // Wird von Gruppen gebraucht um Datenpunkt zu suchen
    public GoObject GetSaParameterObject(uint uiID, string strSequence)
    {
      throw new Exception("This Method ist not supportet in this Class");
    }




    // Getter und Setter --->

    public string NameAnlage
    {
      get { return m_strNameAnlage; }
    }
    public int IdPlanPM
    {
      // First plan ID of the point being edited, or 0 outside an edit.
      get { return m_listIdPMEdit.Count > 0 ? (int)m_listIdPMEdit[0] : 0; }
    }
    public uint IdCPU
    {
      get
      {
        // Looks up each plan ID of the edited point in the plan-to-CPU table and returns the first
        // nonzero CPU ID; the result is 0 when none is found or there is no plant.
        Anlage anlage = Daten.GetProjekt(IFDoc.NameAnlage);
        if (anlage != null)
        {
          Hashtable tab = anlage.FbCfg.PM.CreateTabPlanIDtoCpuID();
          foreach (uint iPlanID in m_listIdPMEdit)
          {
            CSaGProFbProzessModell.ItemTabPlanIDtoCpuID i = tab[iPlanID] as CSaGProFbProzessModell.ItemTabPlanIDtoCpuID;
            if (i != null && i.DpsID != 0)
              return i.DpsID;
          }
        }
        return 0;
      }
    }

    // Aktive Zeichnung
    public GoView View
    {
      get
      {
        throw new Exception("This Method ist not supportet in this Class");
      }
    }

    /// <summary>
    /// Mutable counter stored in the filter-list Hashtable, so hits can be incremented in place.
    /// </summary>
    public class UseCnt
    {
      public int Value = 0;
    }

    // Analog-Signale
    public class TstAnaSig : ITstFunc
    {
      /// <summary>
      /// Accepts analog signal points whose name matches the regex; bList is ignored.
      /// </summary>
      public DpData SearcherDP(DpData item, Regex rex, bool bList)
      {
        if (item != null && item.Value != null && item.Value is CSaGPItemAnaSigDP)
        {
          Match m = rex.Match(item.Name);
          if (m != null && m.Success == true) 
            return item;
        }
        return null;
      }

      public void ShowDP(CGridRow row, DpData item, FormDatenpunkte parent)
      {
        CSaGPItemAnaSigDP p         = item.Value as CSaGPItemAnaSigDP;
        if(p != null)
        {
          Ixririo_BACnetXmlAtt    addProp     = new Ixririo_BACnetXmlAtt(p.Eigenschaften);
          int? iStringFormatF     = null;

          // The number of decimals comes from the point's ScrollSchritt property or from the
          // default step; when the step is not a known entry, the format falls back to AnaF.
          double  dScrollSchrittDefault = GrafProScrollSchritte.GetDefaultScrollSchritt.Value;
          double  dScrollSchritt      = (addProp.IsBACnetPropAvailable("ScrollSchritt")) ? GpConvert.ToDouble(addProp.GetBACnetProp("ScrollSchritt"))
            : dScrollSchrittDefault;
          object O = GrafProScrollSchritte.GetScrollSchritt(dScrollSchritt);
          if (O != null && O is KeyValuePair<string, double>)
            iStringFormatF        = GrafProScrollSchritte.GetNKSfromScrollSchritt((KeyValuePair<string, double>)O);

          // Example: a step that yields one decimal gives 'f1', so 12.345 is shown with one digit
          // after the separator.
          string sFormatF = (iStringFormatF != null) ? "f" + iStringFormatF.Value.ToString() : AnaF;

          double        dInitialValue       = GpConvert.ToDouble(addProp.IniValue);
          // Numeric columns pass 'D', so Compare_MSGrid sorts them by value rather than as text.
          // The order of these cells must match the header order from the layout.
          row.cells.Add(parent.CreateAndAddCell(false, dInitialValue.ToString(sFormatF), false, null, 'D'));
          row.cells.Add(parent.CreateAndAddCell(false, p.Einheit, false, null));
         
          row.cells.Add(parent.CreateAndAddCell(false, "Limit_Enable", true, addProp));
          row.cells.Add(parent.CreateAndAddCell(false, addProp.Low_Limit.ToString(sFormatF), false, null, 'D'));
          row.cells.Add(parent.CreateAndAddCell(false, addProp.High_Limit.ToString(sFormatF), false, null, 'D'));
          
          row.cells.Add(parent.CreateAndAddCell(false, "Arch", true, addProp));
          row.cells.Add(parent.CreateAndAddCell(false, "ArchTimeCycle", false, addProp, 'D'));
          row.cells.Add(parent.CreateAndAddCell(false, "Export", true, addProp)); // Selection
          
          row.cells.Add(parent.CreateAndAddCell(false, addProp.Min_Pres_Value.ToString(sFormatF), false, null, 'D'));
          row.cells.Add(parent.CreateAndAddCell(false, addProp.Max_Pres_Value.ToString(sFormatF), false, null, 'D'));

          row.cells.Add(parent.CreateAndAddCell(false, "ArchGLT", true, addProp));
          row.cells.Add(parent.CreateAndAddCell(false, addProp.ArchDeadBand.ToString(sFormatF), false, null, 'D'));

          // The BACnet cell is added only in BACnet projects, matching the header that
          // CreateGridColumn skips otherwise.
          if (parent.m_IsBACnetProject)
            row.cells.Add(parent.CreateAndAddCell(false, (p.IsBACnet ? "1" : "0"), true, null));
        }
      }
    }

    // Binärsignale
    public class TstBinSig : ITstFunc
    {
      /// <summary>
      /// Binary signals share their class with multistate signals; only the two binary object types
      /// are accepted here.
      /// </summary>
      public DpData SearcherDP(DpData item, Regex rex, bool bList)
      {
        if (item != null && item.Value != null && item.Value is CSaGPItemBinSigDP)
        {
          if (((CSaGPItemBinSigDP)item.Value).Object_Type == BACnet_Object_Type.BINARY_VALUE
            || ((CSaGPItemBinSigDP)item.Value).Object_Type == BACnet_Object_Type.IXRIRIO_REF_BINARY_T)
          {
            Match m = rex.Match(item.Name);
            if (m != null && m.Success == true)
              return item;
          }
        }
        return null;
      }

      public void ShowDP(CGridRow row, DpData item, FormDatenpunkte parent)
      {
        CSaGPItemBinSigDP pBinSignal      = item.Value as CSaGPItemBinSigDP;
        if (pBinSignal != null)
        {
          Ixririo_BACnetXmlAtt pAddProp    = new Ixririo_BACnetXmlAtt(pBinSignal.Eigenschaften);
          row.cells.Add( parent.CreateAndAddCell(false, "IniValue", false, pAddProp, 'D') );
          row.cells.Add(parent.CreateAndAddCell(false, ManageEST.TranslateEST(0, pAddProp.txt0), false, null));
          row.cells.Add(parent.CreateAndAddCell(false, ManageEST.TranslateEST(1, pAddProp.txt1), false, null));
          
          // Alarm counts as off when the property is absent. When it is on, the next cell shows
          // the text of the alarm state: txt0 for Alarm_Value 0 and txt1 otherwise.
          bool  bAlarmEnable    = pAddProp.Have_Alarm_Value_Enable ? pAddProp.Alarm_Value_Enable : false;
          row.cells.Add(parent.CreateAndAddCell(false, LangUtils.TranslateCond(bAlarmEnable ? "$PDF_Flag_Ja" : "$PDF_Flag_Nein"), false, null));

          if (bAlarmEnable == true)
          {
            int iIdxAlarmActiv = pAddProp.Have_Alarm_Value ? pAddProp.Alarm_Value : 0;
            row.cells.Add(parent.CreateAndAddCell(false, LangUtils.TranslateCond((iIdxAlarmActiv == 0) ? pAddProp.txt0 : pAddProp.txt1), false, null));
          }
          else
            row.cells.Add(parent.CreateAndAddCell(false, LangUtils.TranslateCond("$PDF_Flag_Nein"), false, null));
          
          row.cells.Add(parent.CreateAndAddCell(false, "Arch", true, pAddProp));
          row.cells.Add(parent.CreateAndAddCell(false, "ArchTimeCycle", false, pAddProp, 'D'));
          row.cells.Add(parent.CreateAndAddCell(false, "Export", true, pAddProp));
          row.cells.Add(parent.CreateAndAddCell(false, "ArchGLT", true, pAddProp));
          if (parent.m_IsBACnetProject)
            row.cells.Add(parent.CreateAndAddCell(false, (pBinSignal.IsBACnet ? "1" : "0"), true, null));
        }
      }
    }

    // Multistate-Signale
    public class TstMultistateSig : ITstFunc
    {
      /// <summary>
      /// Multistate signals use the binary signal class and are told apart by the MULTISTATE_VALUE
      /// object type.
      /// </summary>
      public DpData SearcherDP(DpData item, Regex rex, bool bList)
      {
        if (item != null && item.Value != null && item.Value is CSaGPItemBinSigDP)
        {
          if (((CSaGPItemBinSigDP)item.Value).Object_Type == BACnet_Object_Type.MULTISTATE_VALUE)
          {
            Match m = rex.Match(item.Name);
            if (m != null && m.Success == true)
              return item;
          }
        }
        return null;
      }

      public void ShowDP(CGridRow row, DpData item, FormDatenpunkte parent)
      {
        CSaGPItemBinSigDP pMultistateSignal      = item.Value as CSaGPItemBinSigDP;
        if (pMultistateSignal != null)
        {
          Ixririo_BACnetXmlAtt pAddProp           = new Ixririo_BACnetXmlAtt(pMultistateSignal.Eigenschaften);
          row.cells.Add(parent.CreateAndAddCell(false, "IniValue", false, pAddProp, 'D'));
          
          string sGesamtText_EST                 = "";
          
          // Joins the state texts as '[0] Off, [1] On, ' and drops the trailing ', '; a result
          // longer than MaxCharEST is shortened. Indices the list cannot return are skipped.
          BACnetAttList   BACnetList      = pAddProp.GetBACnetPropMultiStateTxtList();
          if (BACnetList != null)
          {
            string sTextEST = ""; 
            uint u;
            for (u = 0; u < BACnetList.Size; u++)
            {
              if (BACnetList.GetAt(out sTextEST, u) == true)
                sGesamtText_EST += "[" + u.ToString() + "] " + ManageEST.TranslateEST((int)u, sTextEST) + ", ";
            }
          }

          if (sGesamtText_EST.Length > 2)
          {
            sGesamtText_EST                     = sGesamtText_EST.Substring(0, sGesamtText_EST.Length - 2);
            sGesamtText_EST                     = parent.LimitToMaxChar(sGesamtText_EST, MaxCharEST);
          }
          row.cells.Add(parent.CreateAndAddCell(false, sGesamtText_EST, false, null));
          row.cells.Add(parent.CreateAndAddCell(false, "Export", true, pAddProp));
          row.cells.Add(parent.CreateAndAddCell(false, "Arch", true, pAddProp));
          row.cells.Add(parent.CreateAndAddCell(false, "ArchTimeCycle", false, pAddProp, 'D'));
          row.cells.Add(parent.CreateAndAddCell(false, "ArchGLT", true, pAddProp));
          if (parent.m_IsBACnetProject)
            row.cells.Add(parent.CreateAndAddCell(false, (pMultistateSignal.IsBACnet ? "1" : "0"), true, null));
        }
      }
    }

    // Analog-Parameter
    public class TstAnaPar : ITstFunc
    {
      public DpData SearcherDP(DpData item, Regex rex, bool bList)
      {
        if (item != null && item.Value != null && item.Value is CSaGPItemParameter)
        {
          // In list mode a different object type code selects list parameters, so the Listen box
          // changes which parameters are found.
          BACnet_Object_Type  objType       = bList == false ? BACnet_Object_Type.ANALOG_VALUE 
                                                  : (BACnet_Object_Type)400; // 400 = Liste analog
          if (((CSaGPItemParameter)item.Value).Object_Type == objType)
          {
            Match m = rex.Match(item.Name);
            if (m != null && m.Success == true)
              return item;
          }
        }
        return null;
      }

      public void ShowDP(CGridRow row, DpData item, FormDatenpunkte parent)
      {
        CSaGPItemParameter pAnalogParameter   = item.Value as CSaGPItemParameter;
        if(pAnalogParameter != null)
        {
          Ixririo_BACnetXmlAtt        pAddProp     = new Ixririo_BACnetXmlAtt(pAnalogParameter.Eigenschaften);

          Dictionary<int, int>       sStringFormats = new Dictionary<int, int>();
          double  dScrollSchrittDefault = GrafProScrollSchritte.GetDefaultScrollSchritt.Value;
          // Builds decimal counts per list index: a comma list in ScrollSchritt gives entry i the
          // key i+1, and key 0 holds the single or default step. Example: '0.1, ,1' yields keys 1,
          // 2 and 3, where the empty second entry uses the default step.
          if (pAddProp.IsBACnetPropAvailable("ScrollSchritt"))
          {
            string sScrollSchritt = pAddProp.GetBACnetProp("ScrollSchritt");
            if (sScrollSchritt.IndexOf(',') >= 0) // Liste
            {
              string[] array = sScrollSchritt.Split(new char[] { ',' });
              for (int i = 0; i < array.Length; i++)
              {
                string text = array[i].Trim();
                if (text.Length > 0)
                {
                  double  dScrollSchritt    = GpConvert.ToDouble(text);
                  object  O                 = GrafProScrollSchritte.GetScrollSchritt(dScrollSchritt);
                  if (O != null && O is KeyValuePair<string, double>)
                    sStringFormats.Add(i + 1, GrafProScrollSchritte.GetNKSfromScrollSchritt((KeyValuePair<string, double>)O));
                  else
                    sStringFormats.Add(i + 1, GrafProScrollSchritte.GetNKSfromScrollSchritt(dScrollSchrittDefault));
                }
                else
                  sStringFormats.Add(i + 1, GrafProScrollSchritte.GetNKSfromScrollSchritt(dScrollSchrittDefault));
              }
              sStringFormats.Add(0, GrafProScrollSchritte.GetNKSfromScrollSchritt(dScrollSchrittDefault));
            }
            else
              sStringFormats.Add(0, GrafProScrollSchritte.GetNKSfromScrollSchritt(GpConvert.ToDouble(sScrollSchritt)));
          }
          else
            sStringFormats.Add(0, GrafProScrollSchritte.GetNKSfromScrollSchritt(dScrollSchrittDefault));

          // Key 0 is added in every branch above, so sFormatF comes from the scroll step and
          // formats the single value and the range limits.
          string  sFormatF    = sStringFormats.ContainsKey(0) ? "f" + sStringFormats[0].ToString() : AnaF;

          if (parent.ListenParameterChecked == false)
            row.cells.Add(parent.CreateAndAddCell(false, GpConvert.ToDouble(pAnalogParameter.Wert).ToString(sFormatF), false, null, 'D'));
          else
          {
            CSaGPItemListenParameter pListPara  = pAnalogParameter as CSaGPItemListenParameter;
            if (pListPara != null)
            {
              // In list mode the value cell reads like '007=  [1] 1.50  [2] 3.00': the item number
              // with three digits, then each present field entry with its own format. The two
              // trailing spaces are removed and the text is shortened when longer than MaxCharEST.
              int  iItem                = GpConvert.ToInt(pAddProp.GetBACnetProp("item"));
              StringBuilder strWert     = new StringBuilder(iItem.ToString("D3") + "=  ");
              TabParaField pF           = pListPara.WerteFeld;
              for (int i = 1; i <= pF.Count; i++)
              {
                if (pF.ContainsKey((uint)i))
                {
                  TabParaFieldItem iI   = (TabParaFieldItem)pF[(uint)i];
                  // An entry without its own key uses the format of key 0.
                  string sFormatITem    = sStringFormats.ContainsKey(i) ? "f" + sStringFormats[i].ToString() : sFormatF;
                  strWert.Append("[" + i.ToString() + "] " + GpConvert.ToDouble(iI.Wert).ToString(sFormatITem) + "  ");
                }
              }

              string sStrWert = strWert.ToString();
              if (sStrWert.Length > 2)
              {
                sStrWert                = sStrWert.Substring(0, sStrWert.Length - 2);
                sStrWert                = parent.LimitToMaxChar(sStrWert, MaxCharEST);
              }

              row.cells.Add(parent.CreateAndAddCell(false, sStrWert, false, null));
            }
            else
              row.cells.Add(parent.CreateAndAddCell(false, "", false, null));
         }

          row.cells.Add(parent.CreateAndAddCell(false, pAnalogParameter.Einheit, false, null));
          row.cells.Add(parent.CreateAndAddCell(false, pAddProp.Min_Pres_Value.ToString(sFormatF), false, null, 'D'));
          row.cells.Add(parent.CreateAndAddCell(false, pAddProp.Max_Pres_Value.ToString(sFormatF), false, null, 'D'));
          row.cells.Add(parent.CreateAndAddCell(false, "Export", true, pAddProp));
        
          // The GLT archive, deadband and BACnet cells are left out in list mode, because their
          // headers are skipped there.
          if (parent.ListenParameterChecked == false)
          {
            row.cells.Add(parent.CreateAndAddCell(false, "ArchGLT", true, pAddProp));
            row.cells.Add(parent.CreateAndAddCell(false, pAddProp.ArchDeadBand.ToString(sFormatF), false, null, 'D'));
            if (parent.m_IsBACnetProject)
              row.cells.Add(parent.CreateAndAddCell(false, (pAnalogParameter.IsBACnet ? "1" : "0"), true, null));
          }
        }
      }
    }

    // Binär-Parameter
    public class TstBinPar : ITstFunc
    {
      public DpData SearcherDP(DpData item, Regex rex, bool bList)
      {
        if (item != null && item.Value != null && item.Value is CSaGPItemParameter)
        {
          // Same rule as TstAnaPar with the binary type or its list code; values are shown as
          // stored, without number formatting.
          BACnet_Object_Type  objType       = bList == false ? BACnet_Object_Type.BINARY_VALUE
                                                  : (BACnet_Object_Type)401; // 401 = Liste binary
          if (((CSaGPItemParameter)item.Value).Object_Type == objType)
          {
            Match m = rex.Match(item.Name);
            if (m != null && m.Success == true)
              return item;
          }
        }
        return null;
      }

      public void ShowDP(CGridRow row, DpData item, FormDatenpunkte parent)
      {
        CSaGPItemParameter pBinaparameter       = item.Value as CSaGPItemParameter;
        if (pBinaparameter != null)
        {
          Ixririo_BACnetXmlAtt pAddProp          = new Ixririo_BACnetXmlAtt(pBinaparameter.Eigenschaften);

          if (parent.ListenParameterChecked == false)
            row.cells.Add(parent.CreateAndAddCell(false, pBinaparameter.Wert, false, null, 'D'));
          else
          {
            CSaGPItemListenParameter pListPara  = pBinaparameter as CSaGPItemListenParameter;
            if (pListPara != null)
            {
              int  iItem                = GpConvert.ToInt(pAddProp.GetBACnetProp("item"));
              StringBuilder strWert     = new StringBuilder(iItem.ToString("D3") + "=  ");
              TabParaField pF           = pListPara.WerteFeld;
              for (int i = 1; i <= pF.Count; i++)
              {
                if (pF.ContainsKey((uint)i))
                {
                  TabParaFieldItem iI  = (TabParaFieldItem)pF[(uint)i];
                  strWert.Append("[" + i.ToString() + "] " + iI.Wert + "  ");
                }
              }

              string sStrWert = strWert.ToString();
              if (sStrWert.Length > 2)
              {
                sStrWert                = sStrWert.Substring(0, sStrWert.Length - 2);
                sStrWert                = parent.LimitToMaxChar(sStrWert, MaxCharEST);
              }
              row.cells.Add(parent.CreateAndAddCell(false, sStrWert, false, null));
            }
            else
              row.cells.Add(parent.CreateAndAddCell(false, "", false, null));
          }

          row.cells.Add(parent.CreateAndAddCell(false, ManageEST.TranslateEST(0, pAddProp.txt0), false, null));
          row.cells.Add(parent.CreateAndAddCell(false, ManageEST.TranslateEST(1, pAddProp.txt1), false, null));
          row.cells.Add(parent.CreateAndAddCell(false, "Export", true, pAddProp));
          
          if (parent.ListenParameterChecked == false)
          {
            row.cells.Add(parent.CreateAndAddCell(false, "ArchGLT", true, pAddProp));

            if (parent.m_IsBACnetProject)
              row.cells.Add(parent.CreateAndAddCell(false, (pBinaparameter.IsBACnet ? "1" : "0"), true, null));
          }
        }
      }
    }

    // Multistate-Parameter
    public class TstMultistatePar : ITstFunc
    {
      public DpData SearcherDP(DpData item, Regex rex, bool bList)
      {
        if (item != null && item.Value != null && item.Value is CSaGPItemParameter)
        {
          // Same selection rule for multistate parameters, with the multistate type or its list
          // code.
          BACnet_Object_Type  objType       = bList == false ? BACnet_Object_Type.MULTISTATE_VALUE
                                                  : (BACnet_Object_Type)402; // 402 = Liste multistate
          if (((CSaGPItemParameter)item.Value).Object_Type == objType)
          {
            Match m = rex.Match(item.Name);
            if (m != null && m.Success == true)
              return item;
          }
        }
        return null;
      }

      public void ShowDP(CGridRow row, DpData item, FormDatenpunkte parent)
      {
        CSaGPItemParameter  pMultistatePara   = item.Value as CSaGPItemParameter;
        if (pMultistatePara != null)
        {
          Ixririo_BACnetXmlAtt pAddProp        = new Ixririo_BACnetXmlAtt(pMultistatePara.Eigenschaften);

          if(parent.ListenParameterChecked == false)
            row.cells.Add(parent.CreateAndAddCell(false, pMultistatePara.Wert, false, null));
          else
          {
            CSaGPItemListenParameter pListPara  = (CSaGPItemListenParameter)pMultistatePara;
            if (pListPara != null)
            {
              int  iItem                = GpConvert.ToInt(pAddProp.GetBACnetProp("item"));
              StringBuilder strWert     = new StringBuilder(iItem.ToString("D3") + "=  ");
              TabParaField pF           = pListPara.WerteFeld;
              for (int i = 1; i <= pF.Count; i++)
              {
                if (pF.ContainsKey((uint)i))
                {
                  TabParaFieldItem iI   = (TabParaFieldItem)pF[(uint)i];
                  strWert.Append("[" + i.ToString() + "] " + iI.Wert + "  ");
                }
              }

              string sStrWert = strWert.ToString();
              if (sStrWert.Length > 2)
              {
                sStrWert                = sStrWert.Substring(0, sStrWert.Length - 2);
                sStrWert                = parent.LimitToMaxChar(sStrWert, MaxCharEST);
              }
              row.cells.Add(parent.CreateAndAddCell(false, sStrWert, false, null));
            }
            else
              row.cells.Add(parent.CreateAndAddCell(false, "", false, null));
          }

          // The state texts are summarised the same way as for multistate signals.
          string                sGesamtText_EST       = "";
          BACnetAttList   BACnetList            = pAddProp.GetBACnetPropMultiStateTxtList();
          if (BACnetList != null)
          {
            string sTextEST = ""; 
            uint u;
            for (u = 0; u < BACnetList.Size; u++)
            {
              if (BACnetList.GetAt(out sTextEST, u) == true)
                sGesamtText_EST += "[" + u.ToString() + "] " + ManageEST.TranslateEST((int)u, sTextEST) + ", ";
            }
          }

          if (sGesamtText_EST.Length > 2)
          {
            sGesamtText_EST                     = sGesamtText_EST.Substring(0, sGesamtText_EST.Length - 2);
            sGesamtText_EST                     = parent.LimitToMaxChar(sGesamtText_EST, MaxCharEST);
          }

          row.cells.Add(parent.CreateAndAddCell(false, sGesamtText_EST, false, null));
          row.cells.Add(parent.CreateAndAddCell(false, "Export", true, pAddProp));
         
          if (parent.ListenParameterChecked == false)
          {
            row.cells.Add(parent.CreateAndAddCell(false, "ArchGLT", true, pAddProp));

            if (parent.m_IsBACnetProject)
              row.cells.Add(parent.CreateAndAddCell(false, (pMultistatePara.IsBACnet ? "1" : "0"), true, null));
          }
        }
      }
    }

    /// <summary>
    /// Strategy per view: SearcherDP returns the item when it is of the right kind and its name
    /// matches, otherwise null; ShowDP appends the view's cells after the ID and description cells.
    /// </summary>
    public interface ITstFunc
    {
      DpData SearcherDP(DpData item, Regex rex, bool bList);
      void ShowDP(CGridRow row, DpData item, FormDatenpunkte parent);
    }

    // const - Falls auch noch andere Terme anstatt Datenpunktname durchsucht werden sollen muss hier der Vergleich erweitert werden
    public class CompareDpData_Name : IComparer<DpData>
    {
      /// <summary>
      /// Sorts search results by name with string.CompareTo, which compares according to the
      /// current culture.
      /// </summary>
      int IComparer<DpData>.Compare(DpData x, DpData y)
      {
        string strP1 = x.Name;
        string strP2 = y.Name;
        return strP1.CompareTo(strP2);
      }
    }

    /// <summary>
    /// Row comparer for SortGrid; an index of -1 compares the row-header names.
    /// </summary>
    private class Compare_MSGrid : IComparer<CGridRow>
    {
      private ColumnHeaderTag.CHT_SORT m_sort;
      private int m_iIdxToCompare = -1;

      public Compare_MSGrid()
      { }

      public Compare_MSGrid(int iIdx, ColumnHeaderTag.CHT_SORT sort)
      {
        m_iIdxToCompare = iIdx;
        m_sort = sort;
      }

      int IComparer<CGridRow>.Compare(CGridRow x, CGridRow y)
      {
        // The cell tag of x alone decides the kind: 'D' compares as numbers, anything else as
        // text, and equal values fall back to the name, reversed when descending. Example: in a
        // 'D' column, 9 sorts before 10 ascending, while as text '10' would come first.
        if (m_iIdxToCompare >= 0)
        {
          char cTyp = 'T';
          if (((CGridTextCell)x.cells[m_iIdxToCompare]).tag != null)
            cTyp = (char)((CGridTextCell)x.cells[m_iIdxToCompare]).tag;

          // Tag testen für die ObjektListe
          string sX = ((CGridTextCell)x.cells[m_iIdxToCompare]).Value;
          string sY = ((CGridTextCell)y.cells[m_iIdxToCompare]).Value;

          int iCompare = 0;
          if (m_sort == ColumnHeaderTag.CHT_SORT.Aufsteigend)
          {
            if (cTyp == 'D')
            {
              double d1 = GpConvert.ToDouble(sX);
              double d2 = GpConvert.ToDouble(sY);
              if (d1 > d2)
                iCompare = 1;
              else if (d1 < d2)
                iCompare = -1;
              else
                iCompare = 0;
            }
            else
              iCompare = sX.CompareTo(sY);
            if (iCompare == 0)
              iCompare = x.text.CompareTo(y.text);
          }
          else if (m_sort == ColumnHeaderTag.CHT_SORT.Absteigend)
          {
            if (cTyp == 'D')
            {
              double d1 = GpConvert.ToDouble(sX);
              double d2 = GpConvert.ToDouble(sY);
              if (d1 > d2)
                iCompare = -1;
              else if (d1 < d2)
                iCompare = 1;
              else
                iCompare = 0;
            }
            else
              iCompare = -sX.CompareTo(sY);
            if (iCompare == 0)
              iCompare = -x.text.CompareTo(y.text);
          } 
          return iCompare;
        }
        else
        {
          // erste Spalte
          if (m_sort == ColumnHeaderTag.CHT_SORT.Aufsteigend)
            return x.text.CompareTo(y.text);
          else if (m_sort == ColumnHeaderTag.CHT_SORT.Absteigend)
            return -x.text.CompareTo(y.text);
          // With Keine, 0 is returned, so List.Sort decides the order.
          return 0;
        }
      }
    }

    // Tag für jeden Header im Grid
    public class ColumnHeaderTag
    {
      /// <summary>
      /// Holds the column's property for header tags, or null in the grid-level tag, together with
      /// the sort state.
      /// </summary>
      protected object m_Obj = null;
      public enum CHT_SORT { Keine, Aufsteigend, Absteigend }   // Sortierungsrichtungen
      protected CHT_SORT m_Sort = CHT_SORT.Keine;
      protected int m_iColumn = -1;

      // Konstruktoren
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
      /// Clicking the same column again toggles between ascending and descending, and Keine goes to
      /// ascending; a different column is remembered and starts ascending. Example: clicks on
      /// column 2, 2, 2 give ascending, descending, ascending, and then column 5 gives ascending.
      /// </summary>
      public CHT_SORT GetNextSortAction(int iZuSortierendeSpalte)
      {
        if (m_iColumn == iZuSortierendeSpalte)
        {
          // Aktion umschalten (S-->A-->D...)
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
        else
        {
          // Spalte wechseln
          m_iColumn = iZuSortierendeSpalte;
          m_Sort = CHT_SORT.Aufsteigend;        // vorbereiten für den nächsten Wechsel
          return m_Sort;
        }
      }

      public object Obj
      {
        get { return m_Obj; }
      }
    }

    // Auswahlzustand der Filter-Optionen
    protected bool ListenParameterChecked
    {
      // True only in a parameter view with the Listen box checked; signal and all-points views
      // ignore the box.
      get
      {
        if (ParameterChecked == true)
          return ckbParaListen.Checked;
        return false;
      }
    }
    protected bool ParameterChecked
    {
      get
      {
        return rbParaAnalog.Checked || rbParaBinaer.Checked || rbParaMehrwertig.Checked;
      }
    }
    protected bool SignalChecked
    {
      get
      {
        return rbSigAnalog.Checked || rbSigBinaer.Checked || rbSigMehrwertig.Checked;
      }
    }

    // Neues Grid erzeugen
    protected void CreateGridColumn(SaPropertyList listProp)
    {
      // Rebuilds the headers for one view from a copy of the layout and clears the rows. Extra
      // columns built from the first property are appended: ModbusReg for Modbus slaves, then
      // VerschaltetMitFB. The first property names the row-header column, and the rest become
      // headers unless skipped below.
      SaPropertyList listPropNew = new SaPropertyList(listProp);

      SuspendLayout();
      // Spalten löschen
      msGrid.rows.Clear();
      msGrid.columnHeaders.Clear();

      // Default-Einstellungen setzen
      msGrid.BackColor              = MsGridUtils.GRID_COLOR_Background;
      msGrid.rowBackColor           = MsGridUtils.CELL_COLOR_Background;
      msGrid.alternateRowBackColor  = MsGridUtils.CELL_COLOR_Background;

      // Spalte für modbusregister einfügen. 
      SaProperty propModbusReg = null;
      if (m_bModbusSlave == true)
      {
        // A Modbus slave with an empty layout gets no register column.
        if (listPropNew[0] != null)
        {
          propModbusReg                   = new SaProperty(listPropNew[0]);
        }
      }
      if (propModbusReg != null)
      {
        propModbusReg.Name            = "ModbusReg";
        propModbusReg.Bezeichnung     = "GrafPro.ModbusReg";
        listPropNew.Add(propModbusReg);
      }
      // Spalte für bereits verschaltete EAs einfügen
      SaProperty propVerschaltetMitEA = listPropNew[0] != null ? new SaProperty(listPropNew[0]) : null;
      if (propVerschaltetMitEA != null)
      {
        propVerschaltetMitEA.Name           = "VerschaltetMitFB";
        propVerschaltetMitEA.Bezeichnung    = "$verschaltet";
        listPropNew.Add(propVerschaltetMitEA);
      }

      // 1) erste Spalte    Bezeichnung
      SaProperty   prop0          = listPropNew[0];
      if (prop0 != null)
      {
        msGrid.Text               = LangUtils.Translate(prop0.Bezeichnung);
        // A fresh grid tag resets sorting to the name column, ascending.
        ColumnHeaderTag cht       = new ColumnHeaderTag(null, ColumnHeaderTag.CHT_SORT.Aufsteigend);
        msGrid.Tag                = cht;
        listPropNew.RemoveAt(0);
      }

      // 2) restliche Spalten-Header einfügen
      foreach (SaProperty prop in listPropNew)
      {
        CGridColumnHeaderWithTag   ch = new CGridColumnHeaderWithTag();
        ch.text                       = LangUtils.Translate(prop.Bezeichnung);
        // Fixed starting width; optimizeColumnWidths below adjusts it.
        ch.width                      = 50;
        ch.click += new MouseEventHandler(cmsGrid_Header_Click);

        ColumnHeaderTag   cht         = new ColumnHeaderTag(prop);
        ch.tag                        = cht;

        // In list mode the value header gets a text that describes list values.
        if (ListenParameterChecked && prop.Name == "Wert")
          ch.text = LangUtils.Translate("DLG_FormDatenpunkte.InfoListenparameter");

        // The skipped headers must match the cells left out by the Tst classes and ShowIt,
        // otherwise cells shift under the wrong header. Skipped are GLT archive, deadband and
        // BACnet in list mode, BACnet outside BACnet projects, and the connected column in
        // parameter and all-points views, where ShowIt adds no such cell.
        if (ListenParameterChecked && prop.Name == "ArchivierungGLT")
          continue;
        else if (ListenParameterChecked && prop.Name == "ArcTZGLT")
          continue;
        else if (!m_IsBACnetProject && prop.Name == "BACnet")
          continue;
        else if (ListenParameterChecked && prop.Name == "BACnet")
          continue;
        else if ((ParameterChecked || rbAllDP.Checked) && prop.Name == "VerschaltetMitFB")
          continue;
        else
          msGrid.columnHeaders.Add(ch);
      }
      msGrid.optimizeColumnWidths();
      msGrid.extendLastColumn();
      
      ResumeLayout(false);
    }

    // jeweils für Datenpunkt, Parameter und Signal
    protected bool CreateBACcells(bool bSelectable, IBACnet_Object dp, CGridRow row)
    {
      // Sets the row name and adds the ID as eight hex digits, so 26 becomes 0x0000001A, followed
      // by the shortened description. For a null object it adds nothing and returns false.
      if (dp != null)
      {
        CGridTextCell cell              = null;

        row.text                        = dp.Object_Name;
        cell                            = new CGridTextCell();
        cell.Value                      = "0x" + dp.Object_Identifier.ToString("X8");
        cell.selectable                 = bSelectable;
        cell.backColor                  = MsGridUtils.CELL_COLOR_ReadOnly;
        row.cells.Add(cell);

        cell                            = new CGridTextCell();
        cell.Value                      = LimitToMaxChar(dp.Object_Description, MaxCharEST);
        cell.selectable                 = bSelectable;
        row.cells.Add(cell);

        return true;
      }
      return false;
    }

    // Erzeugt ein cell mit eigenschaften von namens Auflistung
    protected virtual CGridTextCell CreateAndAddCell(bool bSelectable, string strPropName, bool bConvertToBool, Ixririo_BACnetXmlAtt prop)
    {
      // Without a type the cell is treated as text when sorting.
      return CreateAndAddCell(bSelectable, strPropName, bConvertToBool, prop, 'T');
    }
    /// <summary>
    /// With a property set, strPropName is the name of a property looked up in it; with null,
    /// strPropName is the value itself. bConvertToBool shows yes for '1' and no otherwise, and a
    /// missing property gives no or an empty text. cTyp goes into the tag for sorting.
    /// </summary>
    protected virtual CGridTextCell CreateAndAddCell(bool bSelectable, string strPropName, bool bConvertToBool, Ixririo_BACnetXmlAtt prop, char cTyp)
    {
      string        strValue;

      CGridTextCell cell                = new CGridTextCell();
      cell.selectable                   = true;
      if(prop != null)
      {
        if(prop.GetBACnetProp(out strValue, strPropName) == true)
          cell.Value                    = bConvertToBool ? LangUtils.Translate(strValue == "1" ? "$PDF_Flag_Ja" : "$PDF_Flag_Nein")
                                                  : strValue;
        else
          cell.Value                    = bConvertToBool ? LangUtils.Translate("$PDF_Flag_Nein") : "";
      }
      else
        cell.Value                      = bConvertToBool ? LangUtils.Translate(strPropName == "1" ? "$PDF_Flag_Ja" : "$PDF_Flag_Nein")
                                              : strPropName;
      cell.tag                          = cTyp;

      return cell;
    }

    // GridGUI neu Aufbauen
    protected virtual void UpdateGrid()
    {
      // Rebuilds only the edited row, m_rowEdit, with the strategy of the current view, repeating
      // the cell steps of ShowIt; the focused cell is kept.
      ITstFunc testfunc = null;
      if (rbSigAnalog.Checked)
        testfunc = new TstAnaSig();
      else if (rbSigBinaer.Checked)
        testfunc = new TstBinSig();
      else if (rbSigMehrwertig.Checked)
        testfunc = new TstMultistateSig();
      else if (rbParaAnalog.Checked)
        testfunc = new TstAnaPar();
      else if (rbParaBinaer.Checked)
        testfunc = new TstBinPar();
      else if (rbParaMehrwertig.Checked)
        testfunc = new TstMultistatePar();
      else if (rbAllDP.Checked)
        testfunc = new TstDP();

      if (testfunc != null)
      {
        // m_rowEdit must be set, as it is during EditDP; its tag holds the DpData.
        DpData dp               = (DpData)m_rowEdit.tag;
        Point  curPos           = msGrid.focusedCellPosition;
        msGrid.SuspendLayout();
        m_rowEdit.cells.Clear();

        CreateBACcells(true, dp.Value as IBACnet_Object, m_rowEdit);
        testfunc.ShowDP(m_rowEdit, dp, this);

        // The extra cells follow ShowDP in header order: first the Modbus register, then the
        // connected flag for signals.
        if (m_bModbusSlave == true)
        {
          IBACnet_Object obj = dp.Value as IBACnet_Object;
          int iModbusReg = HwInfo.GetModbusSlaveReg(obj);
          CGridTextCell cell = new CGridTextCell();
          cell.Value = (iModbusReg > 0) ? iModbusReg.ToString() : "-";
          m_rowEdit.cells.Add(cell);
        }
        if(this.SignalChecked == true)
        {
          CGridTextCell cellUsed          = new CGridTextCell();
          int iCount                      = 0;

          // Counts destinations whose ID marks an external instance; any such link makes the cell
          // show yes.
          IDictionaryEnumerator enumerator          = dp.Destination.GetEnumerator();

          while (enumerator.MoveNext())
          {
            uint uiIdxObj                 = (uint)enumerator.Key;
            IDKenner kenner               = ((IdMgr)Globals.IdMgr).KennerFromID(uiIdxObj);
            if (kenner == IDKenner.CFC_InstanzExtern)
              iCount++;
          }
          cellUsed.selectable               = false;
          cellUsed.Value                    = LangUtils.Translate(iCount > 0 ? "$Ja" : "$Nein");
          cellUsed.tag                      = 'T';
          m_rowEdit.cells.Add(cellUsed);
        }

        msGrid.optimizeColumnWidths();
        msGrid.ResumeLayout();
        msGrid.focusedCellPosition          = curPos;
      }
    }
    /// <summary>
    /// Same rebuild for a list of rows, skipping rows without a BACnet object; used after flag and
    /// value changes from the popup.
    /// </summary>
    protected virtual void UpdateGrid(List<CGridRow> listRows)
    {
      msGrid.SuspendLayout();
      ITstFunc testfunc = null;
      if (rbSigAnalog.Checked)
        testfunc = new TstAnaSig();
      else if (rbSigBinaer.Checked)
        testfunc = new TstBinSig();
      else if (rbSigMehrwertig.Checked)
        testfunc = new TstMultistateSig();
      else if (rbParaAnalog.Checked)
        testfunc = new TstAnaPar();
      else if (rbParaBinaer.Checked)
        testfunc = new TstBinPar();
      else if (rbParaMehrwertig.Checked)
        testfunc = new TstMultistatePar();
      else if (rbAllDP.Checked)
        testfunc = new TstDP();

      if (testfunc != null)
      {
        foreach (CGridRow row in listRows)
        {
          DpData dp               = row.tag as DpData;
          if (dp != null && dp.Value != null && dp.Value is IBACnet_Object)
          {
            row.cells.Clear();

            CreateBACcells(true, dp.Value as IBACnet_Object, row);
            testfunc.ShowDP(row, dp, this);

            if (m_bModbusSlave == true)
            {
              IBACnet_Object obj = dp.Value as IBACnet_Object;
              int iModbusReg = HwInfo.GetModbusSlaveReg(obj);
              CGridTextCell cell = new CGridTextCell();
              cell.Value = (iModbusReg > 0) ? iModbusReg.ToString() : "-";
              row.cells.Add(cell);
            }
            if (this.SignalChecked == true)
            {
              CGridTextCell cellUsed = new CGridTextCell();
              int iCount = 0;

              IDictionaryEnumerator enumerator = dp.Destination.GetEnumerator();

              while (enumerator.MoveNext())
              {
                uint uiIdxObj = (uint)enumerator.Key;
                IDKenner kenner = ((IdMgr)Globals.IdMgr).KennerFromID(uiIdxObj);
                if (kenner == IDKenner.CFC_InstanzExtern)
                  iCount++;
              }
              cellUsed.selectable = false;
              // The connected cell here uses the yes and no flag texts.
              cellUsed.Value = LangUtils.Translate(iCount > 0 ? "$PDF_Flag_Ja" : "$PDF_Flag_Nein");
              cellUsed.tag = 'T';
              row.cells.Add(cellUsed);
            }

          }
        }
        msGrid.optimizeColumnWidths();
      }
      msGrid.ResumeLayout();
    }


    // Grid nach einer Spalte sortieren
    protected virtual void SortGrid(int iIdx, ColumnHeaderTag.CHT_SORT sort)
    {
      // Copies the rows, sorts the copy and adds the rows back in the new order; an error is
      // shown, and the grid and cursor are restored either way.
      Cursor = Cursors.WaitCursor;
      msGrid.SuspendLayout();

      try
      {
        // Vorbereiten zum Sortieren
        List<CGridRow> list = new List<CGridRow>();
        foreach (CGridRow row in msGrid.rows)
          list.Add(row);

        // Sortieren
        list.Sort(new Compare_MSGrid(iIdx, sort));

        // Neu befüllen
        msGrid.rows.Clear();
        foreach (CGridRow row in list)
          msGrid.rows.Add(row);
      }
      catch (Exception exc)
      {
        MessageBox.Show(exc.Message);
      }

      msGrid.ResumeLayout();
      Cursor = Cursors.Default;
    }

    // Daten + UI init
    protected void InitFrom()
    {
      // erste Spalte
      int             iBasis;
      // Loads the point index, CPU list, Modbus flag, column layouts and station combo; errors in
      // this part are swallowed. It then sets the filter defaults while m_bRefresh is false, turns
      // m_bRefresh on and checks the analog signal view, whose handler builds the columns and
      // posts the first search. The timer starts last.
      try
      {
        // Alle Signale der Anlage durchsuchen
        Anlage          anlage        = Daten.CurrentProjekt;

        // Name Anlage holen
        m_strNameAnlage               = anlage.Name;

        Update();

        // Cursor wenn Datenpunkte gesucht werden alle die Datenpunkte holen
        Cursor                  = Cursors.WaitCursor;
        if(anlage != null)
          m_dpInfo              = anlage.FbCfg.CreateDpInfo() as DpInfo;

        // Liste der Stationen aus der Hardware-Info holen
        List<CpuInfo>            cpuInfos    = HwInfo.CpuListe;

        foreach (CpuInfo cpuInfo in cpuInfos)
        {
          // One CPU that is a Modbus slave is enough to add the register column in all views.
          if (cpuInfo.ModbusSlave)
            m_bModbusSlave = true;
        }

        // Listen laden
        ReadPropertyListFromPDFListenDruck();

        // Automationsstation
        m_cbAS.Items.Add(new ItemComboBox(0, LangUtils.Translate("DLG_FormDatenpunkte_Beliebig")));
        m_tabCpuIdtoStation.Clear();
        // Iterate through the available CPUs and add them in the combo box
        foreach (CpuInfo cpu in cpuInfos)
        {
          m_cbAS.Items.Add(new ItemComboBox((int)cpu.Station, cpu.Station.ToString() + " [" + cpu.AS_Name + "]"));
          // A CPU ID that occurs twice is added only once.
          if(! m_tabCpuIdtoStation.ContainsKey((uint)cpu.ID))
            m_tabCpuIdtoStation.Add((uint)cpu.ID, cpu.Station);
        }
        // Datenpunkt nicht zugeordnet
        m_cbAS.Items.Add(new ItemComboBox(NichtZugeordnet, LangUtils.Translate("DLG_FormDatenpunkte_NichtZugeordnet")));

        // Setup the combo box to show "all" by default
        m_cbAS.SelectedIndex          = 0;
      }
      catch (Exception)
      {
      }
      Cursor                          = Cursors.Default;

      // Linke Filterseite
      m_strFilter = "*";              // Suchstring
      // '*' matches every name, and m_strFilter already equals the box, so the timer does not
      // search again for it.
      tbSuchstring.Text               = m_strFilter;
      ckbGrossKlein.Checked           = false;

      // Alle Variablen auf den Gui setzen
      m_bRefresh        = true;

      // --> Die Suchfunktion auslösen
      iBasis = 0;
      // iBasis is fixed at 0, so the analog signal view is always the start view; setting Checked
      // raises the handler that starts the search.
      if (iBasis == 0)
        rbSigAnalog.Checked = true;
      else if (iBasis == 1)
        rbSigBinaer.Checked = true;
      else if (iBasis == 2)
        rbSigMehrwertig.Checked = true;
      else if (iBasis == 3)
        rbParaAnalog.Checked = true;
      else if (iBasis == 4)
        rbParaBinaer.Checked = true;
      else if (iBasis == 5)
        rbParaMehrwertig.Checked = true;
      else if (iBasis == 6)
        rbAllDP.Checked = true;

      // The countdown timer starts only after the first search has been requested.
      tiRefresh.Enabled = true;
    }
    /// <summary>
    /// Each Init method rebuilds the columns and posts a search only when its own button is
    /// checked. A checked signal or all-points button disables the Listen box, and a checked
    /// parameter button enables it.
    /// </summary>
    protected void InitDP()
    {
      if (rbAllDP.Checked)
      {
        CreateGridColumn(m_listPropDP);
        m_MailCli.RaiseAsyncNotify(this, new SaPlugInEventArgs((EventHint)EventHint.SearchDP));
      }
      ckbParaListen.Enabled             = !rbAllDP.Checked;
    }
    protected void InitAnaSig()
    {
      if (rbSigAnalog.Checked)
      {
        CreateGridColumn(m_listPropAnaSig);
        m_MailCli.RaiseAsyncNotify(this, new SaPlugInEventArgs((EventHint)EventHint.SearchDP));
      }
      ckbParaListen.Enabled             = !rbSigAnalog.Checked;
    }
    protected void InitBinSig()
    {
      if (rbSigBinaer.Checked)
      {
        CreateGridColumn(m_listPropBinSig);
        m_MailCli.RaiseAsyncNotify(this, new SaPlugInEventArgs((EventHint)EventHint.SearchDP));
      }
      ckbParaListen.Enabled             = !rbSigBinaer.Checked;
    }
    protected void InitMultistateSig()
    {
      if (rbSigMehrwertig.Checked)
      {
        CreateGridColumn(m_listPropMultistateSig);
        m_MailCli.RaiseAsyncNotify(this, new SaPlugInEventArgs((EventHint)EventHint.SearchDP));
      }
      ckbParaListen.Enabled             = !rbSigMehrwertig.Checked;
    }
    protected void InitAnaPar()
    {
      if (rbParaAnalog.Checked)
      {
        CreateGridColumn(m_listPropAnaPar);
        m_MailCli.RaiseAsyncNotify(this, new SaPlugInEventArgs((EventHint)EventHint.SearchDP));
      }
      ckbParaListen.Enabled             = rbParaAnalog.Checked;
    }
    protected void InitBinPar()
    {
      if (rbParaBinaer.Checked)
      {
        CreateGridColumn(m_listPropBinPar);
        m_MailCli.RaiseAsyncNotify(this, new SaPlugInEventArgs((EventHint)EventHint.SearchDP));
      }
      ckbParaListen.Enabled             = rbParaBinaer.Checked;
    }
    protected void InitMultistatePar()
    {
      if (rbParaMehrwertig.Checked)
      {
        CreateGridColumn(m_listPropMultistatePar);
        m_MailCli.RaiseAsyncNotify(this, new SaPlugInEventArgs((EventHint)EventHint.SearchDP));
      }
      ckbParaListen.Enabled             = rbParaMehrwertig.Checked;
    }


    // Suche alle Datenpunkt aus der Anlage
    protected void SearchIt(ITstFunc tst)
    {
      // Suchstring mit FilterRegel versehen
      Regex         rex                 = CreateRegex();
      
      // ProgressBar max setzen
      m_pBar.Maximum                    = m_dpInfo.TabInfo.Count;
      // The bar counts every indexed point, whatever filter applies.
      m_pBar.Value                      = 0;

      // Station filter from the combo Idx: 0 means any station, NichtZugeordnet means only points
      // used in no station, and any other value means points whose station table contains that
      // number.
      uint iFilterAS = 0;
      {
        ItemComboBox item               = m_cbAS.SelectedItem as ItemComboBox;
        if (item != null)
          iFilterAS                     = (uint)item.Idx;
      }

      #region Datenpunkt
      // Read once, since the Listen state cannot change during the loop.
      bool  bList                       = ListenParameterChecked;
      IDictionaryEnumerator enumerator = m_dpInfo.TabInfo.GetEnumerator();
      while (enumerator.MoveNext())
      {
        // The bar advances for every entry, including entries that are not DpData.
        m_pBar.Value++;
        DpData item                     = enumerator.Value as DpData;
        if (item != null)
        {
          if (iFilterAS == 0)
          {
            DpData found = tst.SearcherDP(item, rex, bList);
            if (found != null)
              m_list.Add(found);
          }
          else if (iFilterAS == (uint)NichtZugeordnet)
          {
            // A point with an empty station table counts as unassigned.
            if (item.TabValueUsedInStation.Count <= 0)
            {
              DpData found = tst.SearcherDP(item, rex, bList);
              if (found != null)
                m_list.Add(found);
            }
          }
          else
          {
            // Example: with station 3 selected, a point used in stations 1 and 3 is tested, while
            // one used only in station 2 is skipped.
            if (item.TabValueUsedInStation.ContainsKey(iFilterAS))
            {
              DpData found = tst.SearcherDP(item, rex, bList);
              if (found != null)
                m_list.Add(found);
            }
          }
        }

      }
      #endregion

      // List sortieren zu Saminfo passen
      m_list.Sort(new CompareDpData_Name());

      // ProgressBar zurücksetzen
      m_pBar.Value                      = 0;

      // Anzeige Anzahl Datenpunkte
      m_lGesamt.Text                    = m_list.Count.ToString();
    }

    // Suche Datenpunkte und Zeige sie im Grid an
    protected void SearchDP()
    {
      // Runs only after InitFrom and when a point index exists. Exceptions from searching or
      // showing are swallowed, but the wait labels are hidden and the grid shown in every case.
      if (m_bRefresh == true)
      {
        // Hole Datenpunkte
        if( m_dpInfo != null )
        {
          Cursor              = Cursors.WaitCursor;
          try
          {
            // SearchIt only appends, so the old results are removed first.
            m_list.Clear();

            #region Datenpunkte anzeigen

            // Signale
            if (rbSigAnalog.Checked)
            {
              TstAnaSig testfuncs = new TstAnaSig();
              SearchIt(testfuncs);
              ShowIt(testfuncs);
            }
            else if (rbSigBinaer.Checked)
            {
              TstBinSig testfuncs = new TstBinSig();
              SearchIt(testfuncs);
              ShowIt(testfuncs);
            }
            else if (rbSigMehrwertig.Checked)
            {
              TstMultistateSig testfuncs = new TstMultistateSig();
              SearchIt(testfuncs);
              ShowIt(testfuncs);
            }
                  // Parameter
            else if (rbParaAnalog.Checked)
            {
              TstAnaPar testfuncs = new TstAnaPar();
              SearchIt(testfuncs);
              ShowIt(testfuncs);
            }
            else if (rbParaBinaer.Checked)
            {
              TstBinPar testfuncs = new TstBinPar();
              SearchIt(testfuncs);
              ShowIt(testfuncs);
            }
            else if (rbParaMehrwertig.Checked)
            {
              TstMultistatePar testfuncs = new TstMultistatePar();
              SearchIt(testfuncs);
              ShowIt(testfuncs);
            }
            
            // alle DP
            else if (rbAllDP.Checked)
            {
              TstDP testfuncs = new TstDP();
              SearchIt(testfuncs);
              ShowIt(testfuncs);
            }
            #endregion

          }
          catch (Exception)
          {
          }

          if (lbWaitMsg1.Visible == true)
            lbWaitMsg1.Visible = false;
          if (lbWaitMsg2.Visible == true)
            lbWaitMsg2.Visible = false;

          // InitializeComponent hides the grid; the first search that finishes makes it visible.
          if (msGrid.Visible == false)
            msGrid.Visible = true;

          Cursor                        = Cursors.Default;
        }
      }
    }

    // ShowIt
    // Füllt das Grid mit Datenpunkte
    protected void ShowIt(ITstFunc tst)
    {
      // Replaces all rows with one row per result: name and ID cells, the view's cells, then the
      // Modbus register and connected cells in header order.
      msGrid.SuspendLayout();
      msGrid.rows.Clear();

      foreach (DpData item in m_list)
      {
        CGridRow row = new CGridRow();
        CreateBACcells(true, item.Value as IBACnet_Object, row);

        tst.ShowDP(row, item, this);
        // Editing and the popup actions later read the DpData back from this tag.
        row.tag                         = item;

        if (m_bModbusSlave == true)
        {
          IBACnet_Object obj = item.Value as IBACnet_Object;
          int iModbusReg = HwInfo.GetModbusSlaveReg(obj);
          CGridTextCell cell = new CGridTextCell();
          cell.Value = (iModbusReg > 0) ? iModbusReg.ToString() : "-";
          row.cells.Add(cell);
        }

        if (this.SignalChecked == true)
        {
          CGridTextCell cellUsed = new CGridTextCell();
          int iCount = 0;

          IDictionaryEnumerator enumerator = item.Destination.GetEnumerator();

          while (enumerator.MoveNext())
          {
            uint uiIdxObj               = (uint)enumerator.Key;
            IDKenner kenner             = ((IdMgr)Globals.IdMgr).KennerFromID(uiIdxObj);
            if (kenner == IDKenner.CFC_InstanzExtern)
              iCount++;
          }
          cellUsed.selectable             = false;
          cellUsed.Value                  = LangUtils.Translate(iCount > 0 ? "$Ja" : "$Nein");
          cellUsed.tag                    = 'T';
          row.cells.Add(cellUsed);
        }

        msGrid.rows.Add(row);
      }
      msGrid.optimizeColumnWidths();
      msGrid.extendLastColumn();
      msGrid.ResumeLayout(true);
      msGrid.Refresh();
    }

    // Dialog zum editieren eines Datenpunktes/Parameters öffnen
    protected void EditDP(CGridCell curCell, CGridRow curRow)
    {
      // Edits the live object found in the project by the row's identifier, not the DpData copy.
      // While the dialog runs, m_listIdPMEdit and m_rowEdit are set, as IdPlanPM, IdCPU and
      // UpdateWithObject need them; both are reset afterwards, also when the dialog throws, and
      // the error is shown.
      if( curRow != null )
      {
        DpData      data                                  = curRow.tag as DpData;
        if(data != null && data.Value != null && data.Value is IBACnet_Object)
        {
          Anlage anlage                                   = Daten.GetProjekt(NameAnlage);
          Func.CHECK(anlage == null, 10000);

          IBACnet_Object objReal                          = anlage.FbCfg.DP(((IBACnet_Object)data.Value).Object_Identifier) as IBACnet_Object;
          if(objReal != null)
          {
            // The point may be used in several stations, so one plan ID per station is collected.
            m_listIdPMEdit =  m_dpInfo.GetIdPMfromDP(objReal.Object_Identifier);        // Eine ID in jeder Station
            m_rowEdit                                   = curRow;             // Zeile mit dem Datenpunktname auswählen
            
            Dlg_DpProp  dlg                             = null;
            try
            {
              dlg                                       = new Dlg_DpProp(
                                                              new GoObjectInfo(
                                                                this,         // IEditDpProp gDataPropOwner,
                                                                this,         // ISaGoUpdateWithObject   goTemp
                                                                null),        // IDpHelper gDps 
                                                              objReal, 
                                                              true);          // gDataPropAuthorized
              // On OK, the hardware data of the CPU is updated with the working copy before the
              // copy is merged into the object.
              if(dlg.ShowDialog() == DialogResult.OK)
              {
                // HW
                HwInfo.UpdateModDpkt(IdCPU, dlg.WorkingCopy);
              
                // Update
                UpdateWithObject(dlg.WorkingCopy);
              }
            }
            catch(Exception exc)
            {
              MessageBox.Show(exc.Message);
            }
            // The dialog is disposed whether it ended normally or with an exception.
            if(dlg != null)
              dlg.Dispose();

            // Auswahl löschen/zurückstetzen
            m_listIdPMEdit.Clear();
            m_rowEdit                                     = null;           
          }
        }
      }
    }


    // Grid der aktuellen Auswahl neu aufbauen
    protected void Refresh()
    {
      // Runs the Init method of the checked view again, which rebuilds the columns and searches.
      // Inside this class a call to Refresh() reaches this method, not the inherited control
      // redraw.
      if (rbSigAnalog.Checked)
      {
        InitAnaSig();
      }
      else if (rbSigBinaer.Checked)
      {
        InitBinSig();
      }
      else if (rbSigMehrwertig.Checked)
      {
        InitMultistateSig();
      }
      else if (rbParaAnalog.Checked)
      {
        InitAnaPar();
      }
      else if (rbParaBinaer.Checked)
      {
        InitBinPar();
      }
      else if (rbParaMehrwertig.Checked)
      {
        InitMultistatePar();
      }
      else if (rbAllDP.Checked)
      {
        InitDP();
      }
    }

    public class TstDP : ITstFunc
    {
      /// <summary>
      /// All-points view: accepts any data point or parameter whose name matches; bList is ignored.
      /// </summary>
      public DpData SearcherDP(DpData item, Regex rex, bool bList)
      {
        if (item != null && item.Value != null)
        {
          if (item.Value is CSaGPItemDatenpunkt || item.Value is CSaGPItemParameter)
          {
            Match m = rex.Match(item.Name);
            if (m != null && m.Success == true)
              return item;
          }
        }
        return null;
      }

      public void ShowDP(CGridRow row, DpData item, FormDatenpunkte parent)
      {
        // Only the export flag is shown besides the ID and description cells.
        IBACnet_Object obj = item.Value as IBACnet_Object;
        if (obj != null)
        {
          Ixririo_BACnetXmlAtt props = new Ixririo_BACnetXmlAtt(obj.Properties);
          row.cells.Add(parent.CreateAndAddCell(false, "Export", true, props));
        }
      }
    }

    /// <summary>
    /// Keeps a copy of the key values of a KeyEventArgs; of these, only Ctrl is read in this class.
    /// </summary>
    protected class ActiveKeyEvent
    {
      private bool m_bAlt;
      private Keys m_keyCode;
      private Keys m_keyModifiers;
      private bool m_Ctrl;
      private bool m_SuppressKeyPress;
      private bool m_bShift;

      public ActiveKeyEvent(KeyEventArgs evt)
      {
        m_bAlt              = evt.Alt;
        m_Ctrl              = evt.Control;
        m_keyCode           = evt.KeyCode;
        m_SuppressKeyPress  = evt.SuppressKeyPress;
        m_bShift            = evt.Shift;
        m_keyModifiers      = evt.Modifiers;
      }
      
      public bool Alt
      {
        get
        {
          return m_bAlt;
        }
      }
      
      public bool Ctrl
      {
        get
        {
          return m_Ctrl;
        }
      }

      public bool Shift
      {
        get
        {
          return m_bShift;
        }
      }

      public bool SuppressKeyPress
      {
        get
        {
          return m_SuppressKeyPress;
        }
      }
      
      public Keys KeyCode
      {
        get
        {
          return m_keyCode;
        }
      }
      
      public Keys KeyModifiers
      {
        get
        {
          return m_keyModifiers;
        }
      }
    }
  }
}
